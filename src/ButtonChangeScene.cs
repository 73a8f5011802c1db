/*
 * Broadcasts the ChangePanel or BackPanel event through the event center when the matching button
 * is clicked.
 */
using UnityEngine;

public class ButtonChangeScene : MonoBehaviour
{
    public void ChangePanel()
    {
        EventCenter.Broadcast(EventType.ChangePanel);
    }

    public void BackPanel()
    {
        EventCenter.Broadcast(EventType.BackPanel);
    }
}
