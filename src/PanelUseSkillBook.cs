/*
 * Lets the player spend skill books (item 607) on one of an assistant's skills, or use a rewarded
 * ad up to three times a day, each book or ad adding 20 experience. SetInfo must run first: it
 * builds one button per entry in assistantData.skillLv, keeps the parsed SkillInfo table in
 * skillInfoJd and subscribes RefreshUI to prop-count changes. SelectSkill records the chosen skill
 * index and AddUseNum sets how many books to spend. UseSkillBook or FreeSkillBook then pass the
 * experience to the parent PanelAssistantAttribute, and RefreshUI redraws levels, bars and bonus
 * texts. A skill's bar is full at level * 20 experience, and level 10 is the cap.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelUseSkillBook : MonoBehaviour
{
    public GameObject skillButtonPrefab;

    AssistantData assistantData;
    Transform transSkillContent;
    List<Transform> skillButtonList;
    /// <summary>
    /// Index of the highlighted skill button, -1 until one is picked; it is also cast to
    /// AssistantSkillType, so the buttons must follow that enum's order.
    /// </summary>
    int selectedButtonID;
    /// <summary>
    /// Books queued for UseSkillBook; AddUseNum keeps it between 0 and the owned stock.
    /// </summary>
    int useNum;
    Text textUseNum;
    Text textDescription;
    Text textSkillBookNum;

    Text textADCount;
    Tweener tweenTextShake;

    PanelAssistantAttribute panelAssistantAttribute;

    /// <summary>
    /// SkillInfo table keyed by skill index as a string, each entry holding name, description and
    /// an addon format string; RefreshUI relies on InitSkillButtons having filled it.
    /// </summary>
    JsonData skillInfoJd;

    /// <summary>
    /// Ad uses today, mirrored in the stored skillFreeCount key.
    /// </summary>
    int skillFreeCount;

    public void SetInfo(PanelAssistantAttribute panelAssistantAttribute)
    {
        EventCenter.AddListener(EventType.AssistantPropNumChanged, RefreshUI);

        useNum = 0;
        selectedButtonID = -1;
        this.panelAssistantAttribute = panelAssistantAttribute;
        assistantData = panelAssistantAttribute.assistantData;
        transSkillContent = transform.Find("ImagePage/Scroll/Viewport/Content");
        textUseNum = transform.Find("ImagePage/ImageUseNum/TextUseNum").GetComponent<Text>();
        textDescription = transform.Find("ImagePage/TextDescription").GetComponent<Text>();
        textSkillBookNum = transform.Find("ImagePage/ImageSkillBook/TextSkillBookNum").GetComponent<Text>();
        textADCount = transform.Find("ImageBottom/ButtonFreeUse/TextADCount").GetComponent<Text>();

        textDescription.text = "是否对“" + panelAssistantAttribute.assistantName + "”使用“技能书”？";
        textSkillBookNum.text = (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(607) ? GameManager.Instance.dataManager.itemStatusTable[607] : 0).ToString();
        InitSkillButtons();
        textUseNum.text = useNum.ToString();
        // Created paused and not auto-killed so AddUseNum can restart it on every change.
        tweenTextShake = textUseNum.transform.DOShakeScale(0.3f, new Vector3(0.15f, 0.3f), 10).SetAutoKill(false).Pause();

        CheckFreeCount();
    }

    /// <summary>
    /// Same daily reset as PanelUseHealthProp but under its own keys, so the two panels count their
    /// ad uses separately.
    /// </summary>
    void CheckFreeCount()
    {
        skillFreeCount = GameManager.Instance.dataManager.GetInt("skillFreeCount", 0);
        if (DateTime.Now.Date.ToString() != GameManager.Instance.dataManager.GetString("skillRefreshDate", DateTime.MinValue.Date.ToString()))
        {
            skillFreeCount = 0;
            GameManager.Instance.dataManager.SetInt("skillFreeCount", skillFreeCount);
            GameManager.Instance.dataManager.SetString("skillRefreshDate", DateTime.Now.Date.ToString());
        }

        textADCount.text = skillFreeCount.ToString() + "/3";
    }

    void InitSkillButtons()
    {
        skillButtonList = new List<Transform>();
        // Buttons are created in skill order, so the list index, the JSON key and the icon name
        // all equal the skill index.
        for (int i = 0; i < assistantData.skillLv.Count; i++)
        { 
            // Copy of i for the click lambda, so each button selects its own skill.
            int index = i;
            Transform trans = Instantiate(skillButtonPrefab, transSkillContent).transform;

            skillButtonList.Add(trans);
            // The bar fills at exp / (level * 20); level 0 would divide by zero, so it shows empty
            // and the lock icon appears. Example: level 2 with 30 exp gives 30 / 40 = 0.75.
            float fill = assistantData.skillLv[index] > 0 ? assistantData.skillEx[index] / (float)(assistantData.skillLv[index] * 20) : 0;

            trans.Find("ImageInfo/ImageFill").GetComponent<Image>().fillAmount = fill;
            trans.Find("ImageInfo/TextSkillLevel").GetComponent<Text>().text = "Lv." + assistantData.skillLv[index];
            trans.Find("ImageInfo/TextSkillEx").GetComponent<Text>().text = assistantData.skillEx[index] + "/" + (assistantData.skillLv[index] * 20);
            trans.Find("ImageIconFrame/Image").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantSkillIcon", index.ToString());
            trans.Find("ImageIconFrame/ImageLock").gameObject.SetActive(assistantData.skillLv[i] == 0);
            trans.GetComponent<Button>().onClick.AddListener(() => { SelectSkill(index); });

            // The parsed table stays in skillInfoJd for RefreshUI.
            skillInfoJd = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("SkillInfo").text);
            trans.Find("ImageDescription/TextName").GetComponent<Text>().text = skillInfoJd[index.ToString()]["name"].ToString();
            trans.Find("ImageDescription/TextDescription").GetComponent<Text>().text = skillInfoJd[index.ToString()]["description"].ToString();
            string addon = "";
            string addon2 = "";
            // Builds the two format arguments for the addon text from the skill level; only skill
            // 4 fills the second one. Example: skill 1 at level 2 gives "15%", skill 4 at level 3
            // gives "15%" and "16". Indices above 6 leave both empty.
            switch (index)
            {
                case 0:
                    addon = (assistantData.skillLv[0] * 5) + "%";
                    break;
                case 1:
                    addon = (5 + assistantData.skillLv[1] * 5) + "%";
                    break;
                case 2:
                    addon = (assistantData.skillLv[2] * 20) + "%";
                    break;
                case 3:
                    addon = (assistantData.skillLv[3] * 10) + "%";
                    break;
                case 4:
                    addon = (assistantData.skillLv[4] * 5) + "%";
                    addon2 = (1 + assistantData.skillLv[4] * 5).ToString();
                    break;
                case 5:
                    addon = (assistantData.skillLv[5] * 5) + "%";
                    break;
                case 6:
                    addon = (assistantData.skillLv[6] * 10) + "%";
                    break;
            }
            trans.Find("ImageDescription/TextAddon").GetComponent<Text>().text = string.Format(skillInfoJd[i.ToString()]["addon"].ToString(), addon, addon2);
        }
    }

    /// <summary>
    /// Listener for AssistantPropNumChanged, also called after each use; recomputes the same values
    /// as InitSkillButtons on the existing buttons, but animates the bar over 0.5 s instead of
    /// setting it.
    /// </summary>
    void RefreshUI()
    {
        textSkillBookNum.text = (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(607) ? GameManager.Instance.dataManager.itemStatusTable[607] : 0).ToString();

        for (int i = 0; i < skillButtonList.Count; i++)
        {
            int index = i;
            Transform trans = skillButtonList[index];
            float fill = assistantData.skillLv[i] > 0 ? assistantData.skillEx[i] / (float)(assistantData.skillLv[i] * 20) : 0;

            trans.Find("ImageInfo/ImageFill").GetComponent<Image>().DOFillAmount(fill, 0.5f);
            trans.Find("ImageInfo/TextSkillLevel").GetComponent<Text>().text = "Lv." + assistantData.skillLv[index];
            trans.Find("ImageInfo/TextSkillEx").GetComponent<Text>().text = assistantData.skillEx[index] + "/" + (assistantData.skillLv[index] * 20);
            trans.Find("ImageDescription/TextName").GetComponent<Text>().text = skillInfoJd[index.ToString()]["name"].ToString();
            trans.Find("ImageDescription/TextDescription").GetComponent<Text>().text = skillInfoJd[index.ToString()]["description"].ToString();
            trans.Find("ImageIconFrame/ImageLock").gameObject.SetActive(assistantData.skillLv[i] == 0);

            string addon = "";
            string addon2 = "";
            switch (index)
            {
                case 0:
                    addon = (assistantData.skillLv[0] * 5) + "%";
                    break;
                case 1:
                    addon = (5 + assistantData.skillLv[1] * 5) + "%";
                    break;
                case 2:
                    addon = (assistantData.skillLv[2] * 20) + "%";
                    break;
                case 3:
                    addon = (assistantData.skillLv[3] * 10) + "%";
                    break;
                case 4:
                    addon = (assistantData.skillLv[4] * 5) + "%";
                    addon2 = (1 + assistantData.skillLv[4] * 5).ToString();
                    break;
                case 5:
                    addon = (assistantData.skillLv[5] * 5) + "%";
                    break;
                case 6:
                    addon = (assistantData.skillLv[6] * 10) + "%";
                    break;
            }
            trans.Find("ImageDescription/TextAddon").GetComponent<Text>().text = string.Format(skillInfoJd[index.ToString()]["addon"].ToString(), addon, addon2);
        }
    }

    public void AddUseNum(int num)
    {
        // With no books owned, the store panel opens and the range check below then rejects the
        // change.
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(607) || GameManager.Instance.dataManager.itemStatusTable[607] <= 0)
        {
            GameObject.Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelStore"], GameManager.Instance.uiManager.canvasUI.transform);
        }

        // Example: owning 3 books with 3 queued, +1 gives 4 > 3 and is ignored; -1 with none
        // queued is ignored too.
        if (useNum + num < 0 || !GameManager.Instance.dataManager.itemStatusTable.ContainsKey(607) || useNum + num > GameManager.Instance.dataManager.itemStatusTable[607])
            return;
        useNum += num;
        textUseNum.text = useNum.ToString();
        tweenTextShake.Restart();
    }

    public void UseSkillBook()
    {
        // The two warnings only show messages; the combined check below is what aborts.
        if (selectedButtonID < 0)
        {
            EventCenter.Broadcast<string>(EventType.ShowWarning, "请选择技能");
        }

        if (selectedButtonID >= 0 && assistantData.skillLv[selectedButtonID] >= 10)
        {
            EventCenter.Broadcast<string>(EventType.ShowWarning, "当前技能已满级");
        }

        // Also aborts when nothing is queued, which shows no warning.
        if (useNum <= 0 || selectedButtonID < 0 || assistantData.skillLv[selectedButtonID] >= 10) return;
        GameManager.Instance.dataManager.AddItem(607, -useNum);
        // Each book adds 20 experience: 3 books give 60 to the selected skill.
        panelAssistantAttribute.AddSkillEx((AssistantSkillType)selectedButtonID, useNum * 20);
        Umeng.Analytics.Event("hire", "hire_skill_up_" + panelAssistantAttribute.id + "_" + ((AssistantSkillType)selectedButtonID).ToString() + "_" + useNum * 20);
        useNum = 0;
        textUseNum.text = useNum.ToString();
        RefreshUI();

        EventCenter.Broadcast<string>(EventType.ShowWarning, "使用成功");
    }

    public void FreeSkillBook()
    {
        // No ad is offered without a selection, with the skill at level 10, or after three ad uses
        // today.
        if (skillFreeCount >= 3 || selectedButtonID < 0 || assistantData.skillLv[selectedButtonID] >= 10)
        {
            return;
        }
        // selectedButtonID is read when the callback runs, so the skill that gets the experience
        // is whichever is selected at that moment.
        GameManager.Instance.adManager.ShowReward(() => {
            GameManager.Instance.dataManager.SetInt("skillFreeCount", ++skillFreeCount);
            panelAssistantAttribute.AddSkillEx((AssistantSkillType)selectedButtonID, 20);
            CheckFreeCount();
            RefreshUI();
            EventCenter.Broadcast<string>(EventType.ShowWarning, "使用成功");
            Umeng.Analytics.Event("hire", "hire_skill_up_ad_" + panelAssistantAttribute.id + "_" + ((AssistantSkillType)selectedButtonID).ToString());
        });
    }

    /// <summary>
    /// Re-clicking the selected button does nothing; otherwise the previous button loses its
    /// highlight and shrinks back to scale 1 while the new one grows to 1.05.
    /// </summary>
    private void SelectSkill(int id)
    {
        if (selectedButtonID == id) return;

        if (selectedButtonID != -1)
        {
            skillButtonList[selectedButtonID].Find("ImageHighlight").gameObject.SetActive(false);
            skillButtonList[selectedButtonID].DOScale(Vector2.one, 0.25f);
        }
        selectedButtonID = id;
        skillButtonList[selectedButtonID].Find("ImageHighlight").gameObject.SetActive(true);
        skillButtonList[selectedButtonID].DOScale(Vector2.one * 1.05f, 0.25f).SetEase(Ease.OutSine);
    }

    public void Close()
    {
        // Unsubscribed before the slide so RefreshUI does not run on a panel that is being
        // destroyed.
        EventCenter.RemoveListener(EventType.AssistantPropNumChanged, RefreshUI);

        transform.Find("Mask").gameObject.SetActive(true);
        // Slides left by the parent's width, then plays the parent's hideSequence backwards and
        // destroys this panel once it has rewound.
        transform.GetComponent<RectTransform>().DOAnchorPosX(transform.GetComponent<RectTransform>().anchoredPosition.x - panelAssistantAttribute.GetComponent<RectTransform>().rect.width, 0.5f).SetEase(Ease.InSine).OnComplete(() => {
            panelAssistantAttribute.hideSequence.OnRewind(() => {
                UnityEngine.GameObject.Destroy(this.gameObject);
            }).PlayBackwards();
        });
    }
}
