/*
 * Lets the player spend experience props on an assistant. SetInfo must run first: it subscribes to
 * prop-count changes, caches the text fields, shows the level and experience, and builds one row
 * per propButtonList entry, where row i stands for item id 600 + i. The plus and minus buttons
 * change a per-row use count, bounded by the owned amount, and add the pending experience into
 * addExNum. UseExProp removes the chosen items and applies the total. FreeEx grants 50 experience
 * after a rewarded ad, up to three times per calendar day.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PanelUseExProp : MonoBehaviour
{
    private AssistantData assistantData;
    public List<Transform> propButtonList;
    /// <summary>
    /// useNum[i] is how many of item 600 + i are queued; its indexes match propButtonList.
    /// </summary>
    private int[] useNum;

    /// <summary>
    /// Total experience the queued props would grant.
    /// </summary>
    private int addExNum;
    private Text textDescription;
    private Text textADCount;
    /// <summary>
    /// Free uses so far today, stored under exFreeCount and reset by CheckFreeCount when the date
    /// changes.
    /// </summary>
    private int exFreeCount;

    Tweener[] tweenTextShake;

    private PanelAssistantAttribute panelAssistantAttribute;

    /// <summary>
    /// Experience per prop: id 600 gives 50, 601 gives 100 and 602 gives 200. Other ids add none.
    /// </summary>
    Dictionary<int, int> addExDict = new Dictionary<int, int> { { 600, 50 }, { 601, 100 }, { 602, 200 } };

    public void SetInfo(PanelAssistantAttribute panelAssistantAttribute)
    {
        // This subscription is paired with the RemoveListener call in Close.
        EventCenter.AddListener(EventType.AssistantPropNumChanged, UpdateUI);

        this.panelAssistantAttribute = panelAssistantAttribute;
        assistantData = panelAssistantAttribute.assistantData;
        addExNum = 0;
        textDescription = transform.Find("ImagePage/TextDescription").GetComponent<Text>();
        textADCount = transform.Find("ImageBottom/ButtonFreeUse/TextADCount").GetComponent<Text>();

        textDescription.text = "是否加速“" + panelAssistantAttribute.assistantName + "”的升级？";

        // The experience needed for the current level is 100 + (level - 1) * 50. Level 1 needs 100
        // and level 3 needs 200, so 120 experience at level 3 sets the slider to 0.6.
        transform.Find("ImageLevel/Slider").GetComponent<Slider>().value = (float)assistantData.ex / (100 + (assistantData.level - 1) * 50);
        transform.Find("ImageLevel/Slider/TextHealth").GetComponent<Text>().text = assistantData.ex.ToString() + "/" + (100 + (assistantData.level - 1) * 50);
        transform.Find("ImageLevel/TextLevel").GetComponent<Text>().text = assistantData.level.ToString();

        InitPropItems();
        CheckFreeCount();
    }

    public void FreeEx()
    {
        // Three free uses per day is the cap, which also matches the "/3" shown in the count text.
        if (exFreeCount >= 3)
        {
            return;
        }
        GameManager.Instance.adManager.ShowReward(() => {
            // The pre-increment raises the field and stores the new count in one step.
            GameManager.Instance.dataManager.SetInt("exFreeCount", ++exFreeCount);
            panelAssistantAttribute.AddLevelEx(50);
            CheckFreeCount();
            UpdateUI();
            EventCenter.Broadcast(EventType.ShowWarning, "使用成功");
            Umeng.Analytics.Event("hire", "hire_level_up_ad_" + panelAssistantAttribute.id);
        });
    }

    void CheckFreeCount()
    {
        exFreeCount = GameManager.Instance.dataManager.GetInt("exFreeCount", 0);
        // The count resets when the stored date string differs from today's local date. With no
        // stored date, the default is DateTime.MinValue's date, which cannot match today, so the
        // first call resets.
        if (DateTime.Now.Date.ToString() != GameManager.Instance.dataManager.GetString("exRefreshDate",DateTime.MinValue.Date.ToString()))
        {
            exFreeCount = 0;
            GameManager.Instance.dataManager.SetInt("exFreeCount", exFreeCount);
            GameManager.Instance.dataManager.SetString("exRefreshDate", DateTime.Now.Date.ToString());
        }
        textADCount.text = exFreeCount.ToString() + "/3";
    }

    void InitPropItems()
    {
        int count = propButtonList.Count;
        useNum = new int[count];
        tweenTextShake = new Tweener[count];

        for (int i = 0; i < count; i++)
        {
            useNum[i] = 0;

            Transform t = propButtonList[i].transform;
            // Row i maps to item id 600 + i; AddUseNum reverses this with id - 600.
            int id = i + 600;
            t.Find("ImageFrame/ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantPropIcon", id.ToString());
            // An id missing from itemStatusTable shows a count of 0.
            t.Find("ImageFrame/ImageNum/TextNum").GetComponent<Text>().text = GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) ? GameManager.Instance.dataManager.itemStatusTable[id].ToString() : 0.ToString();
            t.Find("ImageUseNum/TextUseNum").GetComponent<Text>().text = useNum[i].ToString();

            // Each row gets a paused shake tween that is not auto-killed. AddUseNum restarts it
            // and OnDestroy kills it.
            tweenTextShake[i] = t.Find("ImageUseNum/TextUseNum").transform.DOShakeScale(0.3f, new Vector3(0.15f, 0.3f), 10).SetAutoKill(false).Pause();

            t.Find("ImageUseNum/ButtonMinusNum").GetComponent<Button>().onClick.AddListener(() => { AddUseNum(id, -1); });
            t.Find("ImageUseNum/ButtonPlusNum").GetComponent<Button>().onClick.AddListener(() => { AddUseNum(id, 1); });
        }
    }

    void UpdateUI()
    {
        transform.Find("ImageLevel/Slider").GetComponent<Slider>().DOValue((float)assistantData.ex / (100 + (assistantData.level - 1) * 50), 0.5f);
        transform.Find("ImageLevel/Slider/TextHealth").GetComponent<Text>().text = assistantData.ex.ToString() + "/" + (100 + (assistantData.level - 1) * 50);
        transform.Find("ImageLevel/TextLevel").GetComponent<Text>().text = assistantData.level.ToString();
        transform.Find("ImageLevel/TextAddNum").GetComponent<Text>().text = "+" + addExNum.ToString();

        for (int i = 0; i < propButtonList.Count; i++)
        {
            Transform t = propButtonList[i].transform;
            int id = i + 600;
            t.Find("ImageFrame/ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantPropIcon", id.ToString());
            t.Find("ImageFrame/ImageNum/TextNum").GetComponent<Text>().text = GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) ? GameManager.Instance.dataManager.itemStatusTable[id].ToString() : 0.ToString();
            t.Find("ImageUseNum/TextUseNum").GetComponent<Text>().text = useNum[i].ToString();
        }
    }

    public void AddUseNum(int id, int num)
    {
        int index = id - 600;
        // When none of the prop is owned, the store panel opens. The bounds check below then
        // rejects the change, because either the id is missing or an owned count of 0 caps the use
        // count.
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) || GameManager.Instance.dataManager.itemStatusTable[id] <= 0)
        {
            Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelStore"], GameManager.Instance.uiManager.canvasUI.transform);
        }
        // Keeps 0 <= useNum <= owned count. For example, with 2 owned and 2 queued, another plus
        // is rejected.
        if ((useNum[index] + num < 0) || !GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) || useNum[index] + num > GameManager.Instance.dataManager.itemStatusTable[id])
        {
            return;
        }

        useNum[index] += num;
        propButtonList[index].Find("ImageUseNum/TextUseNum").GetComponent<Text>().text = useNum[index].ToString();
        tweenTextShake[index].Restart();

        if (addExDict.ContainsKey(id))
        {
            // The buttons pass +1 or -1, so this adds or removes one prop's worth. Two plus clicks
            // on id 601 give +200.
            addExNum += num * addExDict[id];
            transform.Find("ImageLevel/TextAddNum").GetComponent<Text>().text = "+" + addExNum.ToString();
        }
    }

    public void UseExProp()
    {
        if (addExNum <= 0)
        {
            return;
        }

        // Deducts every queued amount, zeros included, then clears the queue.
        for (int i = 0; i < useNum.Length; i++)
        {
            GameManager.Instance.dataManager.AddItem(i + 600, -useNum[i]);
            useNum[i] = 0;
        }
        // Applies the summed experience in a single call.
        panelAssistantAttribute.AddLevelEx(addExNum);
        Umeng.Analytics.Event("hire", "hire_level_up_" + panelAssistantAttribute.id + "_" + addExNum);
        addExNum = 0;
        UpdateUI();
        EventCenter.Broadcast(EventType.ShowWarning, "使用成功");
    }

    public void Close()
    {
        EventCenter.RemoveListener(EventType.AssistantPropNumChanged, UpdateUI);

        RectTransform rt = GetComponent<RectTransform>();
        // Slides this panel left by the attribute panel's width. When that finishes, it rewinds
        // the attribute panel's hideSequence and destroys this panel once the sequence is back at
        // its start.
        rt.DOAnchorPosX(rt.anchoredPosition.x - panelAssistantAttribute.GetComponent<RectTransform>().rect.width, 0.5f).
            SetEase(Ease.InBack).OnComplete(() =>
            {
                panelAssistantAttribute.hideSequence.OnRewind(() => { Destroy(gameObject); }).PlayBackwards();
            }
            );
    }

    private void OnDestroy()
    {
        foreach (Tweener t in tweenTextShake)
        {
            t.Kill();
        }
    }
}
