/*
 * Serving tests boot a full game with the customer layout and the kitchen, then play it through
 * Kitchen.Drag, Engine.RunUntil and Engine.RunSeconds, reading state back from GameManager,
 * DataManager and the objects under CanvasGamePlay. Setup boots and unlocks items, and Order opens
 * a fixed day and answers one customer's order. Cut, FillJuicer and MakeStrawberrySoda chain
 * together: a cut fruit goes into the bowl, the bowl into the juicer, the juicer into the cup, and
 * the cup under the ice cream machine. The static properties look objects up by path on each
 * access, so they find objects created after the boot. The money checks count down from the 50 the
 * player starts with.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// Serving customers (J22-J28): taking an order, making the juice in the kitchen, delivering it and
// being paid, patience running out, the trash, litter and switching work tables.
public class ServingTests
{
    static GameManager M => Game.Manager;
    static DataManager D => Game.Data;
    /// <summary>
    /// These lookups run again on each access, so a new cup or the next customer is found; Customer
    /// is null while no customer stands in the slot.
    /// </summary>
    static Transform Play => GameObject.Find("CanvasGamePlay").transform;
    static Transform Dialog => Play.Find("PanelMain/PanelDialog");
    static string Said => Dialog.Find("ImageDialogBg/TextDialog").GetComponent<Text>().text;
    static NormalNPC Customer => GameObject.Find("NPCSlot").GetComponentInChildren<NormalNPC>();
    static GameObject Board => Play.Find("PanelGamePlay1/CuttingBoard").gameObject;
    static Juicer Juicer => Kitchen.Get<Juicer>("PanelGamePlay2/Table/Juicer");
    static Cup Cup => GameObject.Find("Cup").GetComponent<Cup>();
    static GameObject Trash(int table) => Play.Find("PanelGamePlay" + table + "/TrashCan").gameObject;

    // Boots with the customers and the kitchen (unlocking the given items first), a player past the tutorial.
    static void Setup(params int[] unlocked)
    {
        // The prefab hook registers the NPC, UI and kitchen prefabs before the boot loads them.
        Game.Boot(() =>
        {
            PlayLayout.NormalNpcs();
            PlayLayout.UiPrefabs();
            Kitchen.Prefabs();
        });
        Game.Enter();
        // Unlocking happens before the play area and kitchen are built, so those items are already
        // bought when the shelves and machines appear.
        foreach (var id in unlocked) D.Unlock(id);
        PlayLayout.PlayArea();
        Kitchen.Build();
        M.guideManager.guideStatus = 16;
        // One step lets the newly built objects start before a test acts on them.
        Engine.Step();
    }

    // Opens day 11 (no story, rent, ad person or random event) for customers who order recipe
    // (a CustomNormal entry), waits until one has said it, answers and waits until the kitchen opens.
    static string Order(string recipe)
    {
        // Adding the difference lands on day 11 from whatever day the boot left; from day 1 it
        // adds 10.
        D.AddDay(11 - D.gameDay);
        // The seeded condition fixes how today's random draws come out, so the customers and their
        // timing repeat from run to run.
        Game.Seed(() => Random.Range(1, 101) > 40);
        GameObject.Find("ButtonOpen").GetComponent<ButtonOpen>().ButtonOpenOnClick();
        // Waits until the status leaves News before reading todayNormalJd.
        Assert.True(Engine.RunUntil(() => M.gameStatus != GameStatus.News));
        // First throws when no customer today orders this recipe, which fails the test early.
        var order = M.todayNormalJd.First(j => j["recipe"].ToString() == recipe);
        for (var i = 0; i < M.todayNormalJd.Count; i++) M.todayNormalJd[i] = order; // today everyone wants it
        Assert.True(Engine.RunUntil(() => Dialog.Find("ButtonAnswer_0").gameObject.activeInHierarchy), "no order");
        // Read before answering, because the answer closes the dialog.
        var said = Said;
        Dialog.GetComponent<PanelDialog>().ButtoDialogClick(0);
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.MakeJuice));
        return said;
    }

    // A shelf fruit onto the board (paid), the knife onto the board; returns the fruit once cut.
    static FruitBase Cut(FruitType type)
    {
        // The slot is found by the FruitType's number and the fruit by its name, so Strawberry is
        // Slot_2/Strawberry.
        Kitchen.Drag(Kitchen.Get<FruitBase>("PanelGamePlay1/Fruits/Slot_" + (int)type + "/" + type), Board);
        // The shelf keeps its fruit and a copy lands on the board, so the fruit to cut is looked
        // up there.
        var fruit = Board.GetComponentInChildren<FruitBase>();
        Kitchen.Drag(Kitchen.Get<Knife>("PanelGamePlay1/CuttingBoard/Knife"), Board);
        // Waits for both the cut flag and the image taking raycasts again, so the fruit can be
        // dragged on.
        Assert.True(Engine.RunUntil(() => fruit.isCut && fruit.GetComponent<Image>().raycastTarget));
        return fruit;
    }

    // A cut fruit into bowl 1, the bowl over the edge to the second table and into the juicer, then a liquid.
    static void FillJuicer(FruitType type, string liquid)
    {
        var bowl = Kitchen.Get<Bowl>("PanelGamePlay1/Table/BowlSlot1/Bowl");
        Kitchen.Drag(Cut(type), bowl.gameObject);
        // The edge carries the bowl to the second table in a slot of the same name, which the two
        // asserts check through the parent chain.
        Kitchen.Drag(bowl, Play.Find("PanelGamePlay1/Edge").gameObject);
        Assert.Equal("BowlSlot1", bowl.transform.parent.name);
        Assert.Equal("PanelGamePlay2", bowl.transform.parent.parent.parent.name);
        Kitchen.Drag(bowl, Juicer.gameObject);
        Kitchen.Drag(Kitchen.Get<LiquidBase>("PanelGamePlay2/Table/IceCreamMachine/" + liquid), Juicer.gameObject);
        // One second for the juicer to take in the bowl's fruit and the liquid.
        Engine.RunSeconds(1);
        Assert.Equal(new[] { (int)type }, Juicer.fruitsList);
        Assert.Empty(bowl.fruitsList);
    }

    // Makes the order of 2,9,16 (strawberry, soda, strawberry ice cream) up to the cup on the desk.
    static void MakeStrawberrySoda()
    {
        FillJuicer(FruitType.Strawberry, "Soda");
        Game.Seed(() => Random.Range(0, 145) < 100);        // this juice wears the juicer
        Juicer.MakeJuice();
        Assert.True(Engine.RunUntil(() => Juicer.status == Juicer.Status.Done));
        Kitchen.Drag(Juicer, Cup.gameObject);
        Assert.True(Engine.RunUntil(() => Cup.isFull));
        // Strawberry is 2 and soda 9, the first two ids of the order 2,9,16.
        Assert.Equal(new[] { 2, 9 }, Cup.recipeList);
        var machine = Kitchen.Get<IceCreamMachine>("PanelGamePlay2/Table/IceCreamMachine");
        Kitchen.Drag(Cup, machine.gameObject);
        // Index 1 is the strawberry flavour, which the cup records as id 16 and which J23 matches
        // to icecreamSprites[1].
        machine.SetIceType(1);
        machine.StartMachine();
        Assert.True(Engine.RunUntil(() => !Cup.onAnimation));
        Assert.Equal(16, Cup.iceCreamType);
        Cup.Complete();                                     // the straw button
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.Complete));
    }

    [Fact]
    public void J22_TakeOrder()
    {
        Setup();
        // The order holds two juices, 0,8 priced 10 and 1,9 priced 15, so the receipt has two
        // pages and recipeJuiceNum is 2.
        Assert.Equal("两杯：苹果汁和橙子苏打。", Order("0,8#10#1,9#15"));
        Assert.StartsWith("NormalNPC_", Customer.name);
        Assert.Equal(1, M.customerCount);
        Assert.Equal(2, M.recipeJuiceNum);
        Assert.False(Dialog.gameObject.activeSelf);
        var receipt = Kitchen.Get<ImageReceipt>("PanelMain/ImageReceipt");
        bool Shown(int group, int id) => receipt.transform.Find("Bg/Group" + group + "/" + id).gameObject.activeSelf;
        string Page() => receipt.transform.Find("Bg/Image/Text").GetComponent<Text>().text;
        Engine.RunSeconds(0.5f);
        Assert.Equal(0, receipt.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal("1 / 2", Page());
        Assert.True(Shown(0, 0) && Shown(1, 8) && !Shown(0, 1));
        receipt.ChangePage(true);
        // A second step forward still shows the last of the two pages.
        receipt.ChangePage(true);
        Assert.Equal("2 / 2", Page());
        Assert.True(Shown(0, 1) && Shown(1, 9) && !Shown(0, 0));
        for (var i = 0; i < 6; i++)                         // each tap a frame later than the last (60 frames, 50 physics steps a second)
        {
            receipt.OnPointerClick(new PointerEventData(EventSystem.current)); // zoom in
            Engine.RunSeconds(0.6f);
            Assert.Equal(Vector3.one, receipt.transform.localScale);
            // Press, step and release form one tap anywhere on screen.
            Input.Press();                                  // a tap anywhere shrinks it again
            Engine.Step();
            Input.Release();
            Engine.RunSeconds(0.6f);
            Assert.Equal(0.13f, receipt.transform.localScale.x, 3);
            Assert.True(receipt.transform.Find("ImageShrink").gameObject.activeSelf);
        }
        UnityEngine.Object.Destroy(Customer.gameObject);    // a customer destroyed otherwise than by leaving stops listening
        Engine.Step();
        Assert.DoesNotContain(Game.Listeners(EventType.TalkStart), l => l is NormalNPC);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J23_MakeJuice()
    {
        Setup(2, 9, 16);                                    // strawberries, soda and strawberry ice cream bought
        D.ChangeSkin("Cup", 95);                            // a cup skin: comments +10 %
        Order("2,9,16#20");
        // The juicer holds nothing yet, so the warning text is what the call produces.
        Juicer.MakeJuice();                                 // started empty: a warning
        Assert.Equal("榨汁材料不足", M.uiManager.canvasUI.transform.Find("ImageWarning(Clone)").GetComponentInChildren<Text>().text);
        MakeStrawberrySoda();
        Assert.Equal(50 - 3 - 2 - 4, D.paperMoney);         // fruit, liquid, ice cream
        // The cost is the 3 for the fruit, 2 for the soda and 4 for the ice cream.
        Assert.Equal(9, M.curCost);
        // The seeded wear takes a fifteenth of the durability: 100 - 6.667 = 93.333.
        Assert.Equal(100 - 100f / 15, D.juicerDurability, 3);
        var wave = Juicer.transform.Find("LiquidWave").GetComponent<RawImage>().color;
        Assert.Equal(new[] { 1, 93 / 255f, 93 / 255f }, new[] { wave.r, wave.g, wave.b });
        Assert.Null(Board.GetComponentInChildren<FruitBase>());
        var served = Play.Find("PanelMain/FrontDesk/DeskCupSlot/Cup(Clone)");
        Assert.Same(Cup.icecreamSprites[1], served.Find("IceCream").GetComponent<Image>().sprite); // the machine's strawberry ice cream
        Assert.True(served.Find("StrawSlot/Straw").gameObject.activeSelf);
        Assert.Equal(1, served.Find("IceCream").GetComponent<Image>().fillAmount);
        Assert.Empty(Cup.recipeList);                       // the cup is ready for the next juice
        Assert.Equal(1, M.taskManager.achievementProcess[1]);
        Assert.Equal(1.1f, D.mulDict[MulType.CommentMul], 3);   // the served cup's copy adds no bonus
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J23_LiquidDragHidesItsOwnSlot()
    {
        Setup(9, 10);
        var machine = Play.Find("PanelGamePlay2/Table/IceCreamMachine");
        float Alpha(string liquid) => machine.Find(liquid + "/Image").GetComponent<Image>().color.a;
        var drag = new PointerEventData(EventSystem.current);
        var soda = machine.Find("Soda").GetComponent<LiquidBase>();
        // While soda is dragged only its own slot image goes transparent; water and honey keep
        // full alpha.
        soda.OnBeginDrag(drag);
        Engine.Step();
        Assert.Equal((1f, 0f, 1f), (Alpha("Water"), Alpha("Soda"), Alpha("Honey")));
        soda.OnEndDrag(drag);                               // dropped nowhere
        Engine.Step();
        Assert.Equal(1, Alpha("Soda"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J23_LastMintOnBoard()
    {
        Setup(7);
        D.AddMint(1);
        Kitchen.Drag(Kitchen.Get<FruitBase>("PanelGamePlay1/Fruits/Slot_7/Mint"), Board);
        // Taking the last mint drops its count in itemStatusTable to 0, and the shelf mint stops
        // taking raycasts.
        Assert.Equal(0, D.itemStatusTable[7]);
        Assert.False(Kitchen.Get<Mint>("PanelGamePlay1/Fruits/Slot_7/Mint").GetComponent<Image>().raycastTarget); // none left on the shelf
        var mint = Board.GetComponentInChildren<Mint>();
        Engine.RunSeconds(0.6f);
        Kitchen.Drag(mint, Trash(1));                       // the mint on the board can still be taken
        Engine.RunSeconds(0.6f);
        Assert.True(mint == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J24_DeliverAndGetPaid()
    {
        Setup(2, 9, 16);
        Order("2,9,16#20");
        MakeStrawberrySoda();
        var customer = Customer;
        Kitchen.Drag(Kitchen.Get<DeskCupSlot>("PanelMain/FrontDesk/DeskCupSlot"), customer.gameObject);
        // One customer gives one rating, and Single throws if there are more.
        var rate = M.rateList.Single();                     // the recipe matched, less what waiting cost
        Assert.InRange(rate, 90, 99);
        // Sales are the price 20 scaled by the rate and truncated: a rate of 95 gives 19. Tips
        // scale 5 the same way: 4.75 becomes 4.
        Assert.Equal((int)(rate / 100f * 20), M.curSales);
        Assert.Equal((int)(rate / 100f * 5), M.curTips);
        Assert.True(Engine.RunUntil(() => Said.EndsWith("！")));
        Assert.Contains(Said, new[] { "完美！", "太好喝了！" });  // five stars
        Assert.True(Engine.RunUntil(() => customer == null));
        // 41 is the starting 50 less the 9 spent on the juice; the sales are in the money by the
        // time the customer is gone.
        Assert.Equal(41 + M.curSales, D.paperMoney);
        Assert.Equal(M.curTips, D.tips);
        Assert.Equal(1, M.taskManager.achievementProcess[0]);
        Assert.Equal(1, M.taskManager.achievementProcess[3]);
        Assert.Null(Play.Find("PanelMain/FrontDesk/DeskCupSlot/Cup(Clone)"));
        Assert.True(Engine.RunUntil(() => Customer != null)); // the next customer
        // Counts both the customer just served and the one who took their place.
        Assert.Equal(2, M.customerCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Rating_TwoJuices()
    {
        Setup();
        Order("0,8#10#1,9#15");
        M.SetGameStatus(GameStatus.Complete);               // handed over at once: no patience lost
        // The cups come in the opposite order to the order's juices, [1] then [0], and each is
        // still matched to its own recipe.
        EventCenter.Broadcast(EventType.GiveJuiceToNPC, new[] { new[] { 1 }, new[] { 0 } }.Select(j => j.ToList()).ToList());
        // 65 % of the 25 in prices is 16.25, truncated to 16, and 65 % of the 5 in tips is 3.25,
        // truncated to 3.
        Assert.Equal(65, M.rateList.Single());              // each matched to its recipe, each short of its liquid
        Assert.Equal(16, M.curSales);
        Assert.Equal(3, M.curTips);
        Assert.True(Engine.RunUntil(() => Said == "挺好喝的！"));  // four stars
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J25_PatienceRunsOut()
    {
        Setup();
        Order("3,8#15");
        var customer = Customer;
        // The larger limit gives the customer's patience time to run out with no juice handed
        // over.
        Assert.True(Engine.RunUntil(() => M.gameStatus == GameStatus.Complete, 90));
        Assert.True(Engine.RunUntil(() => customer == null));
        // A patience of 0 gives a rating of 0, and therefore no sales, and no money was spent.
        Assert.Equal(new[] { 0 }, M.patienceList);
        Assert.Equal(new[] { 0 }, M.rateList);
        Assert.Equal(0, M.curSales);
        Assert.Equal(50, D.paperMoney);
        Assert.Equal(1920, Play.Find("PanelGamePlay1").localPosition.x); // the kitchen closes
        Assert.Equal(700, Play.Find("PanelMain/ImageReceipt").localPosition.y);
        Assert.True(Engine.RunUntil(() => Customer != null));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J26_Trash()
    {
        Setup(2, 7, 11);
        Assert.True(Trash(1).transform.Find("Text").gameObject.activeSelf); // the first day's hint
        Kitchen.Drag(Kitchen.Get<FruitBase>("PanelGamePlay1/Fruits/Slot_2/Strawberry"), Trash(1));
        // The strawberry costs 3, so 50 becomes 47.
        Assert.Equal(47, D.paperMoney);                     // a fresh fruit is paid
        D.AddMint(2);
        Kitchen.Drag(Kitchen.Get<Mint>("PanelGamePlay1/Fruits/Slot_7/Mint"), Trash(1));
        // With two mints held, throwing one away leaves 1.
        Assert.Equal(1, D.itemStatusTable[7]);
        var bowl = Kitchen.Get<Bowl>("PanelGamePlay1/Table/BowlSlot1/Bowl");
        Kitchen.Drag(Cut(FruitType.Strawberry), bowl.gameObject);
        Kitchen.Drag(bowl, Trash(1));
        Engine.RunSeconds(0.6f);
        Assert.Empty(bowl.fruitsList);
        // Trashing the bowl empties it and returns it to its slot on the first table.
        Assert.Equal("PanelGamePlay1", bowl.transform.parent.parent.parent.name);
        FillJuicer(FruitType.Strawberry, "Water");
        // The juicer is emptied into the second table's trash can.
        Kitchen.Drag(Juicer, Trash(2));
        Assert.Empty(Juicer.fruitsList.Concat(Juicer.liquidList));
        Assert.False(Juicer.hasFruits || Juicer.hasLiquid);
        Kitchen.Drag(Kitchen.Get<Lemon>("PanelGamePlay2/Toppings/Lemon"), Cup.gameObject);
        Kitchen.Drag(Cup, Trash(2));
        Assert.Equal(-1, Cup.decorationType);
        Assert.False(Cup.transform.Find("DecorationSlots/Lemon").gameObject.activeSelf);
        Engine.RunSeconds(0.6f);
        Assert.Null(GameObject.Find("CanvasGamePlay/Strawberry"));
        // Three strawberries at 3 each (trashed, in the bowl, in the juicer), the water at 1 and
        // the lemon at 2.
        Assert.Equal(50 - 3 * 3 - 1 - 2, D.paperMoney);
        M.NextDay();
        // The first day's hint is gone once the next day starts.
        Assert.False(Trash(1).transform.Find("Text").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Toppings_OnePerCup()
    {
        Setup(12);
        var lemon = Play.Find("PanelGamePlay2/Toppings/Lemon").gameObject;
        Assert.False(lemon.activeSelf);                     // not bought
        // 11 is the lemon, as the cup's decorationType below shows; 12, unlocked in Setup, is the
        // umbrella.
        D.Unlock(11);
        Kitchen.Drag(lemon.GetComponent<Lemon>(), Cup.gameObject);
        Assert.True(Cup.transform.Find("DecorationSlots/Lemon").gameObject.activeSelf);
        Kitchen.Drag(Kitchen.Get<Umbrella>("PanelGamePlay2/Toppings/Umbrella"), Cup.gameObject);
        Assert.Equal(11, Cup.decorationType);               // one topping a cup, the second is not paid
        // Only the lemon's 2 is paid: 50 - 2 = 48.
        Assert.Equal(48, D.paperMoney);
        Engine.Step();
        // The refused umbrella stays on its shelf, and no copy is left loose under the play
        // canvas.
        Assert.NotNull(Play.Find("PanelGamePlay2/Toppings/Umbrella"));
        Assert.Null(Play.Find("Umbrella"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J23_DestroyedLockedItemsStayGone()
    {
        Setup();
        var rose = Play.Find("PanelGamePlay2/Toppings/Rose").gameObject; // not bought: hidden, waiting for Unlock
        var apple = Play.Find("PanelGamePlay1/Fruits/Slot_0").gameObject; // so is the apple's slot
        UnityEngine.Object.Destroy(rose);
        UnityEngine.Object.Destroy(apple);
        Engine.Step();
        // 14 is the rose and 0 the apple.
        D.Unlock(14);
        D.Unlock(0);
        Assert.False(rose.activeSelf);                      // their Unlock no longer runs
        Assert.False(apple.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void R6_IceCreamBoughtLater()
    {
        // Booted without the customer prefabs or the tutorial skip, since the test uses only the
        // kitchen.
        Game.Boot(() => Kitchen.Prefabs());
        Game.Enter();
        D.itemStatusTable.Remove(15);                       // no flavour yet
        PlayLayout.PlayArea();
        Kitchen.Build();
        Engine.Step();
        var machine = Kitchen.Get<IceCreamMachine>("PanelGamePlay2/Table/IceCreamMachine");
        Cup.isFull = true;                                  // a poured juice
        Kitchen.Drag(Cup, machine.gameObject);
        Assert.Equal("Table", Cup.transform.parent.name);   // refused
        // Unlocking a flavour after the build shows its button on the machine that already exists,
        // and the cup is then accepted.
        D.Unlock(16);
        Assert.True(machine.transform.Find("ButtonStrawberry").gameObject.activeSelf);
        Kitchen.Drag(Cup, machine.gameObject);
        Assert.Equal("CupSlot", Cup.transform.parent.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J27_Litter()
    {
        Setup();
        Order("3,8#15");
        Engine.RunSeconds(1.6f);                            // the first litter, with its hint
        var first = Play.Find("PanelGamePlay1/PanelGarbage").GetComponentInChildren<ImageGarbage>();
        Assert.Equal(new[] { first }, M.garbageList);
        Assert.Equal("点击桌面上的垃圾，及时清理！", GameObject.Find("CanvasGuide").transform.Find("Image/Text").GetComponent<Text>().text);
        Engine.RunSeconds(120);                             // two minutes of making juice later, more
        Assert.Equal(2, Play.Find("PanelGamePlay1/PanelGarbage").GetComponentsInChildren<ImageGarbage>().Length);
        // Clicking removes the litter from the list and counts toward the achievement; after its
        // fade the object goes inactive and back into the pool for reuse.
        first.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.DoesNotContain(first, M.garbageList);
        Assert.Equal(1, M.taskManager.achievementProcess[27]);
        Engine.RunSeconds(1.1f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Contains(first.gameObject, PanelGarbage.garbagePool);
        D.AutoSave();
        // The save's first line is parsed; garbageCount and garbageGuide both read 1 after one
        // click and one hint.
        var save = JObject.Parse(File.ReadAllLines(Path.Combine(Application.persistentDataPath, "Save", "AutoSave.json"))[0]);
        Assert.Equal(1, (int)save["intSaveDict"]["garbageCount"]);
        Assert.Equal(1, (int)save["intSaveDict"]["garbageGuide"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J28_SwitchTables()
    {
        Setup();
        Order("3,8#15");
        var one = Play.Find("PanelGamePlay1");
        var two = Play.Find("PanelGamePlay2");
        Engine.RunSeconds(1);
        // The two tables sit 1920 apart, with the first on screen.
        Assert.Equal((0f, 1920f), (one.localPosition.x, two.localPosition.x));
        Kitchen.Get<ButtonChangeScene>("PanelGamePlay1/ButtonNext").ChangePanel();
        Engine.RunSeconds(0.3f);
        Assert.True(M.uiManager.mask.gameObject.activeSelf); // the screen fades over
        Engine.RunSeconds(0.5f);
        // Changing panels slides both tables left by 1920 and ends with the mask hidden again.
        Assert.Equal((-1920f, 0f), (one.localPosition.x, two.localPosition.x));
        Assert.False(M.uiManager.mask.gameObject.activeSelf);
        Kitchen.Get<ButtonChangeScene>("PanelGamePlay2/ButtonBack").BackPanel();
        Engine.RunSeconds(0.8f);
        // Going back slides them to the starting positions.
        Assert.Equal((0f, 1920f), (one.localPosition.x, two.localPosition.x));
        Assert.Empty(Engine.Exceptions);
    }

    // The app leaves while a fruit is dragged from its shelf: the dragged fruit settles back and fades out,
    // and the shelf's fruit can be grabbed again.
    [Fact]
    public void J60_AppLeavesWhileDragging()
    {
        Setup(2);
        var shelf = Play.Find("PanelGamePlay1/Fruits/Slot_2");
        var fruit = shelf.Find("Strawberry").GetComponent<FruitBase>();
        var drag = new PointerEventData(EventSystem.current);
        fruit.OnBeginDrag(drag);
        fruit.OnDrag(drag);
        // While dragged, the fruit is moved out of its slot to the play canvas itself.
        Assert.Same(Play, fruit.transform.parent);
        Engine.SetFocus(false);
        Engine.SetFocus(true);
        Engine.RunSeconds(0.6f);
        Assert.True(fruit == null);
        Kitchen.Drag(shelf.GetComponentInChildren<FruitBase>(), Board);
        // Only one fruit is paid for across the abandoned drag and the second drag: 50 - 3 = 47.
        Assert.Equal(47, D.paperMoney);
        Assert.Empty(Engine.Exceptions);
    }
}
