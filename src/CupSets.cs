/*
 * While being dragged, the cup-set topping shows its second sprite at that sprite's native size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CupSets : DecorationBase
{
    public Sprite[] sprite;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        GetComponent<Image>().sprite = sprite[1];
        GetComponent<Image>().SetNativeSize();
    }
}
