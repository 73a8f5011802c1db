/*
 * Plays an ending cutscene: starts its own BGM, sets time scale to 0, loads the HEMonkey lines
 * from the EndStory text asset and chains DOTween fades. Four images fade in turn while the text
 * shows three lines in order, each swapped in when the previous fade-out completes. The panel then
 * zooms while images fade out, and the object destroys itself and restores time scale to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelEndStoryHEMonkey : MonoBehaviour
{
    private LitJson.JsonData endStoryJD;

    void Start()
    {
        GameManager.Instance.audioManager.PlayBGM(GameManager.Instance.audioManager.audioDict["BGMHEMonkey"]);
        Time.timeScale = 0;
        endStoryJD = LitJson.JsonMapper.ToObject(GameManager.Instance.resManager.GetTextAsset("EndStory").text);
        ShowEndStory();
    }

    void ShowEndStory()
    {
        LitJson.JsonData jd = endStoryJD["HEMonkey"];
        // Indexes 0–3 rely on child order; GetComponentsInChildren also returns an Image on this
        // object itself, first, if it has one.
        Image[] sprites = GetComponentsInChildren<Image>();
        Text text = GetComponentInChildren<Text>();
        var sequence = DOTween.Sequence();
        sequence.Append(sprites[0].DOFade(1, 1).OnComplete(()=> text.text = jd[0].ToString()));
        sequence.Append(sprites[1].DOFade(1, 5));
        sequence.Join(text.DOFade(1, 1.5f));
        sequence.Append(text.DOFade(0, 1.5f).OnComplete(() => text.text = jd[1].ToString()));
        sequence.Append(sprites[2].DOFade(1, 5));
        sequence.Join(text.DOFade(1, 1.5f));
        sequence.Append(text.DOFade(0, 1.5f).OnComplete(() => text.text = jd[2].ToString()));
        sequence.Join(sprites[2].DOFade(0, 1.5f));
        sequence.Append(sprites[3].DOFade(1, 5));
        sequence.Join(text.DOFade(1, 1.5f));
        sequence.Append(text.DOFade(0, 1.5f));
        sequence.Append(sprites[1].DOFade(0, 5));
        // Joined with the image 1 fade-out, so the 7-second zoom runs alongside it; image 3 waits
        // 5 seconds, then fades over 2, ending with the zoom.
        sequence.Join(GetComponent<RectTransform>().DOScale(Vector2.one * 2, 7).SetEase(Ease.Linear));
        sequence.Join(sprites[3].DOFade(0, 2).SetDelay(5));
        sequence.Append(sprites[0].DOFade(0, 1).OnComplete(() => {
            Destroy(this.gameObject);
            Time.timeScale = 1;
        }));
    }
}
