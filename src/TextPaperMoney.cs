/*
 * Paper-money label that listens for PaperMoneyChanged and, on each change, counts the shown
 * number toward the stored balance instead of jumping to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextPaperMoney : MonoBehaviour
{
    private IEnumerator textAnimation;

    private Text text;

    void Start()
    {
        EventCenter.AddListener(EventType.PaperMoneyChanged, UpdateText);
        text = GetComponent<Text>();
        text.text = GameManager.Instance.dataManager.paperMoney.ToString();
    }

    public void UpdateText()
    {
        // A running count is stopped, and the new one starts from whatever number is currently
        // shown.
        if (textAnimation != null)
            StopCoroutine(textAnimation);

        textAnimation = TextAnimation();
        StartCoroutine(textAnimation);
    }

    private IEnumerator TextAnimation()
    {
        // Real-time waits keep the count moving while game time is paused.
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.01f);

        int count = 0;
        float shown = int.Parse(text.text);
        float difference = GameManager.Instance.dataManager.paperMoney - shown;

        while (int.Parse(text.text) != GameManager.Instance.dataManager.paperMoney)
        {
            count++;
            // Each step moves a thirtieth of the gap, but at least 0.5: going from 100 to 400
            // steps by 10, while 100 to 110 steps by 0.5 and reaches 110 after 20 steps.
            shown += Mathf.Abs(difference / 30) > 0.5f ? difference / 30 : (difference > 0 ? 0.5f : -0.5f);
            text.text = ((int)shown).ToString();
            // After 30 steps the label snaps to the balance, which ends the loop on the next
            // check.
            if (count >= 30)
            {
                text.text = GameManager.Instance.dataManager.paperMoney.ToString();
            }
            yield return wait;
        }
    }

    private void OnDestroy() 
    {
        EventCenter.RemoveListener(EventType.PaperMoneyChanged, UpdateText);
    }
}
