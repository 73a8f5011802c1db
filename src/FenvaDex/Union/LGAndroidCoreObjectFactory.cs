/*
 * Holds the shared Java handles that every Android wrapper uses: the core SDK class, the log
 * header class and the cached Unity activity. The static readonly classes are created when this
 * type is first touched. Each service getter calls a static Java method on the core class anew and
 * returns a new AndroidJavaObject wrapper every time.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// AndroidJavaClass 工厂
    /// </summary>
    public static class LGAndroidCoreObjectFactory
    {
        //接口报名
        public const string Interface_Init_Callback = "com.ss.union.game.sdk.core.init.callback.LGSdkInitCallback";
        /// <summary>
        /// These interface names match the literals that the proxy constructors pass to
        /// AndroidJavaProxy. The proxies do not read these constants, so a rename must change both
        /// places.
        /// </summary>
        public const string Interface_DeepLink_Callback = "com.ss.union.game.sdk.core.valueAdded.callback.IDeeplinkInnerCallback";
        public const string Interface_RealName_Callback = "com.ss.union.game.sdk.core.realName.callback.LGRealNameCallback";

        public const string Interface_AntiAddiction_Global_Callback = "com.ss.union.game.sdk.core.antiAddiction.callback.LGAntiAddictionGlobalCallback";
        
        /// <summary>
        /// LG-GAME SDK核心类
        /// </summary>
        public static readonly AndroidJavaClass LGSDKCore = new AndroidJavaClass("com.ss.union.game.sdk.v.core.VGameCore");

        /// <summary>
        /// LG-SDK Log 类
        /// </summary>
        public static readonly AndroidJavaClass LGLogHeaderManager = new AndroidJavaClass("com.ss.union.game.sdk.core.applog.header.AppLogHeaderHelper");


        /// <summary>
        /// This is filled on the first GetActivity call, and later calls return the cached object
        /// without asking UnityPlayer again.
        /// </summary>
        private static AndroidJavaObject activity;

        public static AndroidJavaObject GetDebugService()
        {
            return LGSDKCore.CallStatic<AndroidJavaObject>("getDebugService");
        }

        public static AndroidJavaObject GetAddedService()
        {
            return LGSDKCore.CallStatic<AndroidJavaObject>("getAddedService");
        }

        public static AndroidJavaObject GetMediationAdService()
        {
            return LGSDKCore.CallStatic<AndroidJavaObject>("getMediationAdService");
        }

        public static AndroidJavaObject GetActivity()
        {
            if (activity == null)
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                Debug.Log("unityPlayer:" + unityPlayer);
                activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                Debug.Log("unityPlayer activity:" + activity);
            }
            return activity;
        }
    }
}
