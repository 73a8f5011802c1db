/*
 * A draggable juicer for a drink-making screen that takes cut fruits and liquids, runs a timed
 * juicing animation, and pours the result into a cup. AddFruit and AddLiquid fill fruitsList and
 * liquidList and play the bowl and liquid-fill animations. SetCutFruitsSprite picks the fruit
 * image and the juice color. Juicing needs both lists non-empty and status Normal; it wears down
 * the shared durability and ends with status Done. Dragging the Done juicer onto a non-full cup
 * runs WaterFlowToCupAnimation, which copies the recipe into the cup and calls Clear to return to
 * Normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Juicer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Juicing only starts from Normal. The shake's completion sets Done, and only a Done juicer
    /// pours into a cup. Clear resets to Normal.
    /// </summary>
    public enum Status
    {
        Normal,
        Juicing,
        Done
    }

    /// <summary>
    /// The home local position and parent, captured in Awake. Every drag end, pour and pause snaps
    /// the juicer back to them.
    /// </summary>
    private Vector3 startPos;
    private Transform startParent;

    private Transform bowlAnimation;
    private Transform imageCutFruits;
    private Transform durabilityUI;
    /// <summary>
    /// Indexed directly by the fruit bit mask passed to SetCutFruitsSprite.
    /// </summary>
    public Sprite[] cutFruitsSprites;
    /// <summary>
    /// Three durability tiers: 0 for low (at most 2 units), 1 for medium (at most 5), 2 for high.
    /// </summary>
    public Sprite[] durabilityUnit;
    [SerializeField]
    private Vector2 imageCutFruitsPos;

    private Transform juicerCover;
    private Transform juicerLight;
    private Image imageWaterFlow;
    public Button buttonJuicing;
    private Button buttonRepair;

    /// <summary>
    /// The average of the selected fruit colors, set by SetCutFruitsSprite. It tints the liquid
    /// during juicing, the pour stream, the cup water and the cup particles.
    /// </summary>
    private Color juicingColor;

    public Status status;

    public List<int> fruitsList;
    public List<int> liquidList;

    public bool hasFruits = false;
    public bool hasLiquid = false;

    /// <summary>
    /// The skin's base duration. juiceTime is rebuilt from it in UpdateDurabilityUI, with 0.5 s or
    /// 1 s added for worn durability.
    /// </summary>
    private float baseJuiceTime = 2;
    private float juiceTime = 0.5f;
    /// <summary>
    /// Each wear event removes 100 / wearNum durability. For example, 15 gives about 6.67 per wear.
    /// </summary>
    private int wearNum = 15;

    private LiquidWave liquidWaveAnimation;

    private Image imageSelf;
    private Image imageCover;

    private void Awake()
    {
        status = Status.Normal;
        fruitsList = new List<int>();
        liquidList = new List<int>();

        startPos = transform.localPosition;
        startParent = transform.parent;

        bowlAnimation = transform.Find("BowlAnimation");
        imageCutFruits = bowlAnimation.Find("ImageCutFruits");
        imageCutFruitsPos = imageCutFruits.localPosition;
        juicerCover = transform.Find("JuicerCover");

        liquidWaveAnimation = transform.Find("LiquidWave").GetComponent<LiquidWave>();
        imageWaterFlow = transform.Find("WaterFlow").GetComponent<Image>();
        buttonJuicing = transform.Find("Button").GetComponent<Button>();
        buttonRepair = transform.Find("ButtonRepair").GetComponent<Button>();
        juicerLight = transform.Find("Light");
        imageSelf = transform.Find("ImageJuicer").GetComponent<Image>();
        imageCover = transform.Find("JuicerCover").GetComponent<Image>();


        // ChangeSkin must run before UpdateDurabilityUI, so baseJuiceTime is set when juiceTime is
        // first derived from it.
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        EventCenter.AddListener(EventType.Repair, UpdateDurabilityUI);

        ChangeSkin("Juicer", GameManager.Instance.dataManager.curSkinDict["Juicer"]);

        durabilityUI = transform.Find("DurabilityUI");
        UpdateDurabilityUI();
    }

    private void ChangeSkin(string type, int id)
    {
        if (type == "Juicer")
        {
            imageSelf.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            imageCover.sprite = GameManager.Instance.resManager.GetSprite("Skin", id + "_Cover");
            buttonJuicing.GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("Skin", id + "_1");
            SpriteState spriteState = new SpriteState
            {
                pressedSprite = GameManager.Instance.resManager.GetSprite("Skin", id + "_2")
            };
            buttonJuicing.spriteState = spriteState;
            // Each known skin sets its speed, its wear rate and its light tint. The tints have
            // alpha 0, so the lights stay hidden until Juicing fades them in.
            if (id == 121)
            {
                baseJuiceTime = 3;
                wearNum = 15;

                SetLightColor(new Color32(159, 219, 101, 0));
            }
            else if (id == 122)
            {
                baseJuiceTime = 2;
                wearNum = 18;
                SetLightColor(new Color(1, 1, 1, 0));
            }
            if (id == 123)
            {
                baseJuiceTime = 1;
                wearNum = 22;
                SetLightColor(new Color32(3, 225, 228, 0));
            }
        }
    }

    private void SetLightColor(Color color)
    {
        juicerLight.GetChild(0).GetComponent<Image>().color = color;
        juicerLight.GetChild(1).GetComponent<Image>().color = color;
        juicerLight.GetChild(2).GetComponent<Image>().color = color;
    }

    public void MakeJuice()
    {
        Juicing();
    }

    public void Juicing()
    {
        // Shows a warning when either ingredient list is empty. The guard below then also rejects
        // a juicer that is busy or already done.
        if(fruitsList.Count == 0 || liquidList.Count == 0)
        {
            EventCenter.Broadcast(EventType.ShowWarning, "榨汁材料不足");
        }

        if (status != Status.Normal || fruitsList.Count == 0 || liquidList.Count == 0)
        {
            return;
        }

        // At zero durability, the repair panel opens instead of juicing.
        if(GameManager.Instance.dataManager.juicerDurability == 0)
        {
            Repair();
            return;
        }
        // Closes the cover, which AddLiquid left open at -100 degrees.
        juicerCover.DORotate(new Vector3(0, 0, -2), 0.1f);
        // Random.Range with ints yields 0 to 144. With a multiplier of 20, the threshold is
        // (int)80.5 = 80, so 80 of 145 outcomes wear the juicer. Durability is clamped at 0 rather
        // than going negative.
        if (Random.Range(0, 100 + 45) < (int)(100 - GameManager.Instance.dataManager.mulDict[MulType.JuicerDurabilityMul] + 0.5f))
        {
            GameManager.Instance.dataManager.juicerDurability = GameManager.Instance.dataManager.juicerDurability > 100f / wearNum ? 
                GameManager.Instance.dataManager.juicerDurability - 100f / wearNum : 0;
        }

        // Refreshes juiceTime from the new durability before the tweens below read it.
        UpdateDurabilityUI();

        Debug.Log("时间:" + juiceTime);
        GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectJuicerStart"]);
        // Blocks dragging and repeated button presses until the shake completes.
        GetComponent<Image>().raycastTarget = false;
        buttonJuicing.GetComponent<Image>().raycastTarget = false;
        status = Status.Juicing;
        liquidWaveAnimation.speed = 50;
        liquidWaveAnimation.waveHeightParame = 0.03f;
        liquidWaveAnimation.StartWave();
        imageCutFruits.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(() =>
        {
            imageCutFruits.localPosition = imageCutFruitsPos;
            imageCutFruits.localRotation = Quaternion.Euler(Vector3.zero);
        });
        // The liquid shifts to the fruit color over the same juiceTime as the shake.
        liquidWaveAnimation.GetComponent<RawImage>().DOColor(juicingColor, juiceTime);

        transform.DOShakePosition(juiceTime, 8, 50, 90, true, true).SetEase(Ease.Linear).OnComplete(() =>
        {
            status = Status.Done;
            liquidWaveAnimation.StopWave();
            GetComponent<Image>().raycastTarget = true;
            buttonJuicing.GetComponent<Image>().raycastTarget = true;
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectJuicerEnd"]);

            // For guide steps up to 10, this pins the step to 10, which WaterFlowToCupAnimation
            // checks before advancing it.
            if(GameManager.Instance.guideManager.guideStatus <= 10)
            {
                GameManager.Instance.guideManager.guideStatus = 10;
                GameManager.Instance.guideManager.HideFinger();
                GameManager.Instance.guideManager.ShowFinger(transform, GameObject.FindGameObjectWithTag("Cup").transform);
                GameManager.Instance.guideManager.ShowText("榨汁完成，将果汁倒进杯子里");
            }

            
        });

        // The three lights fade in one after another, each over a third of juiceTime. The whole
        // sequence therefore matches the shake's length, with a start sound after each of the
        // first two.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(juicerLight.GetChild(0).GetComponent<Image>().DOFade(1, juiceTime / 3).OnComplete(() =>
        {
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectJuicerStart"]);
        }));
        sequence.Append(juicerLight.GetChild(1).GetComponent<Image>().DOFade(1, juiceTime / 3).OnComplete(() =>
        {
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectJuicerStart"]);
        }));
        sequence.Append(juicerLight.GetChild(2).GetComponent<Image>().DOFade(1, juiceTime / 3));
    }

    private void UpdateDurabilityUI()
    {
        // Integer division counts tens rounded up. For example, 35 gives 34/10+1 = 4, and 100
        // gives 10. At 0, -1/10 truncates to 0 and yields 1, so the special case below forces 0.
        int unitCount = ((int)GameManager.Instance.dataManager.juicerDurability - 1) / 10 + 1;
        if((int)GameManager.Instance.dataManager.juicerDurability == 0)
        {
            unitCount = 0;
        }
        // juiceTime and the repair button are set inside the loop, so they change only when
        // DurabilityUI has children. Every child gets the same tier sprite.
        for(int i = 0; i < durabilityUI.childCount; i++)
        {
            Image image = durabilityUI.GetChild(i).GetComponent<Image>();
            if(unitCount <= 2)
            {
                image.sprite = durabilityUnit[0];
                juiceTime = baseJuiceTime + 1;
                buttonRepair.gameObject.SetActive(true);
            }
            else if(unitCount <= 5)
            {
                image.sprite = durabilityUnit[1];
                juiceTime = baseJuiceTime + 0.5f;
                buttonRepair.gameObject.SetActive(true);
            }
            else 
            {
                image.sprite = durabilityUnit[2];
                juiceTime = baseJuiceTime;
                buttonRepair.gameObject.SetActive(false);
            }
            // A zero-length fade sets alpha at once, showing the first unitCount units and hiding
            // the rest.
            image.DOFade(i < unitCount ? 1 : 0, 0);
        }
    }

    private bool onDrag = false;
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Turning off its own raycast target lets the drop raycast in OnEndDrag hit the object
        // under the juicer.
        GetComponent<Image>().raycastTarget = false;
        // Reparenting to the gameplay canvas lets the juicer move freely while dragged. It is
        // restored to startParent when dropped.
        transform.SetParent(GameObject.Find("CanvasGamePlay").transform);
        onDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The z is zeroed so the world position stays on the canvas plane.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        GetComponent<Image>().raycastTarget = true;
        // A Done juicer dropped on a cup pours only if the cup is neither full nor animating.
        // Otherwise it falls through and returns home.
        if (target != null && target.CompareTag("Cup") && status == Status.Done)
        {
            Cup cup = target.GetComponent<Cup>();
            if (!cup.isFull && !cup.onAnimation)
            {
                StartCoroutine(WaterFlowToCupAnimation(cup));
                // Skips the return below because the coroutine repositions the juicer itself.
                return;
            }
        }
        else if (target != null && target.CompareTag("TrashCan"))
        {
            Clear();
        }
        else if(target != null && target.CompareTag("Cup") && status != Status.Done)
        {
            EventCenter.Broadcast(EventType.ShowWarning, "请点击启动按钮进行榨汁");
        }

        transform.SetParent(startParent);
        // Input stays blocked during the 0.1 s return move.
        GetComponent<Image>().raycastTarget = false;
        transform.DOLocalMove(startPos, 0.1f).OnComplete(() =>
        {
            GetComponent<Image>().raycastTarget = true;
        });
    }

    public void Clear()
    {
        // Resets the ingredients, the Normal status, the fruit image, the liquid level and the
        // lights, so the next AddFruit replays the bowl animation.
        fruitsList.Clear();
        liquidList.Clear();
        status = Status.Normal;
        hasFruits = false;
        hasLiquid = false;
        imageCutFruits.SetParent(bowlAnimation);
        imageCutFruits.localPosition = imageCutFruitsPos;
        imageCutFruits.GetComponent<Image>().DOFade(0, 0);
        imageCutFruits.localRotation = Quaternion.Euler(Vector3.zero);
        liquidWaveAnimation.heightPercent = 0;
        liquidWaveAnimation.Wave();

        foreach (Image image in juicerLight.GetComponentsInChildren<Image>())
        {
            image.DOFade(0, 0);
        }
    }

    public IEnumerator WaterFlowToCupAnimation(Cup cup)
    {
        // Input to the juicer, the cup and the button is blocked for the whole pour and restored
        // in the final callback.
        buttonJuicing.GetComponent<Image>().raycastTarget = false;
        if(GameManager.Instance.guideManager.guideStatus == 10)
        {
            GameManager.Instance.guideManager.HideFinger();
            GameManager.Instance.guideManager.guideStatus++;
        }
        GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectWaterFlow"]);
        // The cup water is slightly more transparent than the juice.
        cup.transform.Find("ImageMask/ImageWater").GetComponent<Image>().color = juicingColor - new Color(0, 0, 0, 35 / 255f);
        cup.GetComponent<Image>().raycastTarget = false;
        GetComponent<Image>().raycastTarget = false;

        transform.SetParent(startParent);
        // Moving both the juicer and the cup to first sibling changes their draw order during the
        // pour.
        transform.SetAsFirstSibling();
        transform.localPosition = startPos;
        cup.transform.SetAsFirstSibling();
        imageWaterFlow.color = this.juicingColor;
        liquidWaveAnimation.waveHeightParame = 0.03f;
        liquidWaveAnimation.speed = 10;
        liquidWaveAnimation.StartWave();

        Sequence sequence = DOTween.Sequence();
        // The steps take 0.3 s for the move with its joined 0.1 s tilt, then 0.5 s for the stream
        // fill joined with the 0.5 s drain, then 0.3 s to unfill and 0.3 s to raise the cup water.
        // That is 1.4 s in total.
        sequence.Append(transform.DOMove(cup.transform.Find("JuicerAnimationSlot").position, 0.3f));
        sequence.Join(transform.DORotate(new Vector3(0, 0, -45), 0.1f));
        sequence.Append(imageWaterFlow.DOFillAmount(1, 0.3f).OnComplete(() =>
        {
            ParticleSystem.MainModule main = cup.GetComponent<ParticleSystem>().main;
            main.startColor = juicingColor;
            cup.GetComponent<ParticleSystem>().Play();
            // Flipping fillOrigin makes the stream empty from the opposite end. It is set back to
            // 1 after the pour.
            imageWaterFlow.fillOrigin = 0;
        }));
        sequence.Join(DOTween.To(() => liquidWaveAnimation.heightPercent, x => liquidWaveAnimation.heightPercent = x, 0, 0.5f).OnComplete(() =>
            {
                liquidWaveAnimation.StopWave();
            }));
        sequence.Append(imageWaterFlow.DOFillAmount(0, 0.3f));
        sequence.Append(cup.transform.Find("ImageMask/ImageWater").GetComponent<RectTransform>().DOAnchorPosY(-9, 0.3f));
        
        // The 1.5 s wait outlasts the 1.4 s of queued steps, so the cup particles stop after the
        // pouring visuals.
        yield return new WaitForSeconds(1.5f);
        cup.GetComponent<ParticleSystem>().Stop();
        sequence.Append(transform.DOLocalMove(startPos, 0.3f).OnComplete(() =>
        {
            GetComponent<Image>().raycastTarget = true;
            cup.GetComponent<Image>().raycastTarget = true;
            cup.isFull = true;
            
            // The fruits and then the liquids are copied into the cup before Clear empties both
            // lists. Calling Clear first would give the cup an empty recipe.
            fruitsList.ForEach(delegate (int i) {
                cup.recipeList.Add(i);
            });
            liquidList.ForEach(delegate (int i) {
                cup.recipeList.Add(i);
            });
            Clear();
            imageWaterFlow.fillOrigin = 1;



            // Guide step 11, reached when the pour started at step 10, now points to the straw.
            // Step 13 on game day 22 advances to 14 and points the cup at the ice cream machine
            // slot.
            if (GameManager.Instance.guideManager.guideStatus == 11)
            {
                GameManager.Instance.guideManager.ShowFinger(GameObject.FindGameObjectWithTag("Straw").transform);
                GameManager.Instance.guideManager.Highlight(GameObject.FindGameObjectWithTag("Straw").transform);
                GameManager.Instance.guideManager.ShowText("点击插管");
            }
            else if(GameManager.Instance.guideManager.guideStatus == 13 && GameManager.Instance.dataManager.gameDay == 22)
            {
                GameManager.Instance.guideManager.guideStatus = 14;
                GameManager.Instance.guideManager.ShowFinger(cup.transform, GameObject.Find("PanelGamePlay2").transform.Find("Table/IceCreamMachine/CupSlot"));
            }

            buttonJuicing.GetComponent<Image>().raycastTarget = true;
        }));
        sequence.Join(transform.DORotate(Vector3.zero, 0.3f));
    }

    public void AddFruit(int type)
    {
        fruitsList.Add(type);
        // The bowl animation plays only for the first fruit added since the last Clear.
        if (!hasFruits)
        {
            BowlAnimation();
        }
        hasFruits = true;
    }

    public void SetCutFruitsSprite(int bitStatus)
    {
        // A copy of the mask is kept because the loop shifts bitStatus away.
        int fruitBits = bitStatus;
        imageCutFruits.GetComponent<Image>().sprite = cutFruitsSprites[bitStatus];
        juicingColor = new Color(0, 0, 0, 0);
        int colorCount = 0;
        // Bit 0 adds the first color and bit 1 adds the second. The third color is added only when
        // the whole mask equals 4. For example, 3 averages the first two colors, and 5 yields only
        // the first color. Each added color has alpha 1, so the averaged alpha stays 1.
        for (int i = 0; i < 3; i++)
        {
            Debug.Log(bitStatus);
            if (bitStatus % 2 == 1)
            {
                //红，黄，墨绿
                if (i == 0)
                {
                    juicingColor += new Color(255 / 255f, 93 / 255f, 93 / 255f, 1);
                    colorCount++;
                }
                else if (i == 1)
                {
                    juicingColor += new Color(246 / 255f, 236 / 255f, 119 / 255f, 1);
                    colorCount++;
                }
                else if (i == 2 && fruitBits == 4)
                {
                    juicingColor += new Color(120 / 255f, 147 / 255f, 98 / 255f, 1);
                    colorCount++;
                }
            }
            bitStatus >>= 1;
        }

        juicingColor /= colorCount;

    }

    public void AddLiquid(int type)
    {
        // Button clicks are blocked until the 1 s fill to 95% height finishes.
        buttonJuicing.GetComponent<Image>().raycastTarget = false;
        liquidList.Add(type);
        hasLiquid = true;
        if (type == (int)LiquidType.Water)
        {
            liquidWaveAnimation.GetComponent<RawImage>().color = new Vector4(0.043f, 0.54f, 1f, 1);
        }
        else if (type == (int)LiquidType.Soda)
        {
            liquidWaveAnimation.GetComponent<RawImage>().color = new Vector4(0.455f, 0.77f, 0, 1);
        }
        else if (type == (int)LiquidType.Honey)
        {
            liquidWaveAnimation.GetComponent<RawImage>().color = new Vector4(0.917f, 0.639f, 0, 1);
        }
        liquidWaveAnimation.speed = 10;
        liquidWaveAnimation.waveHeightParame = 0.03f;
        liquidWaveAnimation.StartWave();
        liquidWaveAnimation.heightPercent = 0;
        DOTween.To(() => liquidWaveAnimation.heightPercent, x => liquidWaveAnimation.heightPercent = x, 0.95f, 1).OnComplete(() =>
            {
                buttonJuicing.GetComponent<Image>().raycastTarget = true;
                liquidWaveAnimation.StopWave();
            });
        // Opens the cover. Juicing closes it again.
        juicerCover.DORotate(new Vector3(0, 0, -100), 0.3f).SetEase(Ease.OutElastic);

    }

    private void BowlAnimation()
    {
        // The button is disabled until the bowl fades out.
        buttonJuicing.enabled = false;
        Sequence sequence = DOTween.Sequence();
        // The cut fruits are temporarily parented to FruitsSlot, so moving to local zero lands
        // them in the slot. They are then parented back to the bowl.
        imageCutFruits.SetParent(transform.Find("FruitsSlot"));
        juicerCover.DORotate(new Vector3(0, 0, -100), 1).SetEase(Ease.OutElastic);
        sequence.Append(bowlAnimation.GetComponent<Image>().DOFade(1, 0.2f));
        sequence.Join(imageCutFruits.GetComponent<Image>().DOFade(1, 0.2f));
        sequence.Append(imageCutFruits.DOLocalMove(Vector3.zero, 0.1f).SetEase(Ease.InQuart));
        sequence.Join(imageCutFruits.DOLocalRotate(Vector3.zero, 0.1f).OnComplete(() =>
        {
            imageCutFruits.SetParent(bowlAnimation);
        }));
        sequence.Append(bowlAnimation.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(() =>
        {
            buttonJuicing.enabled = true;
        }));
    }

    public void Repair()
    {
        // The repair panel is created on the UI canvas. The Repair event refreshes the durability
        // display via the listener added in Awake.
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelRepairJuicer"], 
            GameManager.Instance.uiManager.canvasUI.transform);
    }

    private void OnApplicationPause(bool pause)
    {
        // If the app pauses mid-drag, the juicer snaps home without animation and regains its
        // raycast target, as at the end of a drag.
        if (onDrag)
        {
            onDrag = false;
            GetComponent<Image>().raycastTarget = true;
            transform.SetParent(startParent);
            transform.SetAsFirstSibling();
            transform.localPosition = startPos;
        }
    }
}
