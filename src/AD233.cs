/*
 * Wraps the MetaAd SDK for the ErSanSan channel. Init starts the SDK with the app key and the
 * Android application context. Three show methods request a rewarded video, a video without reward
 * handling, or an interstitial, each at a fixed placement ID. The callbacks log each ad event, and
 * the game's delegate runs only from the rewarded video's reward event.
 */
using FenvaDex.Union;
using UnityEngine;
using Meta.Ad;

public class AD233 : Singeton<AD233>
{
    private const string AppKey = "YOUR_APP_KEY";
    /// <summary>
    /// Set by the init callbacks: true on success, false on failure.
    /// </summary>
    private bool IsSDKInited = false;

    public void Init()
    {
        InitSDK();
    }

    private void InitSDK()
    {
        InitCallback callback = new InitCallback();
        callback.OnInitSuccess += () =>
        {
            Debug.Log("init success result= ok");
            IsSDKInited = true;
        };
        callback.OnInitFailed += (code, msg) =>
        {
            Debug.Log("init error result=" + code + ",msg=" + msg);
            IsSDKInited = false;
        };
        MetaAd.InitSdk(GetApplicationContext(), AppKey, callback);
    }

    public void ShowVideoAd(CallBack callBack)
    {
        Debug.Log("call ShowVideoAd method");
        VideoAdCallback callback = new VideoAdCallback();
        callback.OnAdShow += () =>
        {
            Debug.Log("show video Ad success.");
        };
        callback.OnAdClick += () =>
        {
            Debug.Log("click video Ad.");
        };
        callback.OnAdComplete += () =>
        {
            Debug.Log("video Ad show completed.");
        };
        callback.OnAdReward += () =>
        {
            Debug.Log("Get Ad reward done.");
            // Runs only when the SDK reports a reward, so a video closed without one never invokes
            // callBack; a null callBack is skipped.
            if (callBack != null)
            {
                callBack();
            }
        };
        MetaAd.ShowVideoAd(999000000, callback);
    }

    public void ShowFullScreenAd()
    {
        Debug.Log("call ShowVideoAd method");
        VideoAdCallback callback = new VideoAdCallback();
        callback.OnAdShow += () =>
        {
            Debug.Log("show video Ad success.");
        };
        callback.OnAdClick += () =>
        {
            Debug.Log("click video Ad.");
        };
        callback.OnAdComplete += () =>
        {
            Debug.Log("video Ad show completed.");
        };
        callback.OnAdReward += () =>
        {
            Debug.Log("Get Ad reward done.");
        };
        // Makes the same video call as ShowVideoAd at another placement ID; its reward event only
        // logs.
        MetaAd.ShowVideoAd(999000001, callback);
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("call ShowInterstitialAd method");
        IAdCallback callback = new IAdCallback();
        callback.OnAdShow += () =>
        {
            Debug.Log("interstitial ad show");
        };
        callback.OnAdShowFailed += (code, msg) =>
        {
            Debug.Log("interstitial ad show fail");
        };
        callback.OnAdClick += () =>
        {
            Debug.Log("interstitial ad click");
        };
        callback.OnAdClose += () =>
        {
            Debug.Log("interstitial ad close");
        };
        MetaAd.ShowInterstitialAd(999000003, callback);
    }

    public static AndroidJavaObject GetCurrentActivity()
    {
        // Reads UnityPlayer's static currentActivity; the using block releases the Java class
        // handle after the read.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            return jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public static AndroidJavaObject GetApplicationContext()
    {
        // InitSdk receives the application context, not the activity.
        return GetCurrentActivity().Call<AndroidJavaObject>("getApplicationContext");
    }

}
