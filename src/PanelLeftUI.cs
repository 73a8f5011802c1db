/*
 * Controls a slide-out left menu. A toggle button hides it by sliding it left by its own width and
 * shows it by sliding it back to x 0. The Open event hides the menu along with the Open and Save
 * buttons, and NextDay brings all three back. The Lottery and Hire buttons are enabled only in
 * Menu status, and Lottery stays held back until after day 5. The other public methods open their
 * panels under the same parent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelLeftUI : MonoBehaviour
{
    private GameObject buttonOpen;
    private GameObject buttonSave;

    private Button buttonControl;

    public Sprite[] spritesButtonControl;
    void Awake()
    {
        // The Open and Save buttons are looked up under CanvasUI, not under this panel, so they
        // are switched on and off separately from the slide.
        buttonOpen = GameObject.Find("CanvasUI").transform.Find("ButtonOpen").gameObject;
        buttonSave = GameObject.Find("CanvasUI").transform.Find("ButtonSave").gameObject;
        buttonControl = transform.Find("ButtonControl").GetComponent<Button>();
        buttonControl.onClick.AddListener(HideLeftUI);
        EventCenter.AddListener(EventType.Open, HideLeftUI);
        EventCenter.AddListener(EventType.NextDay, ShowLeftUI);

        EventCenter.AddListener(EventType.Open, HideOpen);
        EventCenter.AddListener(EventType.NextDay, ShowOpen);

        // On day 5 or earlier the lottery is disabled from the start. ShowLeftUI uses the same
        // threshold, so day 6 is the first day it can be used.
        if (GameManager.Instance.dataManager.gameDay <= 5)
        {
            transform.Find("ButtonLottery").GetComponent<Button>().interactable = false;
        }
    }

    public void HideLeftUI()
    {
        // Outside Menu status these buttons are disabled here, and ShowLeftUI turns them back on
        // only in Menu status.
        if (GameManager.Instance.gameStatus != GameStatus.Menu)
        {
            transform.Find("ButtonLottery").GetComponent<Button>().interactable = false;
            transform.Find("ButtonHire").GetComponent<Button>().interactable = false;
        }

        

        buttonControl.image.sprite = spritesButtonControl[1];
        // The listeners are cleared before the opposite handler is added, so the button switches
        // between HideLeftUI and ShowLeftUI on each click instead of stacking handlers.
        buttonControl.onClick.RemoveAllListeners();
        buttonControl.onClick.AddListener(ShowLeftUI);
        // Moving to the negative of sizeDelta.x places the panel fully left of its anchor: a panel
        // 300 wide ends at x -300.
        GetComponent<RectTransform>().DOAnchorPosX(-GetComponent<RectTransform>().sizeDelta.x,0.5f);

    }

    private void ShowLeftUI()
    {
        if (GameManager.Instance.gameStatus == GameStatus.Menu)
        {
            transform.Find("ButtonHire").GetComponent<Button>().interactable = true;
            if (GameManager.Instance.dataManager.gameDay > 5)
            {
                transform.Find("ButtonLottery").GetComponent<Button>().interactable = true;
            }      
        }

        buttonControl.image.sprite = spritesButtonControl[0];
        buttonControl.onClick.RemoveAllListeners();
        buttonControl.onClick.AddListener(HideLeftUI);
        GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);
    }



    private void ShowOpen()
    {
        buttonOpen.SetActive(true);
        buttonSave.SetActive(true);
    }
    private void HideOpen()
    {
        buttonOpen.SetActive(false);
        buttonSave.SetActive(false);
    }

    public void ShowStore()
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelStore"], transform.parent);
        Umeng.Analytics.Event("main_click", "main_click_store");
    }

    public void ShowLottery()
    {
        
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelLottery"], transform.parent);
        Umeng.Analytics.Event("main_click", "main_click_lottery");
    }

    public void ShowBook()
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelBook"], transform.parent);
        Umeng.Analytics.Event("main_click", "main_click_book");
    }

    public void ShowHire()
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelHire"], transform.parent);
        Umeng.Analytics.Event("main_click", "main_click_hire");
    }

    public void ShowPanelSave()
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelSave"], transform.parent);
    }

    public void ShowGuide()
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelGuide"], transform.parent);
    }
}
