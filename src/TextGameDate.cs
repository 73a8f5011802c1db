/*
 * Day counter label that shows dataManager.gameDay between a fixed prefix and suffix, at start and
 * on every DateChanged event, and unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextGameDate : MonoBehaviour
{
    void Start()
    {
        EventCenter.AddListener(EventType.DateChanged, UpdateText);
        GetComponent<Text>().text = "第 " + GameManager.Instance.dataManager.gameDay + " 天";
    }

    void UpdateText()
    {
        GetComponent<Text>().text = "第 " + GameManager.Instance.dataManager.gameDay + " 天";
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.DateChanged, UpdateText);
    }
}
