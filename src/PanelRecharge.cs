/*
 * Runs the supply panel. On creation it zeroes the daily ad counters when the stored refresh day
 * differs from the current game day, shows today's discounted sale item, logs analytics and pauses
 * the game. Its buttons reroll the sale item after a rewarded ad, buy the sale item with one of
 * two currencies, or grant coins, paper money or an assistant skin through rewarded ads.
 * InitOnSale fills salePriceType and salePrice, which BuyOnSale then reads. Close resumes the game
 * only when this panel holds the first-UI slot.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PanelRecharge : MonoBehaviour
{
    /// <summary>
    /// Per-day ad counters loaded from the data store and zeroed when a new game day starts.
    /// </summary>
    private int coinAdCount;
    private int paperMoneyAdCount;
    /// <summary>
    /// Id of today's sale item; it selects the store icon, the StoreInfo entry and what Unlock
    /// receives.
    /// </summary>
    private int onSaleID;
    /// <summary>
    /// 0 means paper money and 1 means coins in BuyOnSale; it also indexes priceSprites, so that
    /// array needs an entry for each price type used.
    /// </summary>
    private int salePriceType;
    private int salePrice;
    [SerializeField]
    private Sprite[] priceSprites;

    /// <summary>
    /// Current game day, compared with the stored lastRefreshDay to decide whether the counters
    /// reset.
    /// </summary>
    private int today;
    private int lastRefreshDay;

    private void Awake()
    {
        today = GameManager.Instance.dataManager.gameDay;
        lastRefreshDay = GameManager.Instance.dataManager.GetInt("lastRefreshDay", 1);
        coinAdCount = GameManager.Instance.dataManager.GetInt("coinAdCount", 0);
        paperMoneyAdCount = GameManager.Instance.dataManager.GetInt("paperMoneyAdCount", 0);

        // Any stored day other than today counts as a new day. The counters and the stored day are
        // rewritten together, so the reset happens once per game day.
        if (lastRefreshDay != today)
        {
            coinAdCount = 0;
            paperMoneyAdCount = 0;
            GameManager.Instance.dataManager.SetInt("coinAdCount", 0);
            GameManager.Instance.dataManager.SetInt("paperMoneyAdCount", 0);

            lastRefreshDay = today;
            GameManager.Instance.dataManager.SetInt("lastRefreshDay", today);
        }

        // Reads the sale id already chosen for the day instead of picking one; only RefreshOnSale
        // rerolls it.
        onSaleID = GameManager.Instance.dataManager.todayOnSaleId;
        InitOnSale();

        Umeng.Analytics.Event("open_supply_page");
        Umeng.Analytics.Event("supply", "supply_open");

        // Takes the first-UI slot only when no other panel holds it; Close checks the same slot
        // before resuming.
        if(GameManager.Instance.uiManager.firstUI == null)
        {
            GameManager.Instance.uiManager.firstUI = gameObject;
        }
        GameManager.Instance.PauseGame();
    }

    public void RefreshOnSale()
    {
        // The reroll, UI update and analytics run only inside the reward callback, so the item
        // changes only after the ad reports a reward.
        GameManager.Instance.adManager.ShowReward(() =>
        {
            GameManager.Instance.dataManager.RandomTodaySaleItem();
            onSaleID = GameManager.Instance.dataManager.todayOnSaleId;
            InitOnSale();
            Umeng.Analytics.Event("supply", "supply_refresh");
        });
    }

    private void InitOnSale()
    {
        transform.Find("Image/ImageOnSaleItem/ImageIcon").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", onSaleID.ToString());
        // An id already in itemStatusTable is treated as owned. The buy button is hidden and the
        // price fields keep their previous values.
        if (GameManager.Instance.dataManager.itemStatusTable.ContainsKey(onSaleID))
        {
            transform.Find("Image/ImageOnSaleItem/ButtonBuy").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Image/ImageOnSaleItem/ButtonBuy").gameObject.SetActive(true);

            // Parses the whole StoreInfo JSON on each call and scans every entry. If no id
            // matches, the price type and price stay at their last values, or zero.
            JsonData itemDatas = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("StoreInfo").text);
            foreach (JsonData data in itemDatas)
            {
                if (int.Parse(data["id"].ToString()) == onSaleID)
                {
                    salePriceType = int.Parse(data["priceType"].ToString());
                    // The sale price is 80% of the listed price, truncated by the int cast: 125
                    // gives 100, and 99 gives 79.2, which becomes 79.
                    salePrice = (int)(int.Parse(data["price"].ToString()) * 0.8f);
                    transform.Find("Image/ImageOnSaleItem/ButtonBuy/ImagePriceType/Text").GetComponent<Text>().text = salePrice.ToString();
                    transform.Find("Image/ImageOnSaleItem/ButtonBuy/ImagePriceType").GetComponent<Image>().sprite = priceSprites[salePriceType];
                }
            }

        }
    }

    public void BuyOnSale()
    {
        // In each branch the currency is deducted only when the balance covers the price. A price
        // type other than 0 or 1 does nothing.
        if (salePriceType == 0)
        {
            if (GameManager.Instance.dataManager.paperMoney >= salePrice)
            {
                // Spending is passed as a negative amount to the add method.
                GameManager.Instance.dataManager.AddPaperMoney(-salePrice);
                GameManager.Instance.dataManager.Unlock(onSaleID);
                // Hiding the button after the unlock matches what InitOnSale shows for an owned
                // item.
                transform.Find("Image/ImageOnSaleItem/ButtonBuy").gameObject.SetActive(false);
                Umeng.Analytics.Event("supply", "supply_purchase");
                EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
            }
            else
            {
                EventCenter.Broadcast(EventType.ShowWarning, "贝壳不足");
            }
        }
        else if (salePriceType == 1)
        {
            if (GameManager.Instance.dataManager.playerCoins >= salePrice)
            {
                GameManager.Instance.dataManager.AddCoins(-salePrice);
                GameManager.Instance.dataManager.Unlock(onSaleID);
                transform.Find("Image/ImageOnSaleItem/ButtonBuy").gameObject.SetActive(false);
                Umeng.Analytics.Event("supply", "supply_purchase");
                EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
            }
            else
            {
                EventCenter.Broadcast(EventType.ShowWarning, "金币不足");
            }
        }
    }

    public void BuyAdCoin()
    {
        // Each completed ad grants a fixed 20 coins; the same pattern below grants 20 paper money.
        GameManager.Instance.adManager.ShowReward(() => 
        { 
            GameManager.Instance.dataManager.AddCoins(20);
            Umeng.Analytics.Event("supply", "supply_coin");
            EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
        });
    }

    public void BuyAdPaperMoney()
    {
        GameManager.Instance.adManager.ShowReward(() =>
        {
            GameManager.Instance.dataManager.AddPaperMoney(20);
            Umeng.Analytics.Event("supply", "supply_papermoney");
            EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
        });
    }

    public void BuyFreeAssistant(int id)
    {
        // Only ids 1002 and 1003 are accepted. Any other id is ignored without showing an ad.
        if(id == 1002 || id == 1003)
        {
            GameManager.Instance.adManager.ShowReward(() =>
            {
                EventCenter.Broadcast(EventType.ChangeSkin, "Assistant", id);
                EventCenter.Broadcast(EventType.ShowWarning, "购买成功");
            });
        }
    }

    public void Close()
    {
        // Awake pauses the game every time, but only the panel in the first-UI slot resumes it and
        // frees the slot. A panel opened on top of another only destroys itself.
        if(GameManager.Instance.uiManager.firstUI == gameObject)
        {
            GameManager.Instance.ContinueGame();
            GameManager.Instance.uiManager.firstUI = null;
        }
        Destroy(gameObject);
    }
}
