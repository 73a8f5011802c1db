/*
 * Buttons that clear saved game data or destroy this panel.
 */
using UnityEngine;

public class PanelClearData : MonoBehaviour
{
    public void ClearData()
    {
        GameManager.Instance.dataManager.ClearData();
    }
    public void Close()
    {
        Destroy(this.gameObject);
    }
}
