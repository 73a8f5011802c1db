/*
 * On the first game day only, shows the trash can's hint text until the next day begins, then
 * hides it and stops listening.
 */
using UnityEngine;

public class TrashCan : MonoBehaviour
{
    void Awake()
    {
        if (GameManager.Instance.dataManager.gameDay == 1)
        {
            transform.Find("Text").gameObject.SetActive(true);
            EventCenter.AddListener(EventType.NextDay, HideGuide);
        }
    }

    void HideGuide()
    {
        EventCenter.RemoveListener(EventType.NextDay, HideGuide);
        transform.Find("Text").gameObject.SetActive(false);
    }

}
