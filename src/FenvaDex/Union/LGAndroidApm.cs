/*
 * Sends exception reports, test crashes and tags to the native SDK core. Each call is queued on
 * the activity's UI thread through runOnUiThread, so every method returns before its native call
 * runs.
 */
namespace FenvaDex.Union
{
    using System;
    using UnityEngine;

    public class LGAndroidApm : LGAbsApm
    {
        public override void ReportException(String stackTrace)
        {
            AndroidJavaRunnable task = new AndroidJavaRunnable(() =>
            {
                try {
                    // The crash type label is fixed, and any exception thrown by the native call
                    // is swallowed inside the task.
                    LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("reportException","unityCrashType", stackTrace);
                } catch(Exception) {}
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override void TriggerCrash()
        {
            AndroidJavaRunnable task = new AndroidJavaRunnable (() =>
            {
                // Unlike ReportException, neither this call nor the tags call has a try/catch
                // around it, so native exceptions are not caught here.
                LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("triggerCrash");
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override void AddApmTags(string key,string value)
        {
            AndroidJavaRunnable task = new AndroidJavaRunnable (() =>
            {
                LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("addApmTags", key, value);
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override void Dispose()
        {
        }
    }
}
