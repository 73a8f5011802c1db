/*
 * Drives the store and money features through their panels. Each fact boots with Prefabs, enters
 * the game and, where needed, builds scene parts with Scene or inline. It then calls panel methods
 * and checks Game.Data, the AutoSave JSON and analytics events. Prefabs and the GameObject
 * overload of Item build the UI prefabs in code, with the child paths their scripts look up. The
 * UI, Target and Item helpers find objects again by name, guide state or icon sprite name. Draw
 * checks one lottery draw's tickets, coins and saved items against a set of owned ids that is
 * carried from draw to draw.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Store and money (issue 8): sign-in, store, skins, props, supply station, lottery.
public class StoreTests
{
    [Fact]
    public void J37_DailySignIn()
    {
        Game.Boot(Prefabs);
        // An earlier session: first started two days ago, signed in on that first day (of 9 sign-ins), now day 3.
        var first = DateTime.Now.Date.AddDays(-2);
        // Save values are written between Boot and Enter, so the daily bonus panel opens on them.
        Game.Data.SetString("firstStartTime", first.ToString());
        Game.Data.SetString("lastSignDate", first.AddHours(10).ToString());
        Game.Data.SetInt("signInfo", 1);
        Game.Data.SetInt("totalSignCount", 9);
        Game.Data.AddDay(2);
        Game.Enter();

        // Day 0 is signed and locked, day 1 was missed and offers a reissue, day 2 shows the
        // signable sprite, and day 3 does not yet take taps.
        var panel = UI().GetComponentInChildren<PanelDailyBonus>();
        var days = panel.signButtons;
        Assert.False(days[0].interactable);
        Assert.True(days[1].transform.Find("ImageReissue").gameObject.activeSelf);
        Assert.Same(panel.canSignSprite[0], days[2].image.sprite);
        Assert.False(days[3].image.raycastTarget);

        // Signing today pays 30 coins, stamps today's date as lastSignDate and enables the
        // total-count button.
        panel.ButtonOnClick(2);
        Assert.Equal(30, Game.Data.playerCoins);
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(Game.Data.GetString("lastSignDate")).Date);
        var total = panel.transform.Find("Image/ButtonTotalCount");
        Assert.True(total.GetComponent<Button>().interactable);

        panel.ButtonOnClick(1); // the missed day, made up with an ad: the cup 107
        // Making up day 1 hides its reissue mark, grants 107 and shows it as the reward; the total
        // becomes 9 + 2 = 11 and signInfo saves as 7.
        Assert.False(days[1].transform.Find("ImageReissue").gameObject.activeSelf);
        Assert.True(Game.Data.itemStatusTable.ContainsKey(107));
        Assert.Equal("107", panel.transform.Find("ImageRewardBg/ImageReward").GetComponent<Image>().sprite.name);
        Assert.Equal("11", total.Find("TextSignCount").GetComponent<Text>().text);
        Assert.Equal(7, (int)Game.AutoSave()["intSaveDict"]["signInfo"]);

        panel.GetTotalCountReward(); // 10 sign-ins
        panel.ClosePanelReward();
        // The total-count reward adds 50 coins (30 to 80) and 50 paper money (50 to 100), grants
        // 64, shows ImageBonus1 and disables the button.
        Assert.Equal((80, 100), (Game.Data.playerCoins, Game.Data.paperMoney));
        Assert.True(Game.Data.itemStatusTable.ContainsKey(64));
        Assert.True(total.Find("ImageBonus1").gameObject.activeSelf);
        Assert.False(total.GetComponent<Button>().interactable);
        Assert.Contains(("sign_in_day", "sign_in_day_3"), Umeng.Analytics.Events);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J38_Store()
    {
        Game.Boot(Prefabs);
        Game.Enter();
        // Scene builds the left menu that the store opens from.
        var left = Scene();
        var guide = GameObject.Find("CanvasGuide").transform;
        left.ShowStore();
        Engine.RunSeconds(0.2f);
        // Qualified because System and UnityEngine both declare Object.
        var store = UnityEngine.Object.FindObjectOfType<PanelStore>();
        Assert.Equal("购买制作果汁需要的食材", guide.Find("Image/Text").GetComponent<Text>().text);
        // The guide points its mask at the strawberry's buy button.
        Assert.Equal(Item(store, 2).transform.Find("ButtonBuy").gameObject, Target());

        Item(store, 2).Buy(); // the guide's strawberry, with paper money
        // The strawberry costs 20 (50 to 30), is marked as owned, and the guide moves on to the
        // close button.
        Assert.Equal(30, Game.Data.paperMoney);
        Assert.True(Item(store, 2).transform.Find("ImageHave").gameObject.activeSelf);
        Assert.Equal(store.transform.Find("ButtonClose").gameObject, Target());
        // Closing moves the guide to ButtonOpen with its next text and leaves guideStatus at 0.
        store.Close();
        Assert.Equal(UI().transform.Find("ButtonOpen").gameObject, Target());
        Assert.Equal("点击开始营业按钮进入游戏，开启果汁店的一天", guide.Find("Image/Text").GetComponent<Text>().text);
        Assert.Equal(0, Game.Data.GetInt("guideStatus"));
        // One frame lets the closed store be destroyed, so FindObjectOfType below returns the
        // newly opened one.
        Engine.Step();

        left.ShowStore();
        store = UnityEngine.Object.FindObjectOfType<PanelStore>();
        // Item 5 costs 30 coins, taking 40 down to 10.
        Game.Data.AddCoins(40);
        Item(store, 5).Buy(); // with coins
        Assert.Equal(10, Game.Data.playerCoins);
        // Item 6 needs two ads: the first shows 1/2 without granting the item, and the second
        // hides its buy button.
        Item(store, 6).Buy(); // two ads unlock it
        Assert.Equal("1/2", Item(store, 6).transform.Find("ButtonBuy/ImagePriceType/TextPrice").GetComponent<Text>().text);
        Assert.False(Game.Data.itemStatusTable.ContainsKey(6));
        Item(store, 6).Buy();
        Assert.False(Item(store, 6).transform.Find("ButtonBuy").gameObject.activeSelf);
        // itemStatusTable is saved as a JSON object keyed by id strings.
        var saved = (JObject)Game.AutoSave()["itemStatusTable"];
        Assert.True(saved.ContainsKey("2") && saved.ContainsKey("5") && saved.ContainsKey("6"));

        // A refused purchase changes nothing and opens PanelNotEnough, whose yes button closes it
        // and opens PanelRecharge.
        Item(store, 4).Buy(); // 60 paper money, 30 held
        Assert.Equal(30, Game.Data.paperMoney);
        Assert.False(Game.Data.itemStatusTable.ContainsKey(4));
        var notEnough = UI().GetComponentInChildren<PanelNotEnough>();
        notEnough.ButtonYes();
        Engine.Step();
        // Assert.False uses the Unity object's bool conversion, which is false once the object is
        // destroyed.
        Assert.False(notEnough);
        Assert.NotNull(UI().GetComponentInChildren<PanelRecharge>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J39_EquipSkin()
    {
        Game.Boot(Prefabs);
        Game.Enter();
        var left = Scene();
        var play = GameObject.Find("CanvasGamePlay");
        Engine.Build(() =>
        {
            // Each of these components sits on an Image named after its type, which the skins
            // re-sprite.
            foreach (var t in new[] { typeof(Tablecloth), typeof(Wallpaper), typeof(FrontDesk), typeof(Table1), typeof(Table2), typeof(ImageCeiling), typeof(ImagePendant), typeof(Knife) })
                Build.Add<Image>(play, t.Name).gameObject.AddComponent(t);
            // These three hold their sprite on a child named Image instead.
            foreach (var t in new[] { typeof(ImageFlag), typeof(Cashier), typeof(PiggyBank) })
                Build.Add<Image>(play, t.Name + "/Image").transform.parent.gameObject.AddComponent(t);
            Build.Add<Text>(play, "PiggyBank/Image/ImageTips/TextTips");
            Build.Go(play, "PiggyBank/ImageWarning");
            Build.Go(play, "DeskCupSlot");
            Build.Add<Image>(play, "Cup/ImageCup").transform.parent.gameObject.AddComponent<Cup>();
            var juicer = Build.Go(play, "Juicer");
            foreach (var i in new[] { "JuicerCover", "WaterFlow", "Button", "ImageJuicer", "Light/0", "Light/1", "Light/2" })
                Build.Add<Image>(juicer, i);
            Build.Go(juicer, "BowlAnimation/ImageCutFruits");
            Build.Go(juicer, "DurabilityUI");
            Build.Add<RawImage>(juicer, "LiquidWave").gameObject.AddComponent<LiquidWave>();
            Build.Add<Button>(juicer, "Button");
            Build.Add<Button>(juicer, "ButtonRepair");
            juicer.AddComponent<Juicer>();
        });
        // Each skin is unlocked, then used from its store item in this order; 401 and 404 both go
        // to Cashier, so 404, used later, is the one in effect.
        var skins = new[] { 25, 75, 68, 37, 203, 500, 401, 404, 300, 91, 112, 122 };
        foreach (var id in skins) Game.Data.Unlock(id);
        left.ShowStore();
        var store = UnityEngine.Object.FindObjectOfType<PanelStore>();
        foreach (var id in skins) Item(store, id).UseSkin();

        string Skin(string path) => play.transform.Find(path).GetComponent<Image>().sprite.name;
        // 68 skins both tables as 68_1 and 68_2, and 122 skins the juicer and its cover; 401 has
        // no entry because 404 replaced it.
        Assert.Equal(new[] { "25", "75", "68_1", "68_2", "37", "203", "500", "404", "300", "91", "112", "122", "122_Cover" },
            new[] { "Tablecloth", "Wallpaper", "Table1", "Table2", "ImageCeiling", "ImagePendant", "ImageFlag/Image", "Cashier/Image",
                "PiggyBank/Image", "Cup/ImageCup", "Knife", "Juicer/ImageJuicer", "Juicer/JuicerCover" }.Select(Skin));
        // mulDict holds the combined effect of the skins in use, checked to three decimals.
        var mul = Game.Data.mulDict;
        Assert.Equal(0.4f, mul[MulType.TipsMul], 3);
        Assert.Equal(0.9f, mul[MulType.PatienceSpeed], 3);
        Assert.Equal(0.25f, mul[MulType.SalesMul], 3); // 401's 0.15 taken off when 404 came on
        Assert.Equal(1.3f, mul[MulType.TipsMaxMul], 3);
        Assert.Equal(1.05f, mul[MulType.CommentMul], 3);
        Assert.Equal(0.3f, mul[MulType.CutMul], 3);
        // With skin 300 on the piggy bank its text reads 0/65.
        Assert.Equal("0/65", play.transform.Find("PiggyBank/Image/ImageTips/TextTips").GetComponent<Text>().text);
        Assert.Equal(404, Game.Data.curSkinDict["Cashier"]);
        // The cashier skin in use shows a disabled use button with its in-use label, while the
        // replaced 401 can be used again.
        var used = Item(store, 404).transform.Find("ButtonUse").GetComponent<Button>();
        Assert.False(used.interactable);
        Assert.Equal("已使用", used.GetComponentInChildren<Text>().text);
        Assert.True(Item(store, 401).transform.Find("ButtonUse").GetComponent<Button>().interactable);

        // FrontDesk carried the Table skin 68; once both images are destroyed and a frame passes,
        // later skin changes must leave them alone and raise no exceptions.
        var gone = new[] { "Wallpaper", "FrontDesk" }.Select(n => play.transform.Find(n).GetComponent<Image>()).ToArray();
        foreach (var image in gone) UnityEngine.Object.Destroy(image.gameObject);
        Engine.Step();
        Game.Data.ChangeSkin("Wallpaper", 74);
        Game.Data.ChangeSkin("Table", 67);
        Assert.Equal(new[] { "75", "68" }, gone.Select(i => i.sprite.name)); // destroyed, they no longer re-skin
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J40_BuyProps()
    {
        Game.Boot(Prefabs);
        Game.Enter();
        Scene().ShowStore();
        var store = UnityEngine.Object.FindObjectOfType<PanelStore>();
        Game.Data.AddCoins(10);
        // Item 600 opens PanelBuyProps inside the store instead of buying at once.
        Item(store, 600).Buy();
        var props = store.GetComponentInChildren<PanelBuyProps>();
        Assert.Equal("是否购买小经验书？", props.transform.Find("TextDescription").GetComponent<Text>().text);
        // Coins buy at 5 each, so 2 cost 10; a third would need 15 with only 10 held, so it is
        // refused.
        props.AddBuyNumWithCoins(2);
        props.AddBuyNumWithCoins(1); // 15 coins, 10 held: refused
        // One more is bought with paper money; Buy then spends 10 coins and 10 paper money (50 to
        // 40), brings item 600 to 3 and hides the panel.
        props.AddBuyNumWithPaperMoney(1);
        Assert.Equal("10", props.transform.Find("TextCoinsCost").GetComponent<Text>().text);
        Assert.Equal("1", props.transform.Find("TextBuyNumWithPaperMoney").GetComponent<Text>().text);
        props.Buy();
        Assert.Equal((0, 40), (Game.Data.playerCoins, Game.Data.paperMoney));
        Assert.Equal(3, Game.Data.itemStatusTable[600]);
        Assert.False(props.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J41_SupplyStation()
    {
        Game.Boot(Prefabs);
        Game.Enter();
        Scene();
        var button = UI().transform.Find("ButtonRecharge").GetComponent<ButtonRecharge>();
        button.OnClick(); // day 1: closed
        // ImageWarning is instantiated under the UI canvas, so its name carries Unity's (Clone)
        // suffix; it hides itself within 2 s.
        var warning = UI().transform.Find("ImageWarning(Clone)");
        Assert.Equal("补给站尚未开放", warning.GetComponentInChildren<Text>().text);
        Assert.Null(UI().GetComponentInChildren<PanelRecharge>());
        Engine.RunSeconds(2);
        Assert.False(warning.gameObject.activeSelf);

        Game.Data.AddDay(1);
        Game.Data.todayOnSaleId = 3; // 40 paper money
        button.OnClick();
        var recharge = UI().GetComponentInChildren<PanelRecharge>();
        var sale = recharge.transform.Find("Image/ImageOnSaleItem");
        // Sale item 3 shows 32 against its price of 40, and buying it takes paper money from 50 to
        // 18.
        Assert.Equal("32", sale.Find("ButtonBuy/ImagePriceType/Text").GetComponent<Text>().text);
        recharge.BuyOnSale();
        Assert.Equal(18, Game.Data.paperMoney);
        Assert.True(Game.Data.itemStatusTable.ContainsKey(3));
        Assert.False(sale.Find("ButtonBuy").gameObject.activeSelf);

        // Refreshing redraws todayOnSaleId, and both the icon and the save follow the current
        // value.
        recharge.RefreshOnSale(); // ad
        Assert.Equal(Game.Data.todayOnSaleId.ToString(), sale.Find("ImageIcon").GetComponent<Image>().sprite.name);
        Assert.Equal(Game.Data.todayOnSaleId, (int)Game.AutoSave()["intSaveDict"]["todayOnSaleId"]);
        // Each ad reward gives 20: coins 0 to 20, paper money 18 to 38.
        recharge.BuyAdCoin();
        recharge.BuyAdPaperMoney();
        Assert.Equal((20, 38), (Game.Data.playerCoins, Game.Data.paperMoney));

        // Free assistant 1002 goes into AssistantSlot with a countdown: one frame shows 04:59, 301
        // s reach 00:00, and the Complete status removes it and leaves the slot empty.
        recharge.BuyFreeAssistant(1002); // ad
        var slot = GameObject.Find("AssistantSlot").transform;
        var free = slot.GetComponentInChildren<AssistantFree>();
        Engine.Step();
        Assert.Equal("04:59", free.transform.Find("HealthUI/TextHealth").GetComponent<Text>().text);
        Engine.RunSeconds(301);
        Assert.Equal("00:00", free.transform.Find("HealthUI/TextHealth").GetComponent<Text>().text);
        Game.Manager.SetGameStatus(GameStatus.Complete);
        Engine.Step();
        Assert.False(free);
        Assert.Equal(0, slot.childCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J42_Lottery()
    {
        Game.Boot(Prefabs);
        Game.Enter();
        Scene().ShowLottery();
        var lottery = UI().GetComponentInChildren<PanelLoterry>();
        var buy = lottery.transform.Find("PanelBuyLottery");
        Game.Data.AddCoins(440);
        buy.gameObject.SetActive(true);
        var shop = buy.GetComponent<PanelBuyLottery>();
        // Nine PlusNum calls reach ten tickets, costing 400 at 40 each.
        for (var i = 0; i < 9; i++) shop.PlusNum();
        Assert.Equal("400", buy.Find("Image/TextCost").GetComponent<Text>().text);
        // 440 - 400 leaves 40 coins; the eleven tickets bring lotteryNum to 14, and the buy panel
        // closes.
        shop.Buy(); // 10 tickets and one free
        Assert.Equal((40, 14), (Game.Data.playerCoins, Game.Data.lotteryNum));
        Assert.False(buy.gameObject.activeSelf);
        buy.gameObject.SetActive(true);
        // An ad adds one ticket, for 15.
        shop.AdBuy();
        Assert.Equal("15", lottery.transform.Find("Image/ImageLotteryNum/TextLotteryNum").GetComponent<Text>().text);

        // Items owned before drawing seed the set that Draw compares against.
        var owned = Game.Data.itemStatusTable.Keys.ToHashSet();
        // A ten-card draw fills PanelCards and a single draw fills PanelCard; 15 - 10 - 1 leaves 4
        // tickets.
        Draw(lottery, 10, "PanelCards", owned);
        lottery.ClosePanelCard();
        Draw(lottery, 1, "PanelCard", owned);
        var card = lottery.transform.Find("PanelCard/Card0");
        // Tapping a card turns it, and after 0.7 s its back is hidden.
        card.GetComponent<LotteryCard>().OnPointerClick(new PointerEventData(EventSystem.current));
        Engine.RunSeconds(0.7f);
        Assert.False(card.Find("ImageBack").gameObject.activeSelf);

        var coins = Game.Data.playerCoins;
        lottery.StartLottery(10); // 4 tickets left: refused
        Assert.Equal((4, coins), (Game.Data.lotteryNum, Game.Data.playerCoins));
        Assert.Empty(Engine.Exceptions);
    }

    // A draw: each card shows a new item (now owned) or a duplicate (+40 coins); the result is saved.
    static void Draw(PanelLoterry lottery, int num, string panel, System.Collections.Generic.HashSet<int> owned)
    {
        // Coins and tickets are read before the draw so the changes can be checked after it.
        var (coins, tickets, duplicates) = (Game.Data.playerCoins, Game.Data.lotteryNum, 0);
        lottery.StartLottery(num);
        var cards = lottery.transform.Find(panel);
        Assert.True(cards.gameObject.activeSelf);
        for (var i = 0; i < num; i++)
        {
            var reward = cards.GetChild(i).Find("ImageFront/ImageReward").GetComponent<Image>().sprite;
            // owned.Add returns false for an id already held, which counts as a duplicate, and a
            // card without a sprite is skipped. For example, 3 duplicates in a ten-card draw must
            // add 120 coins.
            if (reward != null && !owned.Add(int.Parse(reward.name))) duplicates++;
        }
        Assert.Equal((tickets - num, coins + 40 * duplicates), (Game.Data.lotteryNum, Game.Data.playerCoins));
        var save = Game.AutoSave();
        // The saved item ids must match the owned set exactly, with both sides sorted as strings.
        Assert.Equal(owned.Select(i => i.ToString()).OrderBy(k => k), ((JObject)save["itemStatusTable"]).Properties().Select(p => p.Name).OrderBy(k => k));
        Assert.Equal(Game.Data.playerCoins, (int)save["intSaveDict"]["playerCoins"]);
    }

    /// <summary>
    /// Looked up by name on every call.
    /// </summary>
    static GameObject UI() => GameObject.Find("CanvasUI");

    /// <summary>
    /// Read fresh on each call, so it reports the guide's current step.
    /// </summary>
    static GameObject Target() => GameObject.Find("CanvasGuide").transform.Find("GuideMask").GetComponent<EventPermeate>().target;

    /// <summary>
    /// Matches on the Icon sprite's name; Single throws if no item, or more than one item, carries
    /// that id.
    /// </summary>
    static StoreItem Item(PanelStore store, int id)
        => store.GetComponentsInChildren<StoreItem>().Single(i => i.transform.Find("Icon").GetComponent<Image>().sprite.name == id.ToString());

    // The Game scene's parts these jobs use: the left menu, the shop door, the supply station button,
    // the assistant slot (with the free assistant 1002) and what an assistant looks up.
    static PanelLeftUI Scene()
    {
        var ui = UI();
        var play = GameObject.Find("CanvasGamePlay");
        PanelLeftUI left = null;
        Engine.Build(() =>
        {
            Build.Add<Image>(ui, "ButtonOpen");
            Build.Go(ui, "ButtonSave");
            Build.Add<ButtonRecharge>(ui, "ButtonRecharge");
            foreach (var b in new[] { "ButtonControl", "ButtonLottery", "ButtonHire" })
                Build.Add<Button>(ui, "PanelLeftUI/" + b);
            left = Build.Add<PanelLeftUI>(ui, "PanelLeftUI");
            Build.Go(play, "PanelMain/FrontDesk/ButtonTask/ImageHint");
            // The CuttingBoard tag goes on Smoke's parent, the CuttingBoard object itself.
            Build.Go(play, "CuttingBoard/Smoke").transform.parent.gameObject.tag = "CuttingBoard";
            Build.Add<Button>(play, "Straw").gameObject.tag = "Straw";
        });
        // Assistant 1002 is placed in the assistant area after the scene parts are built.
        PlayLayout.AssistantArea(PlayLayout.Assistant<AssistantFree>(1002));
        return left;
    }

    // The UI prefabs the store jobs instantiate, with the children and fields their scripts read.
    static void Prefabs()
    {
        Build.Prefab("Prefabs/UIPrefabs/ImageWarning", w =>
        {
            Build.Add<Text>(w, "Text");
            w.AddComponent<Image>();
            w.AddComponent<ImageWarning>();
        });
        Build.Prefab("Prefabs/UIPrefabs/PanelNotEnough", p => p.AddComponent<PanelNotEnough>());
        Build.Prefab("Prefabs/UIPrefabs/PanelDailyBonus", p =>
        {
            // Scenes.DailyBonus builds the panel, and then each sign button gets a particle
            // system.
            Scenes.DailyBonus(p);
            foreach (var day in p.GetComponent<PanelDailyBonus>().signButtons) day.gameObject.AddComponent<ParticleSystem>();
            // The empty suffix puts an Image on ImageRewardBg itself before its children are
            // added; the whole reward group is then hidden.
            foreach (var i in new[] { "", "/Image", "/ImageReward", "/ButtonShare", "/ButtonClose" })
                Build.Add<Image>(p, "ImageRewardBg" + i);
            Build.Hidden(p, "ImageRewardBg");
        });
        Build.Prefab("Prefabs/UIPrefabs/PanelStore", p =>
        {
            // Each segment gains a Page prefix: Ingredient/Fruits becomes
            // Image/PageIngredient/PageFruits/Viewport/Content.
            foreach (var page in "Ingredient/Fruits Ingredient/Drinks Ingredient/Toppings Ingredient/IceCream Decoration/Tablecloth Decoration/Wallpaper Decoration/Table Decoration/Ceiling Decoration/Pendant Decoration/Flag Decoration/Cashier Decoration/PiggyBank Decoration/Pot Decoration/Cup Upgrade/Knife Upgrade/Juicer Upgrade/Bowl Props".Split(' '))
                Build.Go(p, "Image/Page" + page.Replace("/", "/Page") + "/Viewport/Content");
            Build.Add<Image>(p, "ButtonClose");
            var props = Build.Add<PanelBuyProps>(p, "PanelBuyProps");
            // Each Text field is filled by reflection with a child named by capitalising the
            // field: textCoinsCost gets TextCoinsCost, the path J40 reads.
            foreach (var f in new[] { "textBuyNumWithCoins", "textBuyNumWithPaperMoney", "textCoinsCost", "textPaperMoneyCost", "textDescription" })
                Game.Set(props, f, Build.Add<Text>(props.gameObject, "T" + f.Substring(1)));
            props.gameObject.SetActive(false);
            Game.Set(p.AddComponent<PanelStore>(), "panelBuyProps", props);
        });
        Build.Prefab("Prefabs/UIPrefabs/StoreItem", i =>
        {
            Build.Add<Text>(i, "ButtonUse/Text").transform.parent.gameObject.AddComponent<Button>();
            Build.Add<Image>(i, "ButtonBuy");
            Build.Add<Text>(i, "ButtonBuy/ImagePriceType/TextPrice").transform.parent.gameObject.AddComponent<Image>();
            Build.Go(i, "ImageHave");
            Item(i).moneySprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        });
        Build.Prefab("Prefabs/UIPrefabs/StoreItemType2", i => Item(i));
        Build.Prefab("Prefabs/UIPrefabs/PanelRecharge", p =>
        {
            Build.Add<Image>(p, "Image/ImageOnSaleItem/ImageIcon");
            Build.Add<Text>(p, "Image/ImageOnSaleItem/ButtonBuy/ImagePriceType/Text").transform.parent.gameObject.AddComponent<Image>();
            Game.Set(p.AddComponent<PanelRecharge>(), "priceSprites", new[] { new Sprite(), new Sprite() });
        });
        Build.Prefab("Prefabs/UIPrefabs/PanelLottery", p =>
        {
            Build.Add<Text>(p, "Image/ImageLotteryNum/TextLotteryNum");
            // One card for single draws and ten for ten-card draws; each card panel also gets
            // ButtonClose, Text and an Image, and starts hidden.
            foreach (var (panel, n) in new[] { ("PanelCard", 1), ("PanelCards", 10) })
            {
                for (var c = 0; c < n; c++)
                {
                    var card = Build.Add<Image>(p, panel + "/Card" + c).gameObject;
                    Build.Go(card, "ImageBack");
                    Build.Add<Image>(card, "ImageFront/ImageReward");
                    Build.Go(card, "ImageFront/Text");
                    card.AddComponent<LotteryCard>();
                }
                Build.Go(p, panel + "/ButtonClose");
                Build.Go(p, panel + "/Text");
                Build.Go(p, panel).AddComponent<Image>();
                Build.Hidden(p, panel);
            }
            foreach (var t in new[] { "Image/TextNum", "Image/TextCost", "Image/ButtonAd/TextAdCount" })
                Build.Add<Text>(p, "PanelBuyLottery/" + t);
            // PanelBuyLottery starts hidden; J42 shows it before buying.
            Build.Hidden(p, "PanelBuyLottery").AddComponent<PanelBuyLottery>();
            p.AddComponent<PanelLoterry>();
        });
    }

    /// <summary>
    /// Adds the children that both store item prefabs share, TextName, TextDescription and Icon,
    /// and then the StoreItem component; StoreItemType2 gets nothing more.
    /// </summary>
    static StoreItem Item(GameObject i)
    {
        Build.Add<Text>(i, "TextName");
        Build.Add<Text>(i, "TextDescription");
        Build.Add<Image>(i, "Icon");
        return i.AddComponent<StoreItem>();
    }
}
