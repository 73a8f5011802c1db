/*
 * Static entry point for the core SDK, like VGameAd and VGameAccount: Init and the agreement pages
 * go to the shared Android core backend (Init also registers the account service's global login
 * callback), the crash tags and the crash trigger to LGApmService.
 */
using System;

namespace FenvaDex.Union
{
    public static class VGameCore
    {
        /// <summary>
        /// The version the SDK reports.
        /// </summary>
        public static string SDK_VERSION
        {
            get { return new LGAndroidDebug().GetSDKVersion(); }
        }

        public static void Init(Action<VInitSuccessInfo> successCallback, Action<int, string> failCallback)
        {
            Singeton<VAndroidCoreBase>.Instance.Init(successCallback, failCallback);
            VGameAccount.AccountService.Init();
        }

        public static void OpenUserProtocol()
        {
            Singeton<VAndroidCoreBase>.Instance.OpenUserProtocol();
        }

        public static void OpenPrivacyProtocol()
        {
            Singeton<VAndroidCoreBase>.Instance.OpenPrivacyProtocol();
        }

        public static void OpenIdentifyProtocol()
        {
            Singeton<VAndroidCoreBase>.Instance.OpenIdentifyProtocol();
        }

        public static void AddApmTags(string key, string value)
        {
            Singeton<LGApmService>.Instance.AddApmTags(key, value);
        }

        public static void TriggerCrash()
        {
            Singeton<LGApmService>.Instance.TriggerCrash();
        }
    }
}
