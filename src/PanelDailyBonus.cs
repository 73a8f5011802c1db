/*
 * Runs a seven-day sign-in panel. Awake loads the persisted state from dataManager: a bitmask
 * where bit i marks day slot i as claimed, a running claim count, and the first-start and
 * last-sign dates. It then works out which slot of the seven-day cycle today is, using the network
 * date. InitButtons lays the buttons out from the mask and CheckTotalCount updates the
 * cumulative-reward button. Claiming today's slot goes straight to GetBonus, while an earlier
 * missed slot goes through a rewarded ad callback. GetBonus records the claim, pays the day's
 * reward and refreshes the cumulative button, and GetTotalCountReward pays the tiers unlocked at
 * 10, 20 and 30 claims.
 */
using FenvaDex.Union;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelDailyBonus : MonoBehaviour
{
    public Sprite[] canSignSprite;
    public Button[] signButtons;
    DateTime lastSignDate;
    DateTime firstStartTime;
    private DateTime today;
    private int signInfo;
    private int totalSignCount;
    private int totalDay;
    private void Awake()
    {
        signInfo = GameManager.Instance.dataManager.GetInt("signInfo", 0);
        Debug.Log("signInfo " + signInfo);
        totalSignCount = GameManager.Instance.dataManager.GetInt("totalSignCount", 0);
        // Dates are stored with DateTime.ToString and read back with DateTime.Parse. A missing key
        // falls back to the string form of DateTime.MinValue.
        firstStartTime = DateTime.Parse(GameManager.Instance.dataManager.GetString("firstStartTime", DateTime.MinValue.ToString()));
        lastSignDate = DateTime.Parse(GameManager.Instance.dataManager.GetString("lastSignDate", DateTime.MinValue.ToString()));
        today = Singeton<NetWorkTime>.Instance.GetNetDateTime();
        // Days counts only whole elapsed days. Example: a first start 9 days and 3 hours ago gives
        // 9 % 7 = 2, so slot 2 is today. A first start 23 hours ago gives slot 0.
        totalDay = (today - firstStartTime).Days % 7;
        // When the two stored dates are equal, for example both missing and defaulting to
        // MinValue, today is forced to slot 0 and the saved mask is cleared.
        if (firstStartTime == lastSignDate)
        {
            totalDay = 0;
            signInfo = 0;
            GameManager.Instance.dataManager.SetInt("signInfo", 0);
        }
        InitButtons();
        CheckTotalCount();
        Umeng.Analytics.Event("open_signin_page");
    }

    private void InitButtons()
    {
        // The mask is read from the lowest bit, one slot per shift. Example: signInfo 5 (binary
        // 101) with totalDay 2: slot 0 is disabled, slot 1 shows its reissue marker, and slot 2 is
        // disabled as already claimed. Slots 3 to 6 stop taking raycasts. An unclaimed today uses
        // canSignSprite[1] on slot 6 and canSignSprite[0] on any other slot.
        int signBits = signInfo;
        for (int i = 0; i < 7; i++)
        {
            if (i < totalDay)
            {
                if ((signBits & 1) == 0)
                {
                    signButtons[i].transform.Find("ImageReissue").gameObject.SetActive(true);
                }
                else
                {
                    signButtons[i].interactable = false;
                }
            }
            else if (i == totalDay)
            {
                if ((signBits & 1) == 0)
                {
                    signButtons[i].GetComponent<Image>().sprite = canSignSprite[(i == 6 ? 1 : 0)];
                }
                else
                {
                    signButtons[i].interactable = false;
                }
            }
            else if (i > totalDay)
            {
                signButtons[i].GetComponent<Image>().raycastTarget = false;
            }
            signBits >>= 1;
        }
    }
    public void ButtonOnClick(int index)
    {
        // Only today's slot records lastSignDate and broadcasts Signed. Any other clickable slot
        // is an earlier day, since later slots take no raycasts, and it is paid only inside the
        // callback passed to ShowReward.
        if (index == totalDay)
        {
            GetBonus(index);
            Umeng.Analytics.Event("sign_in_day", "sign_in_day_" + (index + 1));
            lastSignDate = today;
            GameManager.Instance.dataManager.SetString("lastSignDate", lastSignDate.ToString());
            EventCenter.Broadcast(EventType.Signed);
        }
        else
        {
            GameManager.Instance.adManager.ShowReward(() =>
            {
                Debug.Log("补签" + index);
                GetBonus(index);
                Umeng.Analytics.Event("resign_in_day", "resign_in_day_" + (index + 1));
            });
        }
    }
    private void GetBonus(int index)
    {
        // Only makeup claims have a reissue marker to hide.
        if (index != totalDay)
        {
            signButtons[index].transform.Find("ImageReissue").gameObject.SetActive(false);
        }
        signButtons[index].interactable = false;
        // Adding 2^index sets bit index, for example index 3 adds 8. This is correct only while
        // that bit is clear, which is why the button is disabled just above.
        signInfo += (int)Math.Pow(2, index);
        Debug.Log("signInfo " + signInfo);
        GameManager.Instance.dataManager.SetInt("signInfo", signInfo);
        Debug.Log("GetBonus" + index);
        totalSignCount += 1;
        Umeng.Analytics.Event("sign_total", "sign_total_" + totalSignCount);
        GameManager.Instance.dataManager.SetInt("totalSignCount", totalSignCount);
        // Each sign button needs its own ParticleSystem. The emission rate is five times the coins
        // paid, for example 20 coins gives 100 and 70 gives 350.
        ParticleSystem par = signButtons[index].GetComponent<ParticleSystem>();
        var emission = par.emission;
        switch (index)
        {
            case 0:
                GameManager.Instance.dataManager.AddCoins(20);
                emission.rateOverTime = 100.0f;
                par.Play();
                break;
            case 1:

                // Day 2 pays an item unlock with the reveal overlay the first time that item is
                // missing from itemStatusTable. Otherwise it pays 25 coins.
                if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(107))
                {
                    GameManager.Instance.dataManager.Unlock(107);
                    transform.Find("ImageRewardBg/ImageReward").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", "107");
                    // The overlay is activated and faded in. Then its frame, reward icon, share
                    // button and close button scale in one after another, 0.5 s each, 2.5 s in
                    // total. ClosePanelReward resets the overlay.
                    Sequence s = DOTween.Sequence();
                    transform.Find("ImageRewardBg").gameObject.SetActive(true);
                    s.Append(transform.Find("ImageRewardBg").GetComponent<Image>().DOFade(1, 0.5f));
                    s.Append(transform.Find("ImageRewardBg/Image").DOScale(Vector3.one, 0.5f));
                    s.Append(transform.Find("ImageRewardBg/ImageReward").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
                    s.Append(transform.Find("ImageRewardBg/ButtonShare").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
                    s.Append(transform.Find("ImageRewardBg/ButtonClose").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
                }
                else
                {
                    GameManager.Instance.dataManager.AddCoins(25);
                    emission.rateOverTime = 125.0f;
                    par.Play();
                }
                break;
            case 2:
                GameManager.Instance.dataManager.AddCoins(30);
                emission.rateOverTime = 150.0f;
                par.Play();
                break;
            case 3:
                GameManager.Instance.dataManager.AddCoins(40);
                emission.rateOverTime = 200.0f;
                par.Play();
                break;
            case 4:
                GameManager.Instance.dataManager.AddCoins(50);
                emission.rateOverTime = 250.0f;
                par.Play();
                break;
            case 5:
                GameManager.Instance.dataManager.AddCoins(60);
                emission.rateOverTime = 300.0f;
                par.Play();
                break;
            case 6:
                // Day 7 pays 50 coins plus an item unlock with the reveal the first time the item
                // is missing. Otherwise it pays 70 coins.
                if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(52))
                {
                    GameManager.Instance.dataManager.AddCoins(50);
                    emission.rateOverTime = 250.0f;
                    par.Play();

                    GameManager.Instance.dataManager.Unlock(52);
                    transform.Find("ImageRewardBg/ImageReward").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", "52");
                    Sequence s = DOTween.Sequence();
                    transform.Find("ImageRewardBg").gameObject.SetActive(true);
                    s.Append(transform.Find("ImageRewardBg").GetComponent<Image>().DOFade(1, 0.5f));
                    s.Append(transform.Find("ImageRewardBg/Image").DOScale(Vector3.one, 0.5f));
                    s.Append(transform.Find("ImageRewardBg/ImageReward").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
                    s.Append(transform.Find("ImageRewardBg/ButtonShare").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
                    s.Append(transform.Find("ImageRewardBg/ButtonClose").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
                }
                else
                {
                    GameManager.Instance.dataManager.AddCoins(70);
                    emission.rateOverTime = 350.0f;
                    par.Play();
                }
                break;
        }
        // Runs after the count increase, so a claim that reaches a threshold enables the
        // cumulative button at once.
        CheckTotalCount();
    }

    public void GetTotalCountReward()
    {
        // The tier is read from storage, and the particles under ImageBonus<tier> play. Tiers 0 to
        // 2 each pay 50 coins, 50 paper money and a different item unlock.
        int totalRewardStatus = GameManager.Instance.dataManager.GetInt("totalRewardStatus", 0);
        ParticleSystem[] parArr = transform.Find("Image/ButtonTotalCount/ImageBonus" + totalRewardStatus).GetComponentsInChildren<ParticleSystem>();
        foreach (var par in parArr)
        {
            Debug.Log(par);
            par.Play();
        }
        if (totalRewardStatus == 0)
        {
            GameManager.Instance.dataManager.AddCoins(50);
            GameManager.Instance.dataManager.AddPaperMoney(50);
            GameManager.Instance.dataManager.Unlock(64);
            transform.Find("ImageRewardBg/ImageReward").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", "64");
        }
        else if (totalRewardStatus == 1)
        {
            GameManager.Instance.dataManager.AddCoins(50);
            GameManager.Instance.dataManager.AddPaperMoney(50);
            GameManager.Instance.dataManager.Unlock(23);
            transform.Find("ImageRewardBg/ImageReward").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", "23");
        }
        else if (totalRewardStatus == 2)
        {
            GameManager.Instance.dataManager.AddCoins(50);
            GameManager.Instance.dataManager.AddPaperMoney(50);
            GameManager.Instance.dataManager.Unlock(69);
            transform.Find("ImageRewardBg/ImageReward").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("StoreIcon", "69");
        }
        Sequence s = DOTween.Sequence();
        transform.Find("ImageRewardBg").gameObject.SetActive(true);
        s.Append(transform.Find("ImageRewardBg").GetComponent<Image>().DOFade(1, 0.5f));
        s.Append(transform.Find("ImageRewardBg/Image").DOScale(Vector3.one, 0.5f));
        s.Append(transform.Find("ImageRewardBg/ImageReward").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        s.Append(transform.Find("ImageRewardBg/ButtonShare").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        s.Append(transform.Find("ImageRewardBg/ButtonClose").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        // The stored tier is written as tier + 1. The button state is refreshed when
        // ClosePanelReward calls CheckTotalCount.
        GameManager.Instance.dataManager.SetInt("totalRewardStatus", ++totalRewardStatus);
    }

    public void ClosePanelReward()
    {
        // The overlay alpha and the scales of its frame and icon go back to zero, so the next
        // reveal sequence animates from the start.
        transform.Find("ImageRewardBg").GetComponent<Image>().color = new Color(0, 0, 0, 0);
        transform.Find("ImageRewardBg/Image").localScale = Vector3.zero;
        transform.Find("ImageRewardBg/ImageReward").localScale = Vector3.zero;
        transform.Find("ImageRewardBg").gameObject.SetActive(false);
        CheckTotalCount();
    }

    private void CheckTotalCount()
    {
        int totalRewardStatus = GameManager.Instance.dataManager.GetInt("totalRewardStatus", 0);
        Debug.Log("totalRewardStatus " + totalRewardStatus);
        // The thresholds are 10, 20 and 30 claims for tiers 0, 1 and 2. Example: 14 claims at tier
        // 1 needs 20, so the button stays disabled.
        int needCount = 10;
        transform.Find("Image/ButtonTotalCount/TextSignCount").GetComponent<Text>().text = "" + totalSignCount;
        for (int i = 0; i < 3; i++)
        {
            // Only the current tier's bonus icon is shown. Past tier 2 none are shown and the
            // button is disabled for good.
            transform.Find("Image/ButtonTotalCount/ImageBonus" + i).gameObject.SetActive(i == totalRewardStatus);
        }

        if (totalRewardStatus > 2)
        {
            transform.Find("Image/ButtonTotalCount").GetComponent<Button>().interactable = false;
            return;
        }

        switch (totalRewardStatus)
        {
            case 0: needCount = 10; break;
            case 1: needCount = 20; break;
            case 2: needCount = 30; break;
        }

        if (totalSignCount >= needCount)
        {
            transform.Find("Image/ButtonTotalCount").GetComponent<Button>().interactable = true;
        }
        else
        {
            transform.Find("Image/ButtonTotalCount").GetComponent<Button>().interactable = false;
        }
    }

    public void Close()
    {
        // At guide step -4 the store button, found by path under the active CanvasUI object, is
        // highlighted and pointed at before the panel shrinks and is destroyed.
        if (GameManager.Instance.guideManager.guideStatus == -4)
        {
            GameManager.Instance.guideManager.Highlight(GameObject.Find("CanvasUI").transform.Find("PanelLeftUI/ButtonStore"));
            GameManager.Instance.guideManager.ShowFinger(GameObject.Find("CanvasUI").transform.Find("PanelLeftUI/ButtonStore"));
        }
        transform.Find("Image").DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    private bool IsOneDay()
    {
        // Only the calendar dates are compared, and the time of day is ignored.
        return lastSignDate.Year == today.Year &&
            lastSignDate.Month == today.Month &&
            lastSignDate.Day == today.Day;
    }
}
