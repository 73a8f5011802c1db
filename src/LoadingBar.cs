/*
 * Animates a fill bar toward each Load event's progress value over 0.1 seconds and shows it in the
 * sibling Text as a percentage, e.g. 0.5 shows "50.00%".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    void Awake()
    {
        EventCenter.AddListener<float>(EventType.Load, DoFill);
    }

    void DoFill(float f)
    {
        var image = GetComponent<Image>();
        var text = transform.parent.Find("Text").GetComponent<Text>();
        image.DOFillAmount(f, 0.1f).SetEase(Ease.Linear).OnUpdate(() =>
        {
            text.text = ((image.fillAmount) * 100).ToString("F2") + "%";
        });
    }
}
