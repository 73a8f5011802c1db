/*
 * Plays a bad-ending cutscene with its own music and the "BEKris" lines. It follows the same
 * sequence as the Hunter ending: the time scale goes to 0, four images fade in while three lines
 * of text cycle, then the panel zooms and fades. The panel destroys itself at the end and the time
 * scale returns to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class PanelEndStoryKrisBE : MonoBehaviour
{
    JsonData endStoryJD;

    void Start()
    {
        GameManager.Instance.audioManager.PlayBGM(GameManager.Instance.audioManager.audioDict["BGMBEKris"]);
        Time.timeScale = 0;
        endStoryJD = JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("EndStory").text);
        BEKris();
    }

    void BEKris() 
    {
        JsonData lines = endStoryJD["BEKris"];
        // The code reads Images 0 to 3 in hierarchy order, so the panel needs at least four of
        // them and the entry needs at least three lines.
        var panels = GetComponentsInChildren<Image>();
        var text = GetComponentInChildren<Text>();

        var sq = DOTween.Sequence();
        sq.Append(panels[0].DOFade(1, 1).OnComplete(() =>
        {
            text.text = lines[0].ToString();
        }));
        sq.Append(panels[1].DOFade(1, 5));
        sq.Join(text.DOFade(1, 1.5f));
        // The line changes in OnComplete, after the text has fully faded out, so the change is not
        // visible.
        sq.Append(text.DOFade(0, 1.5f).OnComplete(() =>
        {
            text.text = lines[1].ToString();
        }));

        sq.Append(panels[2].DOFade(1, 5));
        sq.Join(text.DOFade(1, 1.5f));
        sq.Append(text.DOFade(0, 1.5f).OnComplete(() =>
        {
            text.text = lines[2].ToString();
        }));

        sq.Append(panels[3].DOFade(1, 5));
        sq.Join(text.DOFade(1, 1.5f));
        sq.Append(text.DOFade(0, 1.5f));
        sq.Append(panels[1].DOFade(0, 5));
        sq.Join(panels[2].DOFade(0, 5));
        // The zoom runs for 7 s beside the 5 s fades. Panel 3 has a 5 s delay and a 2 s fade, so
        // it also ends at 7 s.
        sq.Join(GetComponent<RectTransform>().DOScale(Vector2.one * 2, 7).SetEase(Ease.Linear));
        sq.Join(panels[3].DOFade(0, 2).SetDelay(5));
        sq.Append(panels[0].DOFade(0, 1).OnComplete(() =>
        {
            Destroy(gameObject);
            Time.timeScale = 1;
        }));
    }
}
