/*
 * Routes analytics calls to native Android classes over JNI. Flush, the user-ID setter and header
 * info are queued on the UI thread, with exceptions swallowed. The ID getters and the A/B lookup
 * call the native class synchronously on the caller's thread. Event reporting goes through a
 * separate manager's getInstance object, and common header fields go through
 * LGAndroidCoreObjectFactory.LGLogHeaderManager; both are called directly, with no exception
 * handling.
 */
namespace FenvaDex.Union
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LGAndroidAppLog : LGAbsApplog
    {
        /// <summary>
        /// Creates a new AndroidJavaClass on every call rather than caching one.
        /// </summary>
        private static AndroidJavaClass GetLogManager()
        {
            return new AndroidJavaClass("com.fenvadex.applog.AppLog");
        }
        
        public override void Android_Flush()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return;
            }

            // The runnable captures the class reference and runs later on the UI thread, where
            // exceptions are ignored.
            AndroidJavaRunnable task = new AndroidJavaRunnable(() =>
            {
                try
                {
                    logManager.CallStatic("flush");
                }
                catch (Exception)
                {
                    // ignored
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override void SetUserUniqueID(string id)
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return;
            }

            AndroidJavaRunnable task = new AndroidJavaRunnable(() =>
            {
                try
                {
                    logManager.CallStatic("setUserUniqueID", id);
                }
                catch (Exception)
                {
                    // ignored
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override void SetHeaderInfo(Dictionary<string, object> custom)
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null || custom == null)
            {
                return;
            }

            // Values are converted with ToString, so the native side receives only strings, for
            // example 5 arrives as "5"; a null value throws NullReferenceException here, before
            // any task is queued.
            var map = new AndroidJavaObject("java.util.HashMap");
            foreach (KeyValuePair<string, object> kv in custom)
            {
                // Keys are unique because they come from a Dictionary; the map is filled on the
                // calling thread and only used inside the task.
                map.Call<string>("put", kv.Key, kv.Value.ToString());
            }

            var task = new AndroidJavaRunnable(() =>
            {
                try
                {
                    logManager.CallStatic("setHeaderInfo", map);
                }
                catch (Exception)
                {
                }
                map.Dispose();
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override string GetAbConfig(string key, string defaultValue)
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            // A synchronous JNI call; a null from native is turned into an empty string, so this
            // method never returns null.
            string result = logManager.CallStatic<string>("getAbConfig", key, defaultValue);
            if (result != null)
            {
                return result;
            }

            return string.Empty;
        }

        public override void OnEventV3(string label, string paramJson)
        {
            // Uses a different native class and its getInstance object, and runs without the
            // UI-thread hop or exception handling used by the methods above.
            AndroidJavaClass appLog = new AndroidJavaClass("com.ss.union.game.sdk.core.applog.AppLogManager");
            AndroidJavaObject instance = appLog.CallStatic<AndroidJavaObject>("getInstance");
            instance.Call("onEventV3", label, paramJson);
            instance.Dispose();
            appLog.Dispose();
        }

        public override string GetDid()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            // The native result is returned as it comes, so a null reaches the caller, unlike in
            // GetAbConfig.
            return logManager.CallStatic<string>("getDid");
        }

        public override string GetUdid()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            return logManager.CallStatic<string>("getUdid");
        }

        public override string GetIid()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            return logManager.CallStatic<string>("getIid");
        }

        public override string GetSsid()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            return logManager.CallStatic<string>("getSsid");
        }

        public override string GetUserUniqueID()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            return logManager.CallStatic<string>("getUserUniqueID");
        }

        public override string GetClientUdid()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            return logManager.CallStatic<string>("getClientUdid");
        }

        public override string GetOpenUdid()
        {
            AndroidJavaClass logManager = GetLogManager();
            if (logManager == null)
            {
                return string.Empty;
            }

            return logManager.CallStatic<string>("getOpenUdid");
        }

        public override void SetCommonHeader(string key, string value)
        {
            // The header setters call the header manager immediately on the current thread, with
            // no exception handling.
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setCommonHeader",key,value);
        }

        public override void RemoveCommonHeader(string key)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("removeCommonHeader",key);
        }

        public override void SetChannel(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setChannel",value);
        }

        public override void SetZoneID(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setZoneID",value);
        }

        public override void SetServerID(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setServerID",value);
        }

        public override void SetSdkOpenId(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setSdkOpenId",value);
        }

        public override void SetUserType(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setUserType",value);
        }

        public override void SetRoleID(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setRoleID",value);
        }

        public override void SetUserLevel(string value)
        {
            LGAndroidCoreObjectFactory.LGLogHeaderManager.CallStatic("setUserLevel",value);
        }

        public override void Dispose()
        {
        }
    }
}
