/*
 * Bankruptcy panel that logs analytics when opened. One button restarts the current day; the
 * other, after a rewarded ad, clears the debt and advances to the next day.
 */
using Umeng;
using UnityEngine;

public class PanelBankruptcy : MonoBehaviour
{
    void Awake()
    {
        Analytics.Event("bankruptcy", "bankruptcy_open");
    }

    public void RestartToday()
    {
        Analytics.Event("bankruptcy", "bankruptcy_restart");
        GameManager.Instance.RestartToday();
    }

    public void ClearDebt()
    {
        GameManager.Instance.adManager.ShowReward(() =>
        {
            // Adds |paperMoney| + 20, so a balance of -50 gains 70 and ends at 20.
            GameManager.Instance.dataManager.AddPaperMoney(Mathf.Abs(GameManager.Instance.dataManager.paperMoney) + 20);
            GameObject.Find("CanvasGamePlay").transform.Find("PanelDayEnd").gameObject.SetActive(false);
            Umeng.Analytics.Event("bankruptcy", "bankruptcy_watch_ad");
            GameManager.Instance.NextDay();
            Destroy(this.gameObject);
        });
    }
}
