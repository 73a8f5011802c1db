/*
 * Tests of settings, saving, loading, deleting, new game and the return to title, run through the
 * real panel classes. Each fact calls Setup, which boots the game with the UI prefabs these panels
 * instantiate registered in Boot's callback, and then enters the Game scene. The helpers open a
 * registered prefab on canvasUI, press a confirm dialog's ButtonYes, find a save row by its index
 * text, and run frames until a reload has rebuilt the Start scene. The tests read save files back
 * as JSON from persistentDataPath/Save. Every fact ends by asserting that the engine recorded no
 * exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Saves and settings (J03-J10): the panels are built as the prefabs the code instantiates.
public class SavesTests
{
    /// <summary>
    /// This is read again on each use, so after a reload it follows whatever Game.Manager is
    /// current.
    /// </summary>
    static UIManager UI => Game.Manager.uiManager;

    /// <summary>
    /// dataPath is passed to Game.Boot unchanged. The prefabs are registered in Boot's callback,
    /// and Show later takes them from UI.uiPrefabs by the same names.
    /// </summary>
    static void Setup(string dataPath = null)
    {
        Game.Boot(() =>
        {
            Build.Prefab("Prefabs/UIPrefabs/ImageWarning", w =>
            {
                w.AddComponent<Image>();
                w.AddComponent<ImageWarning>();
                Build.Add<Text>(w, "Text");
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelSettings", p =>
            {
                // J03 compares the button images with these two sprites, so they must be distinct
                // objects.
                var s = p.AddComponent<PanelSettings>();
                s.OnSprite = new Sprite();
                s.OffSprite = new Sprite();
                Build.Add<Image>(p, "Image/PanelBGM/ButtonBGM");
                Build.Add<Image>(p, "Image/PanelEffect/ButtonEffect");
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelQuit", p =>
            {
                Build.Go(p, "Image");
                Build.Add<Image>(p, "ImageMask");
                p.AddComponent<PanelQuit>();
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelSave", p =>
            {
                Build.Go(p, "Scroll/Viewport/Content");
                // Each confirm dialog starts hidden and holds Image/ButtonYes, which Yes presses.
                var s = p.AddComponent<PanelSave>();
                s.panelCreateSave = Confirm(p, "PanelCreateSave");
                s.panelLoadSave = Confirm(p, "PanelLoadSave");
                s.panelDeleteSave = Confirm(p, "PanelDeleteSave");
                s.panelNewGame = Confirm(p, "PanelNewGame");
            });
            Build.Prefab("Prefabs/UIPrefabs/SaveItem", p =>
            {
                p.AddComponent<Button>();
                // These are the texts the tests read. TextAutoSave starts hidden, and J04 expects
                // PanelSave to show it only on the autosave row "0".
                var si = p.AddComponent<SaveItem>();
                si.textIndex = Build.Add<Text>(p, "TextIndex");
                si.textDay = Build.Add<Text>(p, "TextDay");
                si.textDate = Build.Add<Text>(p, "TextDate");
                si.textCoins = Build.Add<Text>(p, "TextCoins");
                si.textPaperMoney = Build.Add<Text>(p, "TextPaperMoney");
                Build.Add<Button>(p, "ButtonDelete");
                Build.Hidden(p, "TextAutoSave");
            });
            Build.Prefab("Prefabs/UIPrefabs/PanelDayLock", p => p.AddComponent<PanelDayLock>());
            // The island-fall prompt carries PanelClearData, whose ClearData J08 calls.
            Build.Prefab("Prefabs/UIPrefabs/PanelIslandFall", p => p.AddComponent<PanelClearData>());
        }, dataPath);
        Game.Enter();
    }

    static GameObject Confirm(GameObject panel, string name)
    {
        Build.Add<Button>(panel, name + "/Image/ButtonYes");
        // The dialog object itself is returned hidden, so each confirm starts closed until its
        // panel opens it.
        return Build.Hidden(panel, name);
    }

    /// <summary>
    /// This invokes onClick directly, without any pointer event or raycast.
    /// </summary>
    static void Yes(GameObject confirm) => confirm.transform.Find("Image/ButtonYes").GetComponent<Button>().onClick.Invoke();

    static T Show<T>(string prefab) => Object.Instantiate(UI.uiPrefabs[prefab], UI.canvasUI.transform).GetComponent<T>();

    /// <summary>
    /// Instantiate names its copy with "(Clone)", so this finds the open instance and returns null
    /// once that instance is destroyed.
    /// </summary>
    static Transform Shown(string prefab) => UI.canvasUI.transform.Find(prefab + "(Clone)");

    // The slots listed once the rows replaced this frame are gone.
    static SaveItem Slot(PanelSave panel, string index)
    {
        // Destroy takes effect at the end of the frame, so one step clears the replaced rows.
        // SingleOrDefault then returns null when no row has the index and throws if two rows do.
        Engine.Step();
        return panel.GetComponentsInChildren<SaveItem>().SingleOrDefault(s => s.textIndex.text == index);
    }

    static string SaveFile(string name) => Path.Combine(Application.persistentDataPath, "Save", name);

    // After RestartToday: frames until the rebuilt Start scene shows the start panel with the Game scene
    // preloaded (Game.Enter's own listeners went with the cleared table).
    static void Reloaded()
    {
        var preloaded = false;
        // The listener is added here, after the reload began, so it sees only the preload of the
        // rebuilt Start scene.
        EventCenter.AddListener(EventType.LoadSceneIsDone, () => preloaded = true);
        // All three conditions must hold together: the Game scene finished preloading, Start is
        // the active scene, and its start panel is visible.
        Assert.True(Engine.RunUntil(() => preloaded && Engine.ActiveScene == "Start" &&
                                          Object.FindObjectOfType<LoadingSceneManager>().startPanel.activeSelf), "the start panel did not show again");
    }

    [Fact]
    public void J03_Settings()
    {
        Setup();
        PanelOptions panel = null;
        Engine.Build(() =>
        {
            var go = Build.Go(UI.canvasUI, "PanelOptions");
            foreach (var b in new[] { "ButtonSettings", "ButtonBackToStart" })
            {
                // The two option buttons start hidden and 120 units up. One click slides them to y
                // 0 within 0.6 s, and a second click slides them back and hides them.
                Build.Hidden(go, b).transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
                Build.Add<Button>(go, b);
            }
            Build.Add<Button>(go, "ButtonOptions");
            panel = go.AddComponent<PanelOptions>();
        });
        var settings = panel.transform.Find("ButtonSettings").GetComponent<RectTransform>();
        var dropdown = panel.transform.Find("ButtonOptions").GetComponent<Button>();
        panel.ButtonOptionsOnClick();
        // The dropdown stays non-interactable while the slide runs, so repeated clicks cannot
        // overlap.
        Assert.False(dropdown.interactable);
        Engine.RunSeconds(0.6f);
        Assert.True(settings.gameObject.activeSelf && dropdown.interactable);
        Assert.Equal(0, settings.anchoredPosition.y, 3);
        panel.ButtonOptionsOnClick();
        Engine.RunSeconds(0.6f);
        Assert.False(settings.gameObject.activeSelf);
        Assert.Equal(120, settings.anchoredPosition.y, 3);

        panel.ButtonSettingsOnClick();
        var s = Shown("PanelSettings").GetComponent<PanelSettings>();
        var bgm = s.transform.Find("Image/PanelBGM/ButtonBGM").GetComponent<Image>();
        // Opening settings pauses the game by setting timeScale to 0, and closing settings
        // restores it to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Same(s.OnSprite, bgm.sprite);
        s.BGMOnClick();
        s.EffectOnClick();
        Assert.Same(s.OffSprite, bgm.sprite);
        Assert.Same(s.OffSprite, s.transform.Find("Image/PanelEffect/ButtonEffect").GetComponent<Image>().sprite);
        // The default of 1 makes a read of 0 prove that the off state was written to PlayerPrefs.
        Assert.Equal(0, PlayerPrefs.GetInt("isMusicOn", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("isEffectOn", 1));
        Assert.False(Game.Manager.transform.Find("BGMPlayer").GetComponent<AudioSource>().isPlaying);
        var audio = Game.Manager.audioManager;
        audio.PlayEffect(audio.audioDict["EffectDayEnd"]);
        // With effects off, PlayEffect leaves the effect player silent.
        Assert.False(Game.Manager.transform.Find("EffectPlayer").GetComponent<AudioSource>().isPlaying);
        audio.PlayBGM(audio.audioDict["BGMDayEnd"]);     // the music changes while it is off
        s.BGMOnClick();
        // Here the default is 0, so reading 1 proves that music on was written.
        Assert.Equal(1, PlayerPrefs.GetInt("isMusicOn", 0));
        Assert.True(Game.Manager.transform.Find("BGMPlayer").GetComponent<AudioSource>().isPlaying);
        // The music that resumes is the clip chosen while muted, not the one that was playing
        // before.
        Assert.Equal("BGMDayEnd", Game.Manager.transform.Find("BGMPlayer").GetComponent<AudioSource>().clip.name);
        s.ButtonCloseOnClick();
        Assert.Equal(1, Time.timeScale);
        Engine.RunSeconds(0.6f);
        Assert.Null(Shown("PanelSettings"));

        panel.ButtonBackToStartOnClick();
        // The quit prompt also pauses, and Close resumes time once the prompt is gone.
        Assert.Equal(0, Time.timeScale);
        Shown("PanelQuit").GetComponent<PanelQuit>().Close();
        Engine.RunSeconds(0.6f);
        Assert.Null(Shown("PanelQuit"));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J04_SaveToNewSlot()
    {
        Setup();
        Game.Data.AddCoins(7);
        var panel = Show<PanelSave>("PanelSave");
        // A fresh boot lists only the autosave row "0", so the first new slot gets index 1.
        Assert.Null(Slot(panel, "1"));
        Assert.True(Slot(panel, "0").transform.Find("TextAutoSave").gameObject.activeSelf);
        panel.CreateSave();
        Yes(panel.panelCreateSave);
        Assert.False(panel.panelCreateSave.activeSelf);
        var slot = Slot(panel, "1");
        // The row shows the first day, the 7 coins added here and the starting 50 paper money.
        Assert.Equal(new[] { "第1天", "7", "50" }, new[] { slot.textDay.text, slot.textCoins.text, slot.textPaperMoney.text });
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(slot.textDate.text).Date);
        // The file on disk holds the same coins, which proves CreateSave wrote Save_1.json and did
        // not just fill the row.
        Assert.Equal(7, (int)JObject.Parse(File.ReadAllText(SaveFile("Save_1.json")))["intSaveDict"]["playerCoins"]);

        // Not in the Menu: a warning, no save.
        Game.Manager.gameStatus = GameStatus.Open;
        panel.CreateSave();
        Assert.False(panel.panelCreateSave.activeSelf);
        // While the shop is open, CreateSave shows this warning instead of the confirm dialog and
        // writes no file.
        Assert.Equal("营业期间无法存档", Shown("ImageWarning").GetComponentInChildren<Text>().text);
        Assert.False(File.Exists(SaveFile("Save_2.json")));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J05_LoadSave()
    {
        Setup();
        var manager = Game.Manager;
        Game.Data.AddCoins(7);
        // Save(false) writes slot 1 with 7 coins. The 100 coins added next reach only the
        // autosave, so loading slot 1 must bring back 7, not 107.
        Game.Data.Save(false);
        Game.Data.AddCoins(100);
        Game.Data.AutoSave();
        var panel = Show<PanelSave>("PanelSave");
        Slot(panel, "1").GetComponent<Button>().onClick.Invoke();
        Yes(panel.panelLoadSave);
        Reloaded();
        // The reload keeps the same GameManager object and only rebuilds the scenes.
        Assert.Same(manager, Game.Manager);
        Assert.Equal(7, Game.Data.playerCoins);
        Assert.Equal(SaveFile("Save_1.json"), Game.Data.curSavePath);
        // The reload leaves the player in the Start scene, so the Game scene is entered again to
        // check its state.
        Game.Enter();
        Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        Assert.Equal(7, Game.Data.playerCoins);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J06_DeleteSaveAndNewGame()
    {
        Setup();
        Game.Data.AddCoins(9);
        Game.Data.Save(false);
        Game.Data.AutoSave();
        var panel = Show<PanelSave>("PanelSave");
        Slot(panel, "1").transform.Find("ButtonDelete").GetComponent<Button>().onClick.Invoke();
        Yes(panel.panelDeleteSave);
        // Deleting removes both the row and its file.
        Assert.Null(Slot(panel, "1"));
        Assert.False(File.Exists(SaveFile("Save_1.json")));

        panel.NewGame();
        Yes(panel.panelNewGame);
        Reloaded();
        // A new game restarts at day 1 with 0 coins and 50 paper money, and writes that state to
        // AutoSave.json.
        Assert.Equal(new[] { 1, 0, 50 }, new[] { Game.Data.gameDay, Game.Data.playerCoins, Game.Data.paperMoney });
        Assert.Equal(0, (int)JObject.Parse(File.ReadAllText(SaveFile("AutoSave.json")))["intSaveDict"]["playerCoins"]);
        Game.Enter();
        Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J07_BackToTitle()
    {
        Setup();
        // Each pass adds 12 coins and autosaves before returning to title, so the reloaded coins
        // grow 12, then 24. This shows that the autosave survives repeated reloads.
        for (var i = 1; i <= 2; i++)
        {
            Game.Data.AddCoins(12);
            Game.Data.AutoSave();
            Show<PanelQuit>("PanelQuit").BackToStart();
            Reloaded();
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(12 * i, Game.Data.playerCoins);
            Game.Enter();
            Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ReloadFallsBackToAutoSaveWhenTheCurrentSlotIsGone()
    {
        Setup();
        Game.Data.AddCoins(5);
        Game.Data.Save(false);
        Assert.Equal(SaveFile("Save_1.json"), Game.Data.curSavePath);
        var panel = Show<PanelSave>("PanelSave");
        Slot(panel, "1").transform.Find("ButtonDelete").GetComponent<Button>().onClick.Invoke();
        Yes(panel.panelDeleteSave);
        Show<PanelQuit>("PanelQuit").BackToStart();
        Reloaded();
        // The current slot is gone, so the reload falls back to AutoSave. The 5 coins lived only
        // in the deleted slot, which leaves 0.
        Assert.Equal(SaveFile("AutoSave.json"), Game.Data.curSavePath);
        Assert.Equal(0, Game.Data.playerCoins);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J08_ClearDataAfterIslandFall()
    {
        // The current save is a slot when the island falls.
        Setup();
        Game.Data.AddDay(3);
        Game.Data.AddCoins(140);
        // With the IslandFall branch recorded, ButtonOpen shows PanelIslandFall instead of opening
        // the shop, so the status stays Menu.
        Game.Data.storyBrunchTable.Add("IslandFall");
        var panel = Show<PanelSave>("PanelSave");
        panel.CreateSave();
        Yes(panel.panelCreateSave);
        Assert.Equal(SaveFile("Save_1.json"), Game.Data.curSavePath);
        Build.Add<ButtonOpen>(UI.canvasUI, "ButtonOpen").ButtonOpenOnClick();
        Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        Shown("PanelIslandFall").GetComponent<PanelClearData>().ClearData();
        Reloaded();
        // ClearData resets the progress, drops the branch, switches the current save from slot 1
        // to AutoSave and writes it. It also logs a clear_data analytics event with no value.
        Assert.Equal(new[] { 1, 0, 50 }, new[] { Game.Data.gameDay, Game.Data.playerCoins, Game.Data.paperMoney });
        Assert.DoesNotContain("IslandFall", Game.Data.storyBrunchTable);
        Assert.Equal(SaveFile("AutoSave.json"), Game.Data.curSavePath);
        var save = JObject.Parse(File.ReadAllText(SaveFile("AutoSave.json")))["intSaveDict"];
        Assert.Equal(new[] { 1, 0, 50 }, new[] { (int)save["gameDate"], (int)save["playerCoins"], (int)save["paperMoney"] });
        Assert.Contains(("clear_data", (string)null), Umeng.Analytics.Events);
        Game.Enter();
        Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J09_LoadEncryptedSave()
    {
        // The first boot creates the AutoSave file and the data directory, and the second boot
        // reads the rewritten file from that same directory.
        Game.Boot();
        var dir = Application.persistentDataPath;
        var save = JObject.Parse(File.ReadAllText(SaveFile("AutoSave.json")));
        save["intSaveDict"]["gameDate"] = 6;
        save["intSaveDict"]["playerCoins"] = 33;
        File.WriteAllText(SaveFile("AutoSave.json"), EncryptDES(save.ToString(Newtonsoft.Json.Formatting.None)) + "\n");
        Game.Boot(null, dir);
        Assert.Equal(6, Game.Data.gameDay);
        Assert.Equal(33, Game.Data.playerCoins);
        // Paper money is not in the edited fields, so it keeps the starting 50.
        Assert.Equal(50, Game.Data.paperMoney);
        Assert.Empty(Engine.Exceptions);
    }

    // The line as RSA.DecryptDES reads it: DES with RSA's own key and IV, in Base64.
    static string EncryptDES(string text)
    {
        // This reads RSA's private static key string and Keys byte array by reflection, so the
        // test encrypts with exactly what the decryptor uses.
        object Field(string name) => typeof(RSA).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        using var des = DES.Create();
        var plain = Encoding.UTF8.GetBytes(text);
        // The key string's UTF-8 bytes serve as the DES key and Keys as the IV.
        // TransformFinalBlock pads the last block with DES's default PKCS7 padding.
        var encryptor = des.CreateEncryptor(Encoding.UTF8.GetBytes((string)Field("key")), (byte[])Field("Keys"));
        return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
    }

    [Fact]
    public void J10_DayLock()
    {
        Setup();
        // Advancing two days from the start brings the game to the locked day. ButtonOpen then
        // shows PanelDayLock and leaves the status at Menu.
        Game.Manager.lockGameDay = 3;
        Game.Data.AddDay(2);
        Build.Add<ButtonOpen>(UI.canvasUI, "ButtonOpen").ButtonOpenOnClick();
        Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        Shown("PanelDayLock").GetComponent<PanelDayLock>().Close();
        // Close destroys the panel, and one step lets that destroy take effect.
        Engine.Step();
        Assert.Null(Shown("PanelDayLock"));
        Assert.Empty(Engine.Exceptions);
    }
}
