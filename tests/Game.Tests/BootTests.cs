/*
 * Drives the game from launch into the Menu through the Game helper and checks what the Player
 * sees at each stage. It covers the finished loading text and the first autosave, the guide finger
 * over the store button, a back story skipped before the preload ends, and the daily-bonus panel
 * on a reloaded save. Each test ends by asserting that Engine recorded no exceptions.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void J01_Boot()
    {
        // Boot starts in a fresh temporary persistentDataPath, so the autosave read below is the
        // one this launch wrote.
        Game.Boot();
        Assert.Equal("100.00%", GameObject.Find("Canvas").transform.Find("PanelLoading/Text").GetComponent<Text>().text);
        // Only the first line of AutoSave.json is parsed, and the new save must start on day 1
        // with 50 paper money.
        var save = JObject.Parse(File.ReadAllLines(Path.Combine(Application.persistentDataPath, "Save", "AutoSave.json"))[0]);
        Assert.Equal(1, (int)save["intSaveDict"]["gameDate"]);
        Assert.Equal(50, (int)save["intSaveDict"]["paperMoney"]);
        Assert.True(GameObject.Find("ButtonStart").activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J02_EnterGame()
    {
        Game.Boot();
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> moved = null;
        // Assigning inside += lets the lambda unsubscribe itself, so only the next scene load, the
        // Game scene that Enter loads, moves the button.
        SceneManager.sceneLoaded += moved = (s, _) =>     // the store button away from the origin
        {
            SceneManager.sceneLoaded -= moved;
            GameObject.Find("CanvasUI").transform.Find("PanelLeftUI/ButtonStore").position = new Vector3(-800, 300, 0);
        };
        Game.Enter();
        Assert.Equal(GameStatus.Menu, Game.Manager.gameStatus);
        Assert.Equal("BGMMenu", Game.Manager.transform.Find("BGMPlayer").GetComponent<AudioSource>().clip.name);
        var guide = GameObject.Find("CanvasGuide");
        Assert.Equal("点击进入商店", guide.transform.Find("Image/Text").GetComponent<Text>().text);
        var store = GameObject.Find("CanvasUI").transform.Find("PanelLeftUI/ButtonStore");
        Assert.Equal(store.gameObject, guide.transform.Find("GuideMask").GetComponent<EventPermeate>().target);
        // With the button off the origin, a matching finger position shows the guide followed it,
        // and Single also requires exactly one finger.
        Assert.Equal(store.position, Game.Manager.guideManager.finger.Single().transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J02_SkipTheBackStoryOnceLoaded()
    {
        // Start pressed at once: the back story shows before the Game scene has preloaded.
        Game.Boot();
        // Clicked straight after Boot, without the wait for the preload that Enter makes.
        GameObject.Find("ButtonStart").GetComponent<ButtonStart>().ButtonStartOnClick();
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PanelBackStory>()?.DescText.text == "点击屏幕跳过"));
        Input.Press();                                      // a tap skips it
        // One Step between Press and Release makes the tap last a single frame.
        Engine.Step();
        Input.Release();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Game" && Game.Manager.uiManager != null), "the Game scene did not load");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void J02_EnterGameOnAReturningSave()
    {
        // A day-4 save signed two days ago, launched again: the Menu opens the Player's sign-in panel.
        Game.Boot();
        // From day 1, adding 3 days gives the day-4 save checked below.
        Game.Data.AddDay(3);
        Game.Data.SetString("lastSignDate", System.DateTime.Now.AddDays(-2).ToString());
        Game.Data.AutoSave();
        // Passing the same path reuses that save instead of a new temporary folder.
        Game.Boot(null, Application.persistentDataPath);
        Game.Enter();
        Assert.Equal((GameStatus.Menu, 4), (Game.Manager.gameStatus, Game.Data.gameDay));
        Assert.NotNull(GameObject.Find("CanvasUI").GetComponentInChildren<PanelDailyBonus>());
        Assert.Empty(Engine.Exceptions);
    }
}
