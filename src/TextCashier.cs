/*
 * Floating cash label. Each time it is enabled it rises one world unit over a second while fading
 * out over two. It then restores its alpha and position and disables itself, so enabling it again
 * replays the effect.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TextCashier : MonoBehaviour
{
    private Vector3 originalPos;

    private void Awake()
    {
        originalPos = transform.localPosition;
    }

    private void OnEnable()
    {
        transform.DOMoveY(transform.position.y + 1, 1);
        GetComponent<Text>().DOFade(0, 2).SetEase(Ease.InExpo).OnComplete(delegate ()
        {
            GetComponent<Text>().DOFade(1, 0);
            transform.localPosition = originalPos;
            gameObject.SetActive(false);
        });
    }
}
