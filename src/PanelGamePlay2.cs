/*
 * Moves the second gameplay panel among three horizontal slots: the centre, one panel-width to the
 * right, and two widths to the right, where it starts. ChangePanel brings it to the centre behind
 * the shared mask. BackPanel and MakeJuice push it to one width right, and Complete sends it back
 * to two widths. These moves wait 0.25 s, so they happen while PanelGamePlay1's mask has covered
 * the screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelGamePlay2 : MonoBehaviour
{

    private Vector2 outPos;
    
    void Awake()
    {
        EventCenter.AddListener(EventType.ChangePanel, MoveIn);
        EventCenter.AddListener(EventType.BackPanel, MoveLeft);
        EventCenter.AddListener(EventType.Complete, OnComplete);
        EventCenter.AddListener(EventType.MakeJuice, MoveLeft);
       
    }

    void Start()
    {
       
        // Doubling the width parks this panel beyond PanelGamePlay1's off-screen slot. For
        // example, a main panel 1080 wide puts this panel at 2160 and the middle slot at 1080.
        var width = GameObject.Find("PanelMain").GetComponent<RectTransform>().rect.width * 2;
        transform.DOLocalMoveX(width, 0f);
        outPos = new Vector2(width, 0);
    }


    private void MoveIn()
    {
        Sequence s = DOTween.Sequence();
        Image mask = GameManager.Instance.uiManager.mask;
        mask.color = Vector4.zero;
        mask.gameObject.SetActive(true);
        s.Append(mask.DOFade(1, 0.25f).SetEase(Ease.Linear));
        s.Append(transform.DOLocalMoveX(0, 0.25f));
        s.Append(mask.DOFade(0, 0.25f).SetEase(Ease.Linear).OnComplete(() => { mask.gameObject.SetActive(false); }));
    }

    private void MoveOut()
    {

        if (transform.GetComponent<RectTransform>().anchoredPosition == outPos)
        {
            return;
        }
        
        Sequence s = DOTween.Sequence();
        Image mask = GameManager.Instance.uiManager.mask;
        mask.color = Vector4.zero;
        mask.gameObject.SetActive(true);
        s.Append(mask.DOFade(1, 0.25f).SetEase(Ease.Linear));
        s.Append(transform.DOLocalMove(outPos, 0.25f));
        s.Append(mask.DOFade(0, 0.25f).SetEase(Ease.Linear).OnComplete(() => { mask.gameObject.SetActive(false); }));
    }

    private void MoveLeft()
    {
        // Half of outPos is the one-width slot, just off screen to the right.
        transform.DOLocalMove(outPos / 2, 0.25f).SetDelay(0.25f);
    }

    private void OnComplete()
    {
        // If the panel is already parked at the far slot, no tween is started.
        if (transform.GetComponent<RectTransform>().anchoredPosition == outPos)
        {
            return;
        }
        transform.DOLocalMove(outPos, 0.25f).SetDelay(0.25f);
    }

}
