using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The Game scene's play area and the NPC prefabs, laid out with the children, components and
// field values the code looks up (scenes and prefabs are engine assets and are not written).
public static class PlayLayout
{
    /// <summary>Story characters (Story.json) and the day's visitors, each a Prefabs/StoryNPC prefab.</summary>
    public static readonly string[] Characters =
        { "Nico", "RedLady", "Jackson", "Beggar", "Alpaca", "Jimmy", "Kris", "Hunter", "Doctor", "Monkey", "ManagerRent", "AdPerson", "ManagerFine" };

    /// <summary>Characters whose relation bar is shown (NPCManager keeps their relation).</summary>
    public static readonly string[] WithRelation = { "Nico", "RedLady", "Jackson", "Beggar", "Kris" };

    /// <summary>Registers Prefabs/StoryNPC/&lt;Character&gt;: an Image tagged Customer with the StoryNPC class of that
    /// name (or StoryNPC), an Animator and a ParticleSystem, the battle parts Body/Head and the Particle and
    /// CoinParticle effects; the related ones carry ImageReBg/ImageMask/Image.</summary>
    public static void StoryNpcs()
    {
        foreach (var name in Characters)
            Build.Prefab("Prefabs/StoryNPC/" + name, npc =>
            {
                npc.tag = "Customer";
                npc.AddComponent<Image>();
                npc.AddComponent<Animator>();
                npc.AddComponent<ParticleSystem>();
                Build.Go(npc, "Body/Head");
                Build.Add<ParticleSystem>(npc, "Particle");
                Build.Add<ParticleSystem>(npc, "CoinParticle");
                var type = typeof(StoryNPC).Assembly.GetType(name);
                var story = (StoryNPC)npc.AddComponent(type != null && type.IsSubclassOf(typeof(StoryNPC)) ? type : typeof(StoryNPC));
                if (System.Array.IndexOf(WithRelation, name) < 0) return;
                story.havaRelation = true;
                Build.Add<Image>(npc, "ImageReBg/ImageMask/Image");
            });
    }

    /// <summary>Registers count Prefabs/NormalNPC/NormalNPC_i (by default as many as a day brings, data.md 4.3): an Image
    /// tagged Customer with NormalNPC and an Animator.</summary>
    public static void NormalNpcs(int count = 34)
    {
        for (var i = 0; i < count; i++)
            Build.Prefab("Prefabs/NormalNPC/NormalNPC_" + i, npc =>
            {
                npc.tag = "Customer";
                npc.AddComponent<Image>();
                npc.AddComponent<Animator>();
                npc.AddComponent<NormalNPC>();
            });
    }

    /// <summary>Registers the UI prefabs customers instantiate: the paper money flying from the cashier and the
    /// BattleMask a battling story NPC lays over the play area (an EventPermeate passing taps to it).</summary>
    public static void UiPrefabs()
    {
        Build.Prefab("Prefabs/UIPrefabs/ImagePaperMoney", p => p.AddComponent<Image>());
        Build.Prefab("Prefabs/UIPrefabs/BattleMask", p => p.AddComponent<Image>().gameObject.AddComponent<EventPermeate>());
    }

    /// <summary>An assistant prefab (AssistantBase or AssistantFree) with its id: an Image with an Animator,
    /// HealthUI/Fill, HealthUI/TextHealth, ButtonWork and ButtonPause, and the cleaning effect it drops on litter.</summary>
    public static GameObject Assistant<T>(int id) where T : AssistantBase => Build.Prefab("Assistants/" + id, a =>
    {
        a.AddComponent<Image>();
        a.AddComponent<Animator>();
        Build.Add<Image>(a, "HealthUI/Fill");
        Build.Add<Text>(a, "HealthUI/TextHealth");
        Build.Add<Image>(a, "ButtonWork").gameObject.AddComponent<Button>();
        Build.Add<Image>(a, "ButtonPause").gameObject.AddComponent<Button>();
        var assistant = a.AddComponent<T>();
        assistant.id = id;
        assistant.cleanPrefab = Build.Prefab("Assistants/Clean", c => c.AddComponent<Image>());
    });

    /// <summary>Adds to CanvasGamePlay the masks an assistant at work lays over PanelGamePlay1 and PanelGamePlay2,
    /// and in PanelMain the AssistantSlot holding the assistant prefabs, beside ImageNoAssistant.</summary>
    public static AssistanSlot AssistantArea(params GameObject[] assistants)
    {
        AssistanSlot slot = null;
        Engine.Build(() =>
        {
            var play = GameObject.Find("CanvasGamePlay");
            Build.Hidden(play, "PanelGamePlay1/Mask");
            Build.Hidden(play, "PanelGamePlay2/Mask");
            Build.Add<Image>(play, "PanelMain/ImageNoAssistant").gameObject.AddComponent<ImageNoAssistant>();
            slot = Build.Add<AssistanSlot>(play, "PanelMain/AssistantSlot");
            slot.assistantPrefabs = assistants;
        });
        return slot;
    }

