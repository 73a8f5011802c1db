/*
 * Placeholder shown while no assistant is chosen (-1). Tapping it opens the hire panel, except on
 * game day 1, when a warning is broadcast instead. It hides itself for good once an "Assistant"
 * skin change arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageNoAssistant : MonoBehaviour, IPointerClickHandler
{
    private void Awake()
    {
        // Only the visible placeholder listens; if an assistant is already chosen it is hidden at
        // once and never subscribes.
        if (GameManager.Instance.dataManager.curSkinDict["Assistant"] == -1)
        {
            EventCenter.AddListener<string, int>(EventType.ChangeSkin, OnChangeAssistant);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager.Instance.dataManager.gameDay == 1)
        {
	        EventCenter.Broadcast(EventType.ShowWarning, "招募站尚未开放");
	        return;
        }
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelHire"],GameManager.Instance.uiManager.canvasUI.transform);
    }

    private void OnChangeAssistant(string type, int tid)
    {
        if (type == "Assistant")
        {
            // Unsubscribes before hiding, so the handler runs only once.
            EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, OnChangeAssistant);
            gameObject.SetActive(false);
        }
    }
}
