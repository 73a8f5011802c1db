/*
 * Drives a recipe card that waits off-screen at its authored position and slides up to y 0 on the
 * MakeJuice event, showing the ingredient icons for the current page of GameManager's recipe
 * lists. A click while the game is in MakeJuice zooms the card to full size, and a coroutine then
 * waits for the next left-button release outside the page buttons to shrink it back. ChangePage
 * hides every icon, moves pageIndex within range and redraws. The Complete event clears the icons,
 * snaps the card to its shrunk scale, slides it back out and resets pageIndex to 0.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageReceipt : MonoBehaviour, IPointerClickHandler
{
    private Dictionary<string, GameObject> receiptUI;
    private List<int> receiptList;
    private bool isZoomed = false;
    private int pageIndex = 0;
    private Text textPage;
    private Vector2 hidePos;
    private GameObject imageShrink;

    private IEnumerator mouseListener;
    private void Awake()
    {
        // The starting anchored position is kept so MoveOut can return the card to the same y.
        hidePos = GetComponent<RectTransform>().anchoredPosition;

        receiptUI = new Dictionary<string, GameObject>();
        // The loops expect exactly four group children under Bg. Every icon below them is keyed by
        // its GameObject name, which must equal the ToString of an id in curRecipeList. Two icons
        // with the same name would make Add throw.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < transform.Find("Bg").GetChild(i).childCount; j++)
            {
                GameObject receiptItem = transform.Find("Bg").GetChild(i).GetChild(j).gameObject;
                receiptUI.Add(receiptItem.name, receiptItem);
                receiptItem.SetActive(false);
            }
        }
        EventCenter.AddListener(EventType.MakeJuice, ShowReceipt);
        EventCenter.AddListener(EventType.Complete, MoveOut);

        textPage = transform.Find("Bg/Image/Text").GetComponent<Text>();
        imageShrink = transform.Find("ImageShrink").gameObject;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager.Instance.gameStatus != GameStatus.MakeJuice)
        {
            return;
        }
        // The card stops taking raycasts while zoomed, so a second click cannot restart the zoom.
        // The shrink tween's OnComplete turns raycasts back on.
        GetComponent<Image>().raycastTarget = false;
        imageShrink.SetActive(false);
        transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
        });
        isZoomed = true;
        // Any earlier listener is stopped first, so only one coroutine watches for the release.
        if(mouseListener != null)
            StopCoroutine(mouseListener);
        mouseListener = MouseListener();
        StartCoroutine(mouseListener);
    }

    private void ShowReceipt()
    {
        // Example: pageIndex 1 with three recipe lists gives "2 / 3". An empty curRecipeList would
        // make the index on the next line throw.
        textPage.text = (pageIndex + 1) + " / " + GameManager.Instance.curRecipeList.Count;
        receiptList = GameManager.Instance.curRecipeList[pageIndex];
        foreach (var id in receiptList)
        {
            // An id with no matching icon name throws KeyNotFoundException.
            receiptUI[id.ToString()].SetActive(true);
        }

        GetComponent<RectTransform>().DOAnchorPosY(0, 0.3f).SetEase(Ease.Linear).OnComplete(() => {
            // Guide step 1 runs once: the newest finger is nudged by (0.5, -0.5) world units off
            // the card, the card is highlighted, and the step is advanced.
            if(GameManager.Instance.guideManager.guideStatus == 1)
            {
                GameManager.Instance.guideManager.ShowFinger(transform);
                GameManager.Instance.guideManager.finger[GameManager.Instance.guideManager.finger.Count - 1].transform.position  += new Vector3(0.5f,-0.5f,0);
                GameManager.Instance.guideManager.Highlight(transform);
                GameManager.Instance.guideManager.guideStatus += 1;
            }
        });
    }

    IEnumerator MouseListener()
    {   
        // OnPointerClick fires on the release that opened the card. This wait, equal to the zoom
        // time, stops that same release from being read as a close.
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            // A left-button release anywhere except on the page buttons shrinks the card to 0.13
            // scale and ends the coroutine.
            if (Input.GetMouseButtonUp(0) && !IsClickButton())
            {
                GetComponent<Image>().raycastTarget = false;
                transform.DOScale(new Vector3(0.13f, 0.13f, 0.13f), 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    imageShrink.SetActive(true);
                    GetComponent<Image>().raycastTarget = true;
                });
                isZoomed = false;
                
                yield break;
            }
            yield return null;
        }
    }
    //判断是否点击到按钮
    private bool IsClickButton()
    {
        // With no EventSystem, every release counts as outside the buttons. Otherwise only the
        // topmost raycast hit under the mouse is compared with ButtonLeft and ButtonRight.
        if (EventSystem.current != null)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            //射线检测结果
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            //如果点击Button
            if (results.Count > 0 &&
                (results[0].gameObject == transform.Find("Bg/Image/ButtonLeft").gameObject ||
                results[0].gameObject == transform.Find("Bg/Image/ButtonRight").gameObject))
            {
                return true;
            }
        }
        return false;
    }

    public void ChangePage(bool isNext)
    {
        // Example: with three pages at pageIndex 2, "next" keeps 2 and "previous" at 0 keeps 0.
        // Either way the page is cleared and redrawn.
        Clear();
        if (isNext)
        {
            if (pageIndex < GameManager.Instance.curRecipeList.Count - 1)
            {
                pageIndex++;
            }
        }
        else
        {
            if (pageIndex >= 1)
            {
                pageIndex--;
            }
        }
        ShowReceipt();
    }

    private void Clear()
    {
        foreach (var item in receiptUI.Values)
        {
            item.SetActive(false);
        }
    }

    private void MoveOut()
    {
        Clear();
        // Scale is set directly, with no tween. Resetting pageIndex makes the next MakeJuice start
        // at page 1.
        transform.localScale = Vector3.one * 0.13f;
        imageShrink.SetActive(true);
        isZoomed = false;
        GetComponent<RectTransform>().DOAnchorPosY(hidePos.y, 0.3f).SetEase(Ease.Linear);
        pageIndex = 0;
    }
}
