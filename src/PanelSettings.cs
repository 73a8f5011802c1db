/*
 * Settings panel that freezes game time while open. It lets the player toggle music and sound
 * effects, with matching on/off sprites, and opens the save panel on the UI canvas. The content
 * image slides in from off-screen left; on close it slides out to the right, and the object is
 * then destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelSettings : MonoBehaviour
{
    public Sprite OnSprite;
    public Sprite OffSprite;

    private Image imageButtonBGM;
    private Image imageButtonEffect;
    private Tweener tweenerClose;
    private Tweener tweenerOpen;

    private void Awake()
    {
        Time.timeScale = 0;

        imageButtonBGM = transform.Find("Image/PanelBGM/ButtonBGM").GetComponent<Image>();
        imageButtonEffect = transform.Find("Image/PanelEffect/ButtonEffect").GetComponent<Image>();

        imageButtonBGM.sprite = GameManager.Instance.audioManager.IsMusicOn ? OnSprite : OffSprite;
        imageButtonEffect.sprite = GameManager.Instance.audioManager.IsEffectOn ? OnSprite : OffSprite;

        // Half the image width plus half the panel width places the image just beyond the panel
        // edge: an 800-wide image on a 1080-wide panel gives 940, so it starts at -940 and leaves
        // toward +940.
        float endPos = transform.Find("Image").GetComponent<RectTransform>().rect.width / 2 + GetComponent<RectTransform>().rect.width / 2;
        transform.Find("Image").GetComponent<RectTransform>().anchoredPosition = new Vector2(-endPos, 0);
        // Built paused so it only runs when the close button is pressed; it destroys the panel
        // when it finishes.
        tweenerClose = transform.Find("Image").GetComponent<RectTransform>().DOAnchorPos3DX(endPos, 0.5f).SetEase(Ease.InBack).OnComplete(delegate
        {
            Destroy(gameObject);
        }).Pause();
        tweenerOpen = transform.Find("Image").GetComponent<RectTransform>().DOAnchorPos3DX(0f, 0.5f).SetEase(Ease.OutBack);

        Umeng.Analytics.Event("open_set_page");
    }

    public void BGMOnClick()
    {
        GameManager.Instance.audioManager.IsMusicOn = !GameManager.Instance.audioManager.IsMusicOn;
        imageButtonBGM.sprite = GameManager.Instance.audioManager.IsMusicOn ? OnSprite : OffSprite;
    }

    public void EffectOnClick()
    {
        GameManager.Instance.audioManager.IsEffectOn = !GameManager.Instance.audioManager.IsEffectOn;
        imageButtonEffect.sprite = GameManager.Instance.audioManager.IsEffectOn ? OnSprite : OffSprite;
    }

    public void ShowPanelSave()
    {
        Instantiate (GameManager.Instance.uiManager.uiPrefabs["PanelSave"], GameManager.Instance.uiManager.canvasUI.transform);
    }

    public void ButtonCloseOnClick()
    {
        Time.timeScale = 1;
        // Pausing the open tween keeps it from fighting the close tween if the panel is closed
        // before it has finished sliding in.
        tweenerOpen.Pause();
        tweenerClose.Play();
    }
}
