/*
 * Pops up a pooled warning banner. SetText fills the text, brings the banner to the front and
 * plays a scale animation that unfolds it and then folds it away; at the end it hides the banner
 * and returns it to the caller's queue for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageWarning : MonoBehaviour
{
    private Text textWarning;
    private Image image;
    public CallBack callBack;
    
    public void SetText(string text, Queue<GameObject> pool)
    {
        // Components are cached on first use, so a reused object skips the lookups.
        if (textWarning == null)
        {
            textWarning = GetComponentInChildren<Text>();
            image = GetComponent<Image>();
        }

        textWarning.text = text;
        transform.localScale = new Vector3(0.05f, 0, 1);
        transform.SetAsLastSibling();
        gameObject.SetActive(true);

        var sequence = DOTween.Sequence().SetDelay(0.3f);
        sequence.Append(transform.DOScaleY(1, 0.1f).SetEase(Ease.Linear));
        sequence.Append(transform.DOScaleX(1, 0.1f).SetEase(Ease.Linear));
        sequence.Append(transform.DOScaleX(0.05f, 0.1f).SetEase(Ease.Linear).SetDelay(1));
        sequence.Append(transform.DOScaleY(0, 0.1f).SetEase(Ease.Linear).OnComplete(()=>
        {
            gameObject.SetActive(false);
            pool.Enqueue(gameObject);
        }));
    }
    
}
