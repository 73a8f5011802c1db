/*
 * Shows the piggy-bank popup. Opening it freezes game time and pops the panel in. The label and
 * bar show the stored tips against a cap. Collecting moves all tips into paper money, either
 * directly or doubled after a rewarded ad. Both collect paths start Fly, which spawns ten
 * paper-money icons that tween toward the top bar and then calls Close. Close restores time,
 * blocks further clicks and destroys the panel after the scale-down tween, and the TipsChanged
 * listener added in Awake is removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PanelPiggyBank : MonoBehaviour
{
    private Text textTips;
    private Image imageBar;


    private void Awake()
    {
        // Time stays frozen until Close sets it back to 1, so the icon loop in Fly has to wait in
        // real time.
        Time.timeScale = 0;

        transform.Find("Image").localScale = Vector3.zero;
        transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

        textTips = transform.Find("Image/TextTips").GetComponent<Text>();
        imageBar = transform.Find("Image/ImageBarBg/ImageBar").GetComponent<Image>();

        EventCenter.AddListener(EventType.TipsChanged, UpdateText);
    }

    private void Start()
    {
        // The cap is 50 times the TipsMaxMul multiplier, rounded to nearest by adding 0.5 before
        // truncating: a multiplier of 1.25 gives 62.5 + 0.5 = 63, so 20 tips show as "20/63".
        textTips.text = GameManager.Instance.dataManager.tips + "/" + (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f);
        // The float cast avoids integer division, which would leave the bar at 0 until the cap is
        // reached; 20 / 63 fills it to about 0.32.
        imageBar.fillAmount = (float)GameManager.Instance.dataManager.tips / (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.TipsChanged, UpdateText);
    }

    private void UpdateText()
    {
        textTips.text = GameManager.Instance.dataManager.tips + "/" + (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f);
        imageBar.fillAmount = (float)GameManager.Instance.dataManager.tips / (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f);
    }

    public void GetTips()
    {
        // With no tips saved there is no reward and no animation, and the panel stays open.
        if (GameManager.Instance.dataManager.tips == 0)
        {
            return;
        }

        GameManager.Instance.taskManager.AchievementEvent(10, GameManager.Instance.dataManager.tips);

        StartCoroutine(Fly());
        // Paper money is credited before tips are reduced; the argument is read before the call,
        // so AddTips gets the full negated amount. In the other order the credit would read the
        // already emptied total.
        GameManager.Instance.dataManager.AddPaperMoney(GameManager.Instance.dataManager.tips);
        GameManager.Instance.dataManager.AddTips(-GameManager.Instance.dataManager.tips);

        Umeng.Analytics.Event("piggy", "piggy_get");
    }

    public void DoubleTips()
    {
        if (GameManager.Instance.dataManager.tips == 0)
        {
            return;
        }

        // Everything in the callback runs only when ShowReward invokes it; twice the tips are
        // credited but only the original tips are removed.
        GameManager.Instance.adManager.ShowReward(delegate
        {
            GameManager.Instance.taskManager.ChallengeEvent(8);

            GameManager.Instance.taskManager.AchievementEvent(11, 1);
            GameManager.Instance.taskManager.AchievementEvent(10, GameManager.Instance.dataManager.tips * 2);

            StartCoroutine(Fly());
            GameManager.Instance.dataManager.AddPaperMoney(GameManager.Instance.dataManager.tips * 2);
            GameManager.Instance.dataManager.AddTips(-GameManager.Instance.dataManager.tips);

            Umeng.Analytics.Event("piggy", "piggy_double");
        });
    }

    IEnumerator Fly()
    {
        for (int i = 0; i < 10; i++)
        {
            GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPaperMoney"]);
            GameObject go = Instantiate(GameManager.Instance.uiManager.uiPrefabs["ImagePaperMoney"], transform.Find("Image/TextTips"));
            go.transform.localScale = Vector3.one;
            go.transform.DOMove(transform.parent.Find("PanelTopUI/ImagePaperMoney/Image").position, 0.3f).OnComplete(delegate
            {
                Destroy(go);
            });

            // The wait is in real time because Time.timeScale is 0 while the panel is open; ten
            // steps of 0.05 s spread the icons over about half a second before Close runs.
            yield return new WaitForSecondsRealtime(0.05f);
        }

        Close();
    }

    public void Close()
    {
        // If Close is reached from a button while Fly is still running, this stops further icons
        // and keeps Fly from calling Close a second time.
        StopAllCoroutines();

        Time.timeScale = 1;
        // Disabling the root Button stops a second click during the 0.3 s shrink from starting
        // another close.
        GetComponent<Button>().interactable = false;
        transform.Find("Image").DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(delegate
        {
            Destroy(gameObject);
        });
    }
}
