/*
 * Keeps a table image on the first sprite of the current table skin, named "<id>_1". It uses the
 * saved skin in Awake and then each ChangeSkin event for Table.
 */
using UnityEngine;
using UnityEngine.UI;

public class Table1 : MonoBehaviour
{
    private Image selfImage;
    void Awake()
    {
        selfImage = GetComponent<Image>();
        EventCenter.AddListener<string,int>(EventType.ChangeSkin, ChangeSkin);
        // The indexer assumes curSkinDict holds a Table entry.
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", GameManager.Instance.dataManager.curSkinDict["Table"] + "_1");
    }

    private void ChangeSkin(string type, int id)
    {
        if (type == "Table")
        {
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id + "_1");
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
    }
}
