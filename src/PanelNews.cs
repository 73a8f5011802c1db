/*
 * Plays the day-start news broadcast each time the panel is enabled: the day number fades in, the
 * panel pops in, the logo spins, the news bar fills, and the headline then scrolls without end.
 * OnEnable builds a fresh DOTween sequence and fills the text and picture through GetNews.
 * OnDisable kills the tweens and restores the start state so the next enable can replay the
 * broadcast. The panel closes through Skip on its second press or through RewardAD after a
 * rewarded ad; both hand over to the RandomEvent game status.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelNews : MonoBehaviour {
    LitJson.JsonData jd;
    Text textNews; // 实际上是新闻报道里面的滚动字条
    Text textFullMask;
    Tweener textAnimation; // 公告滚动动画
    Transform logo;
    Image imageLogoText;
    Image imageNews;
    Image imageMask;
    Image imageNewsPic;
    Image imageFullMask;
    Button buttonSkip;
    Sequence sequence;
    Tweener tweener;
    bool hasSkipped; // 是否已经点击跳过过
    bool hasStoryNews;
    private void Awake() {
        textNews = transform.Find("Image/ImageNews/TextNews").GetComponent<Text>();
        logo = transform.Find("Image/ImageLogo");
        imageLogoText = transform.Find("Image/ImageLogoText").GetComponent<Image>();
        imageNews = transform.Find("Image/ImageNews").GetComponent<Image>();
        imageNewsPic = transform.Find("Image/ImageFrame/ImageNewsPic").GetComponent<Image>();
        imageMask = transform.Find("Image/ImageMask").GetComponent<Image>();
        textFullMask = transform.Find("ImageFullMask/Text").GetComponent<Text>();
        imageFullMask = transform.Find("ImageFullMask").GetComponent<Image>();
        buttonSkip = transform.Find("Image/ButtonSkip").GetComponent<Button>();
    }

    private void OnEnable() {
        hasSkipped = false;
        buttonSkip.gameObject.SetActive(false);
        imageNewsPic.gameObject.SetActive(true);
        sequence = DOTween.Sequence();
        // The panel starts at zero scale and grows while the day number fades in.
        transform.Find("Image").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        sequence.Append(imageFullMask.DOFade(1, 0.5f));
        textFullMask.text = "第 " + GameManager.Instance.dataManager.gameDay + " 天";
        sequence.Append(textFullMask.DOFade(1, 1));
        // Join runs this alongside the one-second text fade, and the pop-in takes only its first
        // 0.15 seconds.
        sequence.Join(transform.Find("Image").DOScale(new Vector3(1, 1, 1), 0.15f).SetEase(Ease.Linear));
        sequence.Append(textFullMask.DOFade(0, 1));
        sequence.Append(imageFullMask.DOFade(0, 0.5f));
        // This runs while the sequence is still being built, so the text and picture are set
        // before anything plays.
        GetNews();
        sequence.Append(logo.DOScale(new Vector3(3, 3, 1), 0.3f).OnComplete(
            () => {
                // Once at triple size, the logo swings between 0 and 180 degrees forever; the
                // handle is kept so OnDisable can kill it.
                tweener = logo.DOLocalRotate(new Vector3(0, 0, 180), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        ));
        // The logo holds full size for half a second, then shrinks while moving onto the logo
        // text.
        sequence.Append(logo.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.5f));
        sequence.Join(logo.DOLocalMove(imageLogoText.transform.localPosition, 0.5f));
        sequence.Append(imageLogoText.DOFillAmount(1, 0.5f));
        sequence.Append(imageNews.DOFillAmount(1, 0.5f).SetEase(Ease.Linear).OnComplete(
            () => {
                buttonSkip.gameObject.SetActive(true);
                // Each pass lasts preferredWidth/150 seconds, so a 600-unit headline takes 4
                // seconds before looping from its start.
                textAnimation = textNews.GetComponent<RectTransform>().
                    DOAnchorPosX(-Screen.width - textNews.preferredWidth, textNews.preferredWidth / 150).SetLoops(-1).SetEase(Ease.Linear);
                int x = 0;
                DOTween.To(() => x, delegate (int y) { x = y; }, 1, textNews.preferredWidth / 300);
            }
        ));
        // The mask empties while the news bar fills.
        sequence.Join(imageMask.DOFillAmount(0, 0.5f));
    }
    // 从这里随机取新闻内容
    private void GetNews() {
        TextAsset ta = GameManager.Instance.resManager.GetTextAsset("Story");
        jd = LitJson.JsonMapper.ToObject(ta.text);
        // A story entry keyed by the day number with a News field takes priority over the random
        // filler.
        if (jd.ContainsKey(GameManager.Instance.dataManager.gameDay.ToString()) && jd[GameManager.Instance.dataManager.gameDay.ToString()].ContainsKey("News")) {
            textNews.text = jd[GameManager.Instance.dataManager.gameDay.ToString()]["News"].ToString();
            // The picture is named after the day, with Default used when none exists.
            Sprite newsPic = GameManager.Instance.resManager.GetSprite("NewsPic", GameManager.Instance.dataManager.gameDay.ToString());
            if (newsPic == null) {
                imageNewsPic.sprite = GameManager.Instance.resManager.GetSprite("NewsPic", "Default");
            }
            else {
                imageNewsPic.sprite = newsPic;
            }
            hasStoryNews = true;
        }
        else {
            ta = GameManager.Instance.resManager.GetTextAsset("News");
            jd = LitJson.JsonMapper.ToObject(ta.text);
            imageNewsPic.sprite = GameManager.Instance.resManager.GetSprite("NewsPic", "Default");
            // Integer Random.Range excludes jd.Count, so any entry in the News list can be drawn.
            textNews.text = jd[Random.Range(0, jd.Count)].ToString();
            hasStoryNews = false;
        }
    }
    // 跳过新闻播报
    public void Skip() {
        // The first press only hides the picture; the second press closes the panel.
        if (!hasSkipped) {
            imageNewsPic.gameObject.SetActive(false);
            hasSkipped = true;
        }
        else {
            gameObject.SetActive(false);
            GameManager.Instance.SetGameStatus(GameStatus.RandomEvent);
        }
    }

    public void RewardAD() { // 看广告后跳过新闻播报
        // The callback runs once the reward is granted: it closes the panel and adds 15 coins.
        GameManager.Instance.adManager.ShowReward(
            () => {
                gameObject.SetActive(false);
                GameManager.Instance.SetGameStatus(GameStatus.RandomEvent);
                GameManager.Instance.dataManager.AddCoins(15);
                GameManager.Instance.taskManager.ChallengeEvent(3);
            }
        );
    }

    private void OnDisable() {
        // Kill(false) stops the tweens without completing them, so the nested completion callbacks
        // that show the skip button and start the marquee do not run.
        tweener.Kill(false);
        sequence.Kill(false);
        textAnimation.Kill(false);
        // A zero-duration tween puts the scrolling text back at anchored X 0.
        textNews.GetComponent<RectTransform>().DOAnchorPosX(0, 0);
        logo.localScale = Vector3.zero;
        logo.localPosition = Vector3.zero;
        logo.rotation = Quaternion.identity;
        imageLogoText.fillAmount = 0;
        imageNews.fillAmount = 0;
        imageMask.fillAmount = 1;
        sequence.Pause();
    }
}
