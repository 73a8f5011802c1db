using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextPaperMoney : MonoBehaviour
{
    private IEnumerator tmp;

    private Text text;

    void Start()
    {
        EventCenter.AddListener(EventType.PaperMoneyChanged, UpdateText);
        text = GetComponent<Text>();
        text.text = GameManager.Instance.dataManager.paperMoney.ToString();
    }

    public void UpdateText()
    {
        if (tmp != null)
            StopCoroutine(tmp);

        tmp = TextAnimation();
        StartCoroutine(tmp);
    }

    private IEnumerator TextAnimation()
    {
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.01f);

        int count = 0;
        float tmp = int.Parse(text.text);
        float difference = GameManager.Instance.dataManager.paperMoney - tmp;

        while (int.Parse(text.text) != GameManager.Instance.dataManager.paperMoney)
        {
            count++;
            tmp += Mathf.Abs(difference / 30) > 0.5f ? difference / 30 : (difference > 0 ? 0.5f : -0.5f);
            text.text = ((int)tmp).ToString();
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
