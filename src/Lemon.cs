/*
 * Swaps in another sprite at native size when a drag starts; all other drag behaviour comes from
 * DecorationBase.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Lemon : DecorationBase
{
    public Sprite sprite;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        GetComponent<Image>().sprite = sprite;
        GetComponent<Image>().SetNativeSize();
    }
}
