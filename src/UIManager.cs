/*
 * Collects the UI prefabs from Resources by name and caches the top status bar, the patience
 * image, CanvasUI and CanvasGuide. It then fades the Mask image to transparent over 2 s and hides
 * it. It must be constructed after these scene objects exist, since GameObject.Find returns null
 * for missing or inactive objects. ShowWarning broadcasts are shown with ImageWarning objects, which
 * return to a pool when they hide.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager{
    //顶部的状态栏，显示金币、薄荷个数、精力值
    GameObject panelTopUI;
    //UI画布
    public GameObject canvasUI;
    //引导画布
    public GameObject canvasGuide;
    //UI界面的预制体
    public Dictionary<string, GameObject> uiPrefabs;

    //精力值
    public ImagePatience imagePatience;

    //开始游戏后的第一个UI界面
    public GameObject firstUI;

    public Image mask;

    //提示条的对象池
    private Queue<GameObject> warningPool = new Queue<GameObject>();

    public UIManager(){
        uiPrefabs = new Dictionary<string, GameObject>();

        var tempList = Resources.LoadAll<GameObject>("Prefabs/UIPrefabs");
        foreach (var item in tempList){
            uiPrefabs.Add(item.name, item);
        }

        panelTopUI = GameObject.Find("PanelTopUI");
        imagePatience = panelTopUI.transform.Find("ImagePatience").GetComponent<ImagePatience>();

        canvasUI = GameObject.Find("CanvasUI");
        canvasGuide = GameObject.Find("CanvasGuide");
        mask = canvasUI.transform.Find("Mask").GetComponent<Image>();

        // The mask is activated first so the fade-in of the scene is visible, and it is
        // deactivated only when the tween completes.
        mask.gameObject.SetActive(true);
        mask.DOFade(0, 2).SetEase(Ease.Linear).OnComplete(() => {
            mask.gameObject.SetActive(false);
        });

        EventCenter.AddListener<string>(EventType.ShowWarning, text => {
            var warning = warningPool.Count > 0 ? warningPool.Dequeue() : Object.Instantiate(uiPrefabs["ImageWarning"], canvasUI.transform);
            warning.GetComponent<ImageWarning>().SetText(text, warningPool);
        });
    }
}
