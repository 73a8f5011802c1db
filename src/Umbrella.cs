/*
 * A draggable decoration that switches to a randomly picked sprite each time a drag begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Umbrella : DecorationBase
{
    /* --------------------------- 变量 -------------------------*/
    public Sprite[] sprite;
    /* --------------------------- 变量 -------------------------*/

    /* --------------------------- 函数 -------------------------*/
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        GetComponent<Image>().sprite = sprite[Random.Range(0, sprite.Length)];
        // Resizes the image to the new sprite's own pixel size.
        GetComponent<Image>().SetNativeSize();
    }
    /* --------------------------- 函数 -------------------------*/
}
