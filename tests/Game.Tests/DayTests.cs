/*
 * Plays whole game days through helpers that mirror the Player's clicks. Setup boots with the
 * needed prefabs and enters the Menu, Open seeds Random and opens the shop, Answer pages through a
 * visitor's dialog and picks a reply, and Deliver hands juices over at MakeJuice. Tests move the
 * calendar with Day before Open, because the visitor or event that comes differs by day. They then
 * assert money, relations, story flags and HUD text against DataManager and GameManager. Open,
 * Answer and Deliver are internal, so other test classes in the assembly can call them.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// The day (J11-J21): opening the shop, the day's visitors and story, the day end and the background.
public class DayTests
{
    /// <summary>
    /// Each accessor looks its object up again on every use, because Boot and scene loads replace
    /// the objects between tests and days.
    /// </summary>
    static GameManager M => Game.Manager;
    static DataManager D => Game.Data;
    static Transform Play => GameObject.Find("CanvasGamePlay").transform;
    static Transform Slot => GameObject.Find("NPCSlot").transform;
    static Transform Dialog => Play.Find("PanelMain/PanelDialog");
    static string Said => Dialog.Find("ImageDialogBg/TextDialog").GetComponent<Text>().text;
    /// <summary>
    /// Hud reads a Text under PanelTopUI by relative path, for example ImagePaperMoney/TextChange
    /// for the last paper money change.
    /// </summary>
    static Text Hud(string path) => GameObject.Find("PanelTopUI").transform.Find(path).GetComponent<Text>();

    // Boots with the NPCs and the panels the day instantiates, enters the Menu and adds the play area.
    static void Setup(string dataPath = null)
    {
        // The callback registers prefabs before resources are read, so the day can instantiate
        // NPCs, the bankruptcy and random event panels, and the four ending panels.
        Game.Boot(() =>
        {
            PlayLayout.StoryNpcs();
            PlayLayout.NormalNpcs();
            PlayLayout.UiPrefabs();
            Build.Prefab("Prefabs/UIPrefabs/PanelBankruptcy", p => p.AddComponent<PanelBankruptcy>());
            Build.Prefab("Prefabs/UIPrefabs/PanelRandomEvent", p =>
            {
                foreach (var t in new[] { "Text", "Button_1/Text", "Button_2/Text" }) Build.Add<Text>(p, "Image/Mask/ImagePage/" + t);
                Build.Add<Button>(p, "Image/Button_3");
                p.AddComponent<PanelRandomEvent>();
            });
            foreach (var (name, type) in Endings)
                Build.Prefab("Prefabs/UIPrefabs/" + name, p =>
                {
                    // Each ending prefab gets four images and one Text, and J17 reads the ending's
                    // first line from that Text.
                    for (var i = 0; i < 4; i++) Build.Add<Image>(p, "Image_" + i);
                    Build.Add<Text>(p, "Text");
                    p.AddComponent(type);
                });
        }, dataPath);
        // Enter reaches the Menu, the play area is added afterwards, and one Step runs a frame
        // with it in place.
        Game.Enter();
        PlayLayout.PlayArea();
        Engine.Step();
    }

    /// <summary>
    /// Pairs each ending's prefab name with the component Setup adds to it.
    /// </summary>
    static readonly (string, Type)[] Endings =
    {
        ("PanelEndStoryBEKris", typeof(PanelEndStoryKrisBE)), ("PanelEndStoryBEHunter", typeof(PanelEndStoryHunterBE)),
        ("PanelEndStoryHENormal", typeof(PanelEndStoryHENormal)), ("PanelEndStoryHEMonkey", typeof(PanelEndStoryHEMonkey)),
    };

    /// <summary>
    /// Day moves the calendar by the difference: at day 1, Day(4) calls AddDay(3).
    /// </summary>
    static void Day(int day) => D.AddDay(day - D.gameDay);

    // Presses ButtonOpen (the random event's 40 % roll decided by draws, none by default) and waits
    // until the News is shown or, on a day without News, has closed by itself.
    internal static void Open(Func<bool> draws = null)
    {
        // Seed finds a seed for which draws returns true and reinitialises Random with it, so the
        // game's next Random.Range calls repeat those draws. By default the first draw is above
        // 40, which means no random event.
        Game.Seed(draws ?? (() => Random.Range(1, 101) > 40));
        GameObject.Find("ButtonOpen").GetComponent<ButtonOpen>().ButtonOpenOnClick();
        // News is done when the status has left News, or when it is still shown but its title text
        // has been filled in.
        Assert.True(Engine.RunUntil(() => M.gameStatus != GameStatus.News || Play.Find("PanelNews/Image/TextTitle").GetComponent<Text>().text != ""));
    }

    // Waits until the visitor has said everything (a press turns each page), returns the last
    // words and clicks answer i, as its button does.
    internal static string Answer(int i)
    {
        var button = Dialog.Find("ButtonAnswer_" + i).gameObject;
        // Each poll presses, turning a page, until the answer button is active. The press is held
        // until Release.
        Assert.True(Engine.RunUntil(() => { Input.Press(); return button.activeInHierarchy; }), "no answer " + i);
        Input.Release();
        // The last words are read before clicking, because the click can change the dialog text.
        var said = Said;
        Dialog.GetComponent<PanelDialog>().ButtoDialogClick(i);
        return said;
    }

    // The counter hands the juices over as the game does: the last cup sets Complete, the cup slot
    // dropped on the customer broadcasts their ingredient lists.
    internal static void Deliver(params int[][] juices)
    {
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.MakeJuice));
        // The status is set to Complete by hand. Each int array then becomes a List<int> inside
        // one List, the shape GiveJuiceToNPC is broadcast with.
        M.SetGameStatus(GameStatus.Complete);
        EventCenter.Broadcast(EventType.GiveJuiceToNPC, juices.Select(j => j.ToList()).ToList());
    }

    /// <summary>
    /// Unity names instantiated copies with a (Clone) suffix, so the NPC's prefab name finds its
    /// copy under NPCSlot.
    /// </summary>
    static bool Came(string name) => Slot.Find(name + "(Clone)") != null;
    static bool CustomerCame() => Slot.GetComponentInChildren<NormalNPC>() != null;

    [Fact]
    public void J11_OpenShop()
    {
        Setup();
        Open();
        var news = Play.Find("PanelNews");
        Assert.Equal("果汁店开业", news.Find("Image/TextTitle").GetComponent<Text>().text);
        Assert.Equal(1080, Play.Find("ImageDoor").GetComponent<RectTransform>().anchoredPosition.y);
        news.GetComponent<PanelNews1>().GetCoins();
        Assert.False(news.gameObject.activeSelf);
        // GetCoins hides the news and leaves the Player with 20 coins.
        Assert.Equal(20, D.playerCoins);
        Assert.True(Engine.RunUntil(() => Came("Nico")));
        Answer(0);
        Deliver(new[] { 2, 8 });
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.Open && CustomerCame()));
        // Paper money goes from the starting 50 to 60 once Nico's juice is delivered and the next
        // customer has come.
        Assert.Equal(60, D.paperMoney);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J12_RandomEvent()
    {
        Setup();
        Day(4);
        // the event comes, the wallet is drawn, and its first choice gives event_2
        Open(() => Random.Range(1, 101) <= 40 && Random.Range(0, 4) == 0 && Random.Range(1, 3) == 2);
        // The 40 % roll passed, so the day is in RandomEvent rather than Open.
        Assert.Equal(GameStatus.RandomEvent, M.gameStatus);
        var panel = UnityEngine.Object.FindObjectOfType<PanelRandomEvent>();
        // The panel is given one second before its text is read.
        Engine.RunSeconds(1);
        var page = panel.transform.Find("Image/Mask/ImagePage");
        Assert.Equal("路人掉了钱包。", page.Find("Text").GetComponent<Text>().text);
        panel.ButtonOnClick(1);
        Assert.Equal("失主塞给你贝壳。", page.Find("Text").GetComponent<Text>().text);
        // The first choice adds 10 paper money: 50 + 10 = 60, shown on the HUD as +10.
        Assert.Equal(60, D.paperMoney);
        Assert.Equal("+10", Hud("ImagePaperMoney/TextChange").text);
        panel.ButtonOnClick(3);
        // Beggar's condition (MetJackson) is not met: the customers come next
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.Open && CustomerCame()));
        Assert.False(Came("Beggar"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<PanelRandomEvent>());

        // the other event strings the handler accepts
        var handler = new NPCEventHandler();
        // The empty string is passed too, and it must not throw.
        foreach (var e in new[] { "_coins,10", "_mint", "_rose", "_honey", "_camera", "_rent", "" }) handler.EventHandler(e);
        Assert.Equal(10, D.playerCoins);
        // Paper money drops from the 60 asserted above to 30, which matches the rent of 30 checked
        // next.
        Assert.Equal(30, D.paperMoney);
        Assert.Equal(30, M.curRent);
        // Each of the ids 7, 14, 10 and 150 must be in itemStatusTable after the item events.
        Assert.All(new[] { 7, 14, 10, 150 }, id => Assert.True(D.itemStatusTable.ContainsKey(id)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J13_Rent()
    {
        Setup();
        Day(8);
        Open();
        // Day 8 opens into Rent rather than Open.
        Assert.Equal(GameStatus.Rent, M.gameStatus);
        Assert.Equal("又到交房租的时候了，一共30贝壳。", Answer(0));
        Assert.True(Engine.RunUntil(() => Came("Hunter")));
        // 50 - 30 leaves 20 paper money after paying, with -30 on the HUD.
        Assert.Equal(20, D.paperMoney);
        Assert.Equal(30, M.curRent);
        Assert.Equal("-30", Hud("ImagePaperMoney/TextChange").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J14_AdPerson()
    {
        Setup();
        Day(3);
        Open();
        Assert.Equal(GameStatus.AdPerson, M.gameStatus);
        Assert.Equal("要不要也看看我的广告？", Answer(0));
        // Answer 0 to the ad person leaves 30 coins, and paper money ends at 60 with otherIncome
        // 10.
        Assert.Equal(30, D.playerCoins);
        Assert.True(Engine.RunUntil(() => Came("Jackson")));
        Assert.Equal(60, D.paperMoney);
        Assert.Equal(10, M.otherIncome);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J15_LitterFine()
    {
        Setup();
        Engine.Build(() =>
        {
            // Ten pieces of litter, each with a smoke child and one sprite, are placed in the play
            // area before day 2 opens.
            for (var i = 0; i < 10; i++)
            {
                var litter = Build.Add<Image>(Play.gameObject, "PanelMain/Litter/ImageGarbage_" + i).gameObject;
                Build.Go(litter, "ImageSmoke");
                litter.AddComponent<ImageGarbage>().sprites = new[] { new Sprite() };
            }
        });
        Day(2);
        Open();
        Assert.True(Engine.RunUntil(() => Came("ManagerFine")));
        Assert.Equal("店里垃圾太多了！罚款20贝壳。", Answer(0));
        Assert.True(Engine.RunUntil(() => Came("RedLady")));
        // The fine is recorded as 20 in curLost, and the fine visitor has left by the time RedLady
        // comes.
        Assert.Equal(20, M.curLost);
        Assert.False(Came("ManagerFine"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J16_StoryNpc()
    {
        Setup();
        Day(2);
        Open();
        Assert.Equal("你喜欢花吗？", Answer(0));          // 喜欢 → the "like" node
        Answer(0);                                          // _end,_set,LikeFlower,_re,10,_achievement,21
        Assert.Contains("LikeFlower", D.storyBrunchTable);
        // Her reply raises RedLady's relation to 10, and the good juice brings it to 20.
        Assert.Equal(10, M.npcManager.relationDict["RedLady"]);
        Deliver(new[] { 1, 8 });                            // the recipe: the good comment
        Assert.True(Engine.RunUntil(() => Said == "真好喝，谢谢你！"));
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.Open));
        Assert.Equal(65, D.paperMoney);
        Assert.Equal(20, M.npcManager.relationDict["RedLady"]);
        Assert.Equal(21, M.taskManager.achievementProcess[21]); // +10, +1, +10
        // The second Setup boots from this test's own data path, so the game resumes on day 3.
        M.NextDay();

        Setup(Application.persistentDataPath);              // day 3 from the autosave
        Open();
        Answer(1);                                          // the ad person, no ad
        Answer(0);                                          // Jackson: LikeFlower*flower*plain
        Assert.Equal("来一杯苹果汁吧。", Answer(0));      // the flower branch: _end,_set,MetJackson,_re,5
        Deliver(new[] { 2, 8 });                            // not the recipe: the bad comment
        Assert.True(Engine.RunUntil(() => Said == "不太对味。"));
        Assert.True(Engine.RunUntil(() => Came("RedLady"))); // her condition: LikeFlower,_re,RedLady,>5
        Answer(0);                                          // _leave,_re,5 and her event _rose
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.Open));
        Assert.Contains("MetJackson", D.storyBrunchTable);
        Assert.Equal(0, M.npcManager.relationDict["Jackson"]);
        Assert.Equal(25, M.npcManager.relationDict["RedLady"]);
        Assert.True(D.itemStatusTable.ContainsKey(14));
        Assert.Equal(80, D.paperMoney);                     // 65, the ad person's 10, half of 10
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J17_Endings()
    {
        var text = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/TextAssets/EndStory.json")));
        // Days 7 to 10 each lead to one ending, and the two bad ones, Kris and Hunter, also set
        // IslandFall.
        foreach (var (day, panel, key, bad) in new[]
                 {
                     (7, "PanelEndStoryBEKris", "BEKris", true), (8, "PanelEndStoryBEHunter", "BEHunter", true),
                     (9, "PanelEndStoryHENormal", "HENormal", false), (10, "PanelEndStoryHEMonkey", "HEMonkey", false),
                 })
        {
            Setup();
            Day(day);
            Open();
            if (day == 8) Answer(0);                        // the rent collector first
            if (day == 9) Answer(1);                        // the ad person first (no ad)
            Answer(0);                                      // _leave,_ending,<key>
            GameObject shown = null;
            // The lambda stores the found clone in shown for the assertions below.
            Assert.True(Engine.RunUntil(() => (shown = GameObject.Find(panel + "(Clone)")) != null));
            // Waits 1.1 seconds before comparing the panel's text with the first line of the
            // ending's entry in EndStory.json.
            Engine.RunSeconds(1.1f);
            Assert.Equal((string)text[key][0], shown.GetComponentInChildren<Text>().text);
            Assert.Equal(bad, D.storyBrunchTable.Contains("IslandFall"));
            Assert.Equal(0, Time.timeScale);
        }
        // when the story is over, time runs again and the day ends
        Assert.True(Engine.RunUntil(() => Play.Find("PanelDayEnd").gameObject.activeSelf, 60));
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PanelEndStoryHEMonkey(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J18_DayEndAndNextDay()
    {
        Setup();
        Day(11);
        Open();
        var dayEnd = Play.Find("PanelDayEnd");
        // served counts customers. RunUntil stops on day end or on a new customer, and the body
        // runs only for a customer, so a timeout (false) also ends the loop.
        var served = 0;
        // each customer served as soon as the kitchen opens, until closing (9:00 to 17:00, 3 game minutes a second)
        while (Engine.RunUntil(() => dayEnd.gameObject.activeSelf || CustomerCame()) && !dayEnd.gameObject.activeSelf)
        {
            var customer = Slot.GetComponentInChildren<NormalNPC>();
            Answer(0);
            // The current recipes are delivered as they are, so each customer gets what they asked
            // for.
            Deliver(M.curRecipeList.Select(r => r.ToArray()).ToArray());
            // Unity's overloaded == makes the destroyed customer compare equal to null.
            Assert.True(Engine.RunUntil(() => customer == null));
            served++;
        }
        Assert.True(M.isClose && dayEnd.gameObject.activeSelf);
        // At closing the door is back at the zero position, where in J11 it was at y 1080 while
        // open.
        Assert.Equal(Vector2.zero, Play.Find("ImageDoor").GetComponent<RectTransform>().anchoredPosition);
        var sales = M.curSales;
        Assert.True(sales > 0);
        Text Line(string t) => dayEnd.Find("ImageBook/" + t).GetComponent<Text>();
        Assert.Equal(sales.ToString(), Line("PanelText_1/TextSales").text);
        Assert.Equal("11", Line("PanelText_1/TextDate").text);
        Assert.Equal(served.ToString(), Line("PanelText_2/TextCustomer").text);

        // Items whose priceType is at most 1 are the candidates for today's sale.
        var onSale = JArray.Parse(M.resManager.GetTextAsset("StoreInfo").text)
            .Where(n => (int)n["priceType"] <= 1).Select(n => (int)n["id"]).ToList();
        var before = D.todayOnSaleId;
        // The seed is chosen so that the game's pick from the candidates differs from today's id,
        // which lets the change be asserted.
        Game.Seed(() => onSale[Random.Range(0, onSale.Count)] != before);
        dayEnd.GetComponent<PanelDayEnd>().NextDay();
        Assert.False(dayEnd.gameObject.activeSelf);
        var save = Game.AutoSave()["intSaveDict"];
        Assert.Equal(12, (int)save["gameDate"]);
        // The saved paper money is the starting 50 plus today's sales.
        Assert.Equal(50 + sales, (int)save["paperMoney"]);
        Assert.NotEqual(before, D.todayOnSaleId);
        Assert.Equal(D.todayOnSaleId, (int)save["todayOnSaleId"]);
        Assert.Equal(GameStatus.Menu, M.gameStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J19_Bankruptcy()
    {
        foreach (var restart in new[] { true, false })
        {
            Setup();
            // 50 - 80 leaves -30 paper money, and the day end turns that into bankruptcy instead
            // of day 2.
            D.AddPaperMoney(-80);
            M.SetGameStatus(GameStatus.DayEnd);
            var dayEnd = Play.Find("PanelDayEnd");
            Assert.True(Engine.RunUntil(() => dayEnd.gameObject.activeSelf));
            dayEnd.GetComponent<PanelDayEnd>().NextDay();
            var panel = UnityEngine.Object.FindObjectOfType<PanelBankruptcy>();
            Assert.Equal(1, D.gameDay);
            if (restart)
            {
                panel.RestartToday();                       // today again from the autosave
                // Restarting goes back through the Start scene, so the test waits for the start
                // panel before checking the reloaded day-1 values.
                Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoadingSceneManager>()?.startPanel.activeSelf == true));
                Assert.Equal(50, D.paperMoney);
                Assert.Equal(1, D.gameDay);
                continue;
            }
            panel.ClearDebt();                              // an ad pays the debt and 20 more
            Engine.Step();
            // The debt of 30 is paid plus 20 more, so paper money is 20 and the day moves on to 2.
            Assert.Equal(20, D.paperMoney);
            Assert.Equal(2, D.gameDay);
            Assert.False(dayEnd.gameObject.activeSelf);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PanelBankruptcy>());
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J20_Hud()
    {
        Setup();
        Engine.Build(() => Build.Add<Image>(Play.gameObject, "ImagePendant").gameObject.AddComponent<ImagePendant>());
        D.ChangeSkin("Pendant", 208);                       // the day lasts 480 × 1.2 game minutes
        Assert.StartsWith("小贴士：", Hud("TextTips").text);
        Day(11);
        Assert.Equal("第 11 天", Hud("TextGameDate").text);
        Open();
        Assert.True(Engine.RunUntil(CustomerCame));
        Answer(0);
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.MakeJuice));
        Engine.RunSeconds(5);                               // the customer's patience runs down
        var fill = GameObject.Find("ImagePatience").transform.Find("ImageFill").GetComponent<Image>().fillAmount;
        // After 5 seconds of MakeJuice the patience bar is expected to be between 85 % and 95 %
        // full.
        Assert.InRange(fill, 0.85f, 0.95f);

        new NPCEventHandler().EventHandler("_coins,25");
        D.AddPaperMoney(15);
        Engine.RunSeconds(1);
        Assert.Equal("25", Hud("ImagePlayerCoins/TextPlayCoins").text);
        // 50 + 15 = 65 paper money, and the coins read 25 from the _coins,25 event.
        Assert.Equal("65", Hud("ImagePaperMoney/TextPaperMoney").text);
        Assert.Equal("+25", Hud("ImagePlayerCoins/TextChange").text);
        Engine.RunSeconds(1.5f);
        // The +25 change label must be hidden within 2.5 seconds of the event.
        Assert.False(Hud("ImagePlayerCoins/TextChange").gameObject.activeSelf);

        M.gameTime = 1110;                                  // closing at 540 + 576: the sun sets
        // 1110 is 6 game minutes short of closing at 1116.
        Assert.True(Engine.RunUntil(() => M.isClose));
        Engine.RunSeconds(1.1f);
        var clock = GameObject.Find("ImageGameTime").transform;
        Assert.Equal(225, clock.Find("ImagePointer").rotation.eulerAngles.z, 0.5); // 180° on from 45°
        Assert.Equal(Vector3.zero, clock.Find("ImageSun").localScale);

        UnityEngine.Object.Destroy(Hud("TextTips").gameObject); // the destroyed tip stops listening to Load
        // One Step lets the destruction take effect before the listener table is checked.
        Engine.Step();
        Assert.DoesNotContain(Game.Listeners(EventType.Load), l => l is TextTips);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J21_WeatherAndAdCar()
    {
        // Day 31 gives weather 0 and day 52 gives weather 1. Each index picks the particle system
        // that plays, and the other must not play.
        foreach (var (day, weather) in new[] { (31, 0), (52, 1) })
        {
            Setup();
            Day(day);
            Open();
            var bg = GameObject.Find("PanelBg").transform;
            ParticleSystem Particle(int i) => bg.Find("Particle_" + i).GetComponent<ParticleSystem>();
            Assert.True(Particle(weather).isPlaying);
            Assert.False(Particle(1 - weather).isPlaying);
            var car = bg.Find("Bg/ImageBg").GetComponentInChildren<ADCar>();
            // The car can be tapped only once it is parked, and the wait is capped at 12.
            Assert.True(Engine.RunUntil(() => car.GetComponent<Image>().raycastTarget, 12)); // parked, it can be tapped
            Assert.Equal(960, car.GetComponent<RectTransform>().anchoredPosition.x, 1); // mid-screen
            var mask = bg.Find("Mask");
            Assert.Equal(weather == 1, mask.gameObject.activeSelf);
            // Weather 1 shows the mask at alpha 70/255, about 0.275, compared to 3 decimals.
            if (weather == 1) Assert.Equal(70f / 255f, mask.GetComponent<Image>().color.a, 3);
            // NextDay stops the weather particle and hides the mask again.
            M.NextDay();
            Assert.False(Particle(weather).isPlaying);
            Assert.False(mask.gameObject.activeSelf);
        }
        Assert.Empty(Engine.Exceptions);
    }
}
