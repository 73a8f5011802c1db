/*
 * Assistant that works for a limited time. It keeps only cutting, at its own lower prices and
 * fixed cutting time, and shows a five-minute countdown in place of health. It never looks up data
 * and skips the skill multipliers, monkey hits, battles and the attribute panel. Update counts the
 * timer down and redraws it each frame, a rewarded ad resets it to five minutes, and a Complete
 * event with the time used up broadcasts a skin change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AssistantFree : AssistantBase
{
    // 只能短暂使用的店员类
    private float timer;

    /// <summary>
    /// Mirrors the base Init without the data lookup or skill bonuses; only MakeJuice and two
    /// Complete handlers are subscribed.
    /// </summary>
    protected override void Init()
    {
        healthUI = transform.Find("HealthUI/Fill").GetComponent<Image>();

        buttonWork = transform.Find("ButtonWork").GetComponent<Button>();
        buttonPause = transform.Find("ButtonPause").GetComponent<Button>();
        buttonWork.onClick.AddListener(() => SetStatus(Status.Working));
        buttonPause.onClick.AddListener(() => SetStatus(Status.Rest));
        textHealth = transform.Find("HealthUI/TextHealth").GetComponent<Text>();
        maskPanel1 = GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay1/Mask").gameObject;
        maskPanel2 = GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay2/Mask").gameObject;

        bowlList = new System.Collections.Generic.List<Bowl>();
        cleanPool = new System.Collections.Generic.Queue<GameObject>();
        animator = GetComponent<Animator>();

        foreach (var b in GameObject.FindGameObjectsWithTag("Bowl"))
        {
            bowlList.Add(b.GetComponent<Bowl>());
        }

        EventCenter.AddListener(EventType.MakeJuice, Auto);
        EventCenter.AddListener(EventType.Complete, StopAllCoroutines);
        EventCenter.AddListener(EventType.Complete, CheckTime);

        smoke = GameObject.FindGameObjectWithTag("CuttingBoard").transform.Find("Smoke").gameObject;
        // Five minutes, in seconds.
        timer = 5*60;
    }

    protected override void Start()
    {
        SetStatus(Status.Rest);
    }

    private void Update()
    {
        // Clamps the timer at 0 so the countdown never shows negative time.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            timer = 0;
        }
        UpdateUI();
    }

    protected override void Auto()
    {
        // No guide step and no skill checks; cutting starts whenever Working is set or MakeJuice
        // fires.
        if (status != Status.Working)
        {
            return;
        }

        StartCoroutine(AutoSlice());
    }

    protected override IEnumerator AutoSlice()
    {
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
            maskPanel1.SetActive(true);
            yield return waitWhileNoBowl;

            var cup = GameObject.FindGameObjectWithTag("Cup").GetComponent<Cup>();
            // Jumps ahead to cup.cupNum, as the base version does.
            i = i < cup.cupNum ? cup.cupNum : i;

            var curBowl = GetEmptyBowl();

            foreach (var s in GameManager.Instance.curRecipeList[i])
            {
                smoke.SetActive(true);

                // No health cost here. Prices are 2, 3 and 4 paper money for ids up to 1, 2 to 4
                // and 5 to 6, and each cut takes a fixed 0.75 seconds.
                if (s <= 6)
                {
                    if (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(s))
                    {
                        if (s <= 1)
                        {
                            GameManager.Instance.dataManager.AddPaperMoney(-2);
                            GameManager.Instance.curCost += 2;
                        }
                        else if (s <= 4)
                        {
                            GameManager.Instance.dataManager.AddPaperMoney(-3);
                            GameManager.Instance.curCost += 3;
                        }
                        else if (s <= 6)
                        {
                            GameManager.Instance.dataManager.AddPaperMoney(-4);
                            GameManager.Instance.curCost += 4;
                        }
                        yield return new WaitForSeconds(0.7499999f);
                        Debug.Log(s);
                        curBowl.AddFruit(s);

                    }
                }
                else if (s == 7 && GameManager.Instance.dataManager.itemStatusTable.ContainsKey(7) && GameManager.Instance.dataManager.itemStatusTable[7] > 0)
                {
                    GameManager.Instance.dataManager.AddMint(-1);
                    // Id 7 takes 5 seconds shortened by CutMul, so 4 seconds at 0.2.
                    yield return new WaitForSeconds(5 * (1 - GameManager.Instance.dataManager.mulDict[MulType.CutMul]));
                    curBowl.AddFruit(s);
                }
            }
            yield return new WaitForSeconds(0.5f);
            curBowl.MoveToPanel_2();
        }

        smoke.SetActive(false);
        maskPanel1.SetActive(false);
    }

    protected override void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.MakeJuice, Auto);
        EventCenter.RemoveListener(EventType.Complete, StopAllCoroutines);
        EventCenter.RemoveListener(EventType.Complete, CheckTime);
        StopAllCoroutines();
    }

    /// <summary>
    /// Left empty so that a click does not open the attribute panel.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    protected override void UpdateUI()
    {
        // With 125 seconds left, the fill is 125/300 and the text reads 02:05.
        healthUI.fillAmount = timer / (5 * 60);
        float minute = Mathf.FloorToInt(timer / 60);
        float second = Mathf.FloorToInt(timer - minute * 60);
        textHealth.text = minute.ToString("00") + ":" + second.ToString("00");
    }

    private void CheckTime()
    {
        // When time has run out as a round completes, the current assistant skin is broadcast.
        if (timer <= 0)
        {
            EventCenter.Broadcast(EventType.ChangeSkin, "Assistant", GameManager.Instance.dataManager.curSkinDict["Assistant"]);
        }
    }

    public void AddTime()
    {
        // The timer refills to five minutes only inside the ad reward callback.
        GameManager.Instance.adManager.ShowReward(delegate
        {
            timer = 5 * 60;
        });
    }
}
