/*
 * Store screen built from the StoreInfo JSON. Each entry becomes an item under the page path named
 * by its type field, using a separate prefab for priceType 2 entries, which carry separate
 * paper-money and coin prices. Opening pauses the game and registers the panel as
 * uiManager.firstUI; Close undoes both and destroys it. Tab buttons call ShowPage and
 * ChangeButtonState, items call ShowPanelBuyProps, and the tutorial hooks in at guide status -4 on
 * open and -3 on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PanelStore : MonoBehaviour
{
    private JsonData storeJd;

    [SerializeField]
    private PanelBuyProps panelBuyProps;

    private void Awake()
    {
        TextAsset textAsset = GameManager.Instance.resManager.GetTextAsset("StoreInfo");
        storeJd = JsonMapper.ToObject(textAsset.text);

        Init();

        if (GameManager.Instance.guideManager.guideStatus == -4)
        {
            // At guide step -4 the tutorial points at the buy button of the first item on the
            // fruits page, which Init has just created.
            StartCoroutine(Guide());
        }

        Umeng.Analytics.Event("open_store_page");

        GameManager.Instance.PauseGame();

        GameManager.Instance.uiManager.firstUI = this.gameObject;
    }

    IEnumerator Guide()
    {
        yield return new WaitForSeconds(0.1f);

        GameManager.Instance.guideManager.ShowFinger(transform.Find("Image/PageIngredient/PageFruits/Viewport/Content").GetChild(0).Find("ButtonBuy"));
        GameManager.Instance.guideManager.Highlight(transform.Find("Image/PageIngredient/PageFruits/Viewport/Content").GetChild(0).Find("ButtonBuy"));
        GameManager.Instance.guideManager.ShowText("购买制作果汁需要的食材");
    }

    private void Init()
    {
        for (int i = 0; i < storeJd.Count; i++)
        {
            // Each comma-separated segment adds a nested page: "Ingredient,Fruits" becomes
            // Image/PageIngredient/PageFruits/Viewport/Content.
            string[] type = storeJd[i]["type"].ToString().Split(',');
            string path = "Image";
            foreach (string t in type)
            {
                path += "/Page" + t;
            }
            path += "/Viewport/Content";

            int id = (int)storeJd[i]["id"];
            int priceType = (int)storeJd[i]["priceType"];
            // The price field is read only when priceType is not 2; type-2 items take their two
            // prices from pricePaperMoney and priceCoins instead.
            int price = priceType == 2 ? 0 : (int)storeJd[i]["price"];
            string name = storeJd[i]["name"].ToString();
            string description = storeJd[i]["description"].ToString();

            StoreItem item;

            if (priceType != 2)
            {
                item = Instantiate(GameManager.Instance.uiManager.uiPrefabs["StoreItem"], transform.Find(path)).GetComponent<StoreItem>();
                item.SetInfo(id, priceType, price, name, description, storeJd[i]["type"].ToString());
            }
            else
            {
                item = Instantiate(GameManager.Instance.uiManager.uiPrefabs["StoreItemType2"], transform.Find(path)).GetComponent<StoreItem>();
                item.SetInfo(id, priceType, (int)storeJd[i]["pricePaperMoney"], (int)storeJd[i]["priceCoins"], name, description);
            }

            // Gives every item a reference back to this store so it can open the buy-props panel.
            item.panelStore = GetComponent<PanelStore>();
        }
    }

    public void ShowPage(Transform ts)
    {
        // Only the page passed in stays active among its siblings; the loop stops before the last
        // child, which is left as it is.
        for (int i = 0; i < ts.parent.childCount - 1; i++)
        {
            Transform child = ts.parent.transform.GetChild(i);
            child.gameObject.SetActive(child == ts);
        }
    }

    public void ChangeButtonState(GameObject button)
    {
        Button b = button.GetComponent<Button>();
        for (int i = 0; i < button.transform.parent.childCount; i++)
        {
            Button temp = button.transform.parent.GetChild(i).GetComponent<Button>();
            // Every sibling must carry a Button; the clicked tab becomes non-interactable to mark
            // it as current, while the others are re-enabled.
            temp.interactable = temp != b;
        }
    }

    public void ShowPanelBuyProps(int id, int pricePaperMoney, int priceCoins, string name)
    {
        panelBuyProps.gameObject.SetActive(true);
        panelBuyProps.SetInfo(id, pricePaperMoney, priceCoins, name);
    }

    public void Close()
    {
        // At guide step -3, closing the store points the tutorial at the open-shop button and
        // stores step 0, both in memory and through SetInt.
        if (GameManager.Instance.guideManager.guideStatus == -3)
        {
            GameManager.Instance.guideManager.Highlight(GameObject.Find("CanvasUI").transform.Find("ButtonOpen"));
            GameManager.Instance.guideManager.ShowFinger(GameObject.Find("CanvasUI").transform.Find("ButtonOpen"));
            GameManager.Instance.guideManager.ShowText("点击开始营业按钮进入游戏，开启果汁店的一天");

            GameManager.Instance.guideManager.guideStatus = 0;
            GameManager.Instance.dataManager.SetInt("guideStatus", 0);
        }

        GameManager.Instance.ContinueGame();
        GameManager.Instance.uiManager.firstUI = null;
        Destroy(gameObject);
    }
}
