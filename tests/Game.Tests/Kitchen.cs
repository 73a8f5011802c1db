using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;
using Object = UnityEngine.Object;

// The juice kitchen of the Game scene: the two work tables (PanelGamePlay1/2), the desk's cup slot, the
// receipt and the litter panels, laid out with the children, components, tags and field values the code
// looks up (scenes are engine assets and are not written). Prices are the ones the assistants pay.
public static class Kitchen
{
    /// <summary>Fruit prices by FruitType (mint is paid from its stock); liquids by LiquidType - 8;
    /// toppings by DecorationType - 11.</summary>
    public static readonly int[] FruitPrice = { 3, 3, 3, 4, 4, 5, 5, 0 }, LiquidPrice = { 1, 2, 3 }, ToppingPrice = { 2, 2, 4, 3 };

    public static readonly string[] Liquids = { "Water", "Soda", "Honey" }, Toppings = { "Lemon", "Umbrella", "CupSets", "Rose" };

    /// <summary>Registers the UI prefabs the kitchen instantiates: ImageWarning (the warnings it shows) and
    /// ImageCoin (a coin from cleaned litter). Call in Game.Boot's callback, with PlayLayout.UiPrefabs.</summary>
    public static void Prefabs()
    {
        B.Prefab("Prefabs/UIPrefabs/ImageWarning", w =>
        {
            w.AddComponent<Image>();
            w.AddComponent<ImageWarning>();
            B.Add<Text>(w, "Text");
        });
        B.Prefab("Prefabs/UIPrefabs/ImageCoin", c => c.AddComponent<Image>());
    }

    /// <summary>Adds the kitchen to the Game scene (after Game.Enter and PlayLayout.PlayArea), on CanvasGamePlay:
    /// PanelMain 1920x1080 with FrontDesk/DeskCupSlot and ImageReceipt; PanelGamePlay1: CuttingBoard (Smoke, Knife),
    /// the fruit shelf Fruits/Slot_i/&lt;FruitType&gt; (Mint with its count), Table/BowlSlot1-3/Bowl (ids 130-132), Edge,
    /// TrashCan, ButtonNext, Mask, PanelGarbage (index 0); PanelGamePlay2: Table/BowlSlot1-3, Table/Juicer,
    /// Table/IceCreamMachine (Water/Soda/Honey, CupSlot, flavour buttons, CreamCreator), Table/Cup, the toppings
    /// Toppings/Lemon|Umbrella|CupSets|Rose, ButtonStraw (tag Straw), TrashCan, ButtonBack, Mask, PanelGarbage (index 1).
    /// Items not in the save's itemStatusTable hide themselves until unlocked, as the code does.</summary>
    public static void Build()
    {
        var litter = B.Prefab("Kitchen/ImageGarbage", g =>
        {
            g.AddComponent<Image>();
            B.Go(g, "ImageSmoke");
            g.AddComponent<ImageGarbage>().sprites = Sprites(3);
        });
        var cream = B.Prefab("Kitchen/Cream", c =>
        {
            c.AddComponent<Image>();
            c.AddComponent<AnimationEvent>(); // its animation ends in Destroy
        });
        Engine.Build(() =>
        {
            var play = GameObject.Find("CanvasGamePlay");
            var main = B.Go(play, "PanelMain");
            main.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
            var slot = B.Add<Image>(main, "FrontDesk/DeskCupSlot");
            slot.raycastTarget = false;
            slot.gameObject.AddComponent<DeskCupSlot>();
            Receipt(main);

            var one = B.Go(play, "PanelGamePlay1");
            var board = Tagged(one, "CuttingBoard", "CuttingBoard");
            B.Hidden(board, "Smoke").AddComponent<Animator>();
            B.Add<Image>(board, "Knife").gameObject.AddComponent<Knife>();
            for (var i = 0; i <= 7; i++)
            {
                var type = (FruitType)i;
                Shelf<FruitBase>(B.Go(one, "Fruits/Slot_" + i), type.ToString(), i == 7 ? typeof(Mint) : typeof(FruitBase), (go, f) =>
                {
                    f.type = type;
                    f.price = FruitPrice[i];
                    f.sprite = Sprites(2);
                    if (i == 7) B.Add<Text>(go, "Image/TextMintNum");
                });
            }
            for (var i = 1; i <= 3; i++)
            {
                var bowl = Tagged(one, "Table/BowlSlot" + i + "/Bowl", "Bowl");
                for (var f = 0; f <= 7; f++) B.Hidden(bowl, "Fruits/" + f);
                var b = bowl.AddComponent<Bowl>();
                b.id = 129 + i;
                b.sprites = Sprites(8);
            }
            Tagged(one, "Edge", "Edge");
            Common(one, "ButtonNext", litter, 0);

            var two = B.Go(play, "PanelGamePlay2");
            for (var i = 1; i <= 3; i++) B.Go(two, "Table/BowlSlot" + i);
            MakeJuicer(B.Go(two, "Table"));
            var machine = Tagged(two, "Table/IceCreamMachine", "IceCreamMachine");
            for (var i = 0; i < 3; i++)
            {
                var type = (LiquidType)(i + 8);
                Shelf<LiquidBase>(machine, Liquids[i], typeof(LiquidBase), (go, l) =>
                {
                    l.liquidType = type;
                    l.price = LiquidPrice[i];
                    B.Add<Image>(go, "WaterFlow").fillAmount = 0;
                    B.Add<Image>(go, "Image");
                });
            }
            B.Go(machine, "CupSlot");
            B.Add<Image>(machine, "ImageIceCream").fillAmount = 0;
            foreach (var b in new[] { "ButtonOriginal", "ButtonStrawberry", "ButtonTea" }) B.Add<Button>(machine, b).gameObject.AddComponent<Image>();
            B.Add<CreamCreator>(machine, "CreamCreator").creamPrefab = cream;
            Game.Set(machine.AddComponent<IceCreamMachine>(), "iceCreamSprites", Sprites(3));
            MakeCup(B.Go(two, "Table"));
            for (var i = 0; i < 4; i++)
            {
                var type = (DecorationType)(i + 11);
                var kind = typeof(DecorationBase).Assembly.GetType(Toppings[i]);
                Shelf<DecorationBase>(B.Go(two, "Toppings"), Toppings[i], kind, (go, d) =>
                {
                    d.decorationType = type;
                    d.price = ToppingPrice[i];
                    var sprite = kind.GetField("sprite");
                    sprite.SetValue(d, sprite.FieldType.IsArray ? Sprites(2) : new Sprite());
                });
            }
            var straw = Tagged(two, "ButtonStraw", "Straw"); // a tap inserts the straw: Cup.Complete
            straw.AddComponent<Button>();
            Common(two, "ButtonBack", litter, 1);
            one.AddComponent<PanelGamePlay1>();
            two.AddComponent<PanelGamePlay2>();
        });
    }

