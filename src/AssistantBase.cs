/*
 * Drives one shop assistant. It reads the assistant's record from the data manager by id and
 * subscribes to game events. While Working, it runs coroutines that cut recipe items into bowls,
 * run the juicer and dress the cup, clean garbage, hit monkeys and attack in battles. Most actions
 * spend health and grant experience through the data manager, and health-changed events feed
 * UpdateUI and CheckStatus, so health at or below zero forces Sleep. CheckMul adds skill bonuses
 * to the shared multipliers and RemoveMul takes them out, so the two must stay paired around skill
 * changes and on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class AssistantBase : MonoBehaviour, IPointerClickHandler
{
    // 店员状态
    protected enum Status
    {
        /// <summary>
        /// Default value, so a fresh assistant is never equal to the status that Start requests and
        /// the first SetStatus call always applies.
        /// </summary>
        None,
        /// <summary>
        /// The only state in which Auto, AutoHit and StartAutoAttack do any work.
        /// </summary>
        Working,
        Rest,
        /// <summary>
        /// Entered when health is at or below zero; both buttons are hidden, so only a health
        /// change seen by CheckStatus leaves it.
        /// </summary>
        Sleep
    }

    public GameObject hitPrefab;
    public GameObject cleanPrefab;
    /// <summary>
    /// Created on the first monkey hit and then reused, moved to each monkey's position.
    /// </summary>
    protected GameObject hitObject;
    /// <summary>
    /// Inactive clean effects returned by RecycleCleanObject; AutoClean reuses these before
    /// instantiating a new one.
    /// </summary>
    protected Queue<GameObject> cleanPool;

    public int id;
    protected Status status;
    protected List<Bowl> bowlList;
    protected Image healthUI;
    protected Text textHealth;
    protected Animator animator;

    /// <summary>
    /// Looked up by id in Init; health, level and skillLv are read from it throughout.
    /// </summary>
    private AssistantData data;

    protected GameObject maskPanel1;
    protected GameObject maskPanel2;

    /// <summary>
    /// Holds the battle coroutine so that StopAutoAttack can stop exactly that one; null when no
    /// battle attack has been started.
    /// </summary>
    protected IEnumerator autoAttack;

    //店员休息与工作按钮
    protected Button buttonWork;
    protected Button buttonPause;
    protected GameObject smoke;

    /// <summary>
    /// Init runs in Awake so that subscriptions and UI references exist before Start sets the first
    /// status.
    /// </summary>
    protected void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
        healthUI = transform.Find("HealthUI/Fill").GetComponent<Image>();

        buttonWork = transform.Find("ButtonWork").GetComponent<Button>();
        buttonPause = transform.Find("ButtonPause").GetComponent<Button>();
        buttonWork.onClick.AddListener(() => SetStatus(Status.Working));
        buttonPause.onClick.AddListener(() => SetStatus(Status.Rest));
        textHealth = transform.Find("HealthUI/TextHealth").GetComponent<Text>();
        maskPanel1 = GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay1/Mask").gameObject;
        maskPanel2 = GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay2/Mask").gameObject;

        // id must already be set when Awake runs, because the dictionary key is its string form.
        data = GameManager.Instance.dataManager.AssistantDict[id.ToString()];
        bowlList = new List<Bowl>();
        cleanPool = new Queue<GameObject>();
        animator = GetComponent<Animator>();

        // Bowls are gathered once, and GetEmptyBowl and GetBowlInPanel_2 only search this list.
        foreach (var b in GameObject.FindGameObjectsWithTag("Bowl"))
        {
            bowlList.Add(b.GetComponent<Bowl>());
        }

        EventCenter.AddListener(EventType.MakeJuice, Auto);
        EventCenter.AddListener(EventType.Complete, StopAllCoroutines);
        // RemoveMul before a skill change and CheckMul after it keep this assistant's share in
        // mulDict counted once. For example, skill 0 going from 2 to 3 subtracts 0.10 from CutMul
        // and then adds 0.15.
        EventCenter.AddListener(EventType.BeforeAssistantSkillExChange, RemoveMul);
        EventCenter.AddListener(EventType.AssistantSkillExChanged, CheckMul);
        EventCenter.AddListener(EventType.AssistantHealthChanged, UpdateUI);
        EventCenter.AddListener(EventType.AssistantHealthChanged, CheckStatus);
        EventCenter.AddListener<StoryNPC>(EventType.BattleStart, StartAutoAttack);
        EventCenter.AddListener(EventType.BattleEnd, StopAutoAttack);
        EventCenter.AddListener<PanelMonkey>(EventType.MonkeyShow, AutoHit);
        EventCenter.AddListener(EventType.LevelUp, LevelUpAnim);
        UpdateUI();
        // Adds this assistant's skill bonuses at creation; OnDestroy subtracts them again.
        CheckMul();

        smoke = GameObject.FindGameObjectWithTag("CuttingBoard").transform.Find("Smoke").gameObject;
    }

    protected virtual void Start()
    {
        if (data.health <= 0)
        {
            SetStatus(Status.Sleep);
        }
        else
        {
            SetStatus(Status.Rest);
        }
    }

    private void CheckMul()
    {
        Debug.Log("CheckMul");
        // Each skill adds a fixed step per level to a shared multiplier: CutMul gets 0.05 per
        // level of skill 0 and JuicerDurabilityMul gets 10 per level of skill 3. RemoveMul must
        // subtract exactly the same amounts.
        GameManager.Instance.dataManager.mulDict[MulType.CutMul] += data.skillLv[0] * 0.05f;
        GameManager.Instance.dataManager.mulDict[MulType.MintMul] += data.skillLv[2] * 0.2f;
        GameManager.Instance.dataManager.mulDict[MulType.SalesMul] += data.skillLv[5] * 0.05f;
        GameManager.Instance.dataManager.mulDict[MulType.TipsMul] += data.skillLv[6] * 0.1f;
        GameManager.Instance.dataManager.mulDict[MulType.JuicerDurabilityMul] += data.skillLv[3] * 10f;
    }

    protected virtual void Auto()
    {
        // Guide flag 0 means the intro has not been shown. After a half-second tween the assistant
        // is highlighted and the flag is set to 1. This happens even when the assistant is not
        // Working.
        if (GameManager.Instance.dataManager.GetInt("assistantGuide", 0) == 0)
        {
            // 店员首次工作时的新手指引
            var timer = 0;
            DOTween.To(() => timer, x => timer = x, 1, 0.5f).OnComplete(() =>
            {
                GameManager.Instance.guideManager.Highlight(transform);
                GameManager.Instance.guideManager.ShowText("每位店员都有属性和各自的特长，点击查看");
                GameManager.Instance.dataManager.SetInt("assistantGuide", 1);
            });
        }

        if (status != Status.Working)
        {
            return;
        }
        // 先停掉正在进行的自动干活，避免重复开启
        StopAllCoroutines();

        // Each job is gated by a skill: cutting needs skill 0 above zero, the juicer needs skill 3
        // at level 5 or more, and cleaning needs skill 1 above zero.
        if (data.skillLv[0] > 0)
        {
            StartCoroutine(AutoSlice());
        }
        if (data.skillLv[3] >= 5)
        {
            StartCoroutine(AutoMachine());
        }

        if (data.skillLv[1] > 0)
        {
            StartCoroutine(AutoClean());
        }
    }

    protected virtual void AutoHit(PanelMonkey monkey)
    {
        // A hit needs 1 health, skill 4 and the Working state. It deals 5 per skill level (level 3
        // deals 15), costs 1 health and gives 1 experience.
        if (data.health < 1 || data.skillLv[4] < 1 || status != Status.Working)
        {
            return;
        }
        if (hitObject == null)
        {
            hitObject = Instantiate(hitPrefab, GameManager.Instance.uiManager.canvasUI.transform);
        }
        hitObject.transform.position = monkey.GetCurMonkeyPos();
        hitObject.SetActive(true);
        monkey.Hit(5 * data.skillLv[4]);
        AddHealth(-1);
        AddLevelEx(1);
    }

    protected virtual IEnumerator AutoSlice()
    {
        // Each cut item costs 5 health, so the loop pauses here until health is back to 5 rather
        // than ending.
        WaitWhile waitWhileNoHealth = new WaitWhile(() => data.health < 5);
        WaitWhile waitWhileNoBowl = new WaitWhile(() => GetEmptyBowl() == null);

        foreach (var b in bowlList)
        {
            b.Clear();
            b.MoveToPanel_1();
        }
        // 清除案板上未切完的水果
        var fruit = GameObject.FindGameObjectWithTag("CuttingBoard").GetComponentInChildren<FruitBase>();
        if (fruit != null)
        {
            Destroy(fruit.gameObject);
        }

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < GameManager.Instance.curRecipeList.Count; i++)
        {
            yield return waitWhileNoHealth;

            // Covers the first panel while the assistant works it; the mask is cleared on low
            // health, at the end, or by SetStatus(Rest).
            maskPanel1.SetActive(true);
            yield return waitWhileNoBowl;

            var cup = GameObject.FindGameObjectWithTag("Cup").GetComponent<Cup>();
            // Skips recipes whose cups are already made. If cup.cupNum is 2 while i is 0, work
            // jumps to recipe 2, and an index past the list end stops the coroutine.
            i = i < cup.cupNum ? cup.cupNum : i;
            if (i >= GameManager.Instance.curRecipeList.Count)
            {
                break;
            }

            var curBowl = GetEmptyBowl();

            foreach (var s in GameManager.Instance.curRecipeList[i])
            {
                smoke.SetActive(true);

                // With health below 5 partway through, the rest of this recipe is skipped, but the
                // bowl still moves on and the next recipe waits for health.
                if (data.health < 5)
                {
                    maskPanel1.SetActive(false);
                    smoke.SetActive(false);
                    break;
                }
                // Ids up to 6 are cut only if present in itemStatusTable. They cost 3, 4 or 5
                // paper money for ids up to 2, 3 to 4 and 5 to 6, and the same amount is added to
                // curCost.
                if (s <= 6)
                {
                    if (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(s))
                    {
                        AddHealth(-5);
                        AddLevelEx(5);
                        if (s <= 2)
                        {
                            GameManager.Instance.dataManager.AddPaperMoney(-3);
                            GameManager.Instance.curCost += 3;
                        }
                        else if (s <= 4)
                        {
                            GameManager.Instance.dataManager.AddPaperMoney(-4);
                            GameManager.Instance.curCost += 4;
                        }
                        else if (s <= 6)
                        {
                            GameManager.Instance.dataManager.AddPaperMoney(-5);
                            GameManager.Instance.curCost += 5;
                        }
                        // Cutting time is 2 seconds shortened by CutMul, so with CutMul at 0.2 it
                        // takes 1.6 seconds.
                        yield return new WaitForSeconds(2 * (1 - GameManager.Instance.dataManager.mulDict[MulType.CutMul]));
                        Debug.Log(s);
                        curBowl.AddFruit(s);
                    }
                }
                else if (s == 7 && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(7) && GameManager.Instance.dataManager.itemStatusTable[7] > 0)
                {
                    AddHealth(-5);
                    AddLevelEx(5);
                    GameManager.Instance.dataManager.AddMint(-1);
                    yield return new WaitForSeconds(2 * (1 - GameManager.Instance.dataManager.mulDict[MulType.CutMul]));
                    curBowl.AddFruit(s);
                }
            }
            yield return new WaitForSeconds(0.5f);
            curBowl.MoveToPanel_2();
            // Guide step 2 advances to 3 once a bowl has been filled and moved on.
            if(GameManager.Instance.dataManager.GetInt("assistantGuide", 0) == 2)
            {
                GameManager.Instance.dataManager.SetInt("assistantGuide", 3);
            }
        }

        smoke.SetActive(false);
        maskPanel1.SetActive(false);
    }

    protected virtual IEnumerator AutoMachine()
    {
        // On day 22 the juicer is left alone until guideStatus reaches 15.
        if(GameManager.Instance.dataManager.gameDay == 22 && GameManager.Instance.guideManager.guideStatus < 15)
        {
            yield break;
        }
        
        var juicer = GameObject.FindGameObjectWithTag("Juicer").GetComponent<Juicer>();
        var cup = GameObject.FindGameObjectWithTag("Cup").GetComponent<Cup>();

        // The juicer and cup are reset first so that the wait below for an empty juicer can be
        // met.
        juicer.Clear();
        cup.ResetCup();

        for (int i = 0; i < GameManager.Instance.curRecipeList.Count; i++)
        {
            maskPanel2.SetActive(true);

            // Waits for a filled bowl in panel 2 and an empty juicer; AutoSlice is what moves
            // finished bowls into panel 2.
            yield return new WaitWhile(() => GetBowlInPanel_2() == null || juicer.liquidList.Count != 0 || juicer.fruitsList.Count != 0);

            // Unlike cutting, low health here ends juicer work for the rest of the run.
            if (data.health < 5)
            {
                maskPanel2.SetActive(false);
                yield break;
            }
            AddHealth(-5);
            AddLevelEx(5);
            var curBowl = GetBowlInPanel_2();
            yield return new WaitForSeconds(1);
            curBowl.AddToJuicer(juicer);
            yield return new WaitForSeconds(0.5f);

            // 液体分三种,果汁，水和牛奶
            if (GameManager.Instance.curRecipeList[i].Contains(8))
            {
                juicer.AddLiquid(8);
                GameManager.Instance.dataManager.AddPaperMoney(-1);
                GameManager.Instance.curCost +=1;
            }
            else if (GameManager.Instance.curRecipeList[i].Contains(9) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(9))
            {
                juicer.AddLiquid(9);
                GameManager.Instance.dataManager.AddPaperMoney(-2);
                GameManager.Instance.curCost += 2;
            }
            else if (GameManager.Instance.curRecipeList[i].Contains(10) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(10))
            {
                juicer.AddLiquid(10);
                GameManager.Instance.dataManager.AddPaperMoney(-3);
                GameManager.Instance.curCost += 3;
            }
            else
            {
                // A recipe with no listed liquid, or whose 9 or 10 is missing from
                // itemStatusTable, falls back to liquid 8 for 1 paper money.
                juicer.AddLiquid(8);
                GameManager.Instance.dataManager.AddPaperMoney(-1);
                GameManager.Instance.curCost += 1;

            }

            // Juicing starts only once the juicing button's image accepts raycasts again.
            yield return new WaitUntil(() => juicer.buttonJuicing.GetComponent<Image>().raycastTarget);
            // 果汁机没有耐久的时候不启动果汁机
            if (GameManager.Instance.dataManager.juicerDurability > 0)
            {
                juicer.Juicing();
            }
            else
            {
                maskPanel2.SetActive(false);
                yield break;
            }
            // Waits for juicing to finish and for a cup that is neither full nor animating. The
            // straw stays disabled until this recipe ends or SetStatus(Rest) re-enables it.
            yield return new WaitUntil(() => juicer.status == Juicer.Status.Done && !cup.isFull && !cup.onAnimation);
            GameObject.FindGameObjectWithTag("Straw").GetComponent<Button>().interactable = false;

            yield return juicer.StartCoroutine(juicer.WaterFlowToCupAnimation(cup));
            // 添加装饰
            if (GameManager.Instance.curRecipeList[i].Contains(11) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(11))
            {
                cup.SetDecoration(11);
                GameManager.Instance.dataManager.AddPaperMoney(-2);
                GameManager.Instance.curCost += 2;
            }
            else if (GameManager.Instance.curRecipeList[i].Contains(12) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(12))
            {
                cup.SetDecoration(12);
                GameManager.Instance.dataManager.AddPaperMoney(-2);
                GameManager.Instance.curCost += 2;

            }
            else if (GameManager.Instance.curRecipeList[i].Contains(13) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(13))
            {
                cup.SetDecoration(13);
                GameManager.Instance.dataManager.AddPaperMoney(-4);
                GameManager.Instance.curCost += 4;

            }
            else if (GameManager.Instance.curRecipeList[i].Contains(14) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(14))
            {
                cup.SetDecoration(14);
                GameManager.Instance.dataManager.AddPaperMoney(-3);
                GameManager.Instance.curCost += 3;
            }

            // 添加冰淇淋
            for (int ice = 15; ice < 18; ice++)
            {
                if (GameManager.Instance.curRecipeList[i].Contains(ice) && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(ice))
                {
                    var icm = GameObject.FindGameObjectWithTag("IceCreamMachine").GetComponent<IceCreamMachine>();
                    var tCup = GameObject.FindGameObjectWithTag("Cup").transform;
                    tCup.SetParent(icm.transform.Find("CupSlot"));
                    tCup.DOLocalMove(Vector3.zero, 0.5f);

                    yield return new WaitForSeconds(0.5f);
                    icm.SetIceType(ice - 15);
                    icm.SetIceCream();
                    break;
                }
            }
            GameObject.FindGameObjectWithTag("Straw").GetComponent<Button>().interactable = true;
        }
        maskPanel2.SetActive(false);
    }

    protected virtual IEnumerator AutoClean()
    {
        WaitWhile waitWhileNoGarbageOrNoHealth =
            new WaitWhile(() => GameManager.Instance.garbageList.Count == 0 || data.health < 1);
        WaitForSeconds waitAfterClean = new WaitForSeconds(1.5f);

        // Loops until stopped by StopAllCoroutines, for example from Complete, from Rest or from a
        // new Auto run.
        while (true)
        {
            yield return waitWhileNoGarbageOrNoHealth;

            AddHealth(-1);
            AddLevelEx(1);

            // Always takes the first garbage and turns off its raycast so that it cannot be
            // clicked during the cleanup.
            var garbage = GameManager.Instance.garbageList[0];
            garbage.GetComponent<Image>().raycastTarget = false;

            // The effect is reused from cleanPool when one is available, and it returns there
            // after a one-second tween.
            if (cleanPool.Count == 0)
            {
                var go = Instantiate(cleanPrefab, garbage.transform.position, Quaternion.identity,
                    garbage.transform.parent);
                var timer = 0;
                DOTween.To(() => timer, x => timer = x, 1, 1f).OnComplete(() => { RecycleCleanObject(go); });
            }
            else
            {
                var go = cleanPool.Dequeue();
                go.transform.position = garbage.transform.position;
                go.transform.SetParent(garbage.transform.parent);
                go.SetActive(true);
                var timer = 0;
                DOTween.To(() => timer, x => timer = x, 1, 1f).OnComplete(() => { RecycleCleanObject(go); });
            }
            // Clean strength is 5 plus 5 per level of skill 1, so level 2 gives 15.
            garbage.Clean(5 + data.skillLv[1] * 5);
            yield return waitAfterClean;
        }
    }

    protected void RecycleCleanObject(GameObject cleanObject)
    {
        cleanObject.SetActive(false);
        cleanPool.Enqueue(cleanObject);
    }

    /// <summary>
    /// Returns the first active bowl that holds nothing, or null.
    /// </summary>
    protected Bowl GetEmptyBowl()
    {
        foreach (var b in bowlList)
        {
            if (b.gameObject.activeInHierarchy && b.fruitsList.Count == 0)
            {
                return b;
            }
        }

        return null;
    }

    /// <summary>
    /// A bowl counts when its parent is its own panel-2 slot and it holds items.
    /// </summary>
    protected Bowl GetBowlInPanel_2()
    {
        foreach (var b in bowlList)
        {
            if (b.transform.parent == b.bowlSlotPanel2.transform && b.fruitsList.Count > 0)
            {
                return b;
            }
        }

        return null;
    }

    public virtual void StartAutoAttack(StoryNPC storyNPC)
    {
        if (data.skillLv[4] < 1 || status != Status.Working)
        {
            return;
        }
        // The coroutine is built once and cleared by StopAutoAttack, so it stays bound to the
        // first StoryNPC passed.
        if (autoAttack == null)
        {
            autoAttack = AutoAttack(storyNPC);
        }
        StartCoroutine(autoAttack);
    }

    protected virtual void StopAutoAttack()
    {
        if (autoAttack != null)
        {
            StopCoroutine(autoAttack);
            autoAttack = null;
        }
    }

    protected virtual IEnumerator AutoAttack(StoryNPC storyNPC)
    {
        var waitForOneSecond = new WaitForSeconds(1);
        while (true)
        {
            if (data.health < 1)
            {
                yield break;
            }
            AddHealth(-1);
            Debug.Log(id);
            // Damage is 1 plus 5 per skill-4 level above the first, so level 3 gives 11; the id
            // and 5 per level are passed along as well. Each second costs 1 health and gives no
            // experience.
            storyNPC.BattleHit(1 + 5 * (data.skillLv[4]-1), id, 5 * data.skillLv[4]);
            yield return waitForOneSecond;
        }
    }

    /// <summary>
    /// Negative values spend health; the change goes through the data manager by id, not through
    /// data.
    /// </summary>
    public void AddHealth(int num)
    {
        GameManager.Instance.dataManager.AddAssistantHealth(id, num);
    }

    protected void AddLevelEx(int num)
    {
        GameManager.Instance.dataManager.AddAssistantEx(id, num);
    }

    protected void LevelUpAnim()
    {
        animator.SetTrigger("LevelUp");
    }

    protected virtual void UpdateUI()
    {
        // Max health is 30 plus 20 per level above 1, so level 3 gives 70. The float cast keeps
        // the fill ratio from integer division.
        healthUI.fillAmount = (float)data.health / (30 + 20 * (data.level - 1));
        textHealth.text = data.health + "/" + (30 + 20 * (data.level - 1));
    }

    /// <summary>
    /// Wakes a sleeping assistant only into Rest, never straight into Working.
    /// </summary>
    private void CheckStatus()
    {
        if (data.health <= 0)
        {
            SetStatus(Status.Sleep);
        }
        else
        {
            if (this.status == Status.Sleep)
            {
                SetStatus(Status.Rest);
            }
        }
    }

    protected void SetStatus(Status s)
    {
        // Repeated requests for the current state do nothing, so Working does not run Auto again.
        if (status == s)
            return;

        switch (s)
        {
            case Status.Working:
                animator.SetTrigger("Working");
                buttonPause.gameObject.SetActive(true);
                buttonWork.gameObject.SetActive(false);
                // status is set before Auto is called, because Auto returns early unless the
                // status is Working.
                status = s;
                // 开始工作时自动根据情况调用干活
                Auto();
                break;
            case Status.Sleep:
                animator.SetTrigger("Sleep");
                buttonPause.gameObject.SetActive(false);
                buttonWork.gameObject.SetActive(false);
                status = s;
                break;
            case Status.Rest:
                animator.SetTrigger("Tired");
                buttonPause.gameObject.SetActive(false);
                buttonWork.gameObject.SetActive(true);
                status = s;
                // Rest stops every coroutine and clears the masks, smoke and straw lock those
                // coroutines may have left on.
                StopAllCoroutines();
                maskPanel1.SetActive(false);
                maskPanel2.SetActive(false);
                smoke.SetActive(false);
                GameObject.FindGameObjectWithTag("Straw").GetComponent<Button>().interactable = true;
                break;
        }
    }

    protected virtual void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.MakeJuice, Auto);
        EventCenter.RemoveListener(EventType.Complete, StopAllCoroutines);
        EventCenter.RemoveListener<PanelMonkey>(EventType.MonkeyShow, AutoHit);
        EventCenter.RemoveListener(EventType.BeforeAssistantSkillExChange, RemoveMul);
        EventCenter.RemoveListener(EventType.AssistantSkillExChanged, CheckMul);
        EventCenter.RemoveListener(EventType.AssistantHealthChanged, UpdateUI);
        EventCenter.RemoveListener(EventType.AssistantHealthChanged, CheckStatus);
        EventCenter.RemoveListener<StoryNPC>(EventType.BattleStart, StartAutoAttack);
        EventCenter.RemoveListener(EventType.BattleEnd, StopAutoAttack);
        EventCenter.RemoveListener(EventType.LevelUp, LevelUpAnim);
        // Takes this assistant's skill bonuses back out of the shared multipliers.
        RemoveMul();
        StopAllCoroutines();
    }

    private void RemoveMul()
    {
        GameManager.Instance.dataManager.mulDict[MulType.CutMul] -= data.skillLv[0] * 0.05f;
        GameManager.Instance.dataManager.mulDict[MulType.MintMul] -= data.skillLv[2] * 0.2f;
        GameManager.Instance.dataManager.mulDict[MulType.SalesMul] -= data.skillLv[5] * 0.05f;
        GameManager.Instance.dataManager.mulDict[MulType.TipsMul] -= data.skillLv[6] * 0.1f;
        GameManager.Instance.dataManager.mulDict[MulType.JuicerDurabilityMul] -= data.skillLv[3] * 10f;
        Debug.Log("RemoveMul");
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        ShowPanelAssistant();
    }

    public void ShowPanelAssistant()
    {
        // Each click instantiates a new attribute panel and fills it for this id.
        var go = Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelAssistantAttribute"],
            GameManager.Instance.uiManager.canvasUI.transform);
        var script = go.GetComponent<PanelAssistantAttribute>();

        script.SetInfo(id);
    }
}
