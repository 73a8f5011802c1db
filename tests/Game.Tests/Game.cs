using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game as the Player does, in a fresh persistentDataPath, for one test.
public static class Game
{
    public static GameManager Manager => GameManager.Instance;
    public static DataManager Data => GameManager.Instance.dataManager;

    /// <summary>Start scene loaded and resources read: the start panel shows. prefabs registers the
    /// prefabs the test needs (before ResManager reads them).</summary>
    public static void Boot(Action prefabs = null, string dataPath = null)
    {
        Engine.Reset();
        GameManager.Instance = null;
        EventCenter.ClearTable();
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "juice-tests", Guid.NewGuid().ToString("N"));
        Scenes.Register();
        prefabs?.Invoke();
        SceneManager.LoadScene("Start");
        Engine.Step();
        var shown = false;
        preloaded = false;
        EventCenter.AddListener(EventType.ShowStartPanel, () => shown = true);
        EventCenter.AddListener(EventType.LoadSceneIsDone, () => preloaded = true);
        Assert.True(Engine.RunUntil(() => shown), "the start panel did not show");
    }

    static bool preloaded;

    /// <summary>From the start panel (once the Game scene has preloaded) through the back story into the Menu.</summary>
    public static void Enter()
    {
        Assert.True(Engine.RunUntil(() => preloaded && UnityEngine.Object.FindObjectOfType<LoadingSceneManager>().startPanel.activeSelf));
        GameObject.Find("ButtonStart").GetComponent<ButtonStart>().ButtonStartOnClick();
        Assert.True(Engine.RunUntil(() => GameObject.Find("PanelBackStory") != null));
        Input.Press();
        Engine.Step();
        Input.Release();
        Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Game" && Manager.uiManager != null), "the Game scene did not load");
        Engine.RunSeconds(0.5f);
    }

    /// <summary>Sets a field the editor would have filled (private ones too).</summary>
    public static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Seeds Random so that its next draws, made as the code makes them, pass the check.</summary>
    public static void Seed(Func<bool> draws)
    {
        var seed = 0;
        for (UnityEngine.Random.InitState(seed); !draws(); UnityEngine.Random.InitState(++seed)) { }
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>The objects listening to an event.</summary>
    public static object[] Listeners(EventType e)
    {
        var table = (IDictionary)typeof(EventCenter).GetField("m_EventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return table[e] is Delegate d ? d.GetInvocationList().Select(l => l.Target).ToArray() : new object[0];
    }

    /// <summary>The autosave file's line.</summary>
    public static JObject AutoSave()
        => JObject.Parse(File.ReadAllLines(Path.Combine(Application.persistentDataPath, "Save", "AutoSave.json"))[0]);
}
