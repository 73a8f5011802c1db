/*
 * Tests of the SDK layer drive the game through static helpers. Boot clears the recorded Umeng
 * analytics events and life-cycle calls, sets the channel on the shared UmengManager and boots the
 * game. Logged swaps Console.Out so that the toasts and SDK results the game prints during an
 * action can be matched as text. The channel lives on a Singeton that outlasts a test, so a test
 * that changes it has to put TapTap back, as J56 does in its finally block. Tests check recorded
 * analytics events, captured toasts, save data and Engine.Exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AnyThinkAds.Api;
using FenvaDex.Union;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The SDK layer: ads, analytics and anti-addiction, network time, the FenvaDex demo functions.
public class SdkTests
{
    /// <summary>
    /// Instance and static members of any visibility, so reflection can reach ADManager's private
    /// callbackListener field.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Boots on a channel (a Singeton, kept across tests: J56 sets TapTap back at its end).</summary>
    static void Boot(Channel channel, Action prefabs = null)
    {
        // Clearing both recorders means assertions see only this boot's calls; J57 relies on this
        // when it expects Events[0] to be open_app.
        Umeng.Analytics.Events.Clear();
        Umeng.Analytics.LifeCycle.Clear();
        // Set before Game.Boot so the boot sees it; J57 checks that analytics then reports this
        // channel as its id.
        Singeton<UmengManager>.Instance.currentChannel = channel;
        Game.Boot(prefabs);
    }

    /// <summary>What the game wrote to the log (toasts, SDK results) while act ran.</summary>
    static string Logged(Action act)
    {
        var old = Console.Out;
        var log = new StringWriter();
        // Console.Out is restored in finally, so an act that throws does not leave later output
        // going to this writer; the exception still propagates.
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>Boots on a channel into the Menu with the piggy bank open, holding tips.</summary>
    static PanelPiggyBank PiggyBank(Channel channel, int tips)
    {
        // Unlike Boot, the life-cycle list is left untouched, and SideTests.Start does the booting
        // into the Menu.
        Umeng.Analytics.Events.Clear();
        Singeton<UmengManager>.Instance.currentChannel = channel;
        SideTests.Start();
        // J56 expects 70 of paper money after doubling these 10 tips, that is 20 on top of the 50
        // the start gives.
        Game.Data.AddTips(tips);
        // The panel is instantiated straight from the registered prefab under the UI canvas
        // instead of being opened through the menu.
        return UnityEngine.Object.Instantiate(Game.Manager.uiManager.uiPrefabs["PanelPiggyBank"], Game.Manager.uiManager.canvasUI.transform).GetComponent<PanelPiggyBank>();
    }

    [Fact]
    public void J56_RewardedAds()
    {
        // The finally block restores the shared channel even when an assertion fails, so later
        // tests do not boot on ErSanSan or MoMoYu.
        try
        {
            // TapTap: AnyThink plays, ATCallbackListener rewards and autosaves in the Menu.
            var piggy = PiggyBank(Channel.TapTap, 10);
            piggy.DoubleTips();
            // AutoSave returns the saved JSON, so reading paperMoney from intSaveDict shows that
            // the reward was both granted and saved.
            Assert.Equal(70, (int)Game.AutoSave()["intSaveDict"]["paperMoney"]);
            Assert.Contains(("reward_ad", "reward_ad_show"), Umeng.Analytics.Events);
            // Closed before the reward, as the SDK reports it: nothing is granted.
            Game.Data.AddTips(5);
            // The listener is taken out by reflection so the test can fire the SDK's close
            // callback itself, with false as the reward flag; the 5 extra tips must not be
            // doubled.
            var listener = (ATRewardedVideoListener)typeof(ADManager).GetField("callbackListener", Any).GetValue(Game.Manager.adManager);
            listener.onRewardedVideoAdPlayClosed(ADManager.rewardID, false, new ATCallbackInfo());
            Assert.Equal(70, Game.Data.paperMoney);
            // Outside the Menu the reward is granted but not saved.
            Game.Manager.gameStatus = GameStatus.Open;
            piggy.DoubleTips();
            // 80 is 70 plus twice the 5 tips, while the save still holds 70, so in Open status the
            // reward skips the autosave.
            Assert.Equal((80, 70), (Game.Data.paperMoney, (int)Game.AutoSave()["intSaveDict"]["paperMoney"]));

            // ErSanSan: Meta.Ad plays and rewards through AD233; MoMoYu: the SDK's ad through ADMoMoYu,
            // rewarded on the next frame. AnyThink is never asked.
            foreach (var channel in new[] { Channel.ErSanSan, Channel.MoMoYu })
            {
                PiggyBank(channel, 10).DoubleTips();
                // Two frames give the MoMoYu reward, which lands on a later frame, time to arrive
                // before the money is checked.
                Engine.RunFrames(2);
                Assert.Equal(70, Game.Data.paperMoney);
                // PiggyBank clears the events on each pass, so this covers only the current
                // channel.
                Assert.DoesNotContain(Umeng.Analytics.Events, e => e.id == "reward_ad");
                Assert.Empty(Engine.Exceptions);
            }
        }
        finally { Singeton<UmengManager>.Instance.currentChannel = Channel.TapTap; }
    }

    [Fact]
    public void J57_AnalyticsAndAntiAddiction()
    {
        // Boot is logged so that the anti-addiction messages it prints can be matched below.
        var log = Logged(() => Boot(Channel.TapTap));
        Assert.Equal("TapTap", Umeng.Analytics.ChannelId);
        Assert.Equal(("open_app", null), Umeng.Analytics.Events[0]);
        Assert.Contains("防沉迷code500", log);
        Assert.Contains("玩家登录后判断当前玩家可以进行游戏", log);

        // The life-cycle listener outlives the scene load and forwards pause, resume and quit.
        var life = Build.Add<UmengAndroidLifeCycleCallBack>(null, "UmengLifeCycle");
        // The listener is created before the scene load it has to survive; the null check
        // afterwards uses Unity's equality, which a destroyed object fails.
        Game.Enter();
        Assert.True(life != null && Engine.ActiveScene == "Game");
        Engine.SetFocus(false);
        Engine.SetFocus(true);
        Application.Quit();
        // Losing focus, regaining it and quitting map, in that order, to the three recorded calls.
        Assert.Equal(new[] { "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.LifeCycle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J58_NetworkTime()
    {
        // The previous value is kept so the finally block can restore it for other tests.
        var old = Environment.GetEnvironmentVariable("NETWORK_TIME_URL");
        // Binding port 0 lets the OS pick a free port, and stopping the probe at once frees that
        // port for the HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // The server answers one request and sends only a Date header, so the expected time below
        // can only come from that header.
        Task.Run(async () =>
        {
            var ctx = await server.GetContextAsync();
            ctx.Response.Headers["Date"] = "Tue, 15 Nov 1994 08:12:31 GMT";
            ctx.Response.Close();
        });
        try
        {
            Environment.SetEnvironmentVariable("NETWORK_TIME_URL", url);
            // Comparing in UTC keeps the check independent of the machine's time zone.
            Assert.Equal(new DateTime(1994, 11, 15, 8, 12, 31, DateTimeKind.Utc), Singeton<NetWorkTime>.Instance.GetNetDateTime().ToUniversalTime());
            // Nothing listening there: the local time.
            Environment.SetEnvironmentVariable("NETWORK_TIME_URL", "http://127.0.0.1:9/");
            // With no server answering, the call falls back to the local clock; ten seconds leaves
            // room for the failed request to take a while.
            Assert.True(Math.Abs((Singeton<NetWorkTime>.Instance.GetNetDateTime() - DateTime.Now).TotalSeconds) < 10);
        }
        finally { Environment.SetEnvironmentVariable("NETWORK_TIME_URL", old); }
    }

    [Fact]
    public void J59_SdkHelpers()
    {
        // A millisecond timestamp of now turns back into its date.
        var now = TimeUtil.GetTimeStampLong();
        // Adding the timestamp's milliseconds to GetDateTime(0) must give the same date as
        // converting it directly, so both conversions share one origin and unit.
        Assert.Equal(TimeUtil.GetDateTime(0).AddMilliseconds(now), TimeUtil.GetDateTime(now));
        // A box two characters wide keeps only the ellipsis.
        var text = Build.Add<Text>(null, "Name");
        text.GetComponent<RectTransform>().sizeDelta = new Vector2(28, 20);
        // The five-character name cannot fit, so it collapses to the ellipsis alone rather than to
        // a shortened prefix.
        text.SetTextWithEllipsis("翻滚的菠萝");
        Assert.Equal("…", text.text);
    }

    /// <summary>
    /// Builds the section entity from its NameId and hands it with the item to ItemClickDelegate,
    /// which picks the demo action by those names.
    /// </summary>
    static void Click(string section, BaseListData item) => ItemClickDelegate.OnItemClick(new SecondLevelFunctionsEntity { NameId = section }, item);

    [Fact]
    public void J59_SdkDemoFunctions()
    {
        // The prefab hook supplies the MainDeskTop canvas and a Dialog whose title, OK and cancel
        // fields are set by reflection, because the demo functions load both.
        Boot(Channel.TapTap, () =>
        {
            Build.Prefab("Prefabs/MainDeskTop", d => d.AddComponent<Canvas>());
            Build.Prefab("Prefabs/Dialog", d =>
            {
                var dialog = d.AddComponent<Dialog>();
                Game.Set(dialog, "_titleText", Build.Add<Text>(d, "Title"));
                Game.Set(dialog, "_okButton", Build.Add<Button>(d, "Ok"));
                Game.Set(dialog, "_cancelButton", Build.Add<Button>(d, "Cancel"));
            });
        });
        var camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        var rewards = 0;
        // Counting calls to rewardCallBack shows that the rewarded ad granted exactly once.
        Game.Manager.adManager.rewardCallBack = () => rewards++;
        // The scene starts GameInit; the SDK answers its init, then a login, a query, a payment, an ad.
        var log = Logged(() =>
        {
            Engine.Build(() =>
            {
                Build.Add<GameInit>(null, "GameInit");
                Game.Set(Build.Add<GameEnter>(null, "GameEnter"), "_camera", camera);
            });
            // A Step after the start and after each of the first two clicks lets the previous
            // answer come in first, which keeps the toast order that the indices below rely on.
            Engine.Step();
            Click("login_function", new ThirdLevelFunctionsEntity { NameId = "login" });
            Engine.Step();
            Click("login_function", new ThirdLevelFunctionsEntity { NameId = "query_account_info" });
            Engine.Step();
            Click("payment_function", new ThirdLevelFunctionsEntity { NameId = "payment" });
            Click("login_function", new ThirdLevelFunctionsEntity { NameId = "check_if_visitors" });
            Click("ad", new ThirdLevelFunctionsEntity { NameId = "ad_fullscreen_rewarded" });
            Click("game_settings", new FourLevelFunctionsEntity { NameId = "trigger_crash" });
            Engine.Step();
        });
        var desk = GameObject.Find("MainDeskTop(Clone)");
        Assert.Equal(camera, desk.GetComponent<Canvas>().worldCamera);
        // The pattern keeps the two spaces the log prints after installID =; below, Skip(1) drops
        // the whole match, leaving the four ids, which must be non-empty and all different.
        var ids = Regex.Match(log, "deviceID = (.+)--installID =  (.+)--ssID = (.+)--userUniqueID=(.+)").Groups;
        Assert.Equal(4, ids.Values.Skip(1).Select(g => g.Value).Distinct().Count(v => v != ""));
        var openId = LiteDataUtil.GetOpenId();
        // Substring(7) drops the Toast prefix, and TrimEnd removes a carriage return left by
        // Windows line endings.
        var toasts = log.Split('\n').Where(l => l.StartsWith("Toast: ")).Select(l => l.Substring(7).TrimEnd('\r')).ToArray();
        Assert.Equal("SDK Init Success", toasts[0]);
        Assert.StartsWith("登录成功---openID:" + openId + "---token:", toasts[1]);
        Assert.Contains("\"open_id\":\"" + openId + "\"", toasts[2]);
        // Toasts 3 to 7 follow the click order: query, payment, visitor check, ad request, crash.
        Assert.Equal(new[]
        {
            "openID ==" + openId, "code = -1 || msg =not paid: no payment service", "isVisitor : False", "开始请求摸摸鱼全屏激励广告", "触发崩溃成功，请到崩溃平台查看",
        }, toasts.Skip(3).Take(5));
        Assert.StartsWith("播放广告成功", toasts[8]);
        Assert.Equal(1, rewards);
        Assert.NotEmpty(openId);

        // Closing the account asks first, in the dialog.
        Click("login_function", new ThirdLevelFunctionsEntity { NameId = "close_account" });
        // The confirmation dialog is instantiated from the registered Dialog prefab under
        // DialogManager's transform.
        var dialog = MonoSingletonBase<DialogManager>.Instance.transform.Find("Dialog(Clone)");
        Assert.Equal("确认要注销账号?", dialog.Find("Title").GetComponent<Text>().text);
        log = Logged(() =>
        {
            // Invoking onClick runs the confirm handler as a tap would, and the Step lets the
            // account-close answer be logged.
            dialog.Find("Ok").GetComponent<Button>().onClick.Invoke();
            Engine.Step();
        });
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Contains("Toast: 注销账号成功 message = " + openId, log);

        // The desk must still exist after entering the game scene, so it persists across the scene
        // load.
        Game.Enter();
        Assert.True(desk != null);
        Assert.Empty(Engine.Exceptions);
    }
}
