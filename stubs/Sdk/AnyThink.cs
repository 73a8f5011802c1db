// Stand-in for the AnyThink ad SDK (AnyThinkAds.Api): a load makes the placement ready and reports it
// loaded; a show of a ready placement plays at once (start, then close; a rewarded video closes with
// its reward) and uses the ad up; a show with nothing ready fails.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public class ATCallbackInfo { }
    public class ATRect { }
    public interface ATDownloadAdListener { }
    public interface ATNativeBannerAdListener { }

    public class ATSDKAPI
    {
        /// <summary>
        /// Ignores both keys and does nothing, unlike the AnyThink SDK, which starts its ad
        /// services with them.
        /// </summary>
        public static void initSDK(string appId, string appKey) { }
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
        void startLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishLoadingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failToLoadADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
        void startBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void finishBiddingADSource(string placementId, ATCallbackInfo callbackInfo);
        void failBiddingADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATRewardedVideo
    {
        public static ATRewardedVideo Instance { get; } = new ATRewardedVideo();
        private ATRewardedVideoListener listener;
        private readonly HashSet<string> ready = new HashSet<string>();

        public void setListener(ATRewardedVideoListener listener) { this.listener = listener; }

        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            // A load always succeeds at once and reports loaded before returning; the AnyThink SDK
            // fetches over the network and answers later, possibly with onRewardedVideoAdLoadFail.
            ready.Add(placementId);
            listener?.onRewardedVideoAdLoaded(placementId);
        }

        public bool hasAdReady(string placementId) { return ready.Contains(placementId); }

        public void showAd(string placementId)
        {
            if (!ready.Remove(placementId))
            {
                listener?.onRewardedVideoAdPlayFail(placementId, "-1", "no ad ready");
                return;
            }
            var info = new ATCallbackInfo();
            // Only start and close are raised, close always with isReward true; onReward and
            // onRewardedVideoAdPlayEnd never come, unlike the AnyThink SDK.
            listener?.onRewardedVideoAdPlayStart(placementId, info);
            listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
        }
    }

    public class ATInterstitialAd
    {
        public static ATInterstitialAd Instance { get; } = new ATInterstitialAd();
        private ATInterstitialAdListener listener;
        private readonly HashSet<string> ready = new HashSet<string>();

        public void setListener(ATInterstitialAdListener listener) { this.listener = listener; }

        public void loadInterstitialAd(string placementId, Dictionary<string, object> pairs)
        {
            ready.Add(placementId);
            listener?.onInterstitialAdLoad(placementId);
        }

        public bool hasInterstitialAdReady(string placementId) { return ready.Contains(placementId); }

        public void showInterstitialAd(string placementId)
        {
            if (!ready.Remove(placementId))
            {
                listener?.onInterstitialAdFailedToShow(placementId);
                return;
            }
            var info = new ATCallbackInfo();
            listener?.onInterstitialAdShow(placementId, info);
            listener?.onInterstitialAdClose(placementId, info);
        }
    }
}
