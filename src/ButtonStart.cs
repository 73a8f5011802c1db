/*
 * Shows a mask and fades it in over one second, then activates the back-story panel; any
 * loading-scene panel is hidden at once, before the fade ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonStart : MonoBehaviour
{
    private AsyncOperation async;
    public Image mask;
    public GameObject panelBackStory;
    public void ButtonStartOnClick()
    {
        mask.gameObject.SetActive(true);
        mask.DOFade(1, 1).OnComplete(() => { panelBackStory.SetActive(true); }
        );
        FindObjectOfType<LoadingSceneManager>()?.panel.SetActive(false);
    }
}
