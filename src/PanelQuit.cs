/*
 * Quit confirmation. Awake sets the time scale to 0 and pops the first child in from zero scale,
 * hiding ImageMask when done. Close restores the time scale, shows the mask again and shrinks the
 * child before destroying the panel. BackToStart restores the time scale, logs an analytics event
 * and restarts the current day.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelQuit : MonoBehaviour
{

    private void Awake()
    {
        Time.timeScale = 0;
        transform.GetChild(0).localScale = Vector3.zero;
        transform.GetChild(0).DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            transform.Find("ImageMask").gameObject.SetActive(false);
        });
    }

    public void BackToStart()
    {
        // The time scale is set back to 1 before the restart because Awake set it to 0.
        Time.timeScale = 1;
        Umeng.Analytics.Event("quit_game");
        GameManager.Instance.RestartToday();
    }

    public void Close()
    {
        Time.timeScale = 1;
        transform.Find("ImageMask").gameObject.SetActive(true);
        transform.GetChild(0).DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
