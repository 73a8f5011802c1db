/*
 * Slides a gameplay panel between the centre and an off-screen slot one panel-width to the right,
 * in response to broadcast events. Moving in and out plays behind the shared UI mask: it fades to
 * opaque, the panel moves, then the mask fades back and is deactivated, each step taking 0.25 s.
 * PanelGamePlay2 listens to the same events and times its delayed moves to this mask fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelGamePlay1 : MonoBehaviour
{



    private Vector2 outPos;

    void Awake()
    {
        EventCenter.AddListener(EventType.MakeJuice, MoveIn);
        EventCenter.AddListener(EventType.BackPanel, MoveIn);
        EventCenter.AddListener(EventType.Complete, MoveOut);
        EventCenter.AddListener(EventType.ChangePanel, MoveOutLeft);
    }

    void Start()
    {
        var width = GameObject.Find("PanelMain").GetComponent<RectTransform>().rect.width;
        transform.DOLocalMoveX(width, 0f);
        outPos = new Vector2(width, 0);
    }


    private void MoveIn()
    {
        Sequence s = DOTween.Sequence();
        Image mask = GameManager.Instance.uiManager.mask;
        // A zero colour makes the mask start fully transparent, so the fade-in always runs up from
        // alpha 0.
        mask.color = Vector4.zero;
        mask.gameObject.SetActive(true);
        s.Append(mask.DOFade(1, 0.25f).SetEase(Ease.Linear));
        s.Append(transform.DOLocalMoveX(0, 0.25f));
        s.Append(mask.DOFade(0, 0.25f).SetEase(Ease.Linear).OnComplete(() => { mask.gameObject.SetActive(false); }));
    }

    private void MoveOut()
    {
        Sequence s = DOTween.Sequence();
        Image mask = GameManager.Instance.uiManager.mask;
        mask.color = Vector4.zero;
        mask.gameObject.SetActive(true);
        s.Append(mask.DOFade(1, 0.25f).SetEase(Ease.Linear));
        s.Append(transform.DOLocalMove(outPos, 0.25f));
        s.Append(mask.DOFade(0, 0.25f).SetEase(Ease.Linear).OnComplete(() => { mask.gameObject.SetActive(false); }));
    }

    private void MoveOutLeft()
    {
        // The 0.25 s delay matches the mask fade-in in PanelGamePlay2.MoveIn, so this panel leaves
        // while the screen is covered.
        transform.DOLocalMove(-outPos, 0.25f).SetDelay(0.25f);
    }


}
