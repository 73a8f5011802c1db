/*
 * Passes a click on a tutorial overlay through to one chosen target beneath it. Clicks whose
 * raycasts do not reach target are swallowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class EventPermeate : MonoBehaviour, IPointerClickHandler
{
    [HideInInspector]
    public GameObject target;
    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }

    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
            where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        // Collects every UI hit under the pointer, including objects covered by this overlay.
        EventSystem.current.RaycastAll(data, results);
        GameObject current = data.pointerCurrentRaycast.gameObject;

        for (int i = 0; i < results.Count; i++)
        {
            if (target == results[i].gameObject)
            {
                // The guide finger and guide are dismissed before the click reaches the target.
                GameManager.Instance.guideManager.HideFinger();
                GameManager.Instance.guideManager.Close();
                ExecuteEvents.Execute(results[i].gameObject, data, function);
                return;
            }
        }
    }
}
