/*
 * Captures the screen, shows it in the share panel, then captures the screen again with that panel
 * on top. It saves the second capture as a PNG and passes its path to an Android activity method.
 * isProcessing blocks new captures until the app regains focus after the share. OnApplicationFocus
 * clears the preview on every focus change.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class ButtonShareTest : MonoBehaviour {
    /// <summary>
    /// Set while a share is running and cleared only after focus returns; both public entry points
    /// check it.
    /// </summary>
    private bool isProcessing;
    /// <summary>
    /// Last value reported to OnApplicationFocus; the coroutine's final wait polls it.
    /// </summary>
    bool isFocus;
    RawImage image;
    GameObject panelShare;
    void Start()
    {
        panelShare = GameManager.Instance.uiManager.canvasUI.transform.Find("PanelShare").gameObject;
        image = panelShare.transform.Find("Image/RawImage").GetComponent<RawImage>();
    }
    public void ShareBtnPress()
    {
        if (!isProcessing) StartCoroutine(ShareScreenshot());
    }
    
    public void SharePicture()
    {
        if (!isProcessing)
        {
            StartCoroutine(ShareScreenshot());
            Umeng.Analytics.Event("book_page", "book_page_picture_share");
        }
    }
 
 
    private IEnumerator ShareScreenshot()
    {
        // ReadPixels copies from the current render target, so the capture must wait until the
        // frame has finished rendering.
        yield return new WaitForEndOfFrame();
        isProcessing = true;
 
        //生成分享图片
        yield return new WaitForEndOfFrame();
        var width = Screen.width;
        var height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        panelShare.transform.SetAsLastSibling();
        image.texture = tex;
        panelShare.SetActive(true);
        // Compressed only after it has been assigned to the preview; the saved PNG comes from the
        // second capture, not from this texture.
        tex.Compress(false);
        
        // One frame later the screen shows the share panel over the first capture, and that
        // composite is what gets encoded and saved.
        yield return new WaitForEndOfFrame();
        Texture2D texstep = new Texture2D(width, height, TextureFormat.RGB24, false);
        texstep.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texstep.Apply();

        byte[] bytes = texstep.EncodeToPNG();
        Destroy(texstep);
        File.WriteAllBytes(Application.persistentDataPath + "/screencapture.png", bytes);
        string destination = Path.Combine(Application.persistentDataPath, "screencapture.png");
        yield return new WaitForSecondsRealtime(1f);

        // Through Unity's Android bridge, gets the running activity and calls its Java method
        // TestShare with the saved file's path.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用java类
        currentActivity.Call("TestShare", destination);
        yield return new WaitForSecondsRealtime(1f);
        // Returning from the share UI restores focus and sets isFocus, which is what finally
        // allows another share.
        yield return new WaitUntil(() => isFocus);
        isProcessing = false;
    }
    /// <summary>
    /// Runs on both focus loss and gain, so the preview panel is hidden and its material reset
    /// whenever the app leaves or returns.
    /// </summary>
    private void OnApplicationFocus(bool focus) 
    {
        isFocus = focus;
        image.material = image.defaultMaterial;
        panelShare.SetActive(false);
    }
}
