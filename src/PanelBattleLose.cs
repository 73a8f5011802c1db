/*
 * Battle-defeat panel that slides in and offers two choices: watch a rewarded ad or close. Either
 * choice plays the entry animation backwards and, once it is rewound, logs analytics, sets the
 * game status and destroys the panel.
 */
using DG.Tweening;
using Umeng;
using UnityEngine;

public class PanelBattleLose : MonoBehaviour
{
    private Sequence sequence;
    private Transform page;

    void Awake()
    {
        page = transform.Find("Image/Mask/ImagePage");
        Analytics.Event("battle_defeat", "battle_defeat_open");
    }

    void Start()
    {
        // Auto-kill is off so the finished sequence still exists for PlayBackwards in ShowAD and
        // Close.
        sequence = DOTween.Sequence().SetAutoKill(false);
        sequence.Append(transform.Find("Image").GetComponent<RectTransform>().DOAnchorPos(Vector3.zero, 0.5f).SetEase(Ease.OutBack));
        // Runs after the panel slide finishes, moving the page inside the mask to (-15, -110).
        sequence.Append(page.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-15, -110), 0.5f));
    }

    public void ShowAD()
    {
        GameManager.Instance.adManager.ShowReward(() =>
        {
            // OnRewind replaces any earlier rewind callback, so the button used last decides the
            // status: Open here, DayEnd in Close.
            sequence.OnRewind(() =>
            {
                Analytics.Event("battle_defeat", "battle_defeat_watch_ad");
                GameManager.Instance.SetGameStatus(GameStatus.Open);
                Destroy(this.gameObject);
            }).PlayBackwards();
        });
    }

    public void Close()
    {
        sequence.OnRewind(() =>
        {
            Analytics.Event("battle_defeat", "battle_defeat_close");
            GameManager.Instance.SetGameStatus(GameStatus.DayEnd);
            Destroy(this.gameObject);
        }).PlayBackwards();
    }
}
