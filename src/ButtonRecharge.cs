/*
 * Opens the recharge panel on the UI canvas and logs an analytics click, except on game day 1,
 * when it broadcasts a warning text and does nothing else.
 */
using UnityEngine;

public class ButtonRecharge : MonoBehaviour
{
    public void OnClick()
    {
        if (GameManager.Instance.dataManager.gameDay == 1)
        {
            EventCenter.Broadcast(EventType.ShowWarning, "补给站尚未开放");
            return;
        }
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelRecharge"],
            GameManager.Instance.uiManager.canvasUI.transform);
        Umeng.Analytics.Event("main_click","main_click_recharge");
    }
}
