/*
 * Gives pop-up panels shared open and close behaviour. OnShow pauses game time and pops the child
 * "Image" in from zero scale. OnClose restores time, disables the panel's Button, shrinks "Image"
 * and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelBase : MonoBehaviour
{
    protected void OnShow()
    {
        Time.timeScale = 0;
        transform.Find("Image").localScale = Vector3.zero;
        transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    protected void OnClose()
    {
        Time.timeScale = 1;
        GetComponent<Button>().interactable = false;
        transform.Find("Image").DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
