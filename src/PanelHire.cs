/*
 * Hire panel. Awake logs an analytics event and parks the top bar and main view one height above
 * their rest positions. It then creates one HireItem for each assistant in the "AssistantInfo"
 * JSON and builds paused show and close sequences. It plays the show sequence, pauses the game and
 * registers the panel as uiManager.firstUI. Close plays the close sequence, which resumes the
 * game, clears firstUI and destroys the panel when it completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class PanelHire : MonoBehaviour
{

    private IDictionary assistantJd;
    private GameObject hireItem;
    private Transform _mainView;
    private Transform _imageTop;
    private Sequence onShowSq, onCloseSq;
    private void Awake()
    {
        Umeng.Analytics.Event("hire", "hire_open");

        _mainView = transform.Find("MainView");
        _imageTop = transform.Find("ImageTop");

        // Each part starts one height above zero, so the show tweens slide it down to the rest
        // position.
        _mainView.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, _mainView.GetComponent<RectTransform>().rect.height);
        _imageTop.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, _imageTop.GetComponent<RectTransform>().rect.height);

        TextAsset assistantJDas = GameManager.Instance.resManager.GetTextAsset("AssistantInfo");
        assistantJd = JsonMapper.ToObject(assistantJDas.text);
        hireItem = Resources.Load<GameObject>("Prefabs/UIPrefabs/HireItem");
        InitItem();

        // Both sequences start paused, so they run only when Play is called. Each is built once.
        onShowSq = DG.Tweening.DOTween.Sequence().Pause();
        onShowSq.Append(_imageTop.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.3f).SetEase(Ease.OutBack));
        onShowSq.Append(_mainView.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 1).SetEase(Ease.OutBounce));
        onCloseSq = DG.Tweening.DOTween.Sequence().Pause();
        // The off-screen targets come from the heights measured in Awake.
        onCloseSq.Append(_mainView.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, _mainView.GetComponent<RectTransform>().rect.height), 0.5f).SetEase(Ease.InBack));
        onCloseSq.Append(_imageTop.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, _imageTop.GetComponent<RectTransform>().rect.height), 0.3f).SetEase(Ease.InBack));
        // Everything that undoes the setup at the end of Awake happens only after the close
        // animation finishes.
        onCloseSq.OnComplete(() =>
        {
            GameManager.Instance.ContinueGame();
            GameManager.Instance.uiManager.firstUI = null;
            Destroy(gameObject);

        });

        OnShowAnim();

        GameManager.Instance.PauseGame();
        GameManager.Instance.uiManager.firstUI = this.gameObject;
    }

    private void OnShowAnim()
    {
        onShowSq.Play();
    }

    private void OnCloseAnim()
    {
        onCloseSq.Play();

    }

    private void InitItem()
    {
        foreach (string key in assistantJd.Keys)
        {
            // Each JSON key must parse as an integer, because int.Parse throws on any other key.
            // The key is passed to the item as its id along with that key's data.
            Instantiate(hireItem, transform.Find("MainView/Scroll/View/Content")).GetComponent<HireItem>().SetInfo(assistantJd[key] as JsonData, int.Parse(key));
        }
    }

    public void Close()
    {
        // Pausing the show sequence stops it from moving the same RectTransforms while the close
        // sequence runs if the panel is closed mid-entrance.
        onShowSq.Pause();
        OnCloseAnim();
    }
}
