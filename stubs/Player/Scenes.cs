// Part of the Player (the stand-in for the Unity player): builders for the "Start" and "Game"
// scenes. Scenes are engine assets and are not written; these make the root objects the boot path
// looks up, with the children, components and field values the code reads.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds the Start and Game scenes for the player: Register hands each scene name its builder
/// through Engine.RegisterScene and adds the GuideFinger and PanelDailyBonus prefabs. The builders
/// create root objects, their children and their components by path through Build, set the fields
/// the boot code reads, and leave some panels inactive.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Game", BuildGame);
        Build.Prefab("Prefabs/UIPrefabs/GuideFinger", f => f.AddComponent<Image>());
        Build.Prefab("Prefabs/UIPrefabs/PanelDailyBonus", DailyBonus);
    }

    /// <summary>The sign-in panel the Menu opens on a later day: what its Awake and InitButtons read.</summary>
    public static void DailyBonus(GameObject p)
    {
        var bonus = p.AddComponent<PanelDailyBonus>();
        bonus.canSignSprite = new[] { new Sprite(), new Sprite() };
        bonus.signButtons = new Button[7];
        for (var i = 0; i < 7; i++)
        {
            bonus.signButtons[i] = Build.Add<Button>(p, "Image/Day" + i);
            bonus.signButtons[i].gameObject.AddComponent<Image>();
            Build.Hidden(bonus.signButtons[i].gameObject, "ImageReissue");
        }
        Build.Add<Text>(p, "Image/ButtonTotalCount/TextSignCount").transform.parent.gameObject.AddComponent<Button>();
        for (var i = 0; i < 3; i++) Build.Go(p, "Image/ButtonTotalCount/ImageBonus" + i);
    }

    static void Common()
    {
        Build.Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
        Build.Add<EventSystem>(null, "EventSystem");
    }

    static void BuildStart()
    {
        Common();
        var gm = Build.Add<GameManager>(null, "GameManager").gameObject;
        Build.Add<AudioSource>(gm, "BGMPlayer");
        Build.Add<AudioSource>(gm, "EffectPlayer");

        var canvas = Build.Add<Canvas>(null, "Canvas").gameObject;
        Build.Add<ParticleSystem>(canvas, "Particle");
        var loading = Build.Go(canvas, "PanelLoading");
        Build.Add<Image>(loading, "LoadingBar").gameObject.AddComponent<LoadingBar>();
        Build.Add<Text>(loading, "Text");
        var manager = Build.Add<LoadingSceneManager>(null, "LoadingSceneManager");
        manager.loadingPanel = loading;
        manager.startPanel = Build.Hidden(canvas, "PanelStart");
        manager.panel = Build.Hidden(canvas, "Panel");
        manager.advice = Build.Add<Image>(canvas, "ImageAdvice");

        var start = Build.Add<ButtonStart>(manager.startPanel, "ButtonStart");
        start.gameObject.AddComponent<Button>().onClick.AddListener(start.ButtonStartOnClick);
        start.mask = Build.Add<Image>(canvas, "Mask");
        start.mask.gameObject.SetActive(false);
        var story = Build.Hidden(canvas, "PanelBackStory");
        story.AddComponent<VideoPlayer>();
        Build.Add<Text>(story, "TextContinue");
        story.AddComponent<PanelBackStory>().DescText = Build.Add<Text>(story, "TextDesc");
        start.panelBackStory = story;
    }

    static void BuildGame()
    {
        Common();
        var ui = Build.Add<Canvas>(null, "CanvasUI").gameObject;
        Build.Add<Image>(ui, "Mask");
        Build.Add<Image>(ui, "PanelLeftUI/ButtonStore").gameObject.AddComponent<Button>();
        var patience = Build.Go(ui, "PanelTopUI/ImagePatience");
        Build.Add<Image>(patience, "ImageFace");
        Build.Add<Image>(patience, "ImageFill");
        var imagePatience = patience.AddComponent<ImagePatience>();
        imagePatience.faceSprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        imagePatience.fillSprites = new[] { new Sprite(), new Sprite(), new Sprite() };

        var guide = Build.Add<Canvas>(null, "CanvasGuide").gameObject;
        Build.Add<Image>(guide, "GuideMask").gameObject.AddComponent<GuideMask>();
        Build.Go(guide, "GuideMask").SetActive(false);
        Build.Add<Text>(guide, "Image/Text");
        Build.Go(guide, "Image").SetActive(false);

        var play = Build.Add<Canvas>(null, "CanvasGamePlay").gameObject;
        Build.Go(play, "PanelMain/NPCSlot");
    }
}
