/*
 * Shows a patience meter. SetFill sets the fill and slides the face, and switches the face and
 * fill sprites within three value bands; Hide and Show scale the meter with a half-second tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ImagePatience : MonoBehaviour
{
    private Image imageFill;
    private Image imageFace;
    public Sprite[] faceSprites;
    public Sprite[] fillSprites;
    private Vector2 faceStartPos;

    private void Awake()
    {
        imageFace = transform.Find("ImageFace").GetComponent<Image>();
        imageFill = transform.Find("ImageFill").GetComponent<Image>();
        faceStartPos = imageFace.GetComponent<RectTransform>().anchoredPosition;
    }

    public void SetFill(float value)
    {
        if (imageFill != null)
        {
            imageFill.fillAmount = value;
        }
        // The face x is scaled from its start position, so a value of 0.5 with a start x of 200
        // places it at 100; y is always set to 0.
        imageFace.GetComponent<RectTransform>().anchoredPosition = new Vector2(value * faceStartPos.x, 0);
        // Sprites change only in narrow windows just below 0.2, 0.5 and 1, so values in between
        // keep the last status. The low-patience sound plays on each call inside the lowest
        // window.
        if (value < 0.2 && value>0.15)
        {
            SetStatus(0);
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPatienceLow"]);
        }
        else if(value < 0.5 && value>0.45)
        {
            SetStatus(1);
        }
        else if (value <= 1 && value>0.95)
        {
            SetStatus(2);
        }
    }

    /// <summary>
    /// Both sprite arrays need entries at indexes 0 to 2.
    /// </summary>
    private void SetStatus(int status)
    {
        imageFace.sprite = faceSprites[status];
        imageFill.sprite = fillSprites[status];
    }
    public void Hide()
    {
        transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
    }

    public void Show()
    {
        transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }
}
