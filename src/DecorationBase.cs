/*
 * Base class for topping items on the shelf. Each drag takes a fresh copy of the item to a cup,
 * and a drop on a cup with no topping applies it and charges its price. Items whose id is missing
 * from itemStatusTable stay hidden until a matching Unlock event arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DecorationBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public DecorationType decorationType;
    public GameObject selfPrefab;
    public int price;
    protected bool onDrag;

    protected void Awake()
    {
        // Only locked items subscribe. The listener removes itself once the matching id unlocks
        // the item.
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey((int)decorationType))
        {
            EventCenter.AddListener<int>(EventType.Unlock, Unlock);
            gameObject.SetActive(false);
        }
    }

    protected void Unlock(int id)
    {
        if (id == (int)decorationType)
        {
            gameObject.SetActive(true);
            EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
        }
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        onDrag = true;
        // Leaves an identical, same-named copy in the shelf slot, so the item being dragged is the
        // one consumed.
        Instantiate(selfPrefab, transform.position, Quaternion.identity, transform.parent).name = gameObject.name;
        GetComponent<Image>().raycastTarget = false;
        // Reparenting to CanvasGamePlay lets the item move freely above the shelf layout.
        transform.SetParent(GameObject.Find("CanvasGamePlay").transform);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(v3.x, v3.y, 0);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
        Debug.Log("EndDrag");
        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        // The dragged item is always destroyed. Money is spent only when the cup has no topping
        // yet.
        if (target != null && target.CompareTag("Cup"))
        {
            Cup cup = target.GetComponent<Cup>();
            if (cup.decorationType == -1)
            {
                cup.SetDecoration((int)decorationType);
                // Spends price from paper money and adds the same amount to the round's curCost.
                GameManager.Instance.dataManager.AddPaperMoney(-price);
                GameManager.Instance.curCost += price;
                Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// An item still being dragged when the app pauses is thrown away. The shelf copy remains.
    /// </summary>
    protected void OnApplicationPause(bool pause)
    {
        if (onDrag)
        {
            onDrag = false;
            Destroy(gameObject);
        }
    }

    protected void OnDestroy()
    {
        EventCenter.RemoveListener<int>(EventType.Unlock, Unlock);
    }
}
