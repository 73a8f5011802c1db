/*
 * Closes the day-lock panel by destroying its GameObject.
 */
using UnityEngine;

public class PanelDayLock : MonoBehaviour
{
    public void Close()
    {
        Destroy(this.gameObject);
    }
}
