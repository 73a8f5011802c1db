/*
 * Adds a door slide to the base show and hide. On show, the door waits 10 s, then rises by its own
 * height over 5 s; on hide, it slides back to 0 over 5 s.
 */
using DG.Tweening;
using UnityEngine;

public class AdCar_3 : ADCar
{
    private RectTransform rtDoor;
    private Tweener tweenDoor;
    private void Awake()
    {
        rtDoor = transform.Find("DoorMask/ImageDoor").GetComponent<RectTransform>();
    }

    protected override void Show()
    {
        base.Show();
        float height = rtDoor.rect.height;
        tweenDoor = rtDoor.DOAnchorPosY(height, 5).SetEase(Ease.Linear).SetDelay(10);
    }

    protected override void Hide()
    {
        base.Hide();
        tweenDoor.Kill();
        rtDoor.DOAnchorPosY(0, 5).SetEase(Ease.Linear);
    }
}
