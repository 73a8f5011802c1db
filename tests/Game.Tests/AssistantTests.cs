using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Assistants and battles (J43-J49): hiring, attributes, props and skill books, an assistant at work, a battle.
public class AssistantTests
{
    /// <summary>
    /// The scene lookups below run again on every access, so after a second Setup inside one test
    /// they reach the rebuilt objects, not the destroyed ones.
    /// </summary>
    static DataManager D => Game.Data;
    static GameObject UI => Game.Manager.uiManager.canvasUI;
    static Transform Play => GameObject.Find("CanvasGamePlay").transform;
    static Transform Slot => GameObject.Find("AssistantSlot").transform;
    static PointerEventData Tap => new PointerEventData(EventSystem.current);
    /// <summary>
    /// Find gives null for a missing path, and the GetComponent call that follows then throws, so a
    /// wrong path fails the test.
    /// </summary>
    static string Text(Component root, string path) => root.transform.Find(path).GetComponent<Text>().text;
    static Transform Guide => GameObject.Find("CanvasGuide").transform;
    /// <summary>
    /// Invokes onClick directly, so it skips Button.OnPointerClick's checks on active, enabled and
    /// interactable. Use the handler itself to test a disabled button.
    /// </summary>
    static void Click(Component root, string path) => root.transform.Find(path).GetComponent<Button>().onClick.Invoke();

    // The warnings on screen, oldest first.
    static List<string> Warnings() => UI.transform.GetComponentsInChildren<ImageWarning>().Select(w => w.GetComponentInChildren<Text>().text).ToList();

    // Boots into the Menu with the play area, the kitchen, the battle's HP bar and the slot holding assistants
    // 1000, 1001, 1004 and the free one, 1002.
    static void Setup()
    {
        // The lambda adds this file's UI prefabs next to the story, NPC and kitchen ones. The
        // scene objects are built only after Game.Enter below.
        Game.Boot(() =>
        {
            PlayLayout.StoryNpcs();
            PlayLayout.NormalNpcs();
            PlayLayout.UiPrefabs();
            Kitchen.Prefabs();
            Prefabs();
        });
        Game.Enter();
        PlayLayout.PlayArea();
        Kitchen.Build();
        Engine.Build(() =>
        {
            var hp = Build.Add<Slider>(Play.gameObject, "ImageNPCHP");   // the battle's HP bar, popped in by its first update
            hp.transform.localScale = Vector3.zero;
            Build.Add<Image>(hp.gameObject, "ImageHPBG/ImageHP/ImageFill");
            Build.Add<Text>(hp.gameObject, "ImageHPBG/ImageHP/TextHP");
            Build.Add<Text>(hp.gameObject, "ImageTime/TextTime");
            // The bar's script gets three colour sprites.
            hp.gameObject.AddComponent<ImageNPCHP>().hpColorSprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        });
        // 1002 goes in as AssistantFree; the other three as AssistantBase.
        PlayLayout.AssistantArea(PlayLayout.Assistant<AssistantBase>(1000), PlayLayout.Assistant<AssistantBase>(1001),
            PlayLayout.Assistant<AssistantBase>(1004), PlayLayout.Assistant<AssistantFree>(1002));
        Engine.Step();
    }

    // Hired and put in the slot, as J43 does.
    static AssistantBase Hired(int id)
    {
        // Unlock marks the id as hired and ChangeSkin picks it for the slot. The Step lets the
        // slot rebuild before the child is read.
        D.Unlock(id);
        D.ChangeSkin("Assistant", id);
        Engine.Step();
        return Slot.GetComponentInChildren<AssistantBase>();
    }

    // Taps the assistant and opens the use panel behind prop button i (0-7 for 600-607) once the attributes have slid away.
    static T UsePanel<T>(AssistantBase assistant, int prop) where T : Component
    {
        assistant.OnPointerClick(Tap);
        var attributes = UI.GetComponentInChildren<PanelAssistantAttribute>();
        // Waits 1.5 s for the attribute panel to finish showing before its prop button is pressed.
        // Index 1 therefore opens item 601, which J45 stocks with D.AddItem(601, 2).
        Engine.RunSeconds(1.5f);
        attributes.transform.Find("Attributes/ImagePropBg/Scroll/Viewport/Content").GetChild(prop).GetComponent<Button>().onClick.Invoke();
        // One more second lets the use panel open; it is searched for under the attribute panel.
        Engine.RunSeconds(1);
        return attributes.GetComponentInChildren<T>();
    }

