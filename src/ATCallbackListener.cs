/*
 * Receives the rewarded-video ad callbacks from the AnyThink SDK and logs each one. Load, no-fill,
 * show and click also send Umeng analytics events. Only the close callback changes game state.
 * When the SDK reports that a reward was earned, it runs the reward callback stored on the game's
 * ad manager. If the game is in the menu state, it then autosaves.
 */
using UnityEngine;
using AnyThinkAds.Api;

internal class ATCallbackListener : ATRewardedVideoListener {
    public void onRewardedVideoAdLoaded(string placementId) {
        Debug.Log("Developer " + "onRewardedVideoAdLoaded" + "------");
        Umeng.Analytics.Event("reward_ad", "reward_ad_loaded");
    }

    public void onRewardedVideoAdLoadFail(string placementId, string code, string message) {
        Debug.Log("Developer " + "onRewardedVideoAdLoadFail" + "------" + ":code" + code + "--" + "message:" + message);
        Umeng.Analytics.Event("reward_ad", "reward_ad_nofill");
    }

    public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "onRewardedVideoAdPlayStart" + "------");
        Umeng.Analytics.Event("reward_ad", "reward_ad_show");
    }
    public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "onRewardedVideoAdPlayEnd" + "------");
    }

    public void onRewardedVideoAdPlayFail(string placementId, string code, string message) {
        Debug.Log("Developer " + "onRewardedVideoAdPlayFail" + "------" + "code:" + code + "---" + "message:" + message);
    }

    public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "onRewardedVideoAdPlayClosed" + "------" + "isReward:" + isReward);
        // The reward is granted only here, on close with isReward true. onReward only logs, so one
        // rewarded viewing runs the stored callback at most once through this listener.
        if (isReward) {
            // If no callback was registered, nothing is granted and no save is made.
            if (GameManager.Instance.adManager.rewardCallBack != null) {
                GameManager.Instance.adManager.rewardCallBack();
                // The autosave runs only in the menu state. In any other state the reward's
                // changes stay in memory and are not written to disk here.
                if (GameManager.Instance.gameStatus == GameStatus.Menu)
                    GameManager.Instance.dataManager.AutoSave();
            }
        }
    }

    public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "onRewardVideoAdPlayClicked" + "------");
        Umeng.Analytics.Event("reward_ad", "reward_ad_click");
    }

    /// <summary>
    /// Only logs. Granting is left to onRewardedVideoAdPlayClosed, so the reward is not applied
    /// twice.
    /// </summary>
    public void onReward(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "onReward" + "------");
    }

    public void startLoadingADSource(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "startLoadingADSource" + "------");
    }

    public void finishLoadingADSource(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "finishLoadingADSource" + "------");
    }

    public void failToLoadADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message) {
        Debug.Log("Developer " + "failToLoadADSource" + "------");
    }

    public void startBiddingADSource(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "startBiddingADSource" + "------");
    }

    public void finishBiddingADSource(string placementId, ATCallbackInfo callbackInfo) {
        Debug.Log("Developer " + "finishBiddingADSource" + "------");
    }

    public void failBiddingADSource(string placementId, ATCallbackInfo callbackInfo, string code, string message) {
        Debug.Log("Developer " + "failBiddingADSource" + "------");
    }
}
