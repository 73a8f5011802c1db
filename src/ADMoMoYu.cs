/*
 * Starts an ad SDK, logging any init failure. ShowVideoAd then hands a rewarded fullscreen ad
 * request to AdFunctionScript.
 */
using FenvaDex.Union;
using UnityEngine;

public class ADMoMoYu : Singeton<ADMoMoYu> {
    public void Init() {
        VGameCore.Init(InitSuccess, InitFail);
    }

    static void InitSuccess(VInitSuccessInfo info) {
    }

    static void InitFail(int errCode, string errMessage) {
        Log.D(string.Format("Init Fail errCode = {0}, errMessage = {1}", errCode, errMessage));
    }

    public void ShowVideoAd(CallBack callBack) {
        // The callback is stored before dispatching, so it is in place when the reward arrives.
        Singeton<AdFunctionScript>.Instance.rewardCallBack = callBack;
        Singeton<AdFunctionScript>.Instance.FunctionDispatch("ad_fullscreen_rewarded");
    }
}
