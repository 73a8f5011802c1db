/*
 * Bridges the shared core interface to the Android SDK. Init and the three agreement pages queue
 * their Java calls onto the activity's UI thread with runOnUiThread, while the browser and
 * deep-link calls go straight to the added-value service object. Java calls back through
 * AndroidJavaProxy classes, whose methods relay results via UnityDispatcher.PostTask. A successful
 * init also registers the global real-name and anti-addiction callbacks in VAndroidRealName, so
 * those callbacks are only in place after init succeeds.
 */
using System;
using System.Timers;
using FenvaDex.Union;
using UnityEngine;

namespace FenvaDex.Union
{
    public class VAndroidCoreBase : VAbsCoreBase
    {
        public override void Init(Action<VInitSuccessInfo> successCallback, Action<int, string> failCallBack)
        {
            // The SDK's static init receives the activity and the callback proxy, and it runs
            // inside this runnable so the Java side starts on the UI thread. Any exception thrown
            // there is caught inside the runnable and reported to failCallBack with code -1, as
            // the SDK's own onInitFailed would be.
            AndroidJavaRunnable init  = delegate () {
                try
                {

                    var callback = new SDKInitCallback(successCallback, failCallBack);
                    LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("init", LGAndroidCoreObjectFactory.GetActivity(), callback);
                }
                catch (Exception e)
                {
                    if (failCallBack != null)
                    {
                        UnityDispatcher.PostTask(() =>
                        {
                            failCallBack(-1, e.Message);
                        });
                    }
                }
            };

            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread",init);

           
        }

        public override void Android_StartBrowser(string url)
        {
            // Unlike the page-opening calls, this runs on the calling thread rather than through
            // runOnUiThread.
            LGAndroidCoreObjectFactory.GetAddedService().Call("startBrowser",  url);
        }
        
        public override void Android_RegisterDeepLinkInnerCallBack(Action<string> deeplinkFromInnerCallback)
        {
            // Each call wraps the action in a new proxy and hands that proxy to the SDK, and the
            // proxy keeps the delegate alive for the Java side.
            LGAndroidCoreObjectFactory.GetAddedService().Call("registerDeeplinkInnerCallback", new  DeepLinkInnerCallback(deeplinkFromInnerCallback));
        }

        /// <summary>
        /// 打开用户协议
        /// </summary>
        public override void OpenUserProtocol()
        {
            AndroidJavaRunnable init  = delegate ()
            {
                try
                {
                    LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("openUserProtocol");
            
                }
                catch (Exception e)
                {
                
                }
            };
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread",init);
        }

        /// <summary>
        /// 打开隐私协议
        /// </summary>
        public override void OpenPrivacyProtocol()
        {
            AndroidJavaRunnable init  = delegate ()
            {
                   try
                   {
                       LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("openPrivacyProtocol");
                   }
                   catch (Exception e)
                   {
                    
                   }
            };
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread",init);
        }

        public override void OpenIdentifyProtocol()
        {
            AndroidJavaRunnable init  = delegate ()
            {
                try
                {
                    LGAndroidCoreObjectFactory.LGSDKCore.CallStatic("openIdentifyProtocol");
                }
                catch (Exception e)
                {
                }
            };
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread",init);
        }

        private class DeepLinkInnerCallback : AndroidJavaProxy
        {
            private Action<string> deeplinkFromInnerCallback;
            /// <summary>
            /// The base string names the Java interface this proxy implements. It equals
            /// Interface_DeepLink_Callback in LGAndroidCoreObjectFactory but is written out here
            /// rather than read from that constant.
            /// </summary>
            public DeepLinkInnerCallback(Action<string> deeplinkFromInnerCallback) : base("com.ss.union.game.sdk.core.valueAdded.callback.IDeeplinkInnerCallback")
            {
                this.deeplinkFromInnerCallback = deeplinkFromInnerCallback;
            }

            /// <summary>
            /// Java calls this through the proxy, so the method name and its single string
            /// parameter must match the interface. When no action was given, the link is dropped
            /// without notice.
            /// </summary>
            public void deeplinkFromInner(String message)
            {
                if (deeplinkFromInnerCallback!=null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        deeplinkFromInnerCallback(message);
                    });
                }
            }
        }
        private class SDKInitCallback : AndroidJavaProxy
        {
            private Action<VInitSuccessInfo> _successCallback;
            private Action<int, string> _failCallback;

            public SDKInitCallback(Action<VInitSuccessInfo> successCallback, Action<int, string> failCallback) :
                base("com.ss.union.game.sdk.core.init.callback.LGSdkInitCallback")
            {
                _successCallback = successCallback;
                _failCallback = failCallback;
            }

            /// <summary>
            /// The four IDs are copied into a fresh VInitSuccessInfo before posting, so the queued
            /// action reads its own object. InitGlobalCallback runs whether or not a success action
            /// was supplied.
            /// </summary>
            public void onInitSuccess(string deviceID, string installID, string ssID, string uuID)
            {
                if (_successCallback != null)
                {
                    VInitSuccessInfo successInfo = new VInitSuccessInfo();
                    successInfo.DeviceID = deviceID;
                    successInfo.InstallID = installID;
                    successInfo.SsID = ssID;
                    successInfo.UserUniqueID = uuID;
                    UnityDispatcher.PostTask(() =>
                    {
                        _successCallback(successInfo);
                    });
                    
                

                }
                VAndroidRealName.InitGlobalCallback();
            }

            public void onInitFailed(int errCode, string errMessage)
            {
                if (_failCallback != null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        _failCallback(errCode, errMessage);
                    });
                }
            }
        }

        public override void Dispose()
        {
        }
    }
}
