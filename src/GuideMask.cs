/*
 * Places the guide mask over a target image, hands the target to EventPermeate, and tweens the
 * mask down from three times its final scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
[RequireComponent(typeof(EventPermeate))]
public class GuideMask : MonoBehaviour
{
    public Image target;
    public void SetTarget(Image target)
    {
        this.gameObject.GetComponent<EventPermeate>().target = target.gameObject;
        transform.position = target.transform.position;
        // Sizes are divided by 100 and the larger one is used; a 200x80 target gives 2, so the
        // mask starts at scale 6 and shrinks to 2 over half a second.
        var tempWidth = target.GetComponent<RectTransform>().rect.width / 100;
        var tempHeight = target.GetComponent<RectTransform>().rect.height / 100;
        var maxValue = tempWidth > tempHeight ? tempWidth : tempHeight;
        transform.localScale = Vector3.one * maxValue * 3;
        transform.DOScale(Vector3.one * maxValue, 0.5f);
    }
}
