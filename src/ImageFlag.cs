/*
 * Shows the selected flag skin, or hides the image when none is chosen (-1), and keeps the flag's
 * bonus applied to dataManager.mulDict. Awake applies the saved flag's bonus. Each "Flag"
 * ChangeSkin event removes the old bonus and adds the new one, so only one flag bonus is counted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageFlag : MonoBehaviour
{
    private Image selfImage;

    private int curID;

    private Dictionary<int, MulType> mulTypeDict;
    private Dictionary<int, float> mulValueDict;

    private void Awake()
    {
        InitDict();
        selfImage = transform.Find("Image").GetComponent<Image>();
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        // -1 means no flag: the image stays hidden and no bonus is applied.
        if (GameManager.Instance.dataManager.curSkinDict["Flag"]==-1)
        {
            curID = -1;
            selfImage.gameObject.SetActive(false);
        }
        else
        {
            selfImage.gameObject.SetActive(true);
            curID = GameManager.Instance.dataManager.curSkinDict["Flag"];
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", curID.ToString());
            Equip(curID);
        }
    }

    private void InitDict()
	{
		// Flags 500–502 change PatienceSpeed and 503–509 change SalesMul; other ids carry no
		// bonus.
		mulTypeDict = new Dictionary<int, MulType>()
		{
			{500, MulType.PatienceSpeed},
			{501, MulType.PatienceSpeed},
			{502, MulType.PatienceSpeed},
			{503, MulType.SalesMul},
			{504, MulType.SalesMul},
			{505, MulType.SalesMul},
			{506, MulType.SalesMul},
			{507, MulType.SalesMul},
			{508, MulType.SalesMul},
			{509, MulType.SalesMul},
		};
		// Patience values are negative, so flag 502 lowers PatienceSpeed by 0.3 while worn.
		mulValueDict = new Dictionary<int, float>()
		{
			{500, -0.1f},
			{501, -0.2f},
			{502, -0.3f},
			{503, 0.15f},
			{504, 0.15f},
			{505, 0.15f},
			{506, 0.15f},
			{507, 0.1f},
			{508, 0.1f},
			{509, 0.1f},
		};
	}
    private void ChangeSkin(string type, int id)
    {
        if (type == "Flag")
        {
            selfImage.gameObject.SetActive(true);
            // Going from 501 to 505 raises PatienceSpeed by 0.2 (undoing −0.2) and then raises
            // SalesMul by 0.15.
            Unequip(curID);
            curID = id;
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
            Equip(curID);
        }
    }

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

    private void Unequip(int id)
    {
	    // -1 is not a key, so removing the bonus of "no flag" leaves mulDict unchanged.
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

    private void OnDestroy()
    {
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
    }
}
