// The start (the stand-in for the Unity player): builds the scenes, loads "Start", waits at the
// start panel until the Game scene has preloaded, presses Start, taps through the back story,
// reaches the Menu and prints the day, coins, paper money and save path.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "juice-shop-player");
        Scenes.Register();
        var preloaded = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
        Engine.Step();
        EventCenter.AddListener(EventType.LoadSceneIsDone, () => preloaded = true);
        var manager = UnityEngine.Object.FindObjectOfType<LoadingSceneManager>();
        if (!Engine.RunUntil(() => manager.startPanel.activeSelf && preloaded)) return Fail("the start panel did not show");

        GameObject.Find("ButtonStart").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        if (!Engine.RunUntil(() => GameObject.Find("PanelBackStory") != null)) return Fail("the back story did not show");
        Input.Press();
        Engine.Step();
        Input.Release();
        if (!Engine.RunUntil(() => Engine.ActiveScene == "Game" && GameManager.Instance.uiManager != null)) return Fail("the game did not start");
        Engine.RunSeconds(1);

        var data = GameManager.Instance.dataManager;
        Console.WriteLine($"Menu: day {data.gameDay}, coins {data.playerCoins}, paper money {data.paperMoney}, save {data.curSavePath}");
        return 0;
    }

    static int Fail(string what)
    {
        Console.Error.WriteLine("Player: " + what);
        return 1;
    }
}