    // The trash can (its hint Text shown on day 1), the ButtonChangeScene button, the assistants' Mask
    // and a litter panel with three slots.
    static void Common(GameObject table, string button, GameObject litter, int index)
    {
        var trash = Tagged(table, "TrashCan", "TrashCan");
        B.Hidden(trash, "Text");
        trash.AddComponent<TrashCan>();
        B.Add<Button>(table, button).gameObject.AddComponent<ButtonChangeScene>();
        B.Hidden(table, "Mask").AddComponent<Image>();
        var panel = B.Go(table, "PanelGarbage");
        for (var i = 0; i < 3; i++) B.Go(panel, "Slot_" + i);
        var garbage = panel.AddComponent<PanelGarbage>();
        garbage.index = index;
        garbage.garbagePrefab = litter;
    }

    // The juicer: BowlAnimation/ImageCutFruits, JuicerCover, LiquidWave (RawImage), WaterFlow, Button,
    // ButtonRepair, Light with three lamps, ImageJuicer, DurabilityUI with ten units, FruitsSlot, AddLiquidSlot.
    static void MakeJuicer(GameObject table)
    {
        var juicer = Tagged(table, "Juicer", "Juicer");
        B.Add<Image>(juicer, "BowlAnimation");
        B.Add<Image>(juicer, "BowlAnimation/ImageCutFruits");
        B.Add<Image>(juicer, "JuicerCover");
        B.Add<RawImage>(juicer, "LiquidWave").gameObject.AddComponent<LiquidWave>();
        B.Add<Image>(juicer, "WaterFlow").fillAmount = 0;
        B.Add<Button>(juicer, "Button").gameObject.AddComponent<Image>();
        B.Add<Button>(juicer, "ButtonRepair").gameObject.AddComponent<Image>();
        for (var i = 0; i < 3; i++) B.Add<Image>(juicer, "Light/Lamp" + i);
        B.Add<Image>(juicer, "ImageJuicer");
        for (var i = 0; i < 10; i++) B.Add<Image>(juicer, "DurabilityUI/Unit" + i);
        B.Go(juicer, "FruitsSlot");
        B.Go(juicer, "AddLiquidSlot");
        var j = juicer.AddComponent<Juicer>();
        j.cutFruitsSprites = Sprites(8);
        j.durabilityUnit = Sprites(3);
    }

