/*
 * Draws an expanding wave over the camera image with a shader material, also while in edit mode.
 * OnRenderImage builds the material lazily and rebuilds it when the shader field changes. If it
 * can't be built, the image is copied through unchanged. Start fades the UI mask out and starts
 * the wave timer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode]
public class ScreenWave : MonoBehaviour
{
    public Shader shader;
    float waveStartTime;
    public float distanceFactor, waveWidth, speed;
    Vector4 startPos;
    Material mat;


    private void OnRenderImage(RenderTexture source, RenderTexture destination)//渲染结果会存储在目标渲染纹理中
    {
        // A null or mismatched material means either the first frame or a changed shader field.
        if (!mat || mat.shader != shader)
        {
            mat = GenerateMaterial(shader);
        }
        if (!mat)
        {
            Debug.Log("MaterialIsNull");
            Graphics.Blit(source, destination);//暂时测试，当不支持渲染图像效果的时候，直接把原图像显示到屏幕上不进行图像防止
            return;
        }

        // The wave radius grows linearly: at speed 0.5, two seconds after Start it is 1.0.
        float dis = (Time.time - waveStartTime) * speed;
        mat.SetFloat("_distance", distanceFactor);
        mat.SetFloat("_waveWidth", waveWidth);
        mat.SetFloat("_waveDis", dis);
        mat.SetVector("_startPos", startPos);



        Graphics.Blit(source, destination, mat);
    }

    Material GenerateMaterial(Shader shader)
    {
        // Returns null when there is no shader or the device can't run it or image effects; the
        // caller then copies the image plainly.
        if (shader == null || !shader.isSupported || !SystemInfo.supportsImageEffects)
            return null;
        Material tempMatrial = new Material(shader);
        tempMatrial.hideFlags = HideFlags.DontSave;//材质被销毁或者关闭场景时不被销毁
        if (tempMatrial && tempMatrial.shader == shader)
        {
            return tempMatrial;
        }
        return null;
    }

    private void Start()
    {
        var mask = GameObject.Find("CanvasUI").transform.Find("Mask").GetComponent<Image>();
        mask.gameObject.SetActive(true);
        // The mask's alpha goes linearly to 0 over 2 seconds, and then the mask is hidden.
        mask.DOFade(0, 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            mask.gameObject.SetActive(false);
        });
        // (0.5, 0.5) puts the wave origin at the screen centre.
        startPos = new Vector4(0.5f, 0.5f, 0, 0);
        waveStartTime = Time.time;
    }
}
