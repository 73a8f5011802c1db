/*
 * Shows the wallpaper skin on this Image. Awake loads the sprite for the saved wallpaper id and
 * subscribes to skin changes; each later change loads the sprite named by the new id from the Skin
 * set.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 用来更换墙纸的图片资源
/// </summary>
public class Wallpaper : MonoBehaviour
{
    /* --------------------------- 变量 -------------------------*/
    Image selfImage;
    /* --------------------------- 变量 -------------------------*/

    /* --------------------------- 函数 -------------------------*/
    void Awake()
    {
        selfImage = GetComponent<Image>();
        EventCenter.AddListener<string, int>(EventType.ChangeSkin, ChangeSkin);
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", GameManager.Instance.dataManager.curSkinDict["Wallpaper"].ToString());
    }

    void ChangeSkin(string type, int id)
    {
        // Other skin types share this event and are ignored here.
        if (type == "Wallpaper")
        {
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
        }
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
    }
    /* --------------------------- 函数 -------------------------*/

}
