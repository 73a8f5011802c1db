/*
 * Swaps the decoration's sprite to the assigned one when a drag begins, after the base drag
 * handling, and resizes it to fit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Rose : DecorationBase
{
    public Sprite sprite;
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        gameObject.GetComponent<Image>().sprite = sprite;
        gameObject.GetComponent<Image>().SetNativeSize();
    }
}
