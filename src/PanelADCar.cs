/*
 * Pops the ad offer up with a scale tween and pauses the game once it has opened; either the
 * reward or the close button resumes time, shrinks the panel and destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class PanelADCar : MonoBehaviour
{
    private ADCar adCar;

    private void Awake()
    {
        adCar = GameObject.Find("CanvasBg").transform.Find("PanelBg/Bg/ImageBg").GetComponentInChildren<ADCar>();
        transform.GetChild(0).localScale = Vector3.zero;
        transform.GetChild(0).DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            transform.Find("ImageMask").gameObject.SetActive(false);
            //暂停游戏
            Time.timeScale = 0;
        });
    }


    public void RewardAD()
    {
        adCar.RewardAD();
        // The reward is granted before the closing tween starts, and Close restores the time scale
        // first.
        Close();
    }

    public void Close()
    {
        //恢复游戏
        Time.timeScale=1;
        transform.Find("ImageMask").gameObject.SetActive(true);
        transform.GetChild(0).DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
