/*
 * Repair panel for the juicer. Paying 20 paper money or watching a rewarded ad resets durability
 * to 100, reports the repair to the task system and Repair listeners, and closes through
 * PanelBase.
 */
using UnityEngine;

public class PanelRepairJuicer : PanelBase
{
    private void Awake()
    {
        OnShow();
    }

    public void Repair(int type)
    {
        // Type 0 pays directly and type 1 goes through the ad; any other value does nothing.
        if (type == 0)
        {
            GameManager.Instance.dataManager.AddPaperMoney(-20);
            GameManager.Instance.dataManager.juicerDurability = 100;
            GameManager.Instance.taskManager.ChallengeEvent(2);
            EventCenter.Broadcast(EventType.Repair);
            Close();
        }
        else if (type == 1)
        {
            GameManager.Instance.adManager.ShowReward(delegate
            {
                GameManager.Instance.dataManager.juicerDurability = 100;
                GameManager.Instance.taskManager.ChallengeEvent(2);
                EventCenter.Broadcast(EventType.Repair);
                Close();
            });
        }
    }

    public void Close()
    {
        OnClose();
    }
}