    static HireItem Item(int id)
        => UI.transform.GetComponentsInChildren<HireItem>().Single(i => i.transform.Find("ImagePhoto").GetComponent<Image>().sprite.name == id.ToString());

    /// <summary>
    /// activeSelf reads the child's own flag, even while a parent is hidden.
    /// </summary>
    static bool Shown(Component item, string child) => item.transform.Find(child).gameObject.activeSelf;

    [Fact]
    public void J43_HireAssistant()
    {
        Setup();
        var none = Play.Find("PanelMain/ImageNoAssistant").GetComponent<ImageNoAssistant>();
        none.OnPointerClick(Tap);                          // day 1: the hiring hall is closed
        // Exactly one warning on the canvas, and no hire panel.
        Assert.Equal(new[] { "招募站尚未开放" }, Warnings());
        Assert.Null(UI.GetComponentInChildren<PanelHire>());
        D.AddDay(1);
        none.OnPointerClick(Tap);
        var hire = UI.GetComponentInChildren<PanelHire>();
        Assert.True(Game.Manager.GetIsPause());
        // The hall offers three assistants.
        Assert.Equal(3, hire.GetComponentsInChildren<HireItem>().Length);
        Assert.Equal("60", Text(Item(1000), "TextPrice"));

        Item(1000).HireAssistant();                         // 60 paper money, 50 held
        Assert.NotNull(UI.GetComponentInChildren<PanelNotEnough>());
        Assert.False(D.itemStatusTable.ContainsKey(1000));
        // 50 + 20 = 70. Hiring 1000 for 60 then leaves the 10 asserted below, and 1004 takes all
        // 100 coins.
        D.AddPaperMoney(20);
        Item(1000).HireAssistant();
        D.AddCoins(100);
        Item(1004).HireAssistant();                         // 100 coins
        Assert.Equal((10, 0), (D.paperMoney, D.playerCoins));
        Assert.True(D.itemStatusTable.ContainsKey(1000) && D.itemStatusTable.ContainsKey(1004));
        Assert.True(Shown(Item(1004), "ButtonUse") && !Shown(Item(1004), "ButtonHire"));

        // Using 1000 and then 1004 leaves only 1004 in the slot. Only the last one used shows
        // ImageSelected.
        Item(1000).UseAssistant();
        Item(1004).UseAssistant();
        Engine.Step();
        Assert.Equal(1004, Slot.GetComponentInChildren<AssistantBase>().id);
        Assert.Equal(1, Slot.childCount);
        Assert.False(none.gameObject.activeSelf);
        Assert.True(Shown(Item(1000), "ButtonUse") && !Shown(Item(1000), "ImageSelected"));
        Assert.True(Shown(Item(1004), "ImageSelected") && !Shown(Item(1004), "ButtonUse"));
        Assert.Contains(("hire", "hire_use_1004"), Umeng.Analytics.Events);
        hire.Close();
        Engine.RunSeconds(1);
        // A destroyed panel compares as false through the Object's bool conversion.
        Assert.False(hire);
        Assert.False(Game.Manager.GetIsPause());

        var assistant = Slot.GetChild(0);                   // put to work
        Click(assistant, "ButtonWork");
        Assert.True(Shown(assistant, "ButtonPause") && !Shown(assistant, "ButtonWork"));
        Assert.Equal("30/30", Text(assistant, "HealthUI/TextHealth"));
        // After 0.6 s of work the guide shows its first assistant step and stores assistantGuide =
        // 1.
        Engine.RunSeconds(0.6f);
        Assert.Equal("每位店员都有属性和各自的特长，点击查看", Guide.Find("Image/Text").GetComponent<Text>().text);
        Assert.Equal(1, D.GetInt("assistantGuide"));
        // Engine.Exceptions holds what game scripts threw during the frames. Each test ends by
        // requiring it to be empty.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J43_HiredOnTheGuideDay()
    {
        Setup();
        EventCenter.Broadcast(EventType.AssistantGuide);   // day 1: the story lends the guide helper
        Hired(1004);
        Game.Manager.NextDay();                             // the guide helper leaves, the hired one stays
        Engine.Step();
        Assert.Equal(1004, Slot.GetComponentInChildren<AssistantBase>().id);
        Assert.False(Play.Find("PanelMain/ImageNoAssistant").gameObject.activeSelf);
        UnityEngine.Object.Destroy(Slot.gameObject);        // a destroyed slot stops listening to skin changes
        Engine.Step();
        // The slot's class name is used as it stands.
        Assert.DoesNotContain(Game.Listeners(EventType.ChangeSkin), l => l is AssistanSlot);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J44_AssistantAttributes()
    {
        Setup();
        D.AddDay(1);
        Play.Find("PanelMain/ImageNoAssistant").GetComponent<ImageNoAssistant>().OnPointerClick(Tap);
        // Tapping a hire item for an assistant not yet hired opens the attribute panel in its
        // locked state.
        Item(1001).OnPointerClick(Tap);                     // not hired yet: locked
        var locked = UI.GetComponentInChildren<PanelAssistantAttribute>();
        Assert.Equal("阿福", Text(locked, "AssistantPhoto/ImageName/TextName"));
        Assert.True(Shown(locked, "TextLock"));
        // A locked panel refuses the ex-prop panel and only warns.
        locked.ShowPanelUseExProp();
        Assert.Contains("该店员未解锁", Warnings());
        Engine.RunSeconds(1.5f);                            // shown
        locked.Close();
        // Two seconds let the close finish. The panel stops time while open (asserted below), so
        // timeScale must be back at 1 afterwards.
        Engine.RunSeconds(2);
        Assert.False(locked);
        Assert.Equal(1, Time.timeScale);
        UI.GetComponentInChildren<PanelHire>().Close();

        var assistant = Hired(1000);
        // 30 - 12 = 18, shown as "18/30"; the two 601 items appear on prop button 1.
        D.AddAssistantHealth(1000, -12);
        D.AddItem(601, 2);
        // Marks the first guide step as done, so closing the panel moves the guide on to
        // ButtonWork.
        D.SetInt("assistantGuide", 1);
        assistant.OnPointerClick(Tap);
        var panel = UI.GetComponentInChildren<PanelAssistantAttribute>();
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown(panel, "TextLock"));
        Assert.Equal(new[] { "1", "0/100", "18/30", "天生擅长烹饪，切水果更快" },
            new[] { "ImageLevel/TextLevel", "ImageLevel/TextEx", "ImageHealth/TextHealth", "TextStartSkillDescription" }.Select(t => Text(panel, "Attributes/" + t)));
        var skills = panel.transform.Find("Attributes/SkillArea/Scroll/Viewport/Content");
        // Seven skill items: the first, the born skill, starts at Lv.1; the fifth is locked.
        Assert.Equal(7, skills.childCount);
        Assert.Equal("Lv.1", Text(skills.GetChild(0), "ImageInfo/TextSkillLevel"));
        Assert.False(Shown(skills.GetChild(0), "ImageIconFrame/ImageLock"));
        Assert.True(Shown(skills.GetChild(4), "ImageIconFrame/ImageLock"));
        Assert.Equal("2", Text(panel.transform.Find("Attributes/ImagePropBg/Scroll/Viewport/Content").GetChild(1), "ImageNum/TextNum"));

        // The panel must finish showing before the press.
        Engine.RunSeconds(1.5f);
        var skill = skills.GetChild(0).GetComponent<AssistantSkillItem>();   // press and hold: the description
        var description = skill.transform.Find("ImageDescription");
        // While held, the description is moved under the canvas so it draws above the panel.
        // Releasing puts it back under its skill item.
        skill.OnPointerDown(Tap);
        Assert.True(description.gameObject.activeSelf);
        Assert.Same(UI.transform, description.parent);
        Assert.Equal(("烹饪", "切割速度+5%"), (Text(description, "TextName"), Text(description, "TextAddon")));
        skill.OnPointerUp(Tap);
        Assert.False(description.gameObject.activeSelf);
        Assert.Same(skill.transform, description.parent);

        panel.Close();                                      // the guide then points at ButtonWork
        Engine.RunSeconds(2);
        Assert.False(panel);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(assistant.transform.Find("ButtonWork").gameObject, Guide.Find("GuideMask").GetComponent<EventPermeate>().target);
        Assert.Equal("现在让莉莉娅开始工作", Guide.Find("Image/Text").GetComponent<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J45_ExProps()
    {
        Setup();
        var assistant = Hired(1000);
        // Health 20/30, topped up to the new maximum by the level-up below.
        D.AddAssistantHealth(1000, -10);
        D.AddItem(601, 2);
        var ex = UsePanel<PanelUseExProp>(assistant, 1);
        Assert.Equal("是否加速“莉莉娅”的升级？", Text(ex, "ImagePage/TextDescription"));
        Assert.Equal("0/3", Text(ex, "ImageBottom/ButtonFreeUse/TextADCount"));
        var prop = ex.propButtonList[1];
        for (var i = 0; i < 3; i++) Click(prop, "ImageUseNum/ButtonPlusNum");   // 2 held: the third is refused
        Assert.Equal("2", Text(prop, "ImageUseNum/TextUseNum"));
        // Two props add 200, so each gives 100.
        Assert.Equal("+200", Text(ex, "ImageLevel/TextAddNum"));
        ex.UseExProp();                                     // 200: level 2 (100) and 100 of 150
        Assert.Equal(0, D.itemStatusTable[601]);
        Assert.Equal(("2", "100/150"), (Text(ex, "ImageLevel/TextLevel"), Text(ex, "ImageLevel/Slider/TextHealth")));
        Assert.Equal("50/50", Text(assistant, "HealthUI/TextHealth"));   // a level-up refills health
        Assert.Contains("LevelUp", assistant.GetComponent<Animator>().triggers);
        // Warnings are checked in order: the level-up notice comes before the success message.
        Assert.Equal(new[] { "Level Up ↑", "使用成功" }, Warnings());

        // 100 + 50 = 150 fills level 2's bar, which gives level 3 and 0/200. The ad count becomes
        // 1/3.
        ex.FreeEx();                                        // an ad: +50, level 3
        Assert.Equal(("3", "0/200"), (Text(ex, "ImageLevel/TextLevel"), Text(ex, "ImageLevel/Slider/TextHealth")));
        Assert.Equal("1/3", Text(ex, "ImageBottom/ButtonFreeUse/TextADCount"));
        Assert.Contains(("hire", "hire_level_up_ad_1000"), Umeng.Analytics.Events);
        var attributes = UI.GetComponentInChildren<PanelAssistantAttribute>();
        // The attribute panel behind updates too.
        Assert.Equal("0/200", Text(attributes, "Attributes/ImageLevel/TextEx"));
        ex.Close();
        Engine.RunSeconds(1.5f);
        Assert.False(ex);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J46_HealthProps()
    {
        Setup();
        var assistant = Hired(1000);
        D.AddAssistantHealth(1000, -25);                    // tired: 5 of 30
        D.AddItem(603, 1);
        D.AddItem(604, 2);
        var health = UsePanel<PanelUseHealthProp>(assistant, 3);
        Assert.Equal("是否恢复“莉莉娅”的体力？", Text(health, "ImagePage/TextDescription"));
        Assert.Equal("5/30", Text(health, "ImageHealth/Slider/TextHealth"));
        // 30 % of 30 is 9, and 5 + 9 = 14.
        health.FreeHealth();                                // an ad: 30 % of 30
        Assert.Equal("14/30", Text(assistant, "HealthUI/TextHealth"));
        Assert.Equal("1/3", Text(health, "ImageBottom/ButtonFreeUse/TextADCount"));
        // One 603 and one 604 together add 40.
        Click(health.propButtonList[0], "ImageUseNum/ButtonPlusNum");
        Click(health.propButtonList[1], "ImageUseNum/ButtonPlusNum");
        Assert.Equal("+40", Text(health, "ImageHealth/TextAddNum"));
        health.UseHealthProp();                             // 14 + 40, up to 30
        Assert.Equal("30/30", Text(health, "ImageHealth/Slider/TextHealth"));
        Assert.Equal("30/30", Text(assistant, "HealthUI/TextHealth"));
        // The one 603 is gone; one of the two 604 remains.
        Assert.Equal((0, 1), (D.itemStatusTable[603], D.itemStatusTable[604]));

        // At full health neither the prop nor the ad is spent; the counts stay at 1 and 1/3.
        Click(health.propButtonList[1], "ImageUseNum/ButtonPlusNum");
        health.UseHealthProp();                             // full: nothing used
        health.FreeHealth();                                // full: no ad
        Assert.Equal(1, D.itemStatusTable[604]);
        Assert.Equal("1/3", Text(health, "ImageBottom/ButtonFreeUse/TextADCount"));
        // Only three warnings, in order: the ad's success, the props' success, then the
        // full-health message.
        Assert.Equal(new[] { "使用成功", "使用成功", "当前体力已满" }, Warnings());
        // The label carries the assistant id and the 40 restored.
        Assert.Contains(("hire", "hire_hp_up_1000_40"), Umeng.Analytics.Events);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J47_SkillBooks()
    {
        Setup();
        var assistant = Hired(1000);
        D.AddItem(607, 1);
        // The cut multiplier is read before any book, so the later check measures only the skill's
        // increase.
        var cut = D.mulDict[MulType.CutMul];
        var book = UsePanel<PanelUseSkillBook>(assistant, 7);
        Assert.Equal("是否对“莉莉娅”使用“技能书”？", Text(book, "ImagePage/TextDescription"));
        // Sets one book to use.
        book.AddUseNum(1);
        book.UseSkillBook();                                // no skill chosen
        var skills = book.transform.Find("ImagePage/Scroll/Viewport/Content");
        skills.GetChild(1).GetComponent<Button>().onClick.Invoke();   // cleaning, not learnt yet
        Assert.True(Shown(skills.GetChild(1), "ImageHighlight"));
        book.UseSkillBook();                                // 20: level 1
        // Cleaning goes from locked to Lv.1, and the only book is spent.
        Assert.Equal("Lv.1", Text(skills.GetChild(1), "ImageInfo/TextSkillLevel"));
        Assert.False(Shown(skills.GetChild(1), "ImageIconFrame/ImageLock"));
        Assert.Equal("0", Text(book, "ImagePage/ImageSkillBook/TextSkillBookNum"));
        Assert.Equal(0, D.itemStatusTable[607]);

        skills.GetChild(0).GetComponent<Button>().onClick.Invoke();   // cooking, the born skill counts double
        book.FreeSkillBook();                               // an ad: 40, level 2 and 20 of 40
        Assert.Equal(("Lv.2", "20/40"), (Text(skills.GetChild(0), "ImageInfo/TextSkillLevel"), Text(skills.GetChild(0), "ImageInfo/TextSkillEx")));
        // Choosing cooking moves the highlight away from cleaning.
        Assert.False(Shown(skills.GetChild(1), "ImageHighlight"));
        Assert.Equal("1/3", Text(book, "ImageBottom/ButtonFreeUse/TextADCount"));
        // Compared to three decimal places.
        Assert.Equal(cut + 0.05f, D.mulDict[MulType.CutMul], 3);   // the assistant at the board cuts faster
        // Two successful uses give two pairs of level-up and success warnings, after the first
        // refusal.
        Assert.Equal(new[] { "请选择技能", "技能等级提升", "使用成功", "技能等级提升", "使用成功" }, Warnings());
        // The label records the skill (Clean) and the 20 points it got.
        Assert.Contains(("hire", "hire_skill_up_1000_Clean_20"), Umeng.Analytics.Events);
        book.Close();
        Engine.RunSeconds(1.5f);
        Assert.False(book);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J48_AssistantAtWork()
    {
        Setup();
        D.Unlock(1);                                        // RedLady's recipe 1,8 on day 2
        var data = D.AssistantDict["1000"];
        data.skillLv[1] = 1;                                // cleaning
        data.skillLv[3] = 5;                                // the juicer
        data.health = 11;                                   // enough for one juice
        var assistant = Hired(1000);
        Click(assistant, "ButtonWork");
        D.AddDay(1);
        DayTests.Open();
        DayTests.Answer(0);
        DayTests.Answer(0);                                 // _end: MakeJuice, and the day's first litter
        var cup = Kitchen.Get<Cup>("PanelGamePlay2/Table/Cup");
        var mask = Play.Find("PanelGamePlay2/Mask").gameObject;
        // RunUntil's result is asserted, so a timeout fails the test: up to 5 s for the mask to
        // appear, then up to 30 s for the cup to fill.
        Assert.True(Engine.RunUntil(() => mask.activeSelf, 5));
        Assert.True(Engine.RunUntil(() => cup.isFull, 30));   // sliced, juiced and poured
        Assert.False(mask.activeSelf);
        Assert.Equal(new[] { 1, 8 }, cup.recipeList.OrderBy(i => i));
        Assert.Empty(Game.Manager.garbageList);             // the litter cleaned
        Assert.Equal((46, 4), (D.paperMoney, Game.Manager.curCost));   // fruit 3, water 1
        Assert.Equal(11, data.ex);                          // 5 + 5 + 1
        Assert.Equal("0/30", Text(assistant, "HealthUI/TextHealth"));  // 11 - 5 - 5 - 1: asleep
        Assert.False(Shown(assistant, "ButtonWork") || Shown(assistant, "ButtonPause"));
        Assert.Equal("Sleep", assistant.GetComponent<Animator>().triggers.Last());
        cup.Complete();                                     // the straw, and the juice handed over
        Engine.RunSeconds(1.1f);
        // Drags the desk cup slot onto RedLady to hand the juice over.
        Kitchen.Drag(Kitchen.Get<DeskCupSlot>("PanelMain/FrontDesk/DeskCupSlot"), GameObject.Find("RedLady(Clone)"));
        Assert.True(Engine.RunUntil(() => Game.Manager.gameStatus == GameStatus.Open));
        // The order pays 15: 46 before delivery, 61 after.
        Assert.Equal(61, D.paperMoney);
        Assert.Empty(Engine.Exceptions);

        // A second Setup in the same test rebuilds the scene. The helpers find the new objects by
        // name again.
        Setup();                                            // the free assistant: slices for 2, leaves when its time is up
        D.Unlock(1);
        EventCenter.Broadcast(EventType.ChangeSkin, "Assistant", 1002);   // as PanelRecharge.BuyFreeAssistant does after its ad
        Engine.Step();
        var free = Slot.GetComponentInChildren<AssistantFree>();
        Click(free, "ButtonWork");
        // the machine's cream stream would pile up for five minutes: its creams end by an animation event the stand-in's Animator never plays
        Object.Destroy(Kitchen.Get<CreamCreator>("PanelGamePlay2/Table/IceCreamMachine/CreamCreator"));
        // Five simulated minutes run the free assistant's time down to 00:00.
        Engine.RunSeconds(300);
        Assert.Equal("00:00", Text(free, "HealthUI/TextHealth"));
        D.AddDay(1);
        DayTests.Open();
        DayTests.Answer(0);
        DayTests.Answer(0);
        var bowl = Kitchen.Get<Bowl>("PanelGamePlay1/Table/BowlSlot1/Bowl");
        // Waits until the bowl, three parents up, sits under PanelGamePlay2.
        Assert.True(Engine.RunUntil(() => bowl.transform.parent.parent.parent.name == "PanelGamePlay2", 10));
        Assert.Equal(new[] { 1 }, bowl.fruitsList);
        Assert.Equal(48, D.paperMoney);
        DayTests.Deliver(new[] { 1, 8 });
        Engine.Step();
        // Delivering the order removes the free assistant: it is destroyed and the slot is left
        // empty.
        Assert.False(free);
        Assert.Equal(0, Slot.childCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J48_CleansOneLitterAtATime()
    {
        Setup();
        D.AssistantDict["1000"].skillLv[1] = 1;
        var assistant = Hired(1000);
        Click(assistant, "ButtonWork");
        // Puts an order in the list, so the MakeJuice broadcast finds one to work on.
        Game.Manager.curRecipeList.Add(new List<int> { 1, 8 });
        EventCenter.Broadcast(EventType.MakeJuice);         // an order while already at work
        for (var i = 0; i < 3; i++) Object.Instantiate(Resources.Load<GameObject>("Kitchen/ImageGarbage"), Play);
        Engine.RunSeconds(1.5f);                            // listed after their fade-in, one cleaned
        // Three litters were added and at least two remain after 1.5 s. Cleaning one cost one
        // health, 30 to 29.
        Assert.True(Game.Manager.garbageList.Count >= 2);
        Assert.Equal("29/30", Text(assistant, "HealthUI/TextHealth"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J48_CupsAlreadyServed()
    {
        Setup();
        Game.Manager.curRecipeList.Add(new List<int> { 1, 8 });
        Kitchen.Get<Cup>("PanelGamePlay2/Table/Cup").cupNum = 1;   // the player served the order's one cup
        Click(Hired(1000), "ButtonWork");
        Engine.RunSeconds(1.5f);
        // Passes as long as starting work on an order whose cup is already counted throws nothing.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J49_Battle()
    {
        // Each ending runs on a fresh Setup: "win" continues early, and the other two go through
        // the loss panel.
        foreach (var end in new[] { "win", "ad", "close" })
        {
            Setup();
            var assistant = Hired(1004);                    // security: joins the fight
            Click(assistant, "ButtonWork");
            D.AddDay(4);
            DayTests.Open();
            Play.Find("PanelNews").GetComponent<PanelNews1>().Close();
            Assert.True(Engine.RunUntil(() => GameObject.Find("Alpaca(Clone)") != null));
            var alpaca = GameObject.Find("Alpaca(Clone)").GetComponent<StoryNPC>();
            DayTests.Answer(0);                             // _battle,30,20
            var hp = Play.Find("ImageNPCHP");
            var mask = Play.Find("BattleMask(Clone)").GetComponent<EventPermeate>();
            Assert.Same(alpaca.gameObject, mask.target);
            Assert.Equal("捣乱的羊驼出现了，点击进行攻击！", Guide.Find("Image/Text").GetComponent<Text>().text);
            Assert.Equal("29/30", Text(hp, "ImageHPBG/ImageHP/TextHP"));   // the assistant's first blow
            Assert.Equal("29/30", Text(assistant, "HealthUI/TextHealth"));
            if (end == "win")
            {
                alpaca.OnPointerClick(Tap);
                // One tap takes 5: 24 of 30, and the slider shows 24 / 30 = 0.8.
                Assert.Equal("24/30", Text(hp, "ImageHPBG/ImageHP/TextHP"));
                Assert.Equal(0.8f, hp.GetComponent<Slider>().value, 3);
                while (alpaca.GetComponent<Image>().raycastTarget) alpaca.OnPointerClick(Tap);
                Assert.Equal("0/30", Text(hp, "ImageHPBG/ImageHP/TextHP"));
                Assert.True(Engine.RunUntil(() => !alpaca && Game.Manager.gameStatus == GameStatus.Open));
                Assert.False(mask);
                // The HP bar is hidden again at scale zero.
                Assert.Equal(Vector3.zero, hp.localScale);
                Assert.Equal("29/30", Text(assistant, "HealthUI/TextHealth"));   // it stopped with the battle
                Assert.False(Guide.Find("Image").gameObject.activeSelf);
                continue;
            }
            Engine.RunSeconds(10);
            // After ten seconds the bar is shown at full scale, and the timer reads 00:09.
            Assert.Equal(Vector3.one, hp.localScale);
            Assert.Equal("00:09", Text(hp, "ImageTime/TextTime"));
            Assert.True(Engine.RunUntil(() => UI.GetComponentInChildren<PanelBattleLose>() != null, 15));   // 20 s: lost
            Assert.False(alpaca);
            var lose = UI.GetComponentInChildren<PanelBattleLose>();
            Engine.RunSeconds(1.5f);
            // Watching the ad reopens the day (Open); closing the panel ends it (DayEnd), as
            // asserted below.
            if (end == "ad") lose.ShowAD();
            else lose.Close();
            Engine.RunSeconds(1.5f);
            Assert.False(lose);
            Assert.Equal(end == "ad" ? GameStatus.Open : GameStatus.DayEnd, Game.Manager.gameStatus);
            Assert.Contains(("battle_defeat", "battle_defeat_" + (end == "ad" ? "watch_ad" : "close")), Umeng.Analytics.Events);
        }
        // The last pass is "close", so the day-end panel is expected.
        Assert.True(Engine.RunUntil(() => Play.Find("PanelDayEnd").gameObject.activeSelf));   // the day ended
        Assert.Empty(Engine.Exceptions);
    }

    // The UI prefabs these jobs instantiate, with the children and fields their scripts read.
    static void Prefabs()
    {
        // Build.Prefab registers a builder under a resource path; Game.Set assigns a field by its
        // name.
        Build.Prefab("Prefabs/UIPrefabs/PanelNotEnough", p => p.AddComponent<PanelNotEnough>());
        Build.Prefab("Prefabs/UIPrefabs/PanelHire", p =>
        {
            Build.Go(p, "MainView/Scroll/View/Content");
            Build.Go(p, "ImageTop");
            p.AddComponent<PanelHire>();
        });
        Build.Prefab("Prefabs/UIPrefabs/HireItem", i =>
        {
            var item = i.AddComponent<HireItem>();
            foreach (var (field, name) in new[] { ("textPrice", "TextPrice"), ("textName", "TextName") }) Game.Set(item, field, Build.Add<Text>(i, name));
            foreach (var (field, name) in new[] { ("buttonHire", "ButtonHire"), ("buttonUse", "ButtonUse") }) Game.Set(item, field, Build.Add<Button>(i, name));
            Game.Set(item, "imagePhoto", Build.Add<Image>(i, "ImagePhoto"));
            Game.Set(item, "imageSelected", Build.Add<Image>(i, "ImageSelected"));
            // All three start hidden; J43 reads which ones HireItem turns on.
            foreach (var hidden in new[] { "ButtonHire", "ButtonUse", "ImageSelected" }) Build.Hidden(i, hidden);
        });
        // a skill in the attribute panel and the skill book panel: press and hold shows ImageDescription
        var skill = Build.Prefab("Prefabs/Assistant/SkillItem", s =>
        {
            s.AddComponent<Image>();
            s.AddComponent<Button>();
            Build.Add<Image>(s, "ImageInfo/ImageFill");
            foreach (var t in new[] { "ImageInfo/TextSkillLevel", "ImageInfo/TextSkillEx", "ImageDescription/TextName", "ImageDescription/TextDescription", "ImageDescription/TextAddon" })
                Build.Add<Text>(s, t);
            Build.Add<Image>(s, "ImageIconFrame/Image");
            foreach (var hidden in new[] { "ImageIconFrame/ImageLock", "ImageDescription", "ImageHighlight" }) Build.Hidden(s, hidden);
            s.AddComponent<AssistantSkillItem>();
        });
        Build.Prefab("Prefabs/UIPrefabs/PanelAssistantAttribute", p =>
        {
            p.AddComponent<Image>();
            Build.Add<Text>(p, "AssistantPhoto/ImageName/TextName");
            Build.Add<Image>(p, "AssistantPhoto/ImageFrameBg/ImagePhoto");
            foreach (var t in new[] { "ImageLevel/TextLevel", "ImageLevel/TextEx", "ImageHealth/TextHealth", "TextStartSkillDescription" })
                Build.Add<Text>(p, "Attributes/" + t);
            Build.Add<Slider>(p, "Attributes/ImageLevel/Slider");
            Build.Add<Slider>(p, "Attributes/ImageHealth/Slider");
            Build.Go(p, "Attributes/SkillArea/Scroll/Viewport/Content");
            Build.Go(p, "Attributes/ImagePropBg/Scroll/Viewport/Content");
            Build.Go(p, "ImageTop");
            Build.Go(p, "ImageBottom");
            Build.Add<Text>(p, "TextLock");
            var panel = p.AddComponent<PanelAssistantAttribute>();
            // The same skill prefab serves both the attribute panel and the skill book panel.
            panel.assistantSkillItemPrefab = skill;
            panel.assistantPropPrefab = Build.Prefab("Prefabs/Assistant/PropButton", b =>
            {
                b.AddComponent<Image>();
                b.AddComponent<Button>();
                Build.Add<Image>(b, "ImageIcon");
                Build.Add<Text>(b, "ImageNum/TextNum");
            });
            panel.panelUseSkillBookPrefab = Build.Prefab("Prefabs/Assistant/PanelUseSkillBook", b =>
            {
                Build.Go(b, "ImagePage/Scroll/Viewport/Content");
                foreach (var t in new[] { "ImagePage/ImageUseNum/TextUseNum", "ImagePage/TextDescription", "ImagePage/ImageSkillBook/TextSkillBookNum", "ImageBottom/ButtonFreeUse/TextADCount" })
                    Build.Add<Text>(b, t);
                // Mask starts hidden.
                Build.Hidden(b, "Mask");
                b.AddComponent<PanelUseSkillBook>().skillButtonPrefab = skill;
            });
        });
        // The ex panel has three props and the health panel four: J46 uses the first two, 603 and
        // 604.
        UsePanel<PanelUseExProp>("PanelUseExProp", "ImageLevel", 3);
        UsePanel<PanelUseHealthProp>("PanelUseHealthProp", "ImageHealth", 4);
        Build.Prefab("Prefabs/UIPrefabs/PanelBattleLose", p =>
        {
            Build.Go(p, "Image/Mask/ImagePage");
            p.AddComponent<PanelBattleLose>();
        });
    }

    // PanelUseExProp / PanelUseHealthProp: the description, the free (ad) count, the bar with its slider and
    // added amount, and one item per prop with its icon, count held and the number to use.
    static void UsePanel<T>(string name, string bar, int props) where T : MonoBehaviour => Build.Prefab("Prefabs/UIPrefabs/" + name, p =>
    {
        foreach (var t in new[] { "ImagePage/TextDescription", "ImageBottom/ButtonFreeUse/TextADCount", bar + "/Slider/TextHealth", bar + "/TextAddNum" })
            Build.Add<Text>(p, t);
        // Only the level bar shows a level number.
        if (bar == "ImageLevel") Build.Add<Text>(p, bar + "/TextLevel");
        // The slider goes on the bar's existing Slider object, whose TextHealth was added above.
        Build.Go(p, bar + "/Slider").AddComponent<Slider>();
        var list = Enumerable.Range(0, props).Select(i =>
        {
            var prop = Build.Go(p, "ImageProps/Prop" + i);
            Build.Add<Image>(prop, "ImageFrame/ImageIcon");
            Build.Add<Text>(prop, "ImageFrame/ImageNum/TextNum");
            Build.Add<Text>(prop, "ImageUseNum/TextUseNum");
            Build.Add<Button>(prop, "ImageUseNum/ButtonMinusNum");
            Build.Add<Button>(prop, "ImageUseNum/ButtonPlusNum");
            return prop.transform;
        }).ToList();
        // The list keeps Prop0 to PropN-1 in order, so propButtonList[i] is the i-th prop item.
        Game.Set(p.AddComponent<T>(), "propButtonList", list);
    });
}
