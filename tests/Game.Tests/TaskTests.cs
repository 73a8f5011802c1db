/*
 * Exercises the game's task panel (daily challenge and achievements), book (recipe and character
 * pages), guide panel and tutorial overlay inside a headless engine. Setup boots the game with
 * prefabs built in code, enters the menu and adds the scene objects the panels look up by path.
 * Each test opens a panel through a helper, calls its handlers directly, and advances time with
 * Engine.RunSeconds or Engine.Step so that animations finish and objects are destroyed. It then
 * checks texts, fill amounts, coins, saved values and analytics events, and ends by asserting that
 * Engine.Exceptions is empty.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Tasks, books and guides (issue 10): J50-J55.
public class TaskTests
{
    [Fact]
    public void J50_DailyChallenge()
    {
        // Each test boots a fresh game, so coins, paper money and challenge progress start from
        // the boot state.
        Setup();
        var tm = Game.Manager.taskManager;
        tm.curChallengeID = 2; // today's challenge: repair the juicer twice, for 15 coins
        Repair();
        var page = OpenTask().GetComponentInChildren<PageChallenge>();
        Assert.Equal("修理2次榨汁机", Find<Text>(page, "Image/ImageDescription/TextDescription").text);
        Assert.Equal("15", Find<Text>(page, "Image/ImageReward/TextReward").text);
        Assert.Equal(0.5f, Find<Image>(page, "Image/ImageBarBg/ImageBar").fillAmount);
        // The single claim is ignored while progress is short of the target, so neither the coins
        // nor the challenge id change.
        page.GetReward(false); // not done yet: nothing
        Assert.Equal(0, Game.Data.playerCoins);
        Assert.Equal(2, tm.curChallengeID);

        Repair();
        // The second repair completes the challenge, and completion turns on the task button's
        // hint.
        Assert.True(Hint().activeSelf);
        // The seed must be in place before the successful claim below, because the next challenge
        // is drawn when the reward is taken.
        Game.Seed(() => Random.Range(0, 12) == 2);    // the next challenge is the same: two paid repairs this time
        page.GetReward(false);
        Assert.Equal(15, Game.Data.playerCoins);
        // Claiming resets progress to 0 and loads the next challenge, whose expected text comes
        // from the TaskDescription asset through Description.
        Assert.Equal(0, tm.curChallengeProcess);
        var next = tm.curChallengeID;
        Assert.Equal(Description(next), Find<Text>(page, "Image/ImageDescription/TextDescription").text);
        Assert.Equal(0f, Find<Image>(page, "Image/ImageBarBg/ImageBar").fillAmount);

        Repair(0);
        Repair(0);
        page.GetReward(true);                         // the doubled reward plays an ad
        // A doubled claim adds twice the challenge's reward; with a reward of 15 the total is 15 +
        // 2 * 15 = 45.
        var coins = 15 + 2 * tm.challengeReward[next];
        Assert.Equal(coins, Game.Data.playerCoins);
        Assert.Equal(Description(tm.curChallengeID), Find<Text>(page, "Image/ImageDescription/TextDescription").text);
        // The autosave's int table must hold the new coin total, the new challenge id and zero
        // progress.
        var save = Game.AutoSave()["intSaveDict"];
        Assert.Equal(coins, (int)save["playerCoins"]);
        Assert.Equal(tm.curChallengeID, (int)save["curChallengeID"]);
        Assert.Equal(0, (int)save["curChallengeProcess"]);
        Assert.Contains(("book_page", "book_page_challenge_get"), Umeng.Analytics.Events);
        Assert.Contains(("book_page", "book_page_challenge_double"), Umeng.Analytics.Events);
        Object.FindObjectOfType<PanelTask>().Close();
        // Closing animates, so the test waits 1.5 s before expecting the clone to be gone and
        // Time.timeScale to be 1.
        Engine.RunSeconds(1.5f);
        Assert.Null(GameObject.Find("PanelTask(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J51_Achievements()
    {
        Setup();
        // The reminder is part of the scene built in Setup, not of the task panel.
        var reminder = Object.FindObjectOfType<AchievementReminder>();
        Game.Data.AddPaperMoney(2000); // earnings count toward achievement 5 (500, then 2000)
        // Both tiers complete at once, but the reminder shows them one at a time: the first name
        // now, the second after about two seconds.
        Assert.Equal("\"小有积蓄\"已完成", reminder.textName.text);
        Assert.True(Hint().activeSelf);
        Engine.RunSeconds(2.1f);
        Assert.Equal("\"富甲一方\"已完成", reminder.textName.text);

        var panel = OpenTask();
        // Opening the task panel clears the hint that the finished achievement turned on.
        Assert.False(Hint().activeSelf);
        panel.GetComponent<PanelTask>().ChangePage(1);
        // ChangePage(1) selects the second entry of rtPages, the achievement page, and 1.2 s lets
        // its list be built.
        Engine.RunSeconds(1.2f);
        var content = panel.transform.Find("PageTask/PageAchievement/Viewport/Content");
        Assert.Equal(30, content.childCount);
        var item = content.GetChild(0).GetComponent<AchievementItem>(); // the furthest along sorts first
        Assert.Equal("小有积蓄", Find<Text>(item, "TextTitle").text);
        // Progress reads "current / target" and is not capped, so 2000 earned against the 500 tier
        // shows "2000 / 500".
        Assert.Equal("2000 / 500", Find<Text>(item, "ImageBarBg/TextProcess").text);
        Assert.True(item.transform.Find("ImageHint").gameObject.activeSelf);

        // Claiming the first tier pays 20 coins and moves the same item on to its next tier, which
        // is already complete.
        item.GetReward(false);
        Assert.Equal(20, Game.Data.playerCoins);
        Assert.Equal("富甲一方", Find<Text>(item, "TextTitle").text);
        Assert.Equal("50", Find<Text>(item, "ImageReward/TextReward").text);
        item.GetReward(true);
        // The doubled claim on the 50-coin tier adds 2 * 50, so 20 + 100 = 120.
        Assert.Equal(120, Game.Data.playerCoins);
        Assert.True(item.transform.Find("ImageFinish").gameObject.activeSelf);
        Assert.False(item.transform.Find("ButtonReward").gameObject.activeSelf);
        // Once every tier is claimed the item moves to the last of the 30 siblings, index 29.
        Assert.Equal(29, item.transform.GetSiblingIndex());
        // The saved status 2 counts the two claimed tiers of achievement 5.
        Assert.Equal(2, (int)Game.AutoSave()["intSaveDict"]["achievementStatus_5"]);
        Assert.Contains(("book_page", "book_page_achievement_double"), Umeng.Analytics.Events);

        // A tier below its target pays nothing.
        var other = content.GetChild(0).GetComponent<AchievementItem>();
        // The item now at index 0 is a different achievement whose target has not been reached.
        other.GetReward(false);
        Assert.Equal(120, Game.Data.playerCoins);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J52_RecipeBook()
    {
        Setup();
        Game.Data.Unlock(2); // strawberry bought: strawberry juice (2, 8) is known
        var book = OpenBook();
        // Index 1 of book.page is the PageJuice object, because Setup fills the array in the order
        // PageTask, juice, character.
        book.ChangePage(1);
        Assert.Contains(("book_page", "book_page_open_recipe"), Umeng.Analytics.Events);
        var page = book.transform.Find("PageJuice");
        var buttons = page.Find("ButtonScroll/Viewport/Content").GetComponentsInChildren<Button>();
        // The recipe buttons are spawned from the ButtonJuice prefab into the scroll content.
        Assert.Equal(7, buttons.Length);
        buttons[0].onClick.Invoke();
        Assert.Equal("草莓汁", Find<Text>(page, "ImageText/TextName").text);
        Assert.Equal("单果", Find<Text>(page, "ImageTypeName/TextTypeName").text);
        // Shown returns the names of the active RecipeUI children, which Setup names by ingredient
        // id, so the recipe is ingredients 2 and 8.
        Assert.Equal(new[] { "2", "8" }, Shown(page.Find("ImageRecipeArea/RecipeUI")));
        Assert.False(buttons[0].interactable);

        buttons[1].onClick.Invoke(); // apple juice: apples not bought
        // A recipe that is not yet known shows a placeholder name and no ingredients.
        Assert.Equal("? ? ?", Find<Text>(page, "ImageText/TextName").text);
        Assert.Empty(Shown(page.Find("ImageRecipeArea/RecipeUI")));
        Assert.True(buttons[0].interactable);
        book.Close();
        Engine.RunSeconds(0.7f);
        // Unity's overloaded == reports a destroyed object as null, whereas the C# reference
        // itself is still set; that is why this is not Assert.Null.
        Assert.True(book == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J53_CharacterBook()
    {
        Setup();
        // The day count and Nico's relationship of 50 decide which photos and story buttons are
        // unlocked.
        Game.Data.AddDay(2);
        Game.Manager.npcManager.SetRelationship("Nico", 50);
        var book = OpenBook();
        book.ChangePage(2);
        var page = book.GetComponentInChildren<PageCharacter>();
        var photos = page.transform.Find("Photos");
        // Photos are indexed by character, 0 to 7, as built in Setup; a locked photo is not
        // interactable and shows its ImageLock.
        Assert.True(photos.GetChild(1).GetComponent<Button>().interactable); // RedLady, met on day 2
        Assert.False(photos.GetChild(2).GetComponent<Button>().interactable); // Jackson comes on day 3
        Assert.True(photos.GetChild(2).Find("ImageLock").gameObject.activeSelf);

        page.ShowNPCInfo(0);
        var info = page.transform.Find("PageCharacterInfo").GetComponent<PageCharacterInfo>();
        Assert.Equal("尼克", Find<Text>(info, "ImageName/TextName").text);
        // A relationship of 50 shows as a fill of 0.5 on the relationship bar.
        Assert.Equal(0.5f, Find<Image>(info, "ImageReBg/ImageReMask/ImageRe").fillAmount);
        // storyButtons[0..2] are ButtonStory1..3, so index 1 is the second story and index 2 the
        // third.
        Assert.True(info.storyButtons[1].interactable);
        Assert.False(info.storyButtons[2].interactable);
        Assert.True(info.storyButtons[2].transform.Find("ImageLock").gameObject.activeSelf);
        info.ShowStory(1);
        Assert.Equal("他每天都要跑遍全岛。", Find<Text>(info, "ScrollBg/View/TextStory").text);
        Assert.False(info.storyButtons[2].interactable); // story 3 stays locked below 100

        // ChangePage(true) moves to the next character who has been met.
        info.ChangePage(true);
        Assert.Equal("红夫人", Find<Text>(info, "ImageName/TextName").text);
        // RedLady's relationship was not raised, so her second story stays locked.
        Assert.False(info.storyButtons[1].interactable);
        info.ChangePage(true); // Jackson not met yet
        Assert.Equal("红夫人", Find<Text>(info, "ImageName/TextName").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J54_GameGuide()
    {
        Setup();
        var guide = OpenGuide();
        var buttons = guide.GetComponentsInChildren<Button>();
        // The guide panel spawns one button per page from the ButtonGuide prefab, in page order.
        Assert.Equal(new[] { "基础操作", "助手与战斗" }, buttons.Select(b => b.transform.Find("Text").GetComponent<Text>().text));
        buttons[0].onClick.Invoke();
        // Page0 has three sprites and Page1 has one (3 - 2 * i in Setup), so only Page0 has pages
        // to step through.
        var page = guide.transform.Find("Page0").GetComponent<GuidePage>();
        page.ChangePage(true);
        // Money is read after each step; reaching the last page pays once, taking it from 50 to
        // 55, and going back and forward again pays nothing.
        Assert.Equal(50, Game.Data.paperMoney);
        page.ChangePage(true);
        Assert.Equal(55, Game.Data.paperMoney);
        page.ChangePage(false);
        page.ChangePage(true);
        guide.Close();
        Assert.Equal(55, Game.Data.paperMoney);
        // A guide read to its end gets its ImageFinish mark on the selection button.
        Assert.True(buttons[0].transform.Find("ImageFinish").gameObject.activeSelf);
        buttons[1].onClick.Invoke(); // a one-page guide is read on opening
        Assert.Equal(60, Game.Data.paperMoney);
        guide.Close();
        // A second Close on a closing panel must not throw, and the panel is gone after one
        // Engine.Step.
        guide.Close();
        Engine.Step();
        Assert.True(guide == null);
        Assert.Equal(1f, Time.timeScale);

        guide = OpenGuide(); // read again: no more pay
        buttons = guide.GetComponentsInChildren<Button>();
        // The finish mark comes back when the panel reopens, and paging through the guide again
        // leaves paper money at 60.
        Assert.True(buttons[0].transform.Find("ImageFinish").gameObject.activeSelf);
        buttons[0].onClick.Invoke();
        guide.transform.Find("Page0").GetComponent<GuidePage>().ChangePage(true);
        guide.transform.Find("Page0").GetComponent<GuidePage>().ChangePage(true);
        Assert.Equal(60, Game.Data.paperMoney);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J55_TutorialOverlay()
    {
        Setup();
        var gm = Game.Manager.guideManager;
        // EventPermeate on the guide mask decides which click passes through; its target is the
        // object currently highlighted.
        var mask = GameObject.Find("CanvasGuide").transform.Find("GuideMask").GetComponent<EventPermeate>();
        var ui = GameObject.Find("CanvasUI").transform;
        // Clicking the task button while another object is highlighted opens nothing and leaves
        // the single finger and the mask in place.
        Click(Hint().transform.parent.gameObject); // the task button is not the highlighted one
        Assert.Null(ui.Find("PanelTask(Clone)"));
        Assert.Single(gm.finger);
        Assert.True(mask.gameObject.activeSelf);

        Click(ui.Find("PanelLeftUI/ButtonStore").gameObject);
        var store = ui.Find("PanelStore(Clone)");
        Assert.NotNull(store);
        // After 0.2 s the store has filled its item lists, and the mask targets the first fruit's
        // buy button.
        Engine.RunSeconds(0.2f);
        var buy = store.Find("Image/PageIngredient/PageFruits/Viewport/Content").GetChild(0).Find("ButtonBuy").gameObject;
        Assert.Equal(buy, mask.target);
        Assert.Equal("购买制作果汁需要的食材", GameObject.Find("CanvasGuide").transform.Find("Image/Text").GetComponent<Text>().text);

        Click(buy);
        // The purchase moves the guide on to its next step, whose target is the store's close
        // button.
        Assert.Equal(30, Game.Data.paperMoney);
        Assert.Equal(-3, gm.guideStatus);
        Assert.Equal(store.Find("ButtonClose").gameObject, mask.target);

        Click(store.Find("ButtonClose").gameObject);
        Engine.Step();
        Assert.True(store == null);
        Assert.Equal(ui.Find("ButtonOpen").gameObject, mask.target);
        Assert.Equal(0, gm.guideStatus);
        // The default -4 keeps a missing key from passing; the saved guide status must read 0.
        Assert.Equal(0, Game.Data.GetInt("guideStatus", -4));
        Assert.Empty(Engine.Exceptions);
    }

    // --- helpers ---

    static void Click(GameObject under)
    {
        // Clicks go through the guide mask as the input system would route them, with the mask
        // first and the intended object under it in hovered.
        var mask = GameObject.Find("CanvasGuide").transform.Find("GuideMask");
        var data = new PointerEventData(EventSystem.current) { hovered = { mask.gameObject, under } };
        // The handler is called directly, with no raycast, so only the hovered list decides what
        // is hit.
        mask.GetComponent<EventPermeate>().OnPointerClick(data);
    }

    /// <summary>
    /// A wrong path makes transform.Find return null, and the call then throws instead of failing
    /// an assertion.
    /// </summary>
    static T Find<T>(Component c, string path) => c.transform.Find(path).GetComponent<T>();

    /// <summary>
    /// Children are read in sibling order and filtered by activeSelf, so a child under an inactive
    /// parent still counts.
    /// </summary>
    static string[] Shown(Transform t) =>
        Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();

    /// <summary>
    /// Looked up fresh each time, because ButtonTask is only created in Setup's scene build.
    /// </summary>
    static GameObject Hint() => GameObject.Find("ButtonTask").transform.Find("ImageHint").gameObject;

    /// <summary>
    /// Challenge texts are stored under "Challenge", keyed by the id written as a string.
    /// </summary>
    static string Description(int id) =>
        JObject.Parse(Game.Manager.resManager.GetTextAsset("TaskDescription").text)["Challenge"][id.ToString()].ToString();

    // Repairs the juicer: type 0 pays 20 paper money, type 1 watches an ad.
    static void Repair(int type = 1)
    {
        // A new repair panel is spawned for each call and Repair runs on it; the 0.5 s wait lets
        // progress register and the panel close.
        Object.Instantiate(Game.Manager.uiManager.uiPrefabs["PanelRepairJuicer"], Game.Manager.uiManager.canvasUI.transform)
            .GetComponent<PanelRepairJuicer>().Repair(type);
        Engine.RunSeconds(0.5f);
    }

    static Transform OpenTask()
    {
        // The click handler is called directly; the 1.5 s wait covers the opening animation before
        // the clone is looked up, and the result is null if it never opened.
        GameObject.Find("ButtonTask").GetComponent<ButtonTask>().OnPointerClick(new PointerEventData(EventSystem.current));
        Engine.RunSeconds(1.5f);
        return GameObject.Find("CanvasUI").transform.Find("PanelTask(Clone)");
    }

    static PanelBook OpenBook()
    {
        Object.FindObjectOfType<PanelLeftUI>().ShowBook();
        // The 0.7 s wait lets the book's opening finish before its page buttons are used.
        Engine.RunSeconds(0.7f);
        return Object.FindObjectOfType<PanelBook>();
    }

    static PanelGuide OpenGuide()
    {
        // No time is advanced, so the guide's buttons are read as soon as ShowGuide returns.
        Object.FindObjectOfType<PanelLeftUI>().ShowGuide();
        return Object.FindObjectOfType<PanelGuide>();
    }

    /// <summary>
    /// The cast throws if the object has a plain Transform instead of a RectTransform.
    /// </summary>
    static RectTransform Rt(GameObject go) => (RectTransform)go.transform;

    static Button Btn(GameObject parent, string path = null)
    {
        // With no path the button goes on the parent itself, as in the ButtonJuice and ButtonGuide
        // prefabs.
        var go = path == null ? parent : Build.Go(parent, path);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>Boots with the prefabs these jobs open, enters the Menu and adds the scene objects they use.</summary>
    static void Setup()
    {
        // Prefabs must be registered inside the boot callback so the panels can instantiate them
        // when they open.
        Game.Boot(() =>
        {
            foreach (var name in new[] { "Nico", "RedLady" })
                Build.Prefab("Prefabs/StoryNPC/" + name, r => r.AddComponent<StoryNPC>().havaRelation = true);
            Build.Prefab("Prefabs/UIPrefabs/PanelRepairJuicer", r =>
            {
                r.AddComponent<Button>();
                Build.Go(r, "Image");
                r.AddComponent<PanelRepairJuicer>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelTask", r =>
            {
                r.AddComponent<Image>();
                var task = r.AddComponent<PanelTask>();
                task.rtPageTask = Rt(Build.Go(r, "PageTask"));
                task.rtTopPanel = Rt(Build.Go(r, "TopPanel"));
                var challenge = Build.Go(r, "PageTask/PageChallenge");
                Build.Add<Text>(challenge, "Image/ImageDescription/TextDescription");
                Build.Add<Text>(challenge, "Image/ImageReward/TextReward");
                Build.Add<Image>(challenge, "Image/ImageBarBg/ImageBar");
                challenge.AddComponent<PageChallenge>();
                var achievement = Build.Hidden(r, "PageTask/PageAchievement");
                Build.Go(achievement, "Viewport/Content");
                achievement.AddComponent<PageAchievement>();
                // The order of rtPages sets the page indices, so ChangePage(1) means the
                // achievement page.
                task.rtPages = new[] { Rt(challenge), Rt(achievement) };
                task.changePageButtons = new[] { Build.Add<Button>(r, "TopPanel/Button0"), Build.Add<Button>(r, "TopPanel/Button1") };
            });
            Build.Prefab("Prefabs/UIPrefabs/AchievementItem", r =>
            {
                foreach (var t in new[] { "TextDescription", "TextTitle", "ImageBarBg/TextProcess", "ImageReward/TextReward" }) Build.Add<Text>(r, t);
                foreach (var i in new[] { "ImageBarBg/ImageBar", "ImageIcon" }) Build.Add<Image>(r, i);
                // The finish and hint marks start hidden, and AchievementItem shows them according
                // to tier state.
                foreach (var g in new[] { "ImageFinish", "ImageHint" }) Build.Hidden(r, g);
                Btn(r, "ButtonReward");
                Btn(r, "ButtonDouble");
                r.AddComponent<AchievementItem>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelBook", r =>
            {
                r.AddComponent<Image>();
                Build.Go(r, "ImageShelf");
                var juice = Build.Hidden(r, "PageJuice");
                Build.Go(juice, "ButtonScroll/Viewport/Content");
                // These ids are the only ingredient slots, and Shown reports them by these names.
                foreach (var id in new[] { 0, 1, 2, 4, 7, 8, 9, 15 }) Build.Go(juice, "ImageRecipeArea/RecipeUI/" + id);
                Build.Add<Image>(juice, "ImageJuiceFrame/ImageJuice");
                Build.Add<Image>(juice, "ImageTypeName");
                foreach (var t in new[] { "ImageTypeName/TextTypeName", "ImageText/TextName", "ImageText/TextDescription" }) Build.Add<Text>(juice, t);
                juice.AddComponent<PageJuice>();
                var character = Build.Hidden(r, "PageCharacter");
                for (var i = 0; i < 8; i++)
                {
                    Btn(character, "Photos/" + i);
                    Build.Go(character, "Photos/" + i + "/ImageLock");
                }
                var info = Build.Hidden(character, "PageCharacterInfo");
                Build.Add<Text>(info, "ImageName/TextName");
                Build.Add<Text>(info, "ScrollBg/View/TextStory");
                Build.Add<Image>(info, "ImageReBg/ImageReMask/ImageRe");
                Build.Add<Image>(info, "ImagePhoto");
                var infoPage = info.AddComponent<PageCharacterInfo>();
                // Enumerable.Range(1, 3) gives the names ButtonStory1..3 at indices 0..2.
                infoPage.storyButtons = Enumerable.Range(1, 3).Select(i => Btn(info, "ButtonStory" + i)).ToArray();
                foreach (var b in infoPage.storyButtons) Build.Go(b.gameObject, "ImageLock");
                character.AddComponent<PageCharacter>();
                var book = r.AddComponent<PanelBook>();
                // The first entry is an empty PageTask object, so the juice and character pages
                // are indices 1 and 2.
                book.page = new[] { Build.Go(r, "PageTask"), juice, character };
                book.buttons = Enumerable.Range(0, 3).Select(i => Btn(r, "Shelf/Button" + i)).ToArray();
            });
            Build.Prefab("Prefabs/UIPrefabs/ButtonJuice", r =>
            {
                Btn(r);
                Build.Add<Image>(r, "Image");
            });
            // The returned prefab is kept so PanelGuide can receive it as buttonGuidePrefab.
            var buttonGuide = Build.Prefab("Prefabs/ButtonGuide", r =>
            {
                Btn(r);
                Build.Add<Text>(r, "Text");
                Build.Go(r, "ImageReward");
                Build.Hidden(r, "ImageFinish");
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelGuide", r =>
            {
                var pages = new GameObject[2];
                for (var i = 0; i < 2; i++)
                {
                    pages[i] = Build.Hidden(r, "Page" + i);
                    pages[i].AddComponent<Image>();
                    var page = pages[i].AddComponent<GuidePage>();
                    // Game.Set assigns the component's fields by name, including ones the tests
                    // cannot reach directly.
                    Game.Set(page, "id", i);
                    Game.Set(page, "guideSprites", Enumerable.Range(0, 3 - 2 * i).Select(_ => new Sprite()).ToArray());
                }
                var guide = r.AddComponent<PanelGuide>();
                Game.Set(guide, "buttonGuidePrefab", buttonGuide);
                Game.Set(guide, "pages", pages);
                Game.Set(guide, "_content", Build.Go(r, "Content").transform);
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelStore", r =>
            {
                var store = r.AddComponent<PanelStore>();
                Btn(r, "ButtonClose").onClick.AddListener(store.Close);
                foreach (var e in JArray.Parse(Resources.Load<TextAsset>("TextAssets/StoreInfo").text))
                    Build.Go(r, "Image/Page" + e["type"].ToString().Replace(",", "/Page") + "/Viewport/Content");
            });
            foreach (var name in new[] { "StoreItem", "StoreItemType2" })
                Build.Prefab("Prefabs/UIPrefabs/" + name, r =>
                {
                    var item = r.AddComponent<StoreItem>();
                    // Four money sprites are supplied for the price icon on each item.
                    item.moneySprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
                    foreach (var t in new[] { "TextName", "TextDescription", "ButtonBuy/ImagePriceType/TextPrice", "ButtonUse/Text" }) Build.Add<Text>(r, t);
                    foreach (var i in new[] { "Icon", "ButtonBuy/ImagePriceType" }) Build.Add<Image>(r, i);
                    // The buy button is wired to StoreItem.Buy, so a Click that passes the guide
                    // mask makes the purchase.
                    Btn(r, "ButtonBuy").onClick.AddListener(item.Buy);
                    Build.Add<Button>(r, "ButtonUse");
                    Build.Go(r, "ImageHave");
                });
        });
        // Scene objects are added only after Enter, once the menu's canvases exist to be found by
        // name.
        Game.Enter();
        Engine.Build(() =>
        {
            var ui = GameObject.Find("CanvasUI");
            Build.Add<ButtonTask>(GameObject.Find("CanvasGamePlay"), "PanelMain/FrontDesk/ButtonTask");
            // The hint starts hidden and is shown by challenge or achievement completion.
            Build.Hidden(GameObject.Find("CanvasGamePlay"), "PanelMain/FrontDesk/ButtonTask/ImageHint");
            Btn(ui, "ButtonOpen").gameObject.AddComponent<ButtonOpen>();
            Build.Go(ui, "ButtonSave");
            Btn(ui, "PanelLeftUI/ButtonControl");
            Btn(ui, "PanelLeftUI/ButtonLottery");
            var left = Build.Go(ui, "PanelLeftUI").AddComponent<PanelLeftUI>();
            // The store button is wired to ShowStore, which is how J55's mask-routed click opens
            // the store.
            ui.transform.Find("PanelLeftUI/ButtonStore").GetComponent<Button>().onClick.AddListener(left.ShowStore);
            var reminder = Build.Add<AchievementReminder>(ui, "AchievementReminder");
            // The reminder's icon and name are assigned here because J51 reads textName directly.
            reminder.imageIcon = Build.Add<Image>(ui, "AchievementReminder/ImageIcon");
            reminder.textName = Build.Add<Text>(ui, "AchievementReminder/TextName");
        });
    }
}
