/*
 * Reports whether the app is running as an Android or iOS player by comparing
 * Application.platform.
 */
#region

using UnityEngine;

#endregion

namespace FenvaDex.Union
{
    public static class PlatformUtil
    {
        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsIos()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
}
