/*
 * Small public hooks that hide, re-centre, shake or destroy the object they are on.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public void Deactive()
    {
        gameObject.SetActive(false);
    }

    public void ResetPos()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    public void ShakeCamera()
    {
        GetComponent<RectTransform>().DOShakeAnchorPos(0.3f, 100, 10, 90);
        var canvas = GameObject.Find("CanvasGamePlay").GetComponent<Canvas>();
        // In screen-space-camera mode the canvas follows the camera. It is put in world space
        // while the camera shakes so the UI visibly moves, then switched back when the shake
        // completes.
        canvas.renderMode = RenderMode.WorldSpace;
        Camera.main.DOShakePosition(0.3f, 1, 10, 90).OnComplete(delegate {
            GameObject.Find("CanvasGamePlay").GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        });
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

}
