/*
 * Starts the SDK in Awake and hands it the two static handlers for setup success and failure. It
 * also installs process-wide login callbacks that log and toast every login result. A successful
 * login also stores the user's OpenID. On setup success the handler logs the device identifiers,
 * reads one A/B config value, sends one custom request header, and logs the ssid.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public class GameInit : MonoBehaviour
    {
        private void Awake()
        {
            Log.D("CurrentSdkVersion : " + VGameCore.SDK_VERSION); 
            VGameCore.Init(InitSuccess, InitFail);

            // 全局登陆成功回调
            VAbsAccount.GlobalLoginSuccessCallback = (user, mode) =>
            {
                Log.D("登录成功---openID:" + user.OpenID);
                MonoSingletonBase<ToastManager>.Instance.ShowToast("登录成功---openID:" + user.OpenID + "---token:" +
                                                                   user.Token);
                // Keeps the OpenID from the latest successful login.
                LiteDataUtil.SetOpenId(user.OpenID);
            };
            // 全局登录失败回调
            VAbsAccount.GlobalLoginFailCallback = (code, msg, mode) =>
            {
                Log.D("登录失败---code:" + code + "---msg:" + msg + "loginMode:" + mode);
                MonoSingletonBase<ToastManager>.Instance.ShowToast("登录失败---code:" + code + "---msg:" + msg +
                                                                   "loginMode:" + mode);
            };
        }

        static void InitSuccess(VInitSuccessInfo InitSuccessInfo)
        {
            //初始化sdk，大概2s左右，此时可以进入首页了
            MonoSingletonBase<ToastManager>.Instance.ShowToast("SDK Init Success");
            Log.D("deviceID = " + InitSuccessInfo.DeviceID
              + "--installID =  " + InitSuccessInfo.InstallID
              + "--ssID = " + InitSuccessInfo.SsID
              + "--userUniqueID=" + InitSuccessInfo.UserUniqueID);
        
            Debug.Log("AbConfig:" + Singeton<LGAppLogService>.Instance.GetAbConfig("test_target", "defaultValue"));
            //设置请求头参数
            var headerInfos = new System.Collections.Generic.Dictionary<string, object>();
            headerInfos.Add("headerkey_test","headerValue_test");
            Singeton<LGAppLogService>.Instance.SetHeaderInfo(headerInfos);

            Debug.Log("onIdLoaded ssid" + Singeton<LGAppLogService>.Instance.GetSsid());
        }
        static void InitFail(int errCode, string errMessage)
        {
            // One formatted string is used for both the log and the toast, so the two always
            // match, e.g. "Init Fail errCode = 5, errMessage = x".
            string toast = string.Format("Init Fail errCode = {0}, errMessage = {1}", errCode, errMessage);
            Log.D(toast);
            MonoSingletonBase<ToastManager>.Instance.ShowToast(toast);
        }
    }
}
