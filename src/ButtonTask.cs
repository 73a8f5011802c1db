/*
 * Opens the task panel on click and hides its hint image; on Start, lights the hint when the
 * current challenge or any achievement tier has reached its target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTask : MonoBehaviour , IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelTask"], GameManager.Instance.uiManager.canvasUI.transform);
        transform.Find("ImageHint").gameObject.SetActive(false);
        Umeng.Analytics.Event("main_click", "main_click_task");
    }

    private void Start()
    {
        CheckProcess();
    }
    public void CheckProcess()
    {
        // The check is exact equality, so challenge progress past its target does not light the
        // hint.
        if (GameManager.Instance.taskManager.curChallengeProcess == GameManager.Instance.taskManager.challengeTarget[GameManager.Instance.taskManager.curChallengeID])
        {
            transform.Find("ImageHint").gameObject.SetActive(true);
        }
        else
        {
            // The hint is only ever switched on here; the loop stops at the first achievement that
            // qualifies.
            foreach(int key in GameManager.Instance.taskManager.achievementProcess.Keys)
            {
                // Achievement targets are keyed by id and current status joined by an underscore;
                // for example, key 3 at status 1 looks up "3_1", and a missing key skips that
                // achievement.
                if (GameManager.Instance.taskManager.achievementTarget.ContainsKey(key + "_" + GameManager.Instance.taskManager.achievementStatus[key])&& GameManager.Instance.taskManager.achievementProcess[key] >= GameManager.Instance.taskManager.achievementTarget[key + "_" + GameManager.Instance.taskManager.achievementStatus[key]])
                {
                    transform.Find("ImageHint").gameObject.SetActive(true);
                    break;
                }
            }
        }
    }
}
