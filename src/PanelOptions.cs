/*
 * Drives a drop-down of option buttons. The last child is the toggle, and every earlier child is
 * an option that slides to anchored Y 0 when shown and back when hidden. Each option has a paused,
 * reusable tween, and the toggle is disabled while the options move. The other two handlers open
 * the settings and quit panels on the UI canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class PanelOptions : MonoBehaviour {
    List<RectTransform> rtButtons;
    List<Tweener> tweeners;
    bool isShow;
    private Button buttonOptions;
    void Awake() {
        tweeners = new List<Tweener>();
        rtButtons = new List<RectTransform>();
        // Child order matters: the toggle must be the last child.
        buttonOptions = transform.GetChild(transform.childCount - 1).GetComponent<Button>();
        for (int i = 0; i < transform.childCount - 1; i++) {
            rtButtons.Add(transform.GetChild(i).GetComponent<RectTransform>());
        }
        foreach (RectTransform r in rtButtons) {
            tweeners.Add(r.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack).SetAutoKill(false).Pause());
        }
    }

    public void ButtonOptionsOnClick() {
        if (!isShow) {
            Umeng.Analytics.Event("main_click", "main_click_dropdown");
            // The toggle stays disabled until a slide completes, so a click cannot reverse tweens
            // that are still moving.
            buttonOptions.interactable = false;
            for (int i = 0; i < rtButtons.Count; i++) {
                rtButtons[i].gameObject.SetActive(true);
                tweeners[i].OnComplete(
                    () => { buttonOptions.interactable = true; }
                ).Restart();
            }
            isShow = true;
        }
        else {
            buttonOptions.interactable = false;
            for (int i = 0; i < rtButtons.Count; i++) {
                // This is copied into a local because a for loop has a single i, which would equal
                // Count by the time the callbacks run.
                GameObject go = rtButtons[i].gameObject;
                tweeners[i].OnRewind(
                    () => { go.SetActive(false); buttonOptions.interactable = true; }
                ).PlayBackwards();
            }
            // The flag flips at once, while the buttons are still moving.
            isShow = false;
        }
    }

    public void ButtonSettingsOnClick() {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelSettings"], GameManager.Instance.uiManager.canvasUI.transform);
    }

    public void ButtonBackToStartOnClick() {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelQuit"], GameManager.Instance.uiManager.canvasUI.transform);
    }
}
