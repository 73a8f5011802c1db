/*
 * Wraps the SDK's real-name manager. One-off device checks pass a per-call proxy, while
 * InitGlobalCallback installs two long-lived proxies that feed the static global actions this
 * class inherits. Every Java callback is relayed through UnityDispatcher.PostTask. The global
 * proxies read those actions at callback time, so the actions can be assigned or changed after
 * registration. InitGlobalCallback is called from the init success path in VAndroidCoreBase.
 */
using System;
using UnityEngine;

namespace FenvaDex.Union
{
    public class VAndroidRealName : VAbsRealName
    {
        // 实名认证管理
        private static AndroidJavaObject RealNameManager =
            LGAndroidCoreObjectFactory.LGSDKCore.CallStatic<AndroidJavaObject>("getRealNameManager");

        /// <summary>
        /// This is the per-call proxy. The null defaults let a caller supply only one handler, and
        /// a missing handler means that result is dropped.
        /// </summary>
        class LGRealNameCallback : AndroidJavaProxy
        {
            private Action<bool, bool> _onSuccess;
            private Action<int, string> _onFail;

            public LGRealNameCallback(Action<bool, bool> onSuccess = null, Action<int, string> onFail = null) : base(
                "com.ss.union.game.sdk.core.realName.callback.LGRealNameCallback")
            {
                _onSuccess = onSuccess;
                _onFail = onFail;
            }

            public void onSuccess(bool isRealNameValid, bool isAdult)
            {
                if (_onSuccess != null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        _onSuccess(isRealNameValid, isAdult);
                    });
                }
            }

            public void onFail(int errorCode, string errorMsg)
            {
                if (_onFail != null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        _onFail(errorCode, errorMsg);
                    });
                }
            }
        }

        /// <summary>
        /// Both calls use RealNameManager, which the static field initializer fetched from the core
        /// class when this type was first used.
        /// </summary>
        public static void InitGlobalCallback()
        {
            RealNameManager.Call("setAntiAddictionGlobalCallback",new AntiAddictionGlobalCallback());
            RealNameManager.Call("setGlobalRealNameAuthCallback",new LGRealNameGlobalCallback());
        }
        
        class AntiAddictionGlobalCallback : AndroidJavaProxy
        {
            public AntiAddictionGlobalCallback() : base("com.ss.union.game.sdk.core.antiAddiction.callback.LGAntiAddictionGlobalCallback")
            {
            }

            /// <summary>
            /// The error number and message are read through getter methods, but autoPopup and
            /// canPlayTime are read as Java fields, so the Java result must expose both. Codes
            /// -5001 through -5005 pick the limit type, and any other code leaves LimitType at its
            /// default. The result object is filled before posting, and nothing is read when no
            /// global action is set.
            /// </summary>
            public void onTriggerAntiAddiction(AndroidJavaObject authGlobalResult)
            {
                if (GlobalAntiAddictionCallback!=null)
                {
                    int resErrCode = authGlobalResult.Call<int>("getErrNo");
                    String resErrMsg = authGlobalResult.Call<string>("getErrMsg");
                    bool autoPopup = authGlobalResult.Get<bool>("autoPopup");
                    int  canPlayTime = authGlobalResult.Get<int>("canPlayTime");
                    VAntiAddictionResult antiAddictionResult = new VAntiAddictionResult();
                    switch (resErrCode) {
                        case -5001:
                            antiAddictionResult.LimitType = VAntiAddictionLimitType.TeenagerOnlineTimeLimit;
                            break;
                        case -5002:
                            antiAddictionResult.LimitType = VAntiAddictionLimitType.TeenagerInLimitDuration;
                            break;
                        case -5003:
                            antiAddictionResult.LimitType = VAntiAddictionLimitType.GuestRecreate;
                            break;
                        case -5004:
                            antiAddictionResult.LimitType = VAntiAddictionLimitType.GuestExperienceTimeLimit;
                            break;
                        case -5005:
                            antiAddictionResult.LimitType = VAntiAddictionLimitType.PreReminder;
                            break;
                    }
                    antiAddictionResult.CanPlayTime = canPlayTime;
                    antiAddictionResult.AutoPopup = autoPopup;
                    UnityDispatcher.PostTask(() =>
                    {
                        GlobalAntiAddictionCallback(antiAddictionResult);
                    });
                }
            }
        }

        class LGRealNameGlobalCallback : AndroidJavaProxy
        {
            public LGRealNameGlobalCallback() : base("com.ss.union.game.sdk.core.realName.callback.LGRealNameCallback")
            {
            }

            /// <summary>
            /// Only isAdult reaches the global success action and isRealNameValid is not passed on,
            /// whereas the per-call proxy passes both values.
            /// </summary>
            public void onSuccess(bool isRealNameValid, bool isAdult)
            {
                if (GlobalRealNameSuccessCallback!=null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        GlobalRealNameSuccessCallback(isAdult);
                    });
                }
            }

            public void onFail(int errorCode, string errorMsg)
            {
                if (GlobalRealNameFailCallback!=null)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        GlobalRealNameFailCallback(errorCode, errorMsg);
                    });
                }
            }
        }

        public override void CheckDeviceRealName(Action<bool, bool> onSuccess = null, Action<int, string> onFail = null)
        {
            // A new proxy is made for each call, so overlapping checks each report to their own
            // handlers.
            RealNameManager.Call("checkDeviceRealName", new LGRealNameCallback(onSuccess, onFail));
        }

        public override void RealNameAuth()
        {
            // No callback is passed here; the call sends only the cached activity from
            // LGAndroidCoreObjectFactory.
            RealNameManager.Call("realNameAuth",LGAndroidCoreObjectFactory.GetActivity());
        }

        public override void Dispose()
        {
        }
    }
}
