/*
 * Starts Umeng analytics tagged with the current channel's name and logs open_app. On the TapTap
 * channel it also runs the anti-addiction kit: Init with a result callback, then Startup with the
 * device identifier as player id.
 */
using FenvaDex.Union;
using Plugins.AntiAddictionUIKit;
using UnityEngine;


public class UmengManager : Singeton<UmengManager>{
    [HideInInspector]
    public Channel currentChannel = Channel.TapTap;
    public void Init(){
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", currentChannel.ToString());
        Umeng.Analytics.Event("open_app");
        if(currentChannel == Channel.TapTap){
            TapTapAntiAddiction();
        }
    }
    public void TapTapAntiAddiction(){
        string gameID = "YOUR_TAPTAP_GAME_ID";
        bool skipNormalPage = true;
        bool skipUserAgreementPage = true;
        bool skipAccountLogin = true;
        AntiAddictionUIKit.Init(gameID, skipNormalPage, skipUserAgreementPage, skipAccountLogin, (AntiAddictionCallbackData antiAddictionCallbackData) =>{
            int code = antiAddictionCallbackData.code;
            string extras = antiAddictionCallbackData.extras;
            // Code 500 lets the player into the game; 9002 calls this method again, which repeats
            // both Init and Startup. Every other code is only logged.
            switch (code){
                case 500:
                    AntiAddictionUIKit.EnterGame();
                    Debug.Log("玩家登录后判断当前玩家可以进行游戏");
                    break;
                case 1030:
                    break;
                case 9002:
                    TapTapAntiAddiction();
                    Debug.Log("实名过程中点击了关闭实名窗");
                    break;
                default:
                    break;
            }

            Debug.Log("防沉迷code" + code);
        }, (string exception) =>{

        });

        string playerId = SystemInfo.deviceUniqueIdentifier; //玩家id
        AntiAddictionUIKit.Startup(false, playerId);
    }

}
