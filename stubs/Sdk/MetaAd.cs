// Stand-in for the Meta ad SDK (Meta.Ad): init succeeds; a video ad shows, completes and rewards;
// an interstitial shows and closes. Each calls back through the events of the callback it is given.
using System;
using UnityEngine;

#pragma warning disable CS0067 // OnInitFailed, OnAdClick and OnAdShowFailed are never raised

namespace Meta.Ad
{
    public class InitCallback
    {
        public event Action OnInitSuccess;
        public event Action<int, string> OnInitFailed;

        internal void Success() { OnInitSuccess?.Invoke(); }
    }

    public class VideoAdCallback
    {
        public event Action OnAdShow;
        public event Action OnAdClick;
        public event Action OnAdComplete;
        public event Action OnAdReward;

        internal void Play()
        {
            OnAdShow?.Invoke();
            OnAdComplete?.Invoke();
            OnAdReward?.Invoke();
        }
    }

    public class IAdCallback
    {
        public event Action OnAdShow;
        public event Action<int, string> OnAdShowFailed;
        public event Action OnAdClick;
        public event Action OnAdClose;

        internal void Play()
        {
            OnAdShow?.Invoke();
            OnAdClose?.Invoke();
        }
    }

    public static class MetaAd
    {
        public static void InitSdk(AndroidJavaObject context, string appKey, InitCallback callback) { callback.Success(); }
        public static void ShowVideoAd(int pos, VideoAdCallback callback) { callback.Play(); }
        public static void ShowInterstitialAd(int pos, IAdCallback callback) { callback.Play(); }
    }
}
