/*
 * Drives a car sprite in from off-screen to the middle of the background canvas and parks it
 * there, offering rewarded adverts until it drives out again. Start builds three looping tweens in
 * a paused state: two spin the wheels and one bounces the body. It then works out the parking and
 * exit positions and calls Show. Each rewarded advert that completes adds 20 paper money and fires
 * task events. After three rewards, or once gameTime reaches 960, Hide drives the car out and
 * destroys it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ADCar : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// The two wheel tweens spin the wheels and tweenBody bounces the body; they are created paused
    /// so Show and Hide can start and stop them.
    /// </summary>
    protected Tweener tweenWheel0, tweenWheel1,tweenBody;
    protected Vector2 startPos, outPos, showPos;
    protected float width;

    protected int adCount;
    protected bool onShow;

    protected void Start()
    {
        tweenBody = transform.Find("ImageCar").GetComponent<RectTransform>().DOPunchAnchorPos(new Vector2(0, 1.5f), 0.1f).SetEase(Ease.Linear).SetLoops(-1).Pause();
        tweenWheel0 = transform.Find("Wheel_0").DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).Pause();
        tweenWheel1 = transform.Find("Wheel_1").DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).Pause();
        startPos = GetComponent<RectTransform>().anchoredPosition;
        var parent = GameObject.Find("CanvasBg");
        width = parent.GetComponent<RectTransform>().rect.width;
        // Example: with startPos.x = -200 and a canvas width of 1080, showPos.x = -200 + 540 + 200
        // = 540 and outPos.x = -200 + 1080 + 400 = 1280.
        showPos = startPos + new Vector2(width / 2 + Mathf.Abs(startPos.x), 0);
        outPos = startPos + new Vector2(width + Mathf.Abs(startPos.x * 2), 0);
        // The car cannot be clicked while it is moving; Show turns raycasting back on only after
        // the car is parked.
        GetComponent<Image>().raycastTarget = false;
        Show();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelADCar"], GameManager.Instance.uiManager.canvasUI.transform);
    }

    protected virtual void Show()
    {
        onShow = true;
        tweenWheel0.Play();
        tweenWheel1.Play();
        tweenBody.Play();
        transform.GetComponent<RectTransform>().DOAnchorPos(showPos, 10).OnComplete(delegate () {
            // The wheels stop once the car is parked, but tweenBody keeps the body bouncing until
            // Hide finishes.
            tweenWheel0.Pause();
            tweenWheel1.Pause();
            StartCoroutine(GetTime());
            GetComponent<Image>().raycastTarget = true;
        });
    }

    protected virtual void Hide()
    {
        // Hide can be called twice, by the third reward and later by GetTime. This guard stops a
        // second exit tween from starting.
        if (!onShow)
            return;
        GetComponent<Image>().raycastTarget = false;
        onShow = false;
        tweenWheel0.Play();
        tweenWheel1.Play();
        transform.GetComponent<RectTransform>().DOAnchorPos(outPos, 10).SetEase(Ease.Linear).OnComplete(delegate () {
            tweenWheel0.Pause();
            tweenWheel1.Pause();
            tweenBody.Pause();
            adCount = 0;
            Destroy(gameObject);
        });
    }

    public void RewardAD()
    {
        GameManager.Instance.adManager.ShowReward(delegate {
            // The counter goes up only inside the advert's completion callback, so an advert that
            // is not finished does not count toward the limit of three.
            adCount++; 
            GameManager.Instance.dataManager.AddPaperMoney(20);
            GameManager.Instance.taskManager.ChallengeEvent(3);
            GameManager.Instance.taskManager.AchievementEvent(TaskAchievementType.WatchingAds, 1);
            Umeng.Analytics.Event("adcar", "adcar_get_reward");
            if (adCount >= 3)
                Hide();
        });
    }

    protected IEnumerator GetTime()
    {
        // The time is checked once per second. The loop calls Hide and exits once gameTime reaches
        // 16 * 60.
        while (true)
        {
            if(GameManager.Instance.gameTime >= 16 * 60)
            {
                Hide();
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    protected void OnDestroy()
    {
        tweenWheel0.Kill();
        tweenWheel1.Kill();
        tweenBody.Kill();
    }
}
