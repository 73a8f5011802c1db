/*
 * Reads the StoreInfo JSON array into itemDic, keyed by item id, taking each entry's name,
 * description and price.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ItemData
{
    public int         id;
    public string      name;
    public ItemType    type;
    public string      desc;
    public int         price;
}

public class ItemManager : MonoBehaviour
{
    public Dictionary<int, ItemData> itemDic = new Dictionary<int, ItemData>();

    public void LoadItemData()
    {
        var itemTable = GameManager.Instance.resManager.GetTextAsset("StoreInfo");
        var jsonStr = itemTable.text;

        var jd = JsonMapper.ToObject(jsonStr);
        foreach (JsonData data in jd)
        {
            var itemData = new ItemData();
            // id and price are parsed from their string form, so non-numeric values throw.
            itemData.id = int.Parse(data["id"].ToString());
            itemData.name = data["name"].ToString();
            itemData.desc = data["description"].ToString();
            itemData.price = int.Parse(data["price"].ToString());
            // Dictionary.Add throws on a duplicate id, so calling LoadItemData twice on the same
            // instance fails.
            itemDic.Add(itemData.id, itemData);
        }
    }
}
