/*
 * Shows the counter's selected Table skin, both at start and whenever a Table skin change is
 * broadcast.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontDesk : MonoBehaviour
{
    private Image selfImage;

    private void Awake()
    {
        selfImage = GetComponent<Image>();
        EventCenter.AddListener<string,int>(EventType.ChangeSkin, ChangeSkin);
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", GameManager.Instance.dataManager.curSkinDict["Table"].ToString());
    }

    private void ChangeSkin(string type, int id)
    {
        // Cup skin changes on the same event are ignored here.
        if (type == "Table")
        {
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
    }
}
