using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Boots on a channel (a Singeton, kept across tests: J56 sets TapTap back at its end).</summary>
    static void Boot(Channel channel, Action prefabs = null)
    {
        Umeng.Analytics.Events.Clear();
        Umeng.Analytics.LifeCycle.Clear();
        Singeton<UmengManager>.Instance.currentChannel = channel;
        Game.Boot(prefabs);
    }

    /// <summary>What the game wrote to the log (toasts, SDK results) while act ran.</summary>
    static string Logged(Action act)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    [Fact]
    public void J56_RewardedAds()
    {
        Boot(Channel.TapTap);
        Game.Enter();
        var ads = Game.Manager.adManager;
        var coins = Game.Data.playerCoins;
        var rewards = 0;
        CallBack reward = () => { rewards++; Game.Data.AddCoins(20); };
        ads.ShowReward(reward);
        Assert.Equal(1, rewards);
        Assert.Equal(coins + 20, (int)Game.AutoSave()["intSaveDict"]["playerCoins"]);
        Assert.Contains(("reward_ad", "reward_ad_show"), Umeng.Analytics.Events);
        // Closed before the reward, as the SDK reports it: nothing is granted.
        var listener = (ATRewardedVideoListener)typeof(ADManager).GetField("callbackListener", Any).GetValue(ads);
        listener.onRewardedVideoAdPlayClosed(ADManager.rewardID, false, new ATCallbackInfo());
        Assert.Equal(1, rewards);
        // Outside the Menu the reward is granted but not saved.
        Game.Manager.gameStatus = GameStatus.Open;
        ads.ShowReward(reward);
        Assert.Equal((2, coins + 40, coins + 20), (rewards, Game.Data.playerCoins, (int)Game.AutoSave()["intSaveDict"]["playerCoins"]));

        try { OtherChannels(); }
        finally { Singeton<UmengManager>.Instance.currentChannel = Channel.TapTap; }
    }

    static void OtherChannels()
    {
        // ErSanSan: Meta.Ad plays and rewards through AD233; AnyThink is never asked.
        Boot(Channel.ErSanSan);
        Assert.Equal("ErSanSan", Umeng.Analytics.ChannelId);
        var rewards = 0;
        Game.Manager.adManager.ShowReward(() => rewards++);
        Assert.Equal(1, rewards);
        Assert.DoesNotContain(Umeng.Analytics.Events, e => e.id == "reward_ad");

        // MoMoYu: the start goes through ADMoMoYu and VGameCore.Init; its ShowReward does nothing.
        Boot(Channel.MoMoYu);
        Game.Manager.adManager.ShowReward(() => rewards++);
        Engine.RunFrames(2);
        Assert.Equal(1, rewards);
        Assert.DoesNotContain(Umeng.Analytics.Events, e => e.id == "reward_ad");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J57_AnalyticsAndAntiAddiction()
    {
        var log = Logged(() => Boot(Channel.TapTap));
        Assert.Equal("TapTap", Umeng.Analytics.ChannelId);
        Assert.Equal(("open_app", null), Umeng.Analytics.Events[0]);
        Assert.Contains("防沉迷code500", log);
        Assert.Contains("玩家登录后判断当前玩家可以进行游戏", log);

        // The life-cycle listener outlives the scene load and forwards pause, resume and quit.
        var life = Build.Add<UmengAndroidLifeCycleCallBack>(null, "UmengLifeCycle");
        Game.Enter();
        Assert.True(life != null && Engine.ActiveScene == "Game");
        Engine.SetFocus(false);
        Engine.SetFocus(true);
        Application.Quit();
        Assert.Equal(new[] { "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.LifeCycle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J58_NetworkTime()
    {
        var old = Environment.GetEnvironmentVariable("NETWORK_TIME_URL");
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(async () =>
        {
            var ctx = await server.GetContextAsync();
            ctx.Response.Headers["Date"] = "Tue, 15 Nov 1994 08:12:31 GMT";
            ctx.Response.Close();
        });
        try
        {
            Environment.SetEnvironmentVariable("NETWORK_TIME_URL", url);
            Assert.Equal(new DateTime(1994, 11, 15, 8, 12, 31, DateTimeKind.Utc), Singeton<NetWorkTime>.Instance.GetNetDateTime().ToUniversalTime());
            // Nothing listening there: the local time.
            Environment.SetEnvironmentVariable("NETWORK_TIME_URL", "http://127.0.0.1:9/");
            Assert.True(Math.Abs((Singeton<NetWorkTime>.Instance.GetNetDateTime() - DateTime.Now).TotalSeconds) < 10);
        }
        finally { Environment.SetEnvironmentVariable("NETWORK_TIME_URL", old); }
    }

    /// <summary>The SDK's Java side answering VGameCore.Init through the proxy it was given for GameInit.</summary>
    static void SdkInitAnswers(string method, params object[] args)
    {
        Delegate Of<T>(string name) => Delegate.CreateDelegate(typeof(T), typeof(GameInit).GetMethod(name, Any));
        var proxy = typeof(VAndroidCoreBase).GetNestedType("SDKInitCallback", Any);
        proxy.GetMethod(method).Invoke(Activator.CreateInstance(proxy, Of<Action<VInitSuccessInfo>>("InitSuccess"), Of<Action<int, string>>("InitFail")), args);
        Engine.Step();
    }

    static void Click(string section, BaseListData item) => ItemClickDelegate.OnItemClick(new SecondLevelFunctionsEntity { NameId = section }, item);

    [Fact]
    public void J59_SdkDemoFunctions()
    {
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
        Engine.Build(() =>
        {
            Build.Add<GameInit>(null, "GameInit");
            Game.Set(Build.Add<GameEnter>(null, "GameEnter"), "_camera", camera);
        });
        var desk = GameObject.Find("MainDeskTop(Clone)");
        Assert.Equal(camera, desk.GetComponent<Canvas>().worldCamera);

        var coins = Game.Data.playerCoins;
        var paper = Game.Data.paperMoney;
        var rewards = 0;
        Game.Manager.adManager.rewardCallBack = () => rewards++;
        var log = Logged(() =>
        {
            SdkInitAnswers("onInitSuccess", "d1", "i1", "s1", "u1");
            SdkInitAnswers("onInitFailed", 5, "x");
            VAbsAccount.GlobalLoginSuccessCallback(new VUser { OpenID = "open-1", Token = "tk" }, VLoginInvokeMode.NormalLogin);
            Click("payment_function", new ThirdLevelFunctionsEntity { NameId = "payment" });
            Click("login_function", new ThirdLevelFunctionsEntity { NameId = "check_if_visitors" });
            Click("ad", new ThirdLevelFunctionsEntity { NameId = "ad_fullscreen_rewarded" });
            Click("game_settings", new FourLevelFunctionsEntity { NameId = "trigger_crash" });
            Engine.RunFrames(2);
        });
        Assert.Equal(new[]
        {
            "SDK Init Success", "Init Fail errCode = 5, errMessage = x", "登录成功---openID:open-1---token:tk", "openID ==open-1",
            "code = -1 || msg =not paid: no payment service", "isVisitor : False", "开始请求摸摸鱼全屏激励广告", "触发崩溃成功，请到崩溃平台查看",
        }, log.Split('\n').Where(l => l.StartsWith("Toast: ")).Select(l => l.Substring(7).TrimEnd('\r')));
        Assert.Equal((coins, paper, 0), (Game.Data.playerCoins, Game.Data.paperMoney, rewards));

        // Closing the account asks first, in the dialog.
        Click("login_function", new ThirdLevelFunctionsEntity { NameId = "close_account" });
        var dialog = MonoSingletonBase<DialogManager>.Instance.transform.Find("Dialog(Clone)");
        Assert.Equal("确认要注销账号?", dialog.Find("Title").GetComponent<Text>().text);
        dialog.Find("Ok").GetComponent<Button>().onClick.Invoke();
        Assert.False(dialog.gameObject.activeSelf);

        Game.Enter();
        Assert.True(desk != null);
        Assert.Empty(Engine.Exceptions);
    }
}
