/*
 * Holds the native ad entry class and fetches its ad service object, on which VAndroidAd calls
 * showAd.
 */
namespace FenvaDex.Union
{
    using UnityEngine;

    public class VAndroidAdObjectFactory
    {
        public const string Interface_Ad_Show_Callback = "com.ss.union.game.sdk.v.ad.callback.IAdListener";

        /// <summary>
        /// A static readonly initializer, so this is created once when the type initializes and
        /// reused by every GetAdService call.
        /// </summary>
        public static readonly AndroidJavaClass VAdManager = new AndroidJavaClass("com.ss.union.game.sdk.v.ad.VGameAd");

        public static AndroidJavaObject GetAdService()
        {
            return VAdManager.CallStatic<AndroidJavaObject>("getAdService");
        }
    }
}
