/*
 * Core startup contract that VAndroidCoreBase implements, plus the ID bundle it hands to the init
 * success action.
 */
using System;
using UnityEngine;

namespace FenvaDex.Union
{
    public abstract class VAbsCoreBase : IDisposable
    {
        public abstract void Init(Action<VInitSuccessInfo> successCallback, Action<int, string> failCallback);
        public abstract void Android_StartBrowser(String url);
        public abstract void Android_RegisterDeepLinkInnerCallBack(Action<String> deeplinkFromInnerCallback);
        public abstract void OpenUserProtocol();
        public abstract void OpenPrivacyProtocol();

        public abstract void OpenIdentifyProtocol();

        

        public abstract void Dispose();
    }

    /// <summary>
    /// The Android init success callback fills this by copying its four Java string arguments into
    /// these fields in order.
    /// </summary>
    public class VInitSuccessInfo
    {
        public string DeviceID;
        public string InstallID;
        public string SsID;
        public string UserUniqueID;
    }
}
