/*
 * Shows ads on Android by calling the native ad service on the activity's UI thread and turning
 * the native listener's calls back into C# delegates. ShowAd wraps the two delegates in an
 * AndroidJavaProxy. The native side then calls onError or onSuccess on that proxy, and each of
 * these posts the delegate call through UnityDispatcher.PostTask instead of running it inside the
 * Java callback.
 */
namespace FenvaDex.Union
{
    using System;
    using UnityEngine;

    public class VAndroidAd : VAbsAd
    {
        public override void ShowAd(int type, string name, int amount, int adstyle, string rewardTip, Action<int, string> error, Action<int, string, int, int, string> success)
        {
            // Queued through runOnUiThread, so ShowAd returns before the native showAd call runs.
            var task = new AndroidJavaRunnable(() =>
            {
                try
                {
                    var callback = new AdShowCallback(error, success);
                    VAndroidAdObjectFactory.GetAdService().Call("showAd", type, name, amount, adstyle, rewardTip, callback);
                }
                catch (Exception e)
                {
                    // Failures while building the proxy or calling the service are logged and
                    // reported to error with code -1, so the caller still receives a result.
                    Log.E("Show Ad exception " + e);
                    if (error != null)
                    {
                        UnityDispatcher.PostTask(() =>
                        {
                            error.Invoke(-1, e.Message);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", task);
        }

        public override void Dispose()
        {
        }

        private sealed class AdShowCallback : AndroidJavaProxy
        {
            private Action<int, string> _OnError;

            private Action<int, string, int, int, string> _OnSuccess;

            /// <summary>
            /// The base constructor names the native listener interface, so onError and onSuccess
            /// below must match that interface's method names and parameter types exactly for
            /// native calls to reach them.
            /// </summary>
            public AdShowCallback(Action<int, string> error, Action<int, string, int, int, string> success) : base("com.ss.union.game.sdk.v.ad.callback.IAdListener")
            {
                _OnError = error;
                _OnSuccess = success;
            }

            public void onError(int code, string message)
            {
                if (_OnError != null)
                {
                    // The code and message are captured now, and the delegate runs later when the
                    // dispatcher executes the posted task.
                    UnityDispatcher.PostTask(() =>
                    {
                        _OnError.Invoke(code, message);
                    });
                }
            }

            public void onSuccess(int type, string name, int amount, int adstyle, string rewardTip)
            {
                if (_OnSuccess != null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        _OnSuccess.Invoke(type, name, amount, adstyle, rewardTip);    
                    });
                }
            }
        }
    }
}
