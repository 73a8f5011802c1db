/*
 * Draws the piggy bank and keeps its tips counter in line with the current skin. Skin ids listed
 * in the two tables give a TipsMaxMul bonus. Awake equips the saved skin's bonus, and each
 * ChangeSkin event removes the old skin's bonus before adding the new one, so the shared
 * multiplier holds only the equipped skin's share. The label shows tips against a cap of 50 times
 * that multiplier, and a warning image appears once the cap is reached. Clicking plays a sound and
 * opens the piggy bank panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PiggyBank : MonoBehaviour, IPointerClickHandler
{
    Text textTips;
    Image selfImage;
    GameObject imageWarning;
    public void OnPointerClick(PointerEventData eventData)
    {
        GameManager.Instance.audioManager.PlayEffect(GameManager.Instance.audioManager.audioDict["EffectPiggyBank"]);
        // The panel is created as a child of the object named CanvasUI, found by name on every
        // click.
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelPiggyBank"], GameObject.Find("CanvasUI").transform);
    }

    void Awake()
    {
       
        // The tables must be built before Equip runs below, or Equip would find a null dictionary.
        InitDict();
        textTips = transform.Find("Image/ImageTips/TextTips").GetComponent<Text>();
        imageWarning = transform.Find("ImageWarning").gameObject;
        EventCenter.AddListener(EventType.TipsChanged, UpdateText);
        selfImage = transform.Find("Image").GetComponent<Image>();
        // Both listeners are removed in OnDestroy to match these registrations.
        EventCenter.AddListener<string,int>(EventType.ChangeSkin, ChangeSkin);
        curID = GameManager.Instance.dataManager.curSkinDict["PiggyBank"];
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
        selfImage.SetNativeSize();
        Equip(curID);
    }

    private void Start()
    {
        // The cap is 50 * multiplier rounded to the nearest whole number; a multiplier of 1.3
        // gives 65.5 before truncation, so 65.
        textTips.text = GameManager.Instance.dataManager.tips + "/" + (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f);
        imageWarning.SetActive(GameManager.Instance.dataManager.tips >= (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f));
    }

    /// <summary>
    /// Maps each skin id with a bonus to the multiplier it changes; ids missing here give no bonus.
    /// </summary>
    Dictionary<int, MulType> mulTypeDict;
    /// <summary>
    /// The bonus added per skin id; each key must also be in mulTypeDict.
    /// </summary>
    Dictionary<int, float> mulValueDict;
    int curID;
    void InitDict()
    {
        mulTypeDict = new Dictionary<int, MulType>()
        {
            {300,MulType.TipsMaxMul},
            {301,MulType.TipsMaxMul},
            {302,MulType.TipsMaxMul},
            {303,MulType.TipsMaxMul},
            {304,MulType.TipsMaxMul},
            {305,MulType.TipsMaxMul},
            {306,MulType.TipsMaxMul},
            {307,MulType.TipsMaxMul},
            {52,MulType.TipsMaxMul},
            {53,MulType.TipsMaxMul},
            {54,MulType.TipsMaxMul},
            {55,MulType.TipsMaxMul},
            {56,MulType.TipsMaxMul},
            {57,MulType.TipsMaxMul},
            {58,MulType.TipsMaxMul},
            {59,MulType.TipsMaxMul},
            {60,MulType.TipsMaxMul},
        };

        mulValueDict = new Dictionary<int, float>()
        {
            {300,0.3f},
            {301,0.3f},
            {302,0.5f},
            {303,0.5f},
            {304,0.5f},
            {305,0.4f},
            {306,0.4f},
            {307,0.4f},
            {52,0.2f},
            {53,0.2f},
            {54,0.2f},
            {55,0.2f},
            {56,0.3f},
            {57,0.3f},
            {58,0.3f},
            {59,0.3f},
            {60,0.3f},
        };
    }

    void ChangeSkin(string type, int id)
    {
        if (type == "PiggyBank")
        {
            // The old bonus is removed before the new one is added. Skipping this would stack the
            // bonuses in the shared mulDict.
            Unequip(curID);
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            selfImage.SetNativeSize();
            curID = id;
            Equip(id);
            // The cap depends on the multiplier just changed, so the label is refreshed here as
            // well as on TipsChanged.
            UpdateText();
        }
    }

    void UpdateText()
    {
        textTips.text = GameManager.Instance.dataManager.tips + "/" + (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f);
        imageWarning.SetActive(GameManager.Instance.dataManager.tips >= (int)(50 * GameManager.Instance.dataManager.mulDict[MulType.TipsMaxMul] + 0.5f));
    }

    void Equip(int id)
    {
        if (!mulTypeDict.ContainsKey(id))
            return;
        // mulDict must already hold a TipsMaxMul entry, or the += lookup throws.
        GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] += mulValueDict[id];
        Debug.Log(mulTypeDict[id].ToString());
        Debug.Log(GameManager.Instance.dataManager.mulDict[mulTypeDict[id]]);
    }

    void Unequip(int id)
    {
        if (!mulTypeDict.ContainsKey(id))
            return;
        // Undoes Equip for the same id. The two must be called in pairs so the multiplier goes
        // back to its earlier value.
        GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] -= mulValueDict[id];

    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.TipsChanged, UpdateText);
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
    }
}
