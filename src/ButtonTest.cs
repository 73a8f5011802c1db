/*
 * Provides debug buttons that stay active only in test mode: they shift the game day (only from
 * the menu), add 10000 coins or paper money, set the clock to 1020, and log every story branch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTest : MonoBehaviour
{
    private void Awake()
    {
        // Outside test mode the whole object is deactivated, so none of these buttons can be
        // pressed.
        if (!GameManager.TestMode)
        {

            gameObject.SetActive(false);
        }
    }
    public void AddDay()
    {
        // Day changes are ignored unless the game is in the Menu status.
        if(GameManager.Instance.gameStatus!= GameStatus.Menu)
        {
            return;
        }
        GameManager.Instance.dataManager.AddDay(1);
    }

    public void MinusDay()
    {
        if (GameManager.Instance.gameStatus != GameStatus.Menu)
        {
            return;
        }
        GameManager.Instance.dataManager.AddDay(-1);
    }

    public void AddCoins()
    {
        GameManager.Instance.dataManager.AddCoins(10000);
    }

    public void AddPaperMoney()
    {
        GameManager.Instance.dataManager.AddPaperMoney(10000);
    }

    public void EndDay()
    {
        GameManager.Instance.gameTime = 1020;
    }

    public void PrintBrunch()
    {
        foreach(string i in GameManager.Instance.dataManager.storyBrunchTable)
        {
            Debug.Log(i);
        }
    }
}
