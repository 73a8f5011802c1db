/*
 * Applies the side effects of NPC dialogue events to the game state and the top UI. The array
 * overload shows the first entry as dialogue text and passes the optional second entry to the
 * string overload. That overload splits the entry on commas and uses the first token to pick an
 * action: changing paper money or coins, unlocking an item, charging rent, or broadcasting an
 * event. Tokens that match no case are ignored.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class NPCEventHandler
{
    public void EventHandler(string[] eventInfo, Text dialogText)
    {
        dialogText.text = eventInfo[0];
        if (eventInfo.Length == 1)
            return;
        // Entries past the second are ignored; only eventInfo[1] is treated as an event.
        EventHandler(eventInfo[1]);
    }

    public void EventHandler(string eventInfo)
    {
        // A numeric case expects "token,amount", e.g. "_coins,-5"; a missing amount throws
        // IndexOutOfRange and a non-numeric one makes int.Parse throw.
        var info = eventInfo.Split(',');
        switch (info[0])
        {
            case "_paperMoney":
                // The same amount is added both to otherIncome and to the stored paper money.
                GameManager.Instance.otherIncome += int.Parse(info[1]);
                GameManager.Instance.dataManager.AddPaperMoney(int.Parse(info[1]));
                int paperMoneyAmount = int.Parse(info[1]);
                Text paperChange = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelTopUI/ImagePaperMoney/TextChange").GetComponent<Text>();
                // A zero amount changes the data but leaves the change label as it was.
                if (paperMoneyAmount > 0)
                {
                    paperChange.color = new Color(0.24705882352941173f, 0.8117647058823529f, 0.20392156862745098f, 1.0f);
                    paperChange.text = "+" + paperMoneyAmount;
                    paperChange.gameObject.SetActive(true);
                }
                else if (paperMoneyAmount < 0)
                {
                    paperChange.color = new Color(0.7490196078431373f, 0.2705882352941176f, 0.23921568627450981f, 1.0f);
                    // The negative number already carries its minus sign, so only a positive
                    // amount gets a "+" prefix.
                    paperChange.text = "" + paperMoneyAmount;
                    paperChange.gameObject.SetActive(true);
                }

                break;
            case "_coins":
                GameManager.Instance.dataManager.AddCoins(int.Parse(info[1]));
                int coinsAmount = int.Parse(info[1]);
                Text coinChange = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelTopUI/ImagePlayerCoins/TextChange").GetComponent<Text>();
                if (coinsAmount > 0)
                {
                    coinChange.color = new Color(0.043137256f, 0.5176471f, 0f, 1.0f);
                    // For "_coins,-5" this branch is skipped and the else branch shows "-5" in
                    // red.
                    coinChange.text = "+" + coinsAmount;
                    coinChange.gameObject.SetActive(true);
                }
                else if (coinsAmount < 0)
                {
                    coinChange.color = new Color(0.7490196078431373f, 0.2705882352941176f, 0.23921568627450981f, 1.0f);
                    coinChange.text = "" + coinsAmount;
                    coinChange.gameObject.SetActive(true);
                }
                break;
            case "_mint":
                GameManager.Instance.dataManager.Unlock(7);
                EventCenter.Broadcast(EventType.UnlockMint);
                break;
            case "_rose":
                GameManager.Instance.dataManager.Unlock(14);
                break;
            case "_honey":
                GameManager.Instance.dataManager.Unlock(10);
                break;
            case "_rent":
                Text rentChange = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelTopUI/ImagePaperMoney/TextChange").GetComponent<Text>();
                // Rent is a fixed 30, taken as negative paper money and stored in curRent; it uses
                // no amount field.
                GameManager.Instance.dataManager.AddPaperMoney(-30);
                GameManager.Instance.curRent = 30;
                rentChange.color = new Color(0.7490196078431373f, 0.2705882352941176f, 0.23921568627450981f, 1.0f);
                rentChange.text = "" + (-30);
                rentChange.gameObject.SetActive(true);
                break;
            case "_camera":
                GameManager.Instance.dataManager.Unlock(150);
                break;

        }
    }
}
