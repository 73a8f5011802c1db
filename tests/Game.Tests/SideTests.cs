/*
 * Exercises the side features end to end, with each fact calling Start to boot the game on prefabs
 * built in code and then driving panels through their public methods. Engine advances simulated
 * frames and seconds between steps. The facts then assert on paper money, saved data, time scale
 * and analytics events. Game.Data and Game.Manager are the shared state the facts read and change,
 * and each fact ends by requiring Engine.Exceptions to be empty. Start registers every prefab
 * inside the Boot callback and only then calls Enter to open the Menu.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Side features (J29-J36): the monkey show, piggy bank, mint pot, juicer repair, ad car, sharing,
// the side menu and test buttons, animation events and the screen wave.
public class SideTests
{
    /// <summary>
    /// Read through Game.Manager on every access, so it always names the canvas of the current
    /// boot.
    /// </summary>
    static GameObject UI => Game.Manager.uiManager.canvasUI;
    /// <summary>
    /// Evaluated on every read, so conditions such as Paper &lt; 50 inside RunUntil see the live
    /// balance each frame.
    /// </summary>
    static int Paper => Game.Data.paperMoney;
    /// <summary>
    /// A fresh pointer event on each use, bound to whatever EventSystem is current at that moment.
    /// </summary>
    static PointerEventData Tap => new PointerEventData(EventSystem.current);

    // Boots into the Menu with the side panels' prefabs registered and the paper money icon the
    // flying notes aim at.
    internal static void Start()
    {
        // Prefab registrations run inside the Boot callback; the paper money icon is added after
        // Enter because it hangs under PanelTopUI on the canvas.
        Game.Boot(() =>
        {
            Build.Prefab("Prefabs/UIPrefabs/ImagePaperMoney", p => p.AddComponent<Image>());
            Build.Prefab("Prefabs/UIPrefabs/PanelMonkey", p =>
            {
                // Six children, Monkey0 to Monkey5, each with a particle system and a hidden
                // PunchAnimation child.
                for (var i = 0; i < 6; i++)
                {
                    var monkey = Build.Add<Image>(p, "Monkey" + i).gameObject;
                    monkey.AddComponent<ParticleSystem>();
                    Build.Hidden(monkey, "PunchAnimation");
                }
                p.AddComponent<PanelMonkey>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelPiggyBank", p =>
            {
                p.AddComponent<Button>();
                Build.Add<Text>(p, "Image/TextTips");
                Build.Add<Image>(p, "Image/ImageBarBg/ImageBar");
                p.AddComponent<PanelPiggyBank>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelMintPot", p =>
            {
                p.AddComponent<Button>();
                Build.Add<Button>(p, "Image/ButtonWater");
                Build.Go(p, "Image/ButtonGetMint");
                // Three leaves, Leaf0 to Leaf2, under Image/ImageBar.
                for (var i = 0; i < 3; i++) Build.Go(p, "Image/ImageBar/Leaf" + i);
                p.AddComponent<PanelMintPot>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelRepairJuicer", p =>
            {
                p.AddComponent<Button>();
                Build.Go(p, "Image");
                p.AddComponent<PanelRepairJuicer>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelADCar", p =>
            {
                Build.Go(p, "Image");
                Build.Go(p, "ImageMask");
                p.AddComponent<PanelADCar>();
            });
        });
        Game.Enter();
        Engine.Build(() => Build.Add<Image>(UI, "PanelTopUI/ImagePaperMoney/Image"));
    }

    // A serialized private field, as the editor would fill it.
    [Fact]
    public void J29_MonkeyShow()
    {
        Start();
        // On day 3 with pendant skin 205 equipped, entering MakeJuice must not spawn the monkey
        // show.
        Game.Data.AddDay(3);
        Game.Data.ChangeSkin("Pendant", 205);
        Game.Manager.SetGameStatus(GameStatus.MakeJuice);
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<PanelMonkey>());

        // With the pendant cleared to -1, the same status change spawns PanelMonkey directly under
        // the UI canvas.
        Game.Data.ChangeSkin("Pendant", -1);
        Game.Manager.SetGameStatus(GameStatus.MakeJuice);
        var monkey = Object.FindObjectOfType<PanelMonkey>();
        Assert.Equal(UI.transform, monkey.transform.parent);
        // Starting from 50 paper money, the monkey must take some within 20 s.
        Assert.True(Engine.RunUntil(() => Paper < 50, 20));
        Engine.RunSeconds(2);
        // After the hit, left must be below 49 and curLost must equal what was taken: left 46
        // gives curLost 4.
        monkey.Hit(0);
        var left = Paper;
        Assert.True(left < 49);
        Assert.Equal(50 - left, Game.Manager.curLost);
        // Ten more seconds with no change shows nothing more is taken after the hit.
        Engine.RunSeconds(10);
        Assert.Equal(left, Paper);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J30_PiggyBank()
    {
        Start();
        // Instantiated straight from uiPrefabs under the canvas rather than through a game event.
        var panel = Object.Instantiate(Game.Manager.uiManager.uiPrefabs["PanelPiggyBank"], UI.transform).GetComponent<PanelPiggyBank>();
        // With no tips banked, collecting pays nothing and paper money stays at the starting 50.
        panel.GetTips();
        Engine.Step();
        Assert.Equal(50, Paper);

        // Adding 10 tips updates the panel text to 10/50 at once.
        Game.Data.AddTips(10);
        Assert.Equal("10/50", panel.transform.Find("Image/TextTips").GetComponent<Text>().text);
        // Collecting moves the 10 tips into paper money (50 to 60) and zeroes the bank; the panel
        // then closes itself within 3 s and leaves timeScale at 1.
        panel.GetTips();
        Assert.Equal(60, Paper);
        Assert.Equal(0, Game.Data.tips);
        Assert.True(Engine.RunUntil(() => panel == null, 3));
        Assert.Equal(1, Time.timeScale);

        Game.Data.AddTips(10);
        panel = Object.Instantiate(Game.Manager.uiManager.uiPrefabs["PanelPiggyBank"], UI.transform).GetComponent<PanelPiggyBank>();
        // Doubling pays twice the banked tips: 10 tips take paper money from 60 to 80, which
        // AutoSave records and which logs piggy_double.
        panel.DoubleTips();
        Assert.Equal(80, Paper);
        Assert.Equal(80, (int)Game.AutoSave()["intSaveDict"]["paperMoney"]);
        Assert.Contains(("piggy", "piggy_double"), Umeng.Analytics.Events);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J31_MintPot()
    {
        Start();
        // Item 7 starts at count 0; GetMint later brings it to 10.
        Game.Data.AddItem(7, 0);
        MintPot pot = null;
        Engine.Build(() =>
        {
            pot = Build.Add<MintPot>(GameObject.Find("CanvasGamePlay"), "PanelMain/FrontDesk/MintPot");
            Build.Go(pot.gameObject, "UIWater");
            Build.Go(pot.gameObject, "UIGetMint");
            Build.Add<Image>(pot.gameObject, "ImageWateringCan");
            Build.Add<Image>(pot.gameObject, "ImagePot");
            pot.gameObject.AddComponent<ParticleSystem>();
            // statusGameObjects is a serialized field filled by reflection through Game.Set, with
            // one Image per status, Status1 to Status3.
            Game.Set(pot, "statusGameObjects", Enumerable.Range(1, 3).Select(i => Build.Add<Image>(pot.gameObject, "Status" + i).gameObject).ToArray());
        });
        // Waits up to 2 s for any previous PanelMintPot to close, so each call returns the fresh
        // panel. It then taps the pot and steps one frame for the new panel to appear.
        PanelMintPot Open()
        {
            Assert.True(Engine.RunUntil(() => UI.GetComponentInChildren<PanelMintPot>() == null, 2));
            pot.OnPointerClick(Tap);
            Engine.Step();
            return UI.GetComponentInChildren<PanelMintPot>();
        }

        // Watering moves status 0 to 1, after which the water button is disabled.
        Open().Water();
        Assert.Equal(1, pot.status);
        var panel = Open();
        Assert.False(panel.transform.Find("Image/ButtonWater").GetComponent<Button>().interactable);
        // Two speed-ups, each from its own panel, carry status from 1 to 3; at 3 the get-mint
        // button is shown.
        panel.SpeedUp();
        Open().SpeedUp();
        Assert.Equal(3, pot.status);
        panel = Open();
        Assert.True(panel.transform.Find("Image/ButtonGetMint").gameObject.activeSelf);
        // Harvesting resets status to 0, sets item 7 to 10 and logs mint_get.
        panel.GetMint();
        Assert.Equal(0, pot.status);
        Assert.Equal(10, Game.Data.itemStatusTable[7]);
        Assert.Contains(("mint", "mint_get"), Umeng.Analytics.Events);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J32_RepairJuicer()
    {
        Start();
        PanelRepairJuicer Open() => Object.Instantiate(Game.Manager.uiManager.uiPrefabs["PanelRepairJuicer"], UI.transform).GetComponent<PanelRepairJuicer>();
        // Durability 40 must survive an AutoSave and LoadSave round trip.
        Game.Data.juicerDurability = 40;
        Game.Data.AutoSave();
        Game.Data.LoadSave();
        Assert.Equal(40, Game.Data.juicerDurability);

        var panel = Open();
        // Opening the panel pauses the game with timeScale 0.
        Assert.Equal(0, Time.timeScale);
        // Repair(0) restores durability to 100 and costs 20 paper money (50 to 30); the panel
        // closes within 2 s and timeScale returns to 1.
        panel.Repair(0);
        Assert.Equal(100, Game.Data.juicerDurability);
        Assert.Equal(30, Paper);
        Assert.True(Engine.RunUntil(() => panel == null, 2));
        Assert.Equal(1, Time.timeScale);

        Game.Data.juicerDurability = 40;
        // Repair(1) leaves paper money at 30; reloading afterwards gives 100, not the 40 or 0
        // written directly to memory.
        Open().Repair(1);
        Assert.Equal(30, Paper);
        Game.Data.juicerDurability = 0;
        Game.Data.LoadSave();
        Assert.Equal(100, Game.Data.juicerDurability);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J33_AdCar()
    {
        Start();
        var prefab = Build.Prefab("Prefabs/ADCar", p =>
        {
            // Places the car 200 units left of its anchor.
            p.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, 0);
            p.AddComponent<Image>();
            Build.Go(p, "ImageCar");
            Build.Go(p, "Wheel_0");
            Build.Go(p, "Wheel_1");
            p.AddComponent<ADCar>();
        });
        GameObject imageBg = null;
        Engine.Build(() => imageBg = Build.Go(null, "CanvasBg/PanelBg/Bg/ImageBg"));
        var car = Object.Instantiate(prefab, imageBg.transform).GetComponent<ADCar>();
        // The car must start accepting taps (raycastTarget) within 11 s.
        Assert.True(Engine.RunUntil(() => car.GetComponent<Image>().raycastTarget, 11));

        // Three rewarded taps, each pausing the game while its panel is open and paying 20: after
        // the third, 50 + 20 × 3 = 110.
        for (var i = 1; i <= 3; i++)
        {
            car.OnPointerClick(Tap);
            var panel = UI.GetComponentInChildren<PanelADCar>();
            Engine.RunSeconds(0.6f);
            Assert.Equal(0, Time.timeScale);
            panel.RewardAD();
            Assert.Equal(50 + 20 * i, Paper);
            Assert.True(Engine.RunUntil(() => panel == null, 1));
            Assert.Equal(1, Time.timeScale);
        }
        // After three rewards the car stops taking taps and is destroyed within 11 s, with 110 in
        // the save.
        Assert.False(car.GetComponent<Image>().raycastTarget);
        Assert.True(Engine.RunUntil(() => car == null, 11));
        Assert.Equal(110, (int)Game.AutoSave()["intSaveDict"]["paperMoney"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J34_Share()
    {
        Start();
        ButtonCamera button = null;
        Engine.Build(() =>
        {
            // PanelShare starts hidden and holds the RawImage under Image.
            Build.Add<RawImage>(Build.Hidden(UI, "PanelShare"), "Image/RawImage");
            button = Build.Add<ButtonCamera>(UI, "ButtonCamera");
            button.gameObject.AddComponent<ButtonShareTest>();
        });
        // The camera button stays hidden until id 150 is unlocked.
        Assert.False(button.gameObject.activeSelf);
        Game.Data.Unlock(150);
        Assert.True(button.gameObject.activeSelf);
        Engine.Step();
        // Counts earlier share_success events so that only the two shares below are measured.
        var shares = Umeng.Analytics.Events.Count(e => e.id == "share_success");

        // The first share pays 15 (50 to 65), writes screencapture.png, hides PanelShare again and
        // stamps today as lastShareDate.
        button.OnPointerClick(Tap);
        Assert.True(Engine.RunUntil(() => Paper == 65, 3));
        var file = Path.Combine(Application.persistentDataPath, "screencapture.png");
        // The first four bytes of a PNG file are its signature, so this checks a real image was
        // written.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
        Assert.False(UI.transform.Find("PanelShare").gameObject.activeSelf);
        Assert.Equal(System.DateTime.Now.Date, Game.Data.lastShareDate);

        // A second share the same day still logs share_success, making two in all, but paper money
        // stays at 65.
        Engine.RunSeconds(1.5f);
        button.GetComponent<ButtonShareTest>().SharePicture();
        Engine.RunSeconds(3);
        Assert.Equal(shares + 2, Umeng.Analytics.Events.Count(e => e.id == "share_success"));
        Assert.Equal(65, Paper);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J35_SideMenuAndTestButtons()
    {
        Start();
        PanelLeftUI left = null;
        ButtonTest test = null;
        Engine.Build(() =>
        {
            Build.Go(UI, "ButtonOpen");
            Build.Go(UI, "ButtonSave");
            var go = Build.Go(UI, "PanelLeftUI");
            // Width 300: the slid-out position asserted below, x = -300, is minus this width.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 1080);
            Build.Add<Image>(go, "ButtonControl").gameObject.AddComponent<Button>();
            Build.Add<Button>(go, "ButtonLottery");
            Build.Add<Button>(go, "ButtonHire");
            left = go.AddComponent<PanelLeftUI>();
            // Sprite 1 is expected while the panel is slid out in Open status, sprite 0 once it is
            // back in Menu status.
            left.spritesButtonControl = new[] { new Sprite(), new Sprite() };
            test = Build.Add<ButtonTest>(UI, "ButtonTest");
            Build.Hidden(GameObject.Find("CanvasGamePlay"), "PanelMain/FrontDesk/ButtonTask/ImageHint");
        });
        var control = left.transform.Find("ButtonControl").GetComponent<Button>();
        var hire = left.transform.Find("ButtonHire").GetComponent<Button>();

        Game.Manager.gameStatus = GameStatus.Open;
        // During Open status the control button slides the panel to x -300 within 0.6 s, swaps to
        // sprite 1 and disables hiring.
        control.onClick.Invoke();
        Engine.RunSeconds(0.6f);
        Assert.Equal(-300, left.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Same(left.spritesButtonControl[1], control.image.sprite);
        Assert.False(hire.interactable);
        // MinusDay leaves gameDay at 1 here.
        test.MinusDay();
        Assert.Equal(1, Game.Data.gameDay);

        Game.Manager.gameStatus = GameStatus.Menu;
        // In Menu status the panel returns to x 0 with sprite 0 and hiring enabled, while the
        // lottery button stays disabled.
        control.onClick.Invoke();
        Engine.RunSeconds(0.6f);
        Assert.Equal(0, left.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Same(left.spritesButtonControl[0], control.image.sprite);
        Assert.True(hire.interactable);
        Assert.False(left.transform.Find("ButtonLottery").GetComponent<Button>().interactable);

        // The test buttons bring gameDay to 2, coins to 10000 and paper money to 50 + 10000 =
        // 10050, and EndDay sets gameTime to 1020.
        test.AddDay();
        test.AddCoins();
        test.AddPaperMoney();
        test.EndDay();
        Assert.Equal((2, 10000, 10050, 1020f), (Game.Data.gameDay, Game.Data.playerCoins, Paper, Game.Manager.gameTime));
        // TestMode is static and shared by every fact, so finally restores it even when the
        // assertion fails; with it off, a new ButtonTest hides itself.
        GameManager.TestMode = false;
        try
        {
            Engine.Build(() => test = Build.Add<ButtonTest>(UI, "ButtonTest2"));
            Assert.False(test.gameObject.activeSelf);
        }
        finally { GameManager.TestMode = true; }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J36_AnimationEventAndScreenWave()
    {
        Start();
        AnimationEvent anim = null;
        // ImageEffect under CanvasGamePlay carries the AnimationEvent methods called below.
        Engine.Build(() => anim = Build.Add<AnimationEvent>(GameObject.Find("CanvasGamePlay"), "ImageEffect"));
        var rt = anim.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(40, 30);
        // ResetPos moves the anchored position from (40, 30) back to zero.
        anim.ResetPos();
        Assert.Equal(Vector2.zero, rt.anchoredPosition);

        var canvas = GameObject.Find("CanvasGamePlay").GetComponent<Canvas>();
        var cameraAt = Camera.main.transform.position;
        // ShakeCamera switches the gameplay canvas to WorldSpace and, within 0.4 s, back to
        // ScreenSpaceCamera with the camera where it started.
        anim.ShakeCamera();
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        Engine.RunSeconds(0.4f);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        Assert.Equal(cameraAt, Camera.main.transform.position);
        anim.Deactive();
        Assert.False(anim.gameObject.activeSelf);
        anim.Destroy();
        // Unity destroys objects at the end of the frame, so this step is needed before anim
        // compares equal to null.
        Engine.Step();
        Assert.True(anim == null);

        // The UI Mask is expected on while the wave plays and off once it has run.
        var mask = UI.transform.Find("Mask").gameObject;
        var wave = Camera.main.gameObject.AddComponent<ScreenWave>();
        wave.speed = 2;
        wave.waveWidth = 0.3f;
        Engine.Step();
        Assert.True(mask.activeSelf);
        // With no shader assigned yet, no material has been drawn.
        Assert.Null(Graphics.lastMaterial);
        wave.shader = new Shader();
        // After a shader is set, 2.1 s of frames must pass the 0.3 width through and give a
        // _waveDis of 4 to 4.4, which brackets speed 2 × 2.1 s = 4.2.
        Engine.RunSeconds(2.1f);
        Assert.Equal(0.3f, Graphics.lastMaterial.values["_waveWidth"]);
        Assert.InRange((float)Graphics.lastMaterial.values["_waveDis"], 4f, 4.4f);
        var material = Graphics.lastMaterial;
        Engine.Step();
        Assert.Same(material, Graphics.lastMaterial);       // one material, not a new one each frame
        Assert.False(mask.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
