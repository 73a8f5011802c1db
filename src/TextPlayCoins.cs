/*
 * Keeps a UI Text showing the player's coin total and counts it toward the new total whenever a
 * CoinsChanged event fires. Start shows the current total once, UpdateText restarts the one
 * running animation, and OnDestroy removes the listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 人物对话的逻辑更新并没有用这个脚本，之类仅为和游戏内金币数量的数值更新动画
/// </summary>
public class TextPlayCoins : MonoBehaviour
{
    /* --------------------------- 变量 -------------------------*/
    Text text;
    /// <summary>
    /// Holds the running animation so that a new change can stop it before starting another.
    /// </summary>
    IEnumerator textAnimation;
    /* --------------------------- 变量 -------------------------*/

    /* --------------------------- 函数 -------------------------*/
    void Start()
    {
        EventCenter.AddListener(EventType.CoinsChanged, UpdateText);
        text = GetComponent<Text>();
        text.text = GameManager.Instance.dataManager.playerCoins.ToString();
    }

    public void UpdateText()
    {
        if (textAnimation != null)
            StopCoroutine(textAnimation);
        textAnimation = TextAnimation();
        StartCoroutine(textAnimation);
    }

    IEnumerator TextAnimation()
    {
        // Realtime waits keep the count running even when the game's time scale is paused.
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.01f);
        int count = 0;
        float shown = int.Parse(text.text);
        float difference = GameManager.Instance.dataManager.playerCoins - shown;  //总的差值
        while (int.Parse(text.text) != GameManager.Instance.dataManager.playerCoins)
        {
            count++;
            // Each tick moves a thirtieth of the gap, but at least half a coin: 100 to 400 steps
            // by 10, while 100 to 105 steps by 0.5 and takes ten ticks.
            shown += Math.Abs(difference / 30f) > 0.5f ? difference / 30f : difference > 0 ? 0.5f : -0.5f;
            text.text = ((int)shown).ToString();
            //如果差值太大，花费太多时间，直接结束
            if (count >= 30)
            {
                text.text = GameManager.Instance.dataManager.playerCoins.ToString();
            }
            yield return wait;
        }
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.CoinsChanged, UpdateText);
    }
    /* --------------------------- 函数 -------------------------*/

}
