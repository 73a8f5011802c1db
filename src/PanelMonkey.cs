/*
 * Runs a tap-the-monkey side game: after a delay one monkey image slides into view, and until it
 * is hit a coroutine keeps taking paper money and flying a money icon toward it. Awake collects
 * the child images, builds one paused slide tween per child and schedules RandomMonkey.
 * RandomMonkey shows a monkey and broadcasts MonkeyShow with this component, so listeners can
 * reach Hit and GetCurMonkeyPos. Hit slides the monkey back, may award coins and schedules the
 * next show. Close ends the game on the Complete event, when money runs out, or on a hit after
 * more than twenty shows. curIndex and stayCoroutine are shared by all of these and refer to the
 * monkey currently out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelMonkey : MonoBehaviour {
    // 图片按照深浅
    List < RectTransform > monkeys;
    /// <summary>
    /// One tween per child, in child order. SetAutoKill(false) keeps them alive so each show can
    /// Restart them and each hit can play them backwards; OnDestroy kills them.
    /// </summary>
    Tweener[] tweeners;
    int curIndex;
    // 探出猴子个数
    int totalMonkeyCount;
    // 主动打中了几次
    int hitCount;
    /// <summary>
    /// Kept so that Hit and Close can stop exactly this monkey's penalty timer.
    /// </summary>
    IEnumerator stayCoroutine;
    private void Awake() {
        monkeys = new List<RectTransform>();
        EventCenter.AddListener(EventType.Complete, Close);
        for (int i = 0; i < transform.childCount; i++) {
            monkeys.Add(transform.GetChild(i).GetComponent<RectTransform>());
        }
        // 猴子探头的tween
        tweeners = new Tweener [] {
            monkeys [0].DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause(),
            monkeys[1].DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause(),
            monkeys[2].DOAnchorPos(Vector3.zero, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause(),
            monkeys[3].DOAnchorPos(Vector3.zero, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause(),
            monkeys[4].DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause(),
            monkeys[5].DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause()
        };
        hitCount = 0;
        totalMonkeyCount = 0;
        // The first monkey appears 15 seconds after the panel wakes; Hit schedules the later ones.
        Invoke("RandomMonkey", 15);
    }

    void RandomMonkey() {
        // 随机猴子
        if (hitCount == 3) {
            hitCount = 0;
            curIndex = monkeys.Count - 1;
            stayCoroutine = StayTimeCount();
            // OnComplete replaces the earlier callback, so the penalty timer starts only once the
            // slide-in has finished.
            tweeners[curIndex].OnComplete(
                () => {
                    StartCoroutine(stayCoroutine);
                    EventCenter.Broadcast(EventType.MonkeyShow, GetComponent<PanelMonkey>());
                }
            ).Restart();
            monkeys[curIndex].GetComponent<Image>().raycastTarget = true;
        }
        else {
            // Integer Random.Range excludes its upper bound, so with six children this picks 0 to
            // 4, and the last monkey appears only through the third-hit branch.
            curIndex = Random.Range(0, monkeys.Count - 1);
            stayCoroutine = StayTimeCount();
            tweeners[curIndex].OnComplete(
                () => { StartCoroutine(stayCoroutine); EventCenter.Broadcast(EventType.MonkeyShow, GetComponent<PanelMonkey>()); }
            ).Restart();
            // Raycasts are on only while a monkey is out, so only the visible one can be tapped.
            monkeys[curIndex].GetComponent<Image>().raycastTarget = true;
        }
        GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectMonkey"]);
        totalMonkeyCount++;
    }
    // 计算这只猴子探出的时间
    IEnumerator StayTimeCount() {
        float time = 0;
        float frequency = 1; // 每过1秒就扣一张
        while (true) {
            // Paused time is not counted, and the WaitForSeconds below uses scaled time.
            yield return new WaitWhile(GameManager.Instance.GetIsPause);
            time++;
            // time rises by one per pass, so the first two passes are a grace period of about two
            // seconds; money is taken from the third pass on.
            if (time > 2) {
                // With no money left the game ends rather than deducting further.
                if (GameManager.Instance.dataManager.paperMoney <= 0) {
                    Close();
                }
                else {
                    GameManager.Instance.curLost++;
                    GameManager.Instance.dataManager.AddPaperMoney(-1);
                    GameObject go = GameObject.Instantiate(GameManager.Instance.uiManager.uiPrefabs["ImagePaperMoney"],
                        transform.parent.Find("PanelTopUI/ImagePaperMoney/Image"));
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    // The flight time grows with distance at 0.1 seconds per world unit, so a
                    // 30-unit gap takes 3 seconds.
                    go.transform.DOMove(monkeys[curIndex].position,
                        (transform.parent.Find("PanelTopUI/ImagePaperMoney/Image").position - monkeys[curIndex].position).magnitude * 0.1f).SetEase(Ease.Linear)
                        .OnComplete(() => { Destroy(go); });
                    // Each deduction cuts the wait by 0.1 seconds while it is above 0.5, so losses
                    // speed up from one per second toward two per second.
                    frequency = frequency > 0.5f ? frequency -= 0.1f : 0.5f;
                }

            }
            yield return new WaitForSeconds(frequency);
        }
    }

    //外部传进来的randomPlus是从1~10
    public void Hit(int randomPlus) {
        GameManager.Instance.taskManager.ChallengeEvent(6);
        monkeys[curIndex].GetComponent<Image>().raycastTarget = false;
        monkeys[curIndex].Find("PunchAnimation").gameObject.SetActive(true);
        // The timer stops first, so no more money is lost while the monkey retreats.
        StopCoroutine(stayCoroutine);
        // Playing the same tween backwards slides the monkey out, and the punch effect is hidden
        // once the tween is back at its start.
        tweeners[curIndex].OnRewind(() => {
            monkeys[curIndex].Find("PunchAnimation").gameObject.SetActive(false);
        }).PlayBackwards();
        hitCount++;
        if (Random.Range(1, 101) <= 5 + randomPlus) { // 5+ 1~10 即 0.06~0.15的概率
            GameManager.Instance.dataManager.AddCoins(20);
            monkeys[curIndex].GetComponentInChildren<ParticleSystem>().Play();
        }
        // Once more than 20 monkeys have been shown, a hit ends the game instead of scheduling
        // another.
        if (totalMonkeyCount > 20) {
            Close();
            return;
        }
        // The next monkey comes after 40 to 59 whole seconds, because the integer overload
        // excludes 60.
        Invoke("RandomMonkey", Random.Range(40, 60));
    }

    /// <summary>
    /// The Vector2 return type drops the z of the punch effect's world position.
    /// </summary>
    public Vector2 GetCurMonkeyPos() {
        return monkeys[curIndex].Find("PunchAnimation").position;
    }

    private void Close() {
        if (stayCoroutine != null)
            StopCoroutine(stayCoroutine);
        // Unsubscribes before destroying, so the Complete event no longer calls into this panel.
        EventCenter.RemoveListener(EventType.Complete, Close);
        Destroy(gameObject);
    }

    private void OnDestroy() {
        foreach (var t in tweeners) {
            t.Kill();
        }
    }
}
