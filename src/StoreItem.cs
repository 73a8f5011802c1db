/*
 * Drives one store row. SetInfo fills labels, the icon and the price, and reads saved ownership
 * and skin state. Buy spends paper money or coins, opens the props dialog, or counts rewarded ads
 * until the item unlocks, and UseSkin equips the item. Owned items show either a use button
 * (decorations and non-bowl upgrades) or an owned badge (everything else). ChangeSkin events keep
 * the use button's label matched to the equipped skin of this row's type.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    private int id;
    private int pricePaperMoney;
    private int priceCoins;
    private int priceAd;
    private int priceType; //0=折纸，1=鸡蛋，2=道具，3=广告
    /// <summary>
    /// This is the skin slot, taken from the last comma-separated field of typeInfo and compared
    /// with curSkinDict keys and ChangeSkin types.
    /// </summary>
    private string type;
    /// <summary>
    /// Field 0 is the category, such as Decoration, Upgrade or Ingredient; field 1 is read as a
    /// subtype only when the category is Upgrade.
    /// </summary>
    private string[] typeInfo;
    private Button buttonUse;
    private Image icon;
    private Image imagePriceType;
    private Text textName;
    private Text textDescription;
    private Text textPrice;

    public Sprite[] moneySprites;
    public PanelStore panelStore;

    private void Awake()
    {
        // The listener stays registered for the life of the object; OnDestroy removes it.
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeButtonUse);
    }

    /// <summary>
    /// Store-row overload: it keeps only the price field that matches priceType and parses typeInfo
    /// for the buttons.
    /// </summary>
    public void SetInfo(int id, int priceType, int price, string name, string description, string typeInfo)
    {
        // Child lookups happen here, not in Awake, so this must run before Buy, UseSkin or
        // ChangeButtonUse touch buttonUse or textPrice.
        textName = transform.Find("TextName").GetComponent<Text>();
        textDescription = transform.Find("TextDescription").GetComponent<Text>();
        buttonUse = transform.Find("ButtonUse").GetComponent<Button>();
        icon = transform.Find("Icon").GetComponent<Image>();
        imagePriceType = transform.Find("ButtonBuy/ImagePriceType").GetComponent<Image>();
        textPrice = imagePriceType.transform.Find("TextPrice").GetComponent<Text>();
        this.id = id;
        if (priceType == 0)
        {
            this.pricePaperMoney = price;
        }
        else if (priceType == 1)
        {
            this.priceCoins = price;
        }
        else if (priceType == 3)
        {
            this.priceAd = price;
        }
        // For "Upgrade,Bowl,X" the category is Upgrade, the subtype Bowl and the type X; a single
        // field such as "Decoration" becomes both category and type.
        this.typeInfo = typeInfo.Split(',');
        int count = this.typeInfo.Length;
        this.type = this.typeInfo[count - 1];
        this.priceType = priceType;

        // priceType indexes moneySprites directly, so the array needs an entry for every price
        // type in use.
        imagePriceType.sprite = moneySprites[priceType];
        icon.sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", id.ToString());
        textName.text = name;
        textDescription.text = description;
        if (priceType == 3)
        {
            // Ad items show saved views over required views, for example 2/5, read from the
            // per-item "<id>AdCount" key.
            textPrice.text = GameManager.Instance.dataManager.GetInt(id + "AdCount").ToString()+"/"+priceAd.ToString();
        }
        else
        {
            textPrice.text = price.ToString();
        }
        
        // The use button and the owned badge are exclusive: the button is for decorations and
        // non-bowl upgrades, and the badge is for every other category.
        buttonUse.gameObject.SetActive(this.typeInfo[0] == "Decoration" || (this.typeInfo[0] == "Upgrade" && this.typeInfo[1] != "Bowl"));
        transform.Find("ImageHave").gameObject.SetActive((this.typeInfo[0] != "Decoration" && this.typeInfo[0] != "Upgrade") || (this.typeInfo[0] == "Upgrade" && this.typeInfo[1] == "Bowl"));
        // An id in itemStatusTable counts as owned and hides the buy button; unowned rows hide
        // both the use button and the badge.
        if (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(id))
        {
            transform.Find("ButtonBuy").gameObject.SetActive(false);
        }
        else
        {
            buttonUse.gameObject.SetActive(false);
            transform.Find("ImageHave").gameObject.SetActive(false);
        }
        // Disables the use button and shows the in-use label when this id is the saved skin for
        // its type.
        if (GameManager.Instance.dataManager.curSkinDict.ContainsKey(this.type) && GameManager.Instance.dataManager.curSkinDict[this.type] == id)
        {
            buttonUse.interactable = false;
            buttonUse.GetComponentInChildren<Text>().text = "已使用";
        }
    }

    /// <summary>
    /// Props overload: it stores both prices for the buy dialog and looks up no buttons, so only
    /// the priceType 2 branch of Buy suits these rows.
    /// </summary>
    public void SetInfo(int id, int priceType, int pricePaperMoney, int priceCoins, string name, string description)
    {
        textName = transform.Find("TextName").GetComponent<Text>();
        textDescription = transform.Find("TextDescription").GetComponent<Text>();
        icon = transform.Find("Icon").GetComponent<Image>();

        this.id = id;
        this.priceType = priceType;
        this.pricePaperMoney = pricePaperMoney;
        this.priceCoins = priceCoins;

        icon.sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", id.ToString());
        textName.text = name;
        textDescription.text = description;
    }
    /// <summary>
    /// 点击购买
    /// </summary>
    public void Buy()
    {
        // Each paid branch checks the balance, deducts, unlocks, logs store_buy, swaps the buy
        // button for the use button or badge, and reports achievement 9, challenge 11 and, for
        // ingredients, achievement 2. If the balance is too low, it opens PanelNotEnough.
        if (priceType == 0) 
        {
            if (GameManager.Instance.dataManager.paperMoney >= pricePaperMoney)
            {
                GameManager.Instance.dataManager.AddPaperMoney(-pricePaperMoney);
                GameManager.Instance.dataManager.Unlock(id);
                Umeng.Analytics.Event("store_buy", "store_buy_" + id);
                transform.Find("ButtonBuy").gameObject.SetActive(false);
                if (typeInfo[0] == "Decoration" || (typeInfo[0] == "Upgrade" && typeInfo[1] != "Bowl"))
                {
                    buttonUse.gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("ImageHave").gameObject.SetActive(true);
                }


                // Reapplies the same condition, which also switches the use button off for badge
                // items.
                buttonUse.gameObject.SetActive(typeInfo[0] == "Decoration" || (typeInfo[0] == "Upgrade" && typeInfo[1] != "Bowl"));
                GameManager.Instance.taskManager.AchievementEvent(9,1);
                GameManager.Instance.taskManager.ChallengeEvent(11);
                if (typeInfo[0] == "Ingredient")
                {
                    GameManager.Instance.taskManager.AchievementEvent(2,1);
                }
                // Only on a paper-money purchase, guide status -4 moves to -3, saves guideStatus
                // as 0, and points the highlight and finger at a ButtonClose found six parents up.
                if (GameManager.Instance.guideManager.guideStatus == -4)
                {
                    GameManager.Instance.guideManager.guideStatus = -3;
                    GameManager.Instance.dataManager.SetInt("guideStatus", 0);
                    GameManager.Instance.guideManager.Highlight(transform.parent.parent.parent.parent.parent.parent.Find("ButtonClose"));
                    GameManager.Instance.guideManager.ShowFinger(transform.parent.parent.parent.parent.parent.parent.Find("ButtonClose"));

                }
            }
            else
            {
                Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelNotEnough"], GameManager.Instance.uiManager.canvasUI.transform);
            }
        }
        else if (priceType == 1)
        {

            if (GameManager.Instance.dataManager.playerCoins >= priceCoins)
            {
                GameManager.Instance.dataManager.AddCoins(-priceCoins);
                GameManager.Instance.dataManager.Unlock(id);
                Umeng.Analytics.Event("store_buy", "store_buy_" + id);
                transform.Find("ButtonBuy").gameObject.SetActive(false);
                if (typeInfo[0] == "Decoration" || (typeInfo[0] == "Upgrade" && typeInfo[1] != "Bowl"))
                {
                    buttonUse.gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("ImageHave").gameObject.SetActive(true);
                }
                GameManager.Instance.taskManager.AchievementEvent(9,1);
                GameManager.Instance.taskManager.ChallengeEvent(11);
                if (typeInfo[0] == "Ingredient")
                {
                    GameManager.Instance.taskManager.AchievementEvent(2,1);
                }
            }
            else
            {
                Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelNotEnough"], GameManager.Instance.uiManager.canvasUI.transform);
            }
        }
        else if (priceType == 2)
        {
            panelStore.ShowPanelBuyProps(id,pricePaperMoney,priceCoins,textName.text);
        }
        else if(priceType==3)
        {
            // An ad item unlocks on the view that would bring the saved count to priceAd. With
            // priceAd 3, views at counts 0 and 1 raise the count to 1 and 2, and the view at count
            // 2 unlocks.
            int count = GameManager.Instance.dataManager.GetInt(id+"AdCount", 0);
            if (count >= priceAd-1)
            {
                // The unlock and its bookkeeping happen only when ShowReward invokes this
                // callback.
                GameManager.Instance.adManager.ShowReward(() => 
                {
                    GameManager.Instance.dataManager.Unlock(id);
                    Umeng.Analytics.Event("store_buy", "store_buy_" + id);
                    transform.Find("ButtonBuy").gameObject.SetActive(false);
                    if (typeInfo[0] == "Decoration" || (typeInfo[0] == "Upgrade" && typeInfo[1] != "Bowl"))
                    {
                        buttonUse.gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.Find("ImageHave").gameObject.SetActive(true);
                    }
                    GameManager.Instance.taskManager.AchievementEvent(9,1);
                    GameManager.Instance.taskManager.ChallengeEvent(11);

                    if (typeInfo[0] == "Ingredient")
                    {
                        GameManager.Instance.taskManager.AchievementEvent(2,1);
                    }
                });
            }
            else
            {
                GameManager.Instance.adManager.ShowReward(() =>
                {
                    // count was captured before the ad, so the callback saves that value plus one,
                    // then refreshes the label from storage.
                    count++;
                    GameManager.Instance.dataManager.SetInt(id + "AdCount",count);
                    textPrice.text = GameManager.Instance.dataManager.GetInt(id + "AdCount").ToString() + "/" + priceAd.ToString();
                });
            }
        }
    }

    /// <summary>
    /// 点击使用
    /// </summary>
    public void UseSkin()
    {
        // The button label is not set here; it changes only through ChangeSkin events handled by
        // ChangeButtonUse.
        GameManager.Instance.dataManager.ChangeSkin(type, id);
        Umeng.Analytics.Event("store_use", "store_use_" + id);
    }

    private void ChangeButtonUse(string type, int id)
    {
        if (type == this.type)
        {
            // Every row of the same type reacts: the equipped row disables its button and shows
            // the in-use label, and the other rows re-enable with the use label.
            buttonUse.interactable = (id != this.id);
            buttonUse.GetComponentInChildren<Text>(true).text = (id == this.id ? "已使用" : "使用");
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeButtonUse);
    }
}
