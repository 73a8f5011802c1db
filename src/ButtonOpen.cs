/*
 * Handles the start button: it shows a day-lock panel once the game day reaches the lock day,
 * shows an island-fall panel if that story branch is recorded, and otherwise switches to the news
 * status.
 */
using UnityEngine;


public class ButtonOpen : MonoBehaviour
{
    public void ButtonOpenOnClick()
    {
        Debug.Log(GameManager.Instance.dataManager.gameDay);
        Debug.Log(GameManager.Instance.lockGameDay);
        // The checks run in order, so a save that has reached the lock day and also holds
        // IslandFall shows only the day-lock panel.
        if (GameManager.Instance.dataManager.gameDay >= GameManager.Instance.lockGameDay)
        {
            Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelDayLock"],GameManager.Instance.uiManager.canvasUI.transform);
        }
        else if (GameManager.Instance.dataManager.storyBrunchTable.Contains("IslandFall"))
        {
            Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelIslandFall"], GameManager.Instance.uiManager.canvasUI.transform);
        }
        else
        {
            GameManager.Instance.SetGameStatus(GameStatus.News);
            Umeng.Analytics.Event("main_click", "main_click_startgame");
        }
    }

}
