/*
 * Flips a reward card when clicked: it squeezes to zero width, hides its back face, then widens
 * again, taking 0.6s in all. SetInfo chooses the front's reward icon or text, and ResetCard turns
 * the card face down and makes it clickable again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LotteryCard : MonoBehaviour, IPointerClickHandler
{
    private Vector2 pos;

    private void Awake()
    {
        pos = GetComponent<RectTransform>().anchoredPosition;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScaleX(0, 0.3f).OnComplete(() =>
        {
            transform.Find("ImageBack").gameObject.SetActive(false);
        }));
        seq.Append(transform.DOScaleX(1, 0.3f));
    }

    public void SetInfo(int id)
    {
        // ID 0 shows the text and no icon. Other IDs load a StoreIcon by absolute value, so -5 and
        // 5 show the same sprite.
        if (id == 0)
        {
            transform.Find("ImageFront/ImageReward").GetComponent<UnityEngine.UI.Image>().sprite = null;
        }
        else
        {
            transform.Find("ImageFront/ImageReward").GetComponent<UnityEngine.UI.Image>().sprite
                = GameManager.Instance.resManager.GetSprite("StoreIcon", Mathf.Abs(id).ToString());

        }
        transform.Find("ImageFront/Text").gameObject.SetActive(id == 0);
        transform.Find("ImageFront/ImageReward").gameObject.SetActive(id != 0);
    }

    public void ResetCard()
    {
        transform.Find("ImageBack").gameObject.SetActive(true);
        transform.GetComponent<RectTransform>().anchoredPosition = pos;
        GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
    }
}
