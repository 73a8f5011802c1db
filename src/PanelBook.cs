/*
 * Runs a tabbed book panel. Awake sets the opening state: the panel is at 3x scale and fully
 * transparent, and the shelf is pushed down by its own height. Awake also builds one paused show
 * sequence that Start plays forward and Close plays backwards, destroying the panel once it has
 * rewound. ChangePage swaps the visible page and the disabled tab button and logs an analytics
 * event per tab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelBook : MonoBehaviour
{
    public GameObject[] page;
    public Button[] buttons;
    private int curIndex;
    private RectTransform rtShelf;
    private Sequence onShowAnim;
    
    private void Awake()
    {
        transform.localScale = Vector3.one * 3;
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        rtShelf = transform.Find("ImageShelf").GetComponent<RectTransform>();
        rtShelf.anchoredPosition -= new Vector2(0, rtShelf.rect.height) ;
        
        Umeng.Analytics.Event("book_page", "book_page_open_task");
        
        // Pause keeps the sequence from running before Start. SetAutoKill(false) keeps it alive
        // after it finishes, so Close can reverse it.
        onShowAnim = DOTween.Sequence().Pause().SetAutoKill(false);
        onShowAnim.Append(GetComponent<Image>().DOFade(1, 0.3f));
        onShowAnim.Join(transform.DOScale(Vector3.one, 0.3f));
        onShowAnim.Append(rtShelf.DOAnchorPosY(rtShelf.anchoredPosition.y + rtShelf.rect.height, 0.3f).SetEase(Ease.OutSine));
    }

    private void Start()
    {
        onShowAnim.Restart(true);
    }
    public void ChangePage(int index)
    {
        // curIndex starts at 0, so page 0 and button 0 must be set up as the shown tab in the
        // scene. The selected tab is made non-interactable, and SetNativeSize refits each changed
        // button to the sprite it now shows.
        if (index == curIndex)
        {
            return;
        }
        page[curIndex].SetActive(false);
        buttons[curIndex].interactable = true;
        buttons[curIndex].GetComponent<Image>().SetNativeSize();
        page[index].SetActive(true);
        buttons[index].interactable = false;
        buttons[index].GetComponent<Image>().SetNativeSize();
        curIndex = index;
        if (index == 0)
        {
            Umeng.Analytics.Event("book_page", "book_page_open_task");
        }
        else if (index == 1)
        {
            Umeng.Analytics.Event("book_page", "book_page_open_recipe");
        }
        else if (index == 2)
        {
            Umeng.Analytics.Event("book_page", "book_page_open_picture");
        }
    }

    public void Close()
    {
        // OnRewind fires when the backwards play reaches the start, so the panel is destroyed only
        // after the fade and shelf slide have reversed.
        onShowAnim.OnRewind(() =>{
            Destroy(gameObject);
        }).PlayBackwards();
    }
}
