/*
 * Animates a task panel in and out and switches its pages. Awake stops time, moves the panel and
 * two sub-panels up by their own heights, and builds two paused, reusable sequences. Start plays
 * the show animation. ChangePage lifts the page away and brings it back while swapping content.
 * Close plays the show animation backwards, then destroys the panel and restores time. The
 * onAnimation flag blocks page changes and closing while a sequence runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelTask : MonoBehaviour
{
    public RectTransform rtPageTask;
    public RectTransform rtTopPanel;
    public RectTransform[] rtPages;
    public Button[] changePageButtons;
    private Sequence onShowAnim;
    private Sequence hidePaperAnim;
    private bool onAnimation;

    private void Awake()
    {
        // Time stays stopped until the rewind callback in Close sets the scale back to 1.
        Time.timeScale = 0;

        transform.localScale = Vector3.one * 3;
        GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
        // Each panel is raised by its own height, and the show sequence later lowers it by the
        // same amount.
        rtPageTask.anchoredPosition += new Vector2(0, rtPageTask.rect.height);
        rtTopPanel.anchoredPosition += new Vector2(0, rtTopPanel.rect.height);

        // SetAutoKill(false) keeps both sequences alive so they can be restarted or played
        // backwards more than once.
        onShowAnim = DOTween.Sequence().Pause().SetAutoKill(false).OnPlay(() => { onAnimation = true; });
        // Two yoyo loops make the page leave and then return.
        hidePaperAnim = DOTween.Sequence().Pause().SetAutoKill(false).SetLoops(2, LoopType.Yoyo).OnPlay(() => { onAnimation = true; });

        onShowAnim.Append(transform.DOScale(Vector3.one, 0.3f));
        onShowAnim.Join(GetComponent<Image>().DOFade(1, 0.3f));
        onShowAnim.Append(rtTopPanel.DOAnchorPosY(rtTopPanel.anchoredPosition.y - rtTopPanel.rect.height, 0.5f));
        onShowAnim.Append(rtPageTask.DOAnchorPosY(rtPageTask.anchoredPosition.y - rtPageTask.rect.height, 0.5f));

        // The target is the raised position captured here, before the show animation moves the
        // page. When played, the page slides up to it and the yoyo brings it back.
        hidePaperAnim.Append(rtPageTask.DOAnchorPosY(rtPageTask.anchoredPosition.y, 0.5f).SetEase(Ease.InSine));
        hidePaperAnim.OnComplete(() => { onAnimation = false; });
    }

    private void Start()
    {
        onShowAnim.OnComplete(() => { onAnimation = false; }).Restart();
    }

    public void ChangePage(int index)
    {
        if (onAnimation || index >= rtPages.Length || index >= changePageButtons.Length)
        {
            return;
        }

        // Runs at the end of each loop. The first run swaps pages while the page is out of view;
        // the second repeats the same swap.
        hidePaperAnim.OnStepComplete(() => { 
            for(int i=0;i< rtPages.Length; i++)
            {
                rtPages[i].gameObject.SetActive(i == index);
            }
            for (int i = 0; i < changePageButtons.Length; i++)
            {
                changePageButtons[i].interactable = i != index;
            }
        }).Restart();
    }

    public void Close()
    {
        if (onAnimation)
        {
            return;
        }
        hidePaperAnim.Pause();
        // Playing backwards reverses the fly-in. Only when the sequence reaches its start is the
        // object destroyed and time resumed.
        onShowAnim.OnRewind(() => { 
            Destroy(gameObject);
            Time.timeScale = 1;
        }).PlayBackwards();
    }
}
