/*
 * Day-start news panel. Each time it is enabled it hides its children by scaling them to zero and
 * shows the day number. A sequence then fades the date in and out and slides the door up. After
 * that, GetNews looks up the current day's "News" entry in the "Story" JSON. If there is no entry
 * the panel closes; otherwise it fills in the title, body and picture and scales and spins the
 * children in one at a time. Closing deactivates the panel and sets the game status to
 * RandomEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using DG.Tweening;

public class PanelNews1 : MonoBehaviour
{
    Text textTitle, textNews, textDate;
    Image imageNewsPic, imageDate;

    private void Awake()
    {
        textTitle = transform.Find("Image/TextTitle").GetComponent<Text>();
        textNews = transform.Find("Image/TextNews").GetComponent<Text>();
        textDate = transform.Find("ImageDate/TextDate").GetComponent<Text>();
        imageDate = transform.Find("ImageDate").GetComponent<Image>();
        imageNewsPic = transform.Find("Image/ImageNewsPic").GetComponent<Image>();
    }

    private void OnEnable()
    {
        // The last child is skipped and keeps its scale, although Rotate later scales every child,
        // including the last one.
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            transform.GetChild(i).localScale = Vector3.zero;
        }

        textDate.text = "第 " + GameManager.Instance.dataManager.gameDay + " 天";

        Transform gamePlay = GameObject.Find("CanvasGamePlay").transform;
        var sq = DOTween.Sequence();
        sq.Append(imageDate.DOFade(1, 1));
        sq.Append(textDate.DOFade(1, 1));
        sq.Append(textDate.DOFade(0, 1));
        sq.Append(imageDate.DOFade(0, 1));
        // This runs at the same time as the date image fading out. Timing: date fades take 0–4 s
        // and the door takes 3–8 s, so GetNews runs after 8 s. The door rises by its own height.
        sq.Join(gamePlay.Find("ImageDoor").GetComponent<RectTransform>().DOAnchorPosY(gamePlay.Find("ImageDoor").GetComponent<RectTransform>().rect.height, 5));
        sq.OnComplete(() =>
        {
            GetNews();
        });
    }

    private void GetNews()
    {
        JsonData storyJd = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("Story").text);
        // If the day has no entry or no "News" field, the panel closes at once and the game status
        // still moves to RandomEvent.
        if (!storyJd.ContainsKey(GameManager.Instance.dataManager.gameDay.ToString()) || !storyJd[GameManager.Instance.dataManager.gameDay.ToString()].ContainsKey("News"))
        {
            Close();
            return;
        }
        // The news text must be "title#body". Without a '#' there is no index 1.
        string[] titleAndNews = storyJd[GameManager.Instance.dataManager.gameDay.ToString()]["News"].ToString().Split('#');
        textTitle.text = titleAndNews[0];
        textNews.text = titleAndNews[1];
        // The picture is looked up by the day number as a string.
        Sprite sprite = GameManager.Instance.resManager.GetSprite("NewsPic", GameManager.Instance.dataManager.gameDay.ToString());
        imageNewsPic.sprite = sprite;
        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        // Each child starts 0.1 s after the previous one, grows to full size and spins four turns
        // in 1 s. FastBeyond360 lets the rotation go past 360°.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).DOScale(Vector3.one, 1);
            transform.GetChild(i).DOLocalRotate(new Vector3(0, 0, 360 * 4), 1, RotateMode.FastBeyond360).SetEase(Ease.OutSine);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void GetCoins()
    {
        // After the rewarded ad, the callback first closes the panel and then adds 20 coins.
        GameManager.Instance.adManager.ShowReward(new CallBack(()=> {
            Close();
            GameManager.Instance.dataManager.AddCoins(20);
        }));
    }

    public void Close()
    {
        gameObject.SetActive(false);
        GameManager.Instance.SetGameStatus(GameStatus.RandomEvent);
    }
}
