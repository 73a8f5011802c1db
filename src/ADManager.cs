/*
 * Routes ad requests to the SDK of the channel that UmengManager reports, and the constructor
 * initializes that SDK. ErSanSan calls go to AD233. Channels other than MoMoYu and ErSanSan use
 * AnyThink and keep a rewarded video preloaded. For MoMoYu, the constructor initializes ADMoMoYu,
 * ShowReward goes to ADMoMoYu, and ShowInter does nothing.
 */
using FenvaDex.Union;
using AnyThinkAds.Api;
using MOMOSDK;
using System.Collections.Generic;
using Umeng;
using UnityEngine;


public class ADManager
{
    public static string appID = "YOUR_APP_ID";//替换应用AppId
    public static string appKey = "YOUR_APP_KEY";//替换应用AppKey
    public static string rewardID = "YOUR_REWARD_PLACEMENT_ID";//激励视频位置id
    public static string interID = "YOUR_INTERSTITIAL_PLACEMENT_ID";//插屏位置id
    /// <summary>
    /// Created on the first load and reused for every later request.
    /// </summary>
    private ATCallbackListener callbackListener;
    private InterstitalCallback callback;

    public CallBack rewardCallBack;

    public ADManager()
    {
        if (Singeton<UmengManager>.Instance.currentChannel == Channel.MoMoYu)
        {
            Singeton<ADMoMoYu>.Instance.Init();
        }
        else if (Singeton<UmengManager>.Instance.currentChannel == Channel.ErSanSan)
        {
            Singeton<AD233>.Instance.Init();
        }
        else
        {
            ATSDKAPI.initSDK(appID, appKey);
            LoadRewardVideo();
        }
    }

    public void LoadRewardVideo()
    {
        if(callbackListener == null)
        {
            callbackListener = new ATCallbackListener();
        }
        ATRewardedVideo.Instance.setListener(callbackListener);//设置视频播放状态监听
        Dictionary<string, string> extra = new Dictionary<string, string>();
        ATRewardedVideo.Instance.loadVideoAd(rewardID, extra);
        // Every load request, including the reloads after a show, records a reward_ad_request
        // analytics event.
        Umeng.Analytics.Event("reward_ad", "reward_ad_request");
    }

    public void ShowReward(CallBack callBack)
    {
        // Stored before the channel check, so it is kept on every channel; the AD233 and ADMoMoYu
        // paths also receive it directly.
        rewardCallBack = callBack;
        if (Singeton<UmengManager>.Instance.currentChannel == Channel.MoMoYu)
        {
            Singeton<ADMoMoYu>.Instance.ShowVideoAd(callBack);
        }
        else if (Singeton<UmengManager>.Instance.currentChannel == Channel.ErSanSan)
        {
            Singeton<AD233>.Instance.ShowVideoAd(callBack);
        }
        else
        {
            // If no video is ready, a load is requested and show is called right away; the load
            // after the show queues the next video.
            if (!ATRewardedVideo.Instance.hasAdReady(rewardID))
            {
                LoadRewardVideo();
            }
            ATRewardedVideo.Instance.showAd(rewardID);
            GameManager.Instance.adManager.LoadRewardVideo();
        }

    }

    public void LoadInter()
    {
        if (callbackListener == null)
        {
            callbackListener = new ATCallbackListener();
        }
        ATInterstitialAd.Instance.setListener(callback);
        Dictionary<string, object> extra = new Dictionary<string, object>();
        ATInterstitialAd.Instance.loadInterstitialAd(interID, extra);
        Umeng.Analytics.Event("inter_ad", "inter_ad_request");
    }

    public void ShowInter()
    {
        if (Singeton<UmengManager>.Instance.currentChannel == Channel.MoMoYu)
        {
        }
        else if (Singeton<UmengManager>.Instance.currentChannel == Channel.ErSanSan)
        {
            Singeton<AD233>.Instance.ShowInterstitialAd();
        }
        else
        {
            // Follows the rewarded pattern: load if nothing is ready, show, then load again for
            // next time.
            if (!ATInterstitialAd.Instance.hasInterstitialAdReady(interID))
            {
                LoadInter();
            }
            ATInterstitialAd.Instance.showInterstitialAd(interID);
            LoadInter();
        }
    }

    public void ShowFullScreenAd()
    {
        // Only the ErSanSan channel has a full-screen ad; on other channels this does nothing.
        if (Singeton<UmengManager>.Instance.currentChannel == Channel.ErSanSan)
        {
            Singeton<AD233>.Instance.ShowFullScreenAd();
        }
    }


}