    /// <summary>CanvasGamePlay/PanelMain/PanelDialog (hidden until an NPC talks): ImageDialogBg with TextDialog,
    /// ImageTriangle and ImageName/TextName, and three answer buttons ButtonAnswer_i/Text.</summary>
    public static PanelDialog DialogPanel()
    {
        var panel = Build.Go(GameObject.Find("CanvasGamePlay"), "PanelMain/PanelDialog");
        var bg = Build.Add<Image>(panel, "ImageDialogBg").gameObject;
        bg.AddComponent<ImageDialogBg>();
        Build.Add<Image>(bg, "ImageTriangle");
        Build.Add<Image>(bg, "ImageName");
        Build.Add<Text>(bg, "ImageName/TextName");
        var text = Build.Add<Text>(bg, "TextDialog").gameObject.AddComponent<TextDialog>();
        text.textButtons = new Text[3];
        for (var i = 0; i < 3; i++)
        {
            Build.Add<Button>(panel, "ButtonAnswer_" + i);
            text.textButtons[i] = Build.Add<Text>(panel, "ButtonAnswer_" + i + "/Text");
        }
        panel.SetActive(false);
        return panel.AddComponent<PanelDialog>();
    }

    /// <summary>Adds the play area to the loaded Game scene (call after Game.Enter): on CanvasGamePlay PanelNews
    /// (PanelNews1), ImageDoor, PanelDayEnd, PanelMain with the dialog panel and FrontDesk (Cashier, ButtonTask/ImageHint);
    /// on CanvasUI ButtonOpen and the HUD in PanelTopUI (ImagePaperMoney, ImagePlayerCoins, each with Image, its counter
    /// and TextChange, TextGameDate, TextTips, ImageGameTime); CanvasBg/PanelBg with two weather particles, Mask and
    /// Bg/ImageBg, and two ad car prefabs (ADCar, AdCar_3).</summary>
    public static void PlayArea() => Engine.Build(() =>
    {
        var play = GameObject.Find("CanvasGamePlay");
        var news = Build.Go(play, "PanelNews");
        Build.Add<Image>(news, "Image");
        Build.Add<Text>(news, "Image/TextTitle");
        Build.Add<Text>(news, "Image/TextNews");
        Build.Add<Image>(news, "Image/ImageNewsPic");
        Build.Add<Image>(news, "ImageDate");
        Build.Add<Text>(news, "ImageDate/TextDate");
        Build.Add<Button>(news, "ButtonClose");
        news.AddComponent<PanelNews1>();
        news.SetActive(false);
        Build.Add<Image>(play, "ImageDoor").GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);

        var dayEnd = Build.Go(play, "PanelDayEnd");
        foreach (var t in new[] { "Sales", "SalesAdd", "Tips", "TipsAdd", "Rent", "Lost", "Cost", "Profit", "Date", "Other" })
            Build.Add<Text>(dayEnd, "ImageBook/PanelText_1/Text" + t);
        foreach (var t in new[] { "Patience", "Rate", "Customer" })
            Build.Add<Text>(dayEnd, "ImageBook/PanelText_2/Text" + t);
        dayEnd.AddComponent<PanelDayEnd>();
        dayEnd.SetActive(false);

        DialogPanel();
        Build.Go(play, "PanelMain/FrontDesk/Cashier");
        Build.Hidden(play, "PanelMain/FrontDesk/ButtonTask/ImageHint");

        var ui = GameObject.Find("CanvasUI");
        Build.Add<ButtonOpen>(ui, "ButtonOpen");
        var top = Build.Go(ui, "PanelTopUI");
        Build.Add<Image>(top, "ImagePaperMoney/Image");
        Build.Add<Text>(top, "ImagePaperMoney/TextPaperMoney").gameObject.AddComponent<TextPaperMoney>();
        Build.Add<Image>(top, "ImagePlayerCoins/Image");
        Build.Add<Text>(top, "ImagePlayerCoins/TextPlayCoins").gameObject.AddComponent<TextPlayCoins>();
        foreach (var counter in new[] { "ImagePaperMoney", "ImagePlayerCoins" })
        {
            Build.Add<Text>(top, counter + "/TextChange").gameObject.AddComponent<TextCashier>();
            Build.Go(top, counter + "/TextChange").SetActive(false);
        }
        Build.Add<Text>(top, "TextGameDate").gameObject.AddComponent<TextGameDate>();
        Build.Add<Text>(top, "TextTips").gameObject.AddComponent<TextTips>();
        var clock = Build.Go(top, "ImageGameTime");
        foreach (var part in new[] { "ImagePointer", "ImageMoonBg", "ImageSun" }) Build.Add<Image>(clock, part);
        clock.AddComponent<ImageGameTime>();

        var bgCanvas = Build.Add<Canvas>(null, "CanvasBg").gameObject;
        bgCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        var bg = Build.Go(bgCanvas, "PanelBg");
        Build.Add<Image>(bg, "Bg/ImageBg");
        Build.Add<Image>(bg, "Mask").color = new Color(0, 0, 0, 0);
        Build.Go(bg, "Mask").SetActive(false);
        var panelBg = bg.AddComponent<PanelBg>();
        Game.Set(panelBg, "particle", new[] { Build.Add<ParticleSystem>(bg, "Particle_0"), Build.Add<ParticleSystem>(bg, "Particle_1") });
        Game.Set(panelBg, "adCarPrefabs", new[] { AdCar<ADCar>("ADCar"), AdCar<AdCar_3>("AdCar_3") });
    });

    // A car parked off screen to the left: ImageCar, Wheel_0, Wheel_1 (and DoorMask/ImageDoor for AdCar_3).
    static GameObject AdCar<T>(string name) where T : ADCar => Build.Prefab("AdCars/" + name, car =>
    {
        car.AddComponent<Image>();
        car.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300, 0);
        foreach (var part in new[] { "ImageCar", "Wheel_0", "Wheel_1" }) Build.Add<Image>(car, part);
        if (typeof(T) == typeof(AdCar_3)) Build.Add<Image>(car, "DoorMask/ImageDoor");
        car.AddComponent<T>();
    });

    // A [SerializeField] private field, as the editor fills it.
}
