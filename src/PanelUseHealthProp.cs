/*
 * Lets the player restore an assistant's health by spending healing items with ids from 603 upward
 * or, up to three times a day, by watching a rewarded ad. SetInfo must run first: it subscribes
 * UpdateUI to prop-count changes, builds the per-item heal table and creates the per-button
 * counters that AddUseNum adjusts. AddUseNum keeps useNum and the running total addHealthNum in
 * step. UseHealthProp then spends the queued items and applies the total through the parent
 * PanelAssistantAttribute. Maximum health is 30 + (level - 1) * 20 everywhere in the file.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelUseHealthProp : MonoBehaviour
{
    AssistantData assistantData;
    public List<Transform> propButtonList;
    /// <summary>
    /// Per-button count of items queued for use; index i belongs to item id 603 + i, so
    /// propButtonList must be ordered by item id.
    /// </summary>
    int[] useNum;
    /// <summary>
    /// Health the queued items would restore: the sum over buttons of queued count times that
    /// item's heal value.
    /// </summary>
    int addHealthNum;
    /// <summary>
    /// Ad heals used today, mirrored in the stored healthFreeCount key.
    /// </summary>
    int healthFreeCount;
    Text textDescription;

    Text textADCount;
    /// <summary>
    /// One paused shake tween per counter text, kept alive with SetAutoKill(false) so AddUseNum can
    /// replay it.
    /// </summary>
    Tweener[] tweenTextShake;

    PanelAssistantAttribute panelAssistantAttribute;

    /// <summary>
    /// Heal per single item, by id. A button whose id is not a key can still queue items but adds
    /// nothing to addHealthNum.
    /// </summary>
    Dictionary<int, int> addHealthDict;

    public void SetInfo(PanelAssistantAttribute panelAssistantAttribute)
    {
        EventCenter.AddListener(EventType.AssistantPropNumChanged, UpdateUI);
        addHealthDict = new Dictionary<int, int> {
            { 603, 10 } ,
            { 604, 30 } ,
            { 605, 50 } ,
            { 606, 100 } ,
        };
        this.panelAssistantAttribute = panelAssistantAttribute;
        assistantData = panelAssistantAttribute.assistantData;

        addHealthNum = 0;

        textDescription = transform.Find("ImagePage/TextDescription").GetComponent<Text>();

        textADCount = transform.Find("ImageBottom/ButtonFreeUse/TextADCount").GetComponent<Text>();

        textDescription.text = "是否恢复“" + panelAssistantAttribute.assistantName + "”的体力？";
        // Example: level 3 gives a maximum of 30 + 2 * 20 = 70, so 35 health puts the slider at
        // 0.5.
        transform.Find("ImageHealth/Slider").GetComponent<Slider>().value = assistantData.health / (float)(30 + (assistantData.level - 1) * 20);
        transform.Find("ImageHealth/Slider/TextHealth").GetComponent<Text>().text = assistantData.health + "/" + (30 + (assistantData.level - 1) * 20);

        InitPropItems();

        CheckFreeCount();
    }

    public void FreeHealth()
    {
        // The ad heal is refused once three were used today or when health is already at the
        // maximum.
        if (healthFreeCount >= 3 || assistantData.health >= (30 + (assistantData.level - 1) * 20))
        {
            return;
        }
        // Everything below runs inside the callback given to ShowReward, so the counter and the
        // heal change only when that callback is invoked.
        GameManager.Instance.adManager.ShowReward(() => {
            GameManager.Instance.dataManager.SetInt("healthFreeCount", ++healthFreeCount);
            // Heals 30% of maximum health, truncated: at level 3 that is (int)(70 * 0.3f) = 21.
            panelAssistantAttribute.AddHealth((int)((30 + (assistantData.level - 1) * 20) * 0.3f));
            // Re-reads the stored counter, which resets it if the stored date no longer matches
            // today, and refreshes the "n/3" label.
            CheckFreeCount();
            UpdateUI();
            EventCenter.Broadcast<string>(EventType.ShowWarning, "使用成功");
            Umeng.Analytics.Event("hire", "hire_hp_up_ad_" + panelAssistantAttribute.id);
        });
    }

    /// <summary>
    /// Loads today's ad-heal count and resets it to zero whenever the stored refresh date differs
    /// from today's; the DateTime.MinValue default makes the first call reset and record today.
    /// </summary>
    void CheckFreeCount()
    {
        healthFreeCount = GameManager.Instance.dataManager.GetInt("healthFreeCount", 0);
        if (DateTime.Now.Date.ToString() != GameManager.Instance.dataManager.GetString("healthRefreshDate", DateTime.MinValue.Date.ToString()))
        {
            healthFreeCount = 0;
            GameManager.Instance.dataManager.SetInt("healthFreeCount", healthFreeCount);
            GameManager.Instance.dataManager.SetString("healthRefreshDate", DateTime.Now.Date.ToString());
        }

        textADCount.text = healthFreeCount.ToString() + "/3";
    }

    void InitPropItems()
    {
        int count = propButtonList.Count;
        useNum = new int[count];
        tweenTextShake = new Tweener[count];
        for (int i = 0; i < count; i++)
        {
            useNum[i] = 0;
            Transform trans = propButtonList[i].transform;
            // id is declared inside the loop, so each button's lambdas capture their own item id.
            int id = i + 603;
            trans.Find("ImageFrame/ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantPropIcon", id.ToString());
            trans.Find("ImageFrame/ImageNum/TextNum").GetComponent<Text>().text = (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) ? GameManager.Instance.dataManager.itemStatusTable[id] : 0).ToString();
            trans.Find("ImageUseNum/TextUseNum").GetComponent<Text>().text = "" + useNum[i];

            tweenTextShake[i] = trans.Find("ImageUseNum/TextUseNum").transform.DOShakeScale(0.3f, new Vector3(0.15f, 0.3f), 10).SetAutoKill(false).Pause();
            // Both buttons go through AddUseNum, which keeps the count between zero and the owned
            // stock.
            trans.Find("ImageUseNum/ButtonMinusNum").GetComponent<Button>().onClick.AddListener(() => {
                AddUseNum(id, -1);
            });
            trans.Find("ImageUseNum/ButtonPlusNum").GetComponent<Button>().onClick.AddListener(() => {
                AddUseNum(id, 1);
            });
        }
    }

    /// <summary>
    /// Listener for AssistantPropNumChanged, also called after each use; redraws health and owned
    /// counts from current data, animating the slider over 0.5 s.
    /// </summary>
    void UpdateUI()
    {
        transform.Find("ImageHealth/Slider").GetComponent<Slider>().DOValue(assistantData.health / (float)(30 + (assistantData.level - 1) * 20), 0.5f);
        transform.Find("ImageHealth/Slider/TextHealth").GetComponent<Text>().text = assistantData.health + "/" + (30 + (assistantData.level - 1) * 20);
        transform.Find("ImageHealth/TextAddNum").GetComponent<Text>().text = "+" + addHealthNum.ToString();

        for (int i = 0; i < propButtonList.Count; i++)
        {
            Transform trans = propButtonList[i].transform;
            int id = i + 603;
            trans.Find("ImageFrame/ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantPropIcon", id.ToString());
            trans.Find("ImageFrame/ImageNum/TextNum").GetComponent<Text>().text = (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) ? GameManager.Instance.dataManager.itemStatusTable[id] : 0).ToString();
            trans.Find("ImageUseNum/TextUseNum").GetComponent<Text>().text = "" + useNum[i];
        }
    }

    public void AddUseNum(int id, int num)
    {
        int index = id - 603;

        // With none of the item owned, the store panel opens; the check below then rejects the
        // change, since 0 + 1 exceeds the stock and 0 - 1 is negative.
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) || GameManager.Instance.dataManager.itemStatusTable[id] <= 0)
        {
            GameObject.Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelStore"], GameManager.Instance.uiManager.canvasUI.transform);
        }

        // Keeps useNum within 0..owned. Example: owning 2 of item 604 with 2 queued, another plus
        // gives 3 > 2 and is ignored.
        if (useNum[index] + num < 0 || !GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id) || useNum[index] + num > GameManager.Instance.dataManager.itemStatusTable[id])
            return;
        useNum[index] += num;
        propButtonList[index].Find("ImageUseNum/TextUseNum").GetComponent<Text>().text = "" + useNum[index];
        tweenTextShake[index].Restart();

        if(addHealthDict.ContainsKey(id))
        {
            // A minus press subtracts the same amount: unqueuing one item 604 lowers the total by
            // 30.
            addHealthNum += num * addHealthDict[id];
            transform.Find("ImageHealth/TextAddNum").GetComponent<Text>().text = "+" + addHealthNum.ToString();
        }
    }

    public void UseHealthProp()
    {
        // At full health only the warning is shown here; the check below is what aborts.
        if (assistantData.health >= (30 + 20 * (assistantData.level - 1)))
        {
            EventCenter.Broadcast(EventType.ShowWarning, "当前体力已满");
        }

        if (addHealthNum <= 0 || assistantData.health >= (30 + 20 * (assistantData.level - 1)))
            return;
        // Deducts every queued item and clears the counters before the heal is applied.
        for (int i = 0; i < useNum.Length; i++)
        {
            GameManager.Instance.dataManager.AddItem(i + 603, -useNum[i]);
            useNum[i] = 0;
        }
        panelAssistantAttribute.AddHealth(addHealthNum);
        Umeng.Analytics.Event("hire", "hire_hp_up_" + panelAssistantAttribute.id + "_" + addHealthNum);
        addHealthNum = 0;
        UpdateUI();

        EventCenter.Broadcast(EventType.ShowWarning, "使用成功");
    }

    public void Close()
    {
        // Unsubscribed before the slide-out so a prop change during the animation does not reach a
        // panel that is about to be destroyed.
        EventCenter.RemoveListener(EventType.AssistantPropNumChanged, UpdateUI);
        // Slides left by the parent panel's width, then plays the parent's hideSequence backwards
        // and destroys this panel once the rewind completes.
        transform.GetComponent<RectTransform>().DOAnchorPosX(transform.GetComponent<RectTransform>().anchoredPosition.x - panelAssistantAttribute.GetComponent<RectTransform>().rect.width, 0.5f).SetEase(Ease.InSine).OnComplete(() => {
            panelAssistantAttribute.hideSequence.OnRewind(() => {
                UnityEngine.GameObject.Destroy(this.gameObject);
            }).PlayBackwards();
        });
    }

    /// <summary>
    /// Tweens built with SetAutoKill(false) are not freed when they finish, so each shake tween is
    /// killed here.
    /// </summary>
    private void OnDestroy()
    {
        foreach (Tweener t in tweenTextShake)
        {
            t.Kill();
        }
    }
}
