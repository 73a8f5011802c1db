/*
 * Drives the step-by-step tutorial on the guide canvas. Highlight points the mask at a UI element,
 * ShowFinger spawns a pointing finger (which can loop between two positions) and ShowText fills
 * the hint box. guideStatus is loaded from the save in Awake and picks the step. HideFinger clears
 * every finger and the hint, then shows the step for the current status and advances some of them.
 * Only statuses 13 and 16 are written back to the save here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : MonoBehaviour
{
    private Transform guideCanvas;
    public  System.Collections.Generic.List<GameObject>       finger;
    private Text          text;
    private GuideMask     guideMask;
    /// <summary>
    /// Step counter; HideFinger branches on it and advances some steps itself.
    /// </summary>
    public int            guideStatus;
    //-4 从未开始
    
    private void Awake()
    {
        // GameManager's dataManager and uiManager must already be built, since both are read at
        // once.
        guideStatus = GameManager.Instance.dataManager.GetInt("guideStatus", -4);
        guideCanvas = GameManager.Instance.uiManager.canvasGuide.transform;
        guideMask   = guideCanvas.Find("GuideMask").GetComponent<GuideMask>();
        text        = guideCanvas.Find("Image/Text").GetComponent<Text>();
        finger      = new System.Collections.Generic.List<GameObject>();
    }

    public void Highlight(Transform ts)
    {
        Debug.Log(ts.name);
        // The mask is given the target's Image component.
        guideMask.SetTarget(ts.GetComponent<Image>());
        guideMask.gameObject.SetActive(true);
    }

    public void ShowFinger(Transform ts)
    {
        GameObject newFinger = Instantiate(GameManager.Instance.uiManager.uiPrefabs["GuideFinger"], guideCanvas);
        newFinger.transform.position = ts.position;
        // Every finger is tracked so HideFinger can destroy them all.
        finger.Add(newFinger);
    }

    public void ShowFinger(Transform t1, Transform t2)
    {
        GameObject newFinger = Instantiate(GameManager.Instance.uiManager.uiPrefabs["GuideFinger"], guideCanvas);
        newFinger.transform.position = t1.position;
        // SetLoops(-1) repeats the one-second move until HideFinger destroys the finger.
        newFinger.transform.DOMove(t2.position, 1).SetLoops(-1);
        finger.Add(newFinger);
    }

    public void ShowText(string info)
    {
        text.text = info;
        text.transform.parent.gameObject.SetActive(true);
    }

    public void HideFinger()
    {
        if (finger.Count != 0)
        {
            foreach (var t in finger)
            {
                Destroy(t);
            }

            finger.Clear();
        }

        text.transform.parent.gameObject.SetActive(false);
        // Status 2 shows its hint without advancing, so every HideFinger call at status 2 shows it
        // again.
        if (guideStatus == 2)
        {
            ShowFinger(GameObject.Find("Strawberry").transform,
                GameObject.Find("CuttingBoard").transform);
            ShowText("现在滑动屏幕，将对应水果拖至砧板");
        }else if (guideStatus == 3)
        {
            GameManager.Instance.guideManager.ShowFinger(GameObject.FindGameObjectWithTag("CuttingBoard").transform
                .Find("Knife"), GameObject.FindGameObjectWithTag("CuttingBoard").transform.GetChild(0));
            ShowText("用刀切割水果");
            guideStatus += 1;
        }else if (guideStatus == 4)
        {
            // Goes through the registered GuideManager, which is this component when it is the one
            // GameManager added.
            GameManager.Instance.guideManager.guideStatus += 1;
            ShowFinger(GameObject.FindGameObjectWithTag("CuttingBoard").transform.GetChild(0),
                GameObject.FindGameObjectWithTag("Bowl").transform);
            ShowText("将果肉拖动至碗里");
        }else if (guideStatus == 6)
        {
            guideStatus += 1;
            ShowFinger(GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay1/ButtonNext"));
            Highlight(GameObject.Find("CanvasGamePlay").transform.Find("PanelGamePlay1/ButtonNext"));
        }else if (guideStatus == 7)
        {
            Transform t = null;
            // Targets the first bowl slot that holds a bowl, checking slots 1 to 3 in order; t
            // stays null if none does.
            if (GameObject.Find("PanelGamePlay2").transform.Find("Table/BowlSlot1/Bowl"))
            {
                t = GameObject.Find("PanelGamePlay2").transform.Find("Table/BowlSlot1/Bowl");
            }else if (GameObject.Find("PanelGamePlay2").transform.Find("Table/BowlSlot2/Bowl"))
            {
                t = GameObject.Find("PanelGamePlay2").transform.Find("Table/BowlSlot2/Bowl");
            }else if (GameObject.Find("PanelGamePlay2").transform.Find("Table/BowlSlot3/Bowl"))
            {
                t = GameObject.Find("PanelGamePlay2").transform.Find("Table/BowlSlot3/Bowl");
            }
            int i = 0;
            // A throwaway tween on a local int acts as a 0.5 s timer, and the status advances only
            // when it completes.
            DOTween.To(() => i,x => i = x,1,0.5f).OnComplete(() =>
            {
                guideStatus += 1;
                ShowFinger(t, GameObject.Find("Juicer").transform);
                ShowText("拖动碗，将果肉倒入榨汁机");
            });
        }
        else if (guideStatus == 8)
        {
            guideStatus += 1;
            ShowFinger(GameObject.Find("PanelGamePlay2").transform.Find("Table/IceCreamMachine/Water"), GameObject.Find("Juicer").transform);
            ShowText("将饮料倒入榨汁机中");
        }else if (guideStatus == 11)
        {
            guideStatus += 1;
            int i = 0;
            // Here the status advances at once, and only the finger waits for the 1.5 s tween.
            DOTween.To(() => i,x => i = x,1,1.5f).OnComplete(()=>
            {
                ShowFinger(GameObject.Find("PanelMain").transform.Find("FrontDesk/DeskCupSlot"), GameObject.Find("PanelMain").transform.Find("NPCSlot"));
            });
        }else if (guideStatus == 12)
        {
            // Steps 12 and 15 only advance the status and save it.
            guideStatus = 13;
            SaveData();
        }
        else if (GameManager.Instance.guideManager.guideStatus == 15)
        {
            guideStatus += 1;
            SaveData();
        }
    }

    public void HideText()
    {
        text.transform.parent.gameObject.SetActive(false);
    }

    private void SaveData()
    {
        GameManager.Instance.dataManager.SetInt("guideStatus", guideStatus);
    }

    public void Close()
    {
        // HideFinger never hides the mask, so that is done here.
        guideMask.gameObject.SetActive(false);
    }
}
