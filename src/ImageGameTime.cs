/*
 * Drives the day clock. Each frame it turns the pointer from the game time, and when the game's
 * closed flag changes it plays a sun-to-moon sequence; the NextDay event plays that sequence
 * backwards.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageGameTime : MonoBehaviour
{

    private Transform pointer;
    bool isClose = false;
    private Transform moonBg;
    private Transform sun;
    private Sequence sequence;
    private void Awake()
    {
        pointer = transform.Find("ImagePointer");
        moonBg = transform.Find("ImageMoonBg");
        sun = transform.Find("ImageSun");
      

        // The sequence is built once, kept from auto-killing, and paused, so it can be restarted
        // and reversed every day and is killed only in OnDestroy.
        sequence = DOTween.Sequence();
        sequence.SetAutoKill(false);
        sequence.Pause();
        sequence.Append(sun.DOScale(Vector3.zero, 1).SetEase(Ease.InOutElastic));
        sequence.Append(moonBg.DORotate(Vector3.zero, 0.5f));
        EventCenter.AddListener(EventType.NextDay,TimeReset);
    }

    void Update()
    {
        // Time 540 maps to 45 degrees, and each 480 times the open-time multiplier turns 180
        // degrees clockwise; with a multiplier of 1, time 780 gives -(240/480)*180+45 = -45.
        pointer.rotation = Quaternion.Euler(0, 0, -(GameManager.Instance.gameTime - 540) / (480 * GameManager.Instance.dataManager.mulDict[MulType.OpenTimeMul]) * 180 + 45);


       
        // Any change of the flag, whether open to closed or back, restarts the sequence.
        if (isClose != GameManager.Instance.isClose)
        {
            isClose = GameManager.Instance.isClose;
            ChangeToNight();
        }
    }

   private void ChangeToNight()
    {
        sequence.Restart();
    }

    private void TimeReset()
    {
        // The local flag is cleared, so if GameManager.isClose is still true, the next Update
        // restarts the sequence.
        sequence.PlayBackwards();
        isClose = false;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.NextDay, TimeReset);
        sequence.Kill();
    }
}
