/*
 * Holds the drinks served this round, as recipe lists plus the cup clones placed under it.
 * Dragging the slot onto a customer hands over every recipe at once. juiceList and the child
 * clones are filled together by Cup.Complete, and both are cleared on delivery or on the Open
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeskCupSlot : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private List<List<int>> juiceList;
    private Image selfImage;
    private Vector2 originalPos;
    private bool onDrag;

    private void Awake()
    {
        juiceList = new List<List<int>>();
        selfImage = GetComponent<Image>();
        originalPos = transform.localPosition;
        EventCenter.AddListener(EventType.Open, Clear);
    }

    public void AddJuice(List<int> juice)
    {
        juiceList.Add(juice);
        // The slot becomes draggable once it holds at least one drink.
        selfImage.raycastTarget = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onDrag = true;
        GetComponent<Image>().raycastTarget = false;
        transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(v3.x, v3.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        GetComponent<Image>().raycastTarget = true;
        // Delivery requires a Customer drop target and at least one cup clone under the slot.
        if (target != null && target.CompareTag("Customer") && transform.childCount > 0)
        {
            // A copy is broadcast because Clear empties juiceList right after.
            List<List<int>> juiceCopy = new List<List<int>>();
            juiceList.ForEach(i => juiceCopy.Add(i));
            EventCenter.Broadcast(EventType.GiveJuiceToNPC, juiceCopy);
            Clear();
            if (GameManager.Instance.guideManager.guideStatus == 12)
            {
                GameManager.Instance.guideManager.HideFinger();
            }
        }
        // The slot always snaps back, whether or not it delivered.
        transform.localPosition = originalPos;
    }

    private void Clear()
    {
        juiceList.Clear();
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.Open, Clear);
    }

    /// <summary>
    /// If the app pauses mid-drag, the slot snaps back and becomes clickable again.
    /// </summary>
    protected void OnApplicationPause(bool pause)
    {
        if (onDrag)
        {
            onDrag = false;
            transform.localPosition = originalPos;
            GetComponent<Image>().raycastTarget = true;
        }
    }
}
