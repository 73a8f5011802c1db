/*
 * Shows one assistant's level, experience, health, skills and consumable counts; it is opened by
 * calling SetInfo with the assistant id right after instantiation. SetInfo loads the
 * "AssistantInfo" and "SkillInfo" JSON, builds the skill items and the eight prop buttons, and
 * fills them through UpdateUI, which also runs on every AssistantPropNumChanged broadcast. The
 * panel zooms in with showSequence. Clicking a skill or prop first plays hideSequence and then
 * slides in a child panel that receives this instance. Close plays the show animation backwards
 * and destroys the panel when it reaches the start.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PanelAssistantAttribute : MonoBehaviour
{
    public GameObject assistantSkillItemPrefab;
    public GameObject assistantPropPrefab;
    public GameObject panelUseSkillBookPrefab;

    private RectTransform rtAssistantPhoto;
    private RectTransform rtAttributes;
    private RectTransform rtImageTop;
    private RectTransform rtImageBottom;

    private Transform transSkillContent;
    private Transform transPropContent;
    private List<Transform> skillItemTransList;
    private List<Transform> propButtonList;
    private Text textLevel, textName, textEx, textHealth;

    private Image imagePhoto;
    private Slider sliderEx, sliderHealth;

    /// <summary>
    /// Looked up from AssistantDict by id in SetInfo and read by UpdateUI for every figure shown.
    /// </summary>
    public AssistantData assistantData;
    private JsonData assistantInfoJd, skillInfoJd;
    private Sequence showSequence;
    /// <summary>
    /// Public and not auto-killed, so it can be replayed with Restart each time a child panel is
    /// opened.
    /// </summary>
    public Sequence hideSequence;
    private int startSkill;

    //用于传递数据
    public int id;
    public string assistantName;

    
    private void Awake()
    {
        //开始暂停游戏
        Time.timeScale = 0;
        // Paired with the RemoveListener in Close; the handler refreshes the prop counts along
        // with all other figures.
        EventCenter.AddListener(EventType.AssistantPropNumChanged, UpdateUI);
    }
    
    /// <summary>
    /// Must run before any other member is used, since it assigns the JSON data, assistantData and
    /// every UI reference.
    /// </summary>
    public void SetInfo(int id)
    {
        this.id = id;
        TextAsset assistantInfoTa = GameManager.Instance.resManager.GetTextAsset("AssistantInfo");
        assistantInfoJd = JsonMapper.ToObject(assistantInfoTa.text);
        assistantData = GameManager.Instance.dataManager.AssistantDict[id.ToString()];

        TextAsset skillInfoTa = GameManager.Instance.resManager.GetTextAsset("SkillInfo");
        skillInfoJd = JsonMapper.ToObject(skillInfoTa.text);

        textName = transform.Find("AssistantPhoto/ImageName/TextName").GetComponent<Text>();
        textLevel = transform.Find("Attributes/ImageLevel/TextLevel").GetComponent<Text>();
        textEx = transform.Find("Attributes/ImageLevel/TextEx").GetComponent<Text>();
        textHealth = transform.Find("Attributes/ImageHealth/TextHealth").GetComponent<Text>();
        imagePhoto = transform.Find("AssistantPhoto/ImageFrameBg/ImagePhoto").GetComponent<Image>();
        sliderEx = transform.Find("Attributes/ImageLevel/Slider").GetComponent<Slider>();
        sliderHealth = transform.Find("Attributes/ImageHealth/Slider").GetComponent<Slider>();
        transSkillContent = transform.Find("Attributes/SkillArea/Scroll/Viewport/Content");
        transPropContent = transform.Find("Attributes/ImagePropBg/Scroll/Viewport/Content");

        assistantName = assistantInfoJd[id.ToString()]["name"].ToString();
        textName.text = assistantName;

        startSkill = int.Parse(assistantInfoJd[id.ToString()]["startSkill"].ToString());
        transform.Find("Attributes/TextStartSkillDescription").GetComponent<Text>().text = assistantInfoJd[id.ToString()]["startSkillDescription"].ToString();

        imagePhoto.sprite = GameManager.Instance.resManager.GetSprite("AssistantInAttribute", id.ToString());

        // The order matters: UpdateUI walks the lists built by the two Init calls, and
        // InitAnimSequence reads the rect fields that OnShowAnim assigns.
        InitSkillIcon();
        InitPropButton();
        UpdateUI();
        OnShowAnim();
        InitAnimSequence();

        if(GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))  //如果解锁了，把“未雇佣文字隐藏掉”
        {
            transform.Find("TextLock").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Each of these three methods writes through dataManager and then refreshes the panel at once,
    /// instead of waiting for a broadcast.
    /// </summary>
    public void AddLevelEx(int num)
    {
        GameManager.Instance.dataManager.AddAssistantEx(id, num);
        UpdateUI();
    }
    public void AddSkillEx(AssistantSkillType type, int num)
    {
        GameManager.Instance.dataManager.AddAssistantSkillEx(id, type, num);
        UpdateUI();
    }
    public void AddHealth(int num)
    {
        GameManager.Instance.dataManager.AddAssistantHealth(id, num);
        UpdateUI();
    }

    private void InitSkillIcon()
    {
        skillItemTransList = new List<Transform>();
        // One item is built per entry in skillLv, and skillEx is read at the same index, so both
        // lists must be at least as long; the icon sprite is named by the index.
        for (int i = 0; i < assistantData.skillLv.Count; i++)
        {
            Transform trans = Instantiate(assistantSkillItemPrefab, transSkillContent).transform;
            skillItemTransList.Add(trans);
            // A skill level needs level × 20 experience, so level 2 with 15 ex fills 15/40 =
            // 0.375; level 0 means locked, so the fill is 0 and the lock icon shows instead of
            // dividing by zero.
            trans.Find("ImageInfo/ImageFill").GetComponent<Image>().fillAmount = assistantData.skillLv[i] > 0 ? (float)assistantData.skillEx[i] / (assistantData.skillLv[i] * 20) : 0;
            trans.Find("ImageInfo/TextSkillLevel").GetComponent<Text>().text = "Lv." + assistantData.skillLv[i];
            trans.Find("ImageInfo/TextSkillEx").GetComponent<Text>().text = assistantData.skillEx[i] + "/" + assistantData.skillLv[i] * 20;
            trans.Find("ImageIconFrame/Image").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantSkillIcon", i.ToString());
            trans.Find("ImageIconFrame/ImageLock").gameObject.SetActive(assistantData.skillLv[i] == 0 ? true : false);
            trans.GetComponent<Button>().onClick.AddListener(() =>
            {
                ShowPanelUseSkillBook();
            });

        }
    }
    private void InitPropButton()
    {
        propButtonList = new List<Transform>();
        // Eight buttons for item ids 600 to 607; a button's list index equals its item id minus
        // 600, which UpdateUI relies on to read counts.
        for (int i = 600; i <= 607; i++)
        {
            Transform trans = Instantiate(assistantPropPrefab, transPropContent).transform;
            propButtonList.Add(trans);
            trans.Find("ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("AssistantPropIcon", i.ToString());
            // 607 opens the skill book panel and 603 to 606 open the health panel.
            if (i == 607)
            {
                trans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowPanelUseSkillBook();
                });
            }
            else if (i >= 603 && i <= 606)
            {
                trans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowPanelUseHealthProp();
                });
            }
            else if (i >= 600 && i <= 602) //600-602 是单一属性Ex的消耗品
            {
                trans.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowPanelUseExProp();
                });
            }
        }
    }

    private void InitAnimSequence()
    {
        float height = GetComponent<RectTransform>().rect.height;
        float width = GetComponent<RectTransform>().rect.width;

        // Built paused; it moves the parts to the same off-screen spots that OnShowAnim starts
        // them from: the photo below, the attributes above, and the top and bottom bars to the
        // sides.
        hideSequence = DOTween.Sequence().Pause();
        hideSequence.Append(
            rtAssistantPhoto.DOAnchorPosY(-height - rtAssistantPhoto.rect.height / 2, 0.5f).SetEase(Ease.InBack)
        );
        hideSequence.Join(
            rtAttributes.DOAnchorPosY(height + rtAttributes.rect.height / 2, 0.5f).SetEase(Ease.InBack)
        );
        hideSequence.Join(
            rtImageTop.DOAnchorPosX(-width, 0.15f)
        );
        hideSequence.Join(
            rtImageBottom.DOAnchorPosX(width, 0.15f)
        );
        hideSequence.SetAutoKill(false);
    }

    private void ShowPanelUseSkillBook()
    {
        // All three open paths refuse a locked assistant, meaning an id not in itemStatusTable,
        // with a warning broadcast.
        if(!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))
        {
                EventCenter.Broadcast(EventType.ShowWarning, "该店员未解锁");
            return;
        }

        // DOTween's OnComplete replaces any earlier callback, so the panel requested last decides
        // what appears after the hide plays; Restart replays hideSequence from its start.
        hideSequence.OnComplete(() =>
       {
           PanelUseSkillBook panel = Instantiate(panelUseSkillBookPrefab, transform).GetComponent<PanelUseSkillBook>();
           RectTransform rt = panel.GetComponent<RectTransform>();
           float posX = rt.anchoredPosition.x;
           // The child starts one panel width to the right of its prefab position and slides back
           // to it, then receives this panel through SetInfo.
           rt.anchoredPosition += new Vector2(GetComponent<RectTransform>().rect.width, 0);
           rt.DOAnchorPosX(posX, 0.5f).SetEase(Ease.OutBack);
           panel.SetInfo(this);
       }).Restart();
    }
    public void ShowPanelUseHealthProp()
    {
        if(!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))
        {
                EventCenter.Broadcast(EventType.ShowWarning, "该店员未解锁");
            return;
        }

        hideSequence.OnComplete(() =>
        {
            // Same steps as the skill book path, with the prefab taken from uiPrefabs.
            PanelUseHealthProp panel = Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelUseHealthProp"], transform).GetComponent<PanelUseHealthProp>();
            RectTransform rt = panel.GetComponent<RectTransform>();
            float posX = rt.anchoredPosition.x;
            rt.anchoredPosition += new Vector2(GetComponent<RectTransform>().rect.width, 0);
            rt.DOAnchorPosX(posX, 0.5f).SetEase(Ease.OutBack);
            panel.SetInfo(this);
        }).Restart();
    }

    public void ShowPanelUseExProp()
    {
        if(!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))
        {

                EventCenter.Broadcast(EventType.ShowWarning, "该店员未解锁");
            return;
        }
        hideSequence.OnComplete(()=>
        {
            PanelUseExProp panel = Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelUseExProp"], transform).GetComponent<PanelUseExProp>();
            RectTransform rt = panel.GetComponent<RectTransform>();
            float posX = rt.anchoredPosition.x;
            rt.anchoredPosition += new Vector2(GetComponent<RectTransform>().rect.width,0);
            rt.DOAnchorPosX(posX,0.5f).SetEase(Ease.OutBack);
            panel.SetInfo(this);

        }).Restart();

        
    }

    


    /// <summary>
    /// Refreshes every figure from assistantData and itemStatusTable, and relies on the skill and
    /// prop lists already being built.
    /// </summary>
    private void UpdateUI()
    {
        textLevel.text = assistantData.level.ToString();
        // Level L needs 100 + (L - 1) × 50 experience and allows 30 + (L - 1) × 20 health, so
        // level 3 gives 200 and 70; the sliders show the current values as fractions of these
        // caps.
        textEx.text = assistantData.ex.ToString() + "/" + (100 + (assistantData.level - 1) * 50);
        textHealth.text = assistantData.health.ToString() + "/" + (30 + (assistantData.level - 1) * 20);
        sliderEx.value = (float)assistantData.ex / (100 + (assistantData.level - 1) * 50);
        sliderHealth.value = (float)assistantData.health / (30 + (assistantData.level - 1) * 20);

        for (int i = 0; i < skillItemTransList.Count; i++)
        {
            Transform trans = skillItemTransList[i];
            float fillAmount = assistantData.skillLv[i] > 0 ? (float)assistantData.skillEx[i] / (assistantData.skillLv[i] * 20) : 0;
            // Unlike InitSkillIcon, this tweens the fill to its new amount over half a second.
            trans.Find("ImageInfo/ImageFill").GetComponent<Image>().DOFillAmount(fillAmount, 0.5f);
            trans.Find("ImageInfo/TextSkillLevel").GetComponent<Text>().text = "Lv." + assistantData.skillLv[i];
            trans.Find("ImageInfo/TextSkillEx").GetComponent<Text>().text = assistantData.skillEx[i] + "/" + assistantData.skillLv[i] * 20;
            trans.Find("ImageIconFrame/ImageLock").gameObject.SetActive(assistantData.skillLv[i] == 0 ? true : false);
            trans.Find("ImageDescription/TextName").GetComponent<Text>().text = skillInfoJd[i.ToString()]["name"].ToString();
            trans.Find("ImageDescription/TextDescription").GetComponent<Text>().text = skillInfoJd[i.ToString()]["description"].ToString();
            // s1 and s2 fill the {0} and {1} of the skill's "addon" format string; skill 1 at
            // level 2 gives "15%", and skill 4 at level 2 gives "10%" and "11"; indexes above 6
            // leave both empty.
            string s1 = "", s2 = "";
            switch (i)
            {
                case 0: s1 = (assistantData.skillLv[0] * 5).ToString() + "%"; break;
                case 1: s1 = (5 + assistantData.skillLv[1] * 5).ToString() + "%"; break;
                case 2: s1 = (assistantData.skillLv[2] * 20).ToString() + "%"; break;
                case 3: s1 = (assistantData.skillLv[3] * 10).ToString() + "%"; break;
                case 4: s1 = (assistantData.skillLv[4] * 5).ToString() + "%"; s2 = (1 + assistantData.skillLv[4] * 5).ToString(); break;
                case 5: s1 = (assistantData.skillLv[5] * 5).ToString() + "%"; break;
                case 6: s1 = (assistantData.skillLv[6] * 10).ToString() + "%"; break;
            }
            trans.Find("ImageDescription/TextAddon").GetComponent<Text>().text = string.Format(skillInfoJd[i.ToString()]["addon"].ToString(), s1, s2);
        }

        for (int i = 0; i < propButtonList.Count; i++)
        {
            Transform trans = propButtonList[i];
            // Button i shows the count stored for item 600 + i, or "0" when that item has no
            // entry.
            if (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(i + 600))
            {
                Debug.Log(i.ToString() + ":" + GameManager.Instance.dataManager.itemStatusTable[i + 600].ToString());
                trans.Find("ImageNum/TextNum").GetComponent<Text>().text = GameManager.Instance.dataManager.itemStatusTable[i + 600].ToString();
            }
            else
                trans.Find("ImageNum/TextNum").GetComponent<Text>().text = "0";
        }
    }

    private void OnShowAnim()
    {
        // Not auto-killed, so Close can play it backwards after it has finished.
        showSequence = DOTween.Sequence().SetAutoKill(false);
        float height = GetComponent<RectTransform>().rect.height;
        float width = GetComponent<RectTransform>().rect.width;

        rtAssistantPhoto = transform.Find("AssistantPhoto").GetComponent<RectTransform>();
        rtAttributes = transform.Find("Attributes").GetComponent<RectTransform>();
        rtImageTop = transform.Find("ImageTop").GetComponent<RectTransform>();
        rtImageBottom = transform.Find("ImageBottom").GetComponent<RectTransform>();

        // The resting positions are recorded before the parts are moved off screen, so the
        // sequence can tween back to them.
        float photoPosY = rtAssistantPhoto.anchoredPosition.y;
        float attributesPosY = rtAttributes.anchoredPosition.y;

        rtAssistantPhoto.anchoredPosition = new Vector2(rtAssistantPhoto.anchoredPosition.x, -height - rtAssistantPhoto.rect.height / 2);
        rtAttributes.anchoredPosition = new Vector2(rtAttributes.anchoredPosition.x, height + rtAttributes.rect.height / 2);
        rtImageTop.anchoredPosition = new Vector2(-width, rtImageTop.anchoredPosition.y);
        rtImageBottom.anchoredPosition = new Vector2(width, rtImageBottom.anchoredPosition.y);
        // The panel starts three times larger with a transparent background; the first step
        // shrinks it to normal size and fades it in over 0.2 s, then the bars slide in, then the
        // photo and, 0.2 s later, the attributes.
        transform.localScale = Vector3.one * 3f;
        GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 0f);

        showSequence.Append(
            transform.DOScale(Vector3.one, 0.2f)
        );
        showSequence.Join(
            GetComponent<Image>().DOFade(1f, 0.2f)
        );
        showSequence.Append(
            rtImageTop.DOAnchorPosX(0, 0.3f)
        );
        showSequence.Join(
            rtImageBottom.DOAnchorPosX(0, 0.3f)
        );
        showSequence.Append(
            rtAssistantPhoto.DOAnchorPosY(photoPosY, 0.5f).SetEase(Ease.OutBack)
        );
        showSequence.Join(
            rtAttributes.DOAnchorPosY(attributesPosY, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f)
        );

    }

    public void ShowPanelStore()
    {
        // The store is parented to the UI canvas rather than to this panel, so it is not destroyed
        // along with it.
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelStore"], GameManager.Instance.uiManager.canvasUI.transform);
    }

    public void Close()
    {
        // The listener is removed before the closing animation, so UpdateUI no longer runs on a
        // panel that is being taken down.
        EventCenter.RemoveListener(EventType.AssistantPropNumChanged, UpdateUI);
        // PlayBackwards rewinds the show animation, and OnRewind fires when it reaches the start,
        // which destroys the panel.
        showSequence.OnRewind(() =>
        {
            Destroy(gameObject);
            //走完动画恢复游戏进行
            Time.timeScale = 1;
            //添加引导逻辑
            if(GameManager.Instance.dataManager.GetInt("assistantGuide",0)==1)
            {
                GameManager.Instance.guideManager.Highlight(GameObject.Find("AssistantSlot").transform.GetChild(0).Find("ButtonWork"));
                GameManager.Instance.guideManager.ShowText("现在让莉莉娅开始工作");
                // Moving the "assistantGuide" value from 1 to 2 makes this guide step run only
                // once.
                GameManager.Instance.dataManager.SetInt("assistantGuide",2);
            }
        }).PlayBackwards();
        
    }
}
