/*
 * Shows the equipped pendant skin and applies its stat bonus. On wake it reads the saved pendant
 * id and hides itself when that id is -1. On each ChangeSkin event for "Pendant" it removes the
 * old item's bonus before adding the new one. Bonuses live in the shared dataManager.mulDict, so
 * Equip and Unequip must stay paired for a given id or the multiplier drifts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImagePendant : MonoBehaviour
{
    private Image selfImage;
    private int curID;

    /// <summary>
    /// Says which multiplier each pendant id changes; ids absent here, such as 205, only change the
    /// sprite.
    /// </summary>
    private Dictionary<int, MulType> mulTypeDict;
    /// <summary>
    /// Gives the amount added to that multiplier, keyed by the same ids. Negative PatienceSpeed
    /// values slow the customer's patience drain, since NormalNPC subtracts 0.2 times that
    /// multiplier each tick.
    /// </summary>
    private Dictionary<int, float> mulValueDict;

    void Awake()
    {
        InitDict();
        selfImage = GetComponent<Image>();
        // Subscribed before the -1 check so a hidden pendant can still be shown when a pendant is
        // chosen later.
        EventCenter.AddListener<string,int>(EventType.ChangeSkin, ChangeSkin);
        if (GameManager.Instance.dataManager.curSkinDict["Pendant"] == -1)
        {
            curID = -1;
            this.gameObject.SetActive(false);
            return;
        }
        curID = GameManager.Instance.dataManager.curSkinDict["Pendant"];
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
        Equip(curID);
    }

    void InitDict()
    {
        mulTypeDict = new Dictionary<int, MulType>();
        mulTypeDict.Add(200, MulType.PatienceSpeed);
        mulTypeDict.Add(201, MulType.PatienceSpeed);
        mulTypeDict.Add(202, MulType.PatienceSpeed);
        mulTypeDict.Add(203, MulType.TipsMul);
        mulTypeDict.Add(204, MulType.TipsMul);
        mulTypeDict.Add(206, MulType.OpenTimeMul);
        mulTypeDict.Add(207, MulType.OpenTimeMul);
        mulTypeDict.Add(208, MulType.OpenTimeMul);
        mulTypeDict.Add(209, MulType.SalesMul);
        mulTypeDict.Add(210, MulType.SalesMul);
        mulTypeDict.Add(211, MulType.SalesMul);
        mulTypeDict.Add(212, MulType.SalesMul);
        mulTypeDict.Add(213, MulType.SalesMul);
        mulTypeDict.Add(214, MulType.SalesMul);
        mulTypeDict.Add(215, MulType.TipsMul);
        mulTypeDict.Add(216, MulType.OpenTimeMul);
        mulTypeDict.Add(217, MulType.SalesMul);

        mulValueDict = new Dictionary<int, float>();
        mulValueDict.Add(200, -0.1f);
        mulValueDict.Add(201, -0.2f);
        mulValueDict.Add(202, -0.3f);
        mulValueDict.Add(203, 0.4f);
        mulValueDict.Add(204, 0.4f);
        mulValueDict.Add(206, 0.1f);
        mulValueDict.Add(207, 0.15f);
        mulValueDict.Add(208, 0.2f);
        mulValueDict.Add(209, 0.1f);
        mulValueDict.Add(210, 0.15f);
        mulValueDict.Add(211, 0.2f);
        mulValueDict.Add(212, 0.1f);
        mulValueDict.Add(213, 0.15f);
        mulValueDict.Add(214, 0.2f);
        mulValueDict.Add(215, 0.2f);
        mulValueDict.Add(216, 0.1f);
        mulValueDict.Add(217, 0.1f);
    }

    private void ChangeSkin(string type, int id)
    {
        if (type == "Pendant")
        {
            this.gameObject.SetActive(true);
            // Removing the previous bonus first keeps only one pendant's bonus in effect. With
            // curID -1 nothing is subtracted, because -1 has no table entry.
            Unequip(curID);
            curID = id;
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            Equip(curID);
        }
    }

    void Equip(int id)
    {
        if (!mulTypeDict.ContainsKey(id))
        {
            return;
        }
        // Example: equipping 201 adds -0.2 to PatienceSpeed, so a multiplier of 1 becomes 0.8.
        GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] += mulValueDict[id];
        Debug.Log(mulTypeDict[id].ToString());
        Debug.Log(GameManager.Instance.dataManager.mulDict[mulTypeDict[id]]);
    }

    void Unequip(int id)
    {
        if (!mulTypeDict.ContainsKey(id))
        {
            return;
        }
        if (id < 0)
        {
            return;
        }
        GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] -= mulValueDict[id];
    }
}
