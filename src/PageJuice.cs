/*
 * Builds a juice catalogue page from the "JuiceInfo" JSON, with one button per entry placed in the
 * scroll content. An entry counts as unlocked only when every item id in its comma-separated
 * "Receipe" field is a key of itemStatusTable. Clicking a button fills the detail area through
 * SetInfo, where -1 stands for a locked entry. The clicked button is marked as selected by being
 * made non-interactable until another button is clicked, and MoveScroll pages the list up or down.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PageJuice : MonoBehaviour
{
    /// <summary>
    /// Parsed JSON object keyed by juice id strings; each value is read for "Receipe", "Type",
    /// "TypeName", "Name" and "Description".
    /// </summary>
    private IDictionary jdDict;
    private Transform content;
    private Transform receipeArea;
    private Image imageJuice;
    private Image imageTpyeName;
    private Text textTypeName, textName, textDescription;
    private Button curSelectedButton;

    private void Awake()
    {
        TextAsset ta = GameManager.Instance.resManager.GetTextAsset("JuiceInfo");
        jdDict = JsonMapper.ToObject(ta.text);

        content = transform.Find("ButtonScroll/Viewport/Content");
        receipeArea = transform.Find("ImageRecipeArea/RecipeUI");
        imageJuice = transform.Find("ImageJuiceFrame/ImageJuice").GetComponent<Image>();
        imageTpyeName = transform.Find("ImageTypeName").GetComponent<Image>();
        textTypeName = transform.Find("ImageTypeName/TextTypeName").GetComponent<Text>();
        textName = transform.Find("ImageText/TextName").GetComponent<Text>();
        textDescription = transform.Find("ImageText/TextDescription").GetComponent<Text>();

        // Runs last because it reads jdDict and places the new buttons under content.
        InitButtons();
    }

    private void InitButtons()
    {
        foreach (string s in jdDict.Keys)
        {
            GameObject  go = Instantiate(GameManager.Instance.uiManager.uiPrefabs["ButtonJuice"], content);
            Button button = go.GetComponent<Button>();
            button.transform.Find("Image").GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("PageJuice", s);
            if (CanButtonShow(s))
            {
                // A click re-enables the previously selected button and disables this one, so at
                // most one button shows the disabled state at a time.
                button.onClick.AddListener(() =>
                {
                    SetInfo(int.Parse(s));
                    if (curSelectedButton != null) curSelectedButton.interactable = true;
                    curSelectedButton = button;
                    button.interactable = false;
                });
            }
            else
            {
                button.GetComponent<Image>().sprite = GameManager.Instance.resManager.GetSprite("PageJuice", "HideButton");
                // A locked entry uses the hide sprite for its normal, disabled and pressed looks,
                // so it still looks hidden while it is the selected, non-interactable button.
                SpriteState spriteState = new SpriteState()
                {
                    disabledSprite = GameManager.Instance.resManager.GetSprite("PageJuice", "HideButton"),
                    pressedSprite = GameManager.Instance.resManager.GetSprite("PageJuice", "HideButton")
                };
                button.spriteState = spriteState;
                button.transform.Find("Image").gameObject.SetActive(false);
                button.onClick.AddListener(() =>
                {
                    SetInfo(-1);
                    if (curSelectedButton != null) curSelectedButton.interactable = true;
                    curSelectedButton = button;
                    button.interactable = false;
                });
            }
        }
    }
    private bool CanButtonShow(string s)
    {
        // For example, a "Receipe" of "101,102" passes only when both 101 and 102 are keys; a part
        // that is not an integer makes int.Parse throw.
        string[] receipe_s = (jdDict[s] as JsonData)["Receipe"].ToString().Split(',');
        foreach (string ss in receipe_s)
        {
            if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(int.Parse(ss))) return false;
        }
        return true;
    }

    private void SetInfo(int id)
    {
        // -1 shows a placeholder: a blank type name, question marks, the "-1" and "-1_t" sprites
        // and no recipe items.
        if (id == -1)
        {
            textTypeName.text = "";
            textName.text = "? ? ?";
            textDescription.text = "? ? ?";
            imageJuice.sprite = GameManager.Instance.resManager.GetSprite("PageJuice", "-1");
            imageTpyeName.sprite = GameManager.Instance.resManager.GetSprite("PageJuice", "-1_t");
            for (int i = 0; i < receipeArea.childCount; i++) receipeArea.GetChild(i).gameObject.SetActive(false);
            return;
        }

        imageJuice.sprite = GameManager.Instance.resManager.GetSprite("PageJuice", id.ToString());
        JsonData jd = jdDict[id.ToString()] as JsonData;
        imageTpyeName.sprite = GameManager.Instance.resManager.GetSprite("PageJuice", jd["Type"].ToString() + "_t");
        textTypeName.text = jd["TypeName"].ToString();
        textName.text = jd["Name"].ToString();
        textDescription.text = jd["Description"].ToString();

        string[] receipe_s = jd["Receipe"].ToString().Split(',');
        
        // All recipe children are hidden first, then only those whose name equals one of the
        // recipe ids are shown; an id with no matching child makes Find return null and throws.
        for (int i = 0; i < receipeArea.childCount; i++) receipeArea.GetChild(i).gameObject.SetActive(false);

        foreach (string s in receipe_s)
        {
            receipeArea.Find(s).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each call shifts the content by one viewport height plus a fixed 22 units, so a 300-unit
    /// viewport moves it 322; isUp subtracts from the anchored y and the other direction adds.
    /// </summary>
    public void MoveScroll(bool isUp)
    {
        var content_scroll = content.GetComponent<RectTransform>();
        float strange_offset = 22f;
        var scrollView = content.parent.GetComponent<RectTransform>();
        if(isUp)
        {
            content_scroll.anchoredPosition -= new Vector2(0, scrollView.rect.height + strange_offset);

        }
        else
        {
            content_scroll.anchoredPosition += new Vector2(0, scrollView.rect.height + strange_offset);
        }
    }

}
