/*
 * Keeps the camera button hidden until item 150 is unlocked, then slides it into view. A click
 * hands off to the ButtonShareTest on the same object to capture and share the screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonCamera : MonoBehaviour, IPointerClickHandler
{
    private void Awake()
    {
        if (!GameManager.Instance.dataManager.itemStatusTable.ContainsKey(150))
        {
            gameObject.SetActive(false);
            // The listener is registered only while the item is still locked, so owned items never
            // wait for the event.
            EventCenter.AddListener<int>(EventType.Unlock, Unlock);
        }
    }

    void Unlock(int id)
    {
        if (id == 150)
        {
            var posY = transform.localPosition.y;
            // Offsets the button 200 units above its resting height before showing it; the
            // half-second tween that follows returns it to posY.
            transform.DOLocalMoveY(posY + 200, 0f);
            gameObject.SetActive(true);
            transform.DOLocalMoveY(posY, .5f);
            // Unsubscribing after the first matching unlock keeps later Unlock events from
            // replaying the slide.
            EventCenter.RemoveListener<int>(EventType.Unlock,Unlock);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GetComponent<ButtonShareTest>().ShareBtnPress();
    }
}
