/*
 * Shows the cashier's current skin and keeps the skin's bonus applied to the shared multiplier
 * table. Awake reads the saved skin, draws it and adds its bonus. Each ChangeSkin event for
 * "Cashier" removes the old skin's bonus before adding the new one, so dataManager.mulDict always
 * holds exactly one cashier bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cashier : MonoBehaviour
{
    private Image selfImage;

    private int curID;

    /// <summary>
    /// Keyed by skin id; only ids 401–408 give a bonus, and all of them raise SalesMul.
    /// </summary>
    private Dictionary<int, MulType> mulTypeDict;
    /// <summary>
    /// Amount added to the bonus's mulDict entry when the skin is worn and removed when it is taken
    /// off.
    /// </summary>
    private Dictionary<int, float> mulValueDict;

    private void Awake()
    {
        InitDict();
        selfImage = transform.Find("Image").GetComponent<Image>();
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        // Assumes a "Cashier" entry exists; a missing key throws before anything is drawn.
        curID = GameManager.Instance.dataManager.curSkinDict["Cashier"];
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
        selfImage.SetNativeSize();
        // Adds the saved skin's bonus once at startup; mulDict must not already include it, or it
        // is counted twice.
        Equip(curID);
    }

    private void InitDict()
    {
	    mulTypeDict = new Dictionary<int, MulType>()
	    {
		    {401, MulType.SalesMul},
		    {402, MulType.SalesMul},
		    {403, MulType.SalesMul},
		    {404, MulType.SalesMul},
		    {405, MulType.SalesMul},
		    {406, MulType.SalesMul},
		    {407, MulType.SalesMul},
		    {408, MulType.SalesMul},
	    };
	    mulValueDict = new Dictionary<int, float>()
	    {
		    {401, 0.15f},
		    {402, 0.15f},
		    {403, 0.2f},
		    {404, 0.25f},
		    {405, 0.15f},
		    {406, 0.1f},
		    {407, 0.1f},
		    {408, 0.1f},
	    };
    }
    private void ChangeSkin(string type, int id)
    {
        if (type == "Cashier")
        {
            gameObject.SetActive(true);
            // The old bonus must come off before curID changes. Switching from 404 to 406
            // subtracts 0.25 then adds 0.1, a net change of −0.15 on SalesMul.
            Unequip(curID);
            curID = id;
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            Equip(curID);
        }
    }

    /// <summary>
    /// Skins without a table entry give no bonus and leave mulDict untouched.
    /// </summary>
    private void Equip(int id)
    {
        if (!mulTypeDict.ContainsKey(id))
        {
            return;
        }
        GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] += mulValueDict[id];
        Debug.Log(mulTypeDict[id]);
        Debug.Log(GameManager.Instance.dataManager.mulDict[mulTypeDict[id]]);
    }

    /// <summary>
    /// Mirror of Equip: unknown ids are ignored, so unequipping a plain skin changes nothing.
    /// </summary>
    private void Unequip(int id)
    {
        if (!mulTypeDict.ContainsKey(id))
        {
	        return;
        }
        GameManager.Instance.dataManager.mulDict[mulTypeDict[id]] -= mulValueDict[id];
    }
}
