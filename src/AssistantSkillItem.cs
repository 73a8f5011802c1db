/*
 * While the pointer is held on this item, its ImageDescription child is shown; on release it is
 * hidden and put back under the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AssistantSkillItem : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    private Transform transImageDescription;
	private void Awake()
	{
		transImageDescription = transform.Find("ImageDescription");
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		transImageDescription.gameObject.SetActive(true);
		// Moving the child under the UI canvas draws it in the canvas's own order instead of
		// nested inside this item.
		transImageDescription.SetParent(GameManager.Instance.uiManager.canvasUI.transform);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		transImageDescription.SetParent(transform);
		transImageDescription.gameObject.SetActive(false);
	}
}
