/*
 * Passes a dialog button press on as a DialogButtonClick broadcast that carries the pressed
 * button's index.
 */
using UnityEngine;

public class PanelDialog : MonoBehaviour
{
    public void ButtoDialogClick(int i)
    {
        EventCenter.Broadcast(EventType.DialogButtonClick,i);
    }
}
