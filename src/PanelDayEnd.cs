/*
 * Builds an end-of-day summary from GameManager's running totals each time the panel is enabled,
 * and moves on to the next day when asked. Awake caches the Text components by hierarchy path, so
 * OnEnable can refresh them whenever the same object is shown again. NextDay blocks progress with
 * a bankruptcy panel while paper money is negative. GetPaperMoney grants money through a rewarded
 * ad and then retries NextDay.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelDayEnd : MonoBehaviour
{

    private Text textSales;
    private Text textTips;
    private Text textRent;
    private Text textLost;
    private Text textCost;
    private Text textProfit;

    private Text textDate;
    private Text textOther;

    private Text textPatience;
    private Text textRate;

    private Text textCustomer;

    private Text textSalesAdd;
    private Text textTipsAdd;


    void Awake()
    {
   
        textSales = transform.Find("ImageBook/PanelText_1/TextSales").GetComponent<Text>();
        textSalesAdd = transform.Find("ImageBook/PanelText_1/TextSalesAdd").GetComponent<Text>();
        textTips = transform.Find("ImageBook/PanelText_1/TextTips").GetComponent<Text>();
        textTipsAdd = transform.Find("ImageBook/PanelText_1/TextTipsAdd").GetComponent<Text>();
        textRent = transform.Find("ImageBook/PanelText_1/TextRent").GetComponent<Text>();
        textLost = transform.Find("ImageBook/PanelText_1/TextLost").GetComponent<Text>();
        textCost = transform.Find("ImageBook/PanelText_1/TextCost").GetComponent<Text>();
        textProfit = transform.Find("ImageBook/PanelText_1/TextProfit").GetComponent<Text>();
        textDate = transform.Find("ImageBook/PanelText_1/TextDate").GetComponent<Text>();
        textOther = transform.Find("ImageBook/PanelText_1/TextOther").GetComponent<Text>();

        textPatience = transform.Find("ImageBook/PanelText_2/TextPatience").GetComponent<Text>();
        textRate = transform.Find("ImageBook/PanelText_2/TextRate").GetComponent<Text>();
        textCustomer = transform.Find("ImageBook/PanelText_2/TextCustomer").GetComponent<Text>();
 
    }

    /// <summary>
    /// This runs on every activation, not just the first, so the figures always show the day that
    /// just finished.
    /// </summary>
    private void OnEnable()
    {

        textSales.text = GameManager.Instance.curSales.ToString();
        if (GameManager.Instance.dataManager.mulDict[MulType.SalesMul] != 0)
        {
            // The bonus is rounded to the nearest integer by adding 0.5 before truncating: sales
            // of 130 with a multiplier of 0.15 give 19.5 + 0.5 = 20, which shows as "+20".
            textSalesAdd.text = "+" + ((int)(GameManager.Instance.curSales * GameManager.Instance.dataManager.mulDict[MulType.SalesMul] + 0.5f));
        }
        else
        {
            // A zero multiplier clears the text, so no bonus from an earlier day is left on
            // screen.
            textSalesAdd.text = "";
        }
        
        textTips.text = GameManager.Instance.curTips.ToString();
        if (GameManager.Instance.dataManager.mulDict[MulType.TipsMul] != 0)
        {
            textTipsAdd.text = "+" + ((int)(GameManager.Instance.curTips * GameManager.Instance.dataManager.mulDict[MulType.TipsMul] + 0.5f));
        }
        else
        {
            textTipsAdd.text = "";
        }
        
        // Rent, losses and costs get a leading minus sign, and the stored values are printed
        // unchanged.
        textRent.text = "-" + GameManager.Instance.curRent.ToString();
        textLost.text = "-" + GameManager.Instance.curLost.ToString();
        textCost.text = "-" + GameManager.Instance.curCost.ToString();
        textDate.text = GameManager.Instance.dataManager.gameDay.ToString();
        textOther.text = GameManager.Instance.otherIncome.ToString();
        textProfit.text = GameManager.Instance.curProfit.ToString();

        // The average is truncated, so 72.9 shows as "72%". An empty list shows "0" with no
        // percent sign, and this check also avoids calling Average on an empty sequence, which
        // throws.
        textPatience.text = GameManager.Instance.patienceList.Count > 0 ? ((int)GameManager.Instance.patienceList.Average()).ToString() + "%" : "0";
        textRate.text = GameManager.Instance.rateList.Count > 0 ? ((int)GameManager.Instance.rateList.Average()).ToString() + "%" : "0";
        textCustomer.text = GameManager.Instance.customerCount.ToString();
    }

    public void NextDay()
    {
        // The panel stays open while the balance is negative, and a balance of exactly zero is
        // allowed through.
        if(GameManager.Instance.dataManager.paperMoney < 0)
        {
            Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelBankruptcy"], GameManager.Instance.uiManager.canvasUI.transform);
            return;
        }
        gameObject.SetActive(false);
        GameManager.Instance.NextDay();
    }

    public void GetPaperMoney()
    {
        // Money is added only inside the reward callback, and NextDay checks the balance again:
        // -15 becomes 5 and the day advances, while -30 becomes -10 and the bankruptcy panel
        // opens.
        GameManager.Instance.adManager.ShowReward(() =>
        {
            GameManager.Instance.dataManager.AddPaperMoney(20);
            NextDay();
        });
    }
}