    // The cup: ImageCup, ImageMask/ImageWater, IceCream (empty), StrawSlot/Straw (hidden), JuicerAnimationSlot
    // and the four topping slots DecorationSlots/<topping>, with a ParticleSystem for the pour.
    static void MakeCup(GameObject table)
    {
        var cup = Tagged(table, "Cup", "Cup");
        cup.AddComponent<ParticleSystem>();
        B.Add<Image>(cup, "ImageCup");
        B.Add<Image>(cup, "ImageMask/ImageWater").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -50);
        B.Add<Image>(cup, "IceCream").fillAmount = 0;
        B.Hidden(cup, "StrawSlot/Straw").AddComponent<Straw>();
        B.Go(cup, "JuicerAnimationSlot");
        var slots = new GameObject[4];
        for (var i = 0; i < 4; i++) slots[i] = B.Hidden(cup, "DecorationSlots/" + Toppings[i]);
        var c = cup.AddComponent<Cup>();
        c.decorationSlots = slots;
        c.icecreamSprites = Sprites(3);
    }

    // The receipt, shrunk above the screen: Bg with the ingredient groups (ids 0-7, 8-10, 11-14, 15-17),
    // Bg/Image with the page Text and ButtonLeft/ButtonRight, and ImageShrink.
    static void Receipt(GameObject main)
    {
        var receipt = B.Add<Image>(main, "ImageReceipt").gameObject;
        receipt.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 700);
        receipt.transform.localScale = Vector3.one * 0.13f;
        var groups = new[] { (0, 7), (8, 10), (11, 14), (15, 17) };
        for (var g = 0; g < 4; g++)
            for (var id = groups[g].Item1; id <= groups[g].Item2; id++) B.Add<Image>(receipt, "Bg/Group" + g + "/" + id);
        B.Add<Text>(receipt, "Bg/Image/Text");
        foreach (var b in new[] { "ButtonLeft", "ButtonRight" }) B.Add<Button>(receipt, "Bg/Image/" + b);
        B.Go(receipt, "ImageShrink");
        receipt.AddComponent<ImageReceipt>();
    }

    // A shelf item of type kind (a T): its prefab Kitchen/&lt;name&gt; with an Image, whose selfPrefab is itself
    // (each copy can leave another), and the copy placed in parent.
    static void Shelf<T>(GameObject parent, string name, Type kind, Action<GameObject, T> fill) where T : Component
    {
        var prefab = B.Prefab("Kitchen/" + name, go =>
        {
            go.AddComponent<Image>();
            var item = (T)go.AddComponent(kind);
            fill(go, item);
            kind.GetField("selfPrefab").SetValue(item, go);
        });
        Object.Instantiate(prefab, parent.transform).name = name;
    }

    /// <summary>Drags item (a fruit, knife, bowl, liquid, juicer, cup, topping or the desk's cup slot) onto target as
    /// the EventSystem does: OnBeginDrag, OnDrag with Input.mousePosition on the target (or where it is when target
    /// is null), OnEndDrag with target under the pointer (pointerCurrentRaycast) and hovered as given (the target
    /// alone by default; Knife reads the one before last). An item whose Image takes no raycast now cannot be grabbed.</summary>
    public static PointerEventData Drag(Component item, GameObject target, params GameObject[] hovered)
    {
        if (!item.GetComponent<Image>().raycastTarget) throw new InvalidOperationException(item.name + " is not hit by the pointer now");
        Input.mousePosition = target != null ? target.transform.position : Input.mousePosition;
        var data = new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition,
            pointerCurrentRaycast = new RaycastResult { gameObject = target },
        };
        data.hovered.AddRange(hovered.Length > 0 || target == null ? hovered : new[] { target });
        item.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
        item.GetComponent<IDragHandler>().OnDrag(data);
        item.GetComponent<IEndDragHandler>().OnEndDrag(data);
        return data;
    }

    /// <summary>The component T of the object at path below CanvasGamePlay ("PanelGamePlay2/Table/Juicer").</summary>
    public static T Get<T>(string path) => GameObject.Find("CanvasGamePlay").transform.Find(path).GetComponent<T>();

    static GameObject Tagged(GameObject parent, string path, string tag)
    {
        var go = B.Add<Image>(parent, path).gameObject;
        go.tag = tag;
        return go;
    }

    static Sprite[] Sprites(int n)
    {
        var s = new Sprite[n];
        for (var i = 0; i < n; i++) s[i] = new Sprite();
        return s;
    }

    // A [SerializeField] private field, as the editor fills it.
}
