/*
 * Prompt panel: the Yes button opens the recharge panel on the UI canvas and then destroys this
 * panel, and Close only destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelNotEnough : MonoBehaviour
{
    public void ButtonYes()
    {
        Instantiate(GameManager.Instance.uiManager.uiPrefabs["PanelRecharge"], GameManager.Instance.uiManager.canvasUI.transform);
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
