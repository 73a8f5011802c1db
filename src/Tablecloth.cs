/*
 * Keeps a tablecloth image on the current tablecloth skin, using the skin id as the sprite name.
 * It loads the skin in Awake and updates on each ChangeSkin event for Tablecloth.
 */
using UnityEngine;
using UnityEngine.UI;
public class Tablecloth : MonoBehaviour
{
    private Image selfImage;
    void Awake()
    {
        selfImage = GetComponent<Image>();
        EventCenter.AddListener<string,int>(EventType.ChangeSkin, ChangeSkin);
        // The indexer assumes curSkinDict holds a Tablecloth entry.
        selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin",GameManager.Instance.dataManager.curSkinDict["Tablecloth"].ToString());
    }

    private void ChangeSkin(string type, int id)
    {
        if (type == "Tablecloth")
        {
            selfImage.sprite = GameManager.Instance.resManager.GetSprite("Skin", id.ToString());
        }
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<string, int>(EventType.ChangeSkin, ChangeSkin);
    }
}
