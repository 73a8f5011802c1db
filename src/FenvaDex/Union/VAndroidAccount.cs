/*
 * Wraps a Java account service fetched when the object is constructed and forwards each account
 * action to it. Every action except IsVisitor is wrapped in an AndroidJavaRunnable and posted to
 * the activity's UI thread, so the Java call runs there and the C# method returns before it
 * happens. Results come back through nested AndroidJavaProxy classes that implement Java callback
 * interfaces, and each proxy hands its work to UnityDispatcher.PostTask instead of calling the
 * handler directly. Login, switch and bind report only through the single global proxy that Init
 * registers, so Init has to run before those calls can report anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenvaDex.Union
{
    public class VAndroidAccount : VAbsAccount
    {
        /// <summary>
        /// Fetched once per instance by a static call on the Java class held in
        /// VAndroidAccountObjectFactory, and reused by every method below.
        /// </summary>
        private AndroidJavaObject AccountService = VAndroidAccountObjectFactory.V_SDK_Account.CallStatic<AndroidJavaObject>("getAccountService");

        /// <summary>
        /// Registers the one proxy that receives all login, switch and bind outcomes; those methods
        /// pass no callback of their own, so without this registration their results have no route
        /// back into C#.
        /// </summary>
        public void Init()
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("setGlobalLoginCallback", new GlobalLoginCallback());
                }
                catch
                {
                    // ignored
                }
            });
            // The runnable executes later on the Android UI thread, so Init returns before the
            // registration has taken place.
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }


        public override void NormalLogin()
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    // The current activity is the only argument; the outcome is delivered to
                    // GlobalLoginCallback, not returned here.
                    AccountService.Call("loginNormal", LGAndroidCoreObjectFactory.GetActivity());
                }
                catch (Exception e)
                {
                    if (GlobalLoginFailCallback != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            GlobalLoginFailCallback(-1, e.Message, VLoginInvokeMode.NormalLogin);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        /// <summary>
        /// As with NormalLogin, the result arrives through GlobalLoginCallback together with the
        /// mode parsed from its apiLoginType.
        /// </summary>
        public override void SwitchAccount()
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("switchAccount", LGAndroidCoreObjectFactory.GetActivity());
                }
                catch (Exception e)
                {
                    if (GlobalLoginFailCallback != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            GlobalLoginFailCallback(-1, e.Message, VLoginInvokeMode.SwitchAccount);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        /// <summary>
        /// Bind results also arrive as a global login event rather than through a dedicated
        /// callback.
        /// </summary>
        public override void VisitorBindAccount()
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("visitorBindAccount", LGAndroidCoreObjectFactory.GetActivity());
                }
                catch (Exception e)
                {
                    if (GlobalLoginFailCallback != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            GlobalLoginFailCallback(-1, e.Message, VLoginInvokeMode.AccountBind);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        /// <summary>
        /// Unlike the other members, this calls Java directly on whichever thread invokes it and
        /// waits for the returned boolean.
        /// </summary>
        public override bool IsVisitor() => AccountService.Call<bool>("isVisitor");

        /// <summary>
        /// A new proxy is built for each request, so each caller's handlers stay separate from
        /// those of other pending queries.
        /// </summary>
        public override void QueryAccountInfo(Action<Dictionary<string, object>> onSuccess, Action<int, string> onFail)
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("queryAccountInfo", new QueryAccountInfoCallBack(onSuccess, onFail));
                }
                catch (Exception e)
                {
                    if (onFail != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            onFail(-1, e.Message);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        /// <summary>
        /// No nickname is passed in; only the handlers go to Java, and onSuccess later receives the
        /// nickname that the Java side reports.
        /// </summary>
        public override void UpdateNickname(Action<string> onSuccess, Action<int, string> onFail)
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("updateNickName", new UpdateNicknameCallBack(onSuccess, onFail));
                }
                catch (Exception e)
                {
                    if (onFail != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            onFail(-1, e.Message);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        public override void CloseAccount(Action<string> onSuccess, Action<int, string> onFail)
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("closeAccount", new CloseAccountCallBack(onSuccess, onFail));
                }
                catch (Exception e)
                {
                    if (onFail != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            onFail(-1, e.Message);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        /// <summary>
        /// onSuccess receives the user parsed from the object Java returns after unbinding, which
        /// is null if Java passes null.
        /// </summary>
        public override void UnBind(Action<VUser> onSuccess, Action<int, string> onFail)
        {
            AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
            {
                try
                {
                    AccountService.Call("unBind", new UnbindCallBack(onSuccess, onFail));
                }
                catch (Exception e)
                {
                    if (onFail != null)
                    {
                        UnityDispatcher.PostTask(delegate
                        {
                            onFail(-1, e.Message);
                        });
                    }
                }
            });
            LGAndroidCoreObjectFactory.GetActivity().Call("runOnUiThread", runnable);
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// GlobalLoginSuccessCallback and GlobalLoginFailCallback are reached here without an outer
        /// instance, so they are static and shared by every VAndroidAccount.
        /// </summary>
        private sealed class GlobalLoginCallback : AndroidJavaProxy
        {
            public GlobalLoginCallback() : base("com.ss.union.game.sdk.account.callback.LGGlobalLoginCallback")
            {
            }

            public void onSuccess(AndroidJavaObject user, int apiLoginType)
            {
                // If no handler is set at the moment Java calls in, the result is dropped rather
                // than queued.
                if (GlobalLoginSuccessCallback != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        // Parsing happens inside the posted task, so the Java user object is read
                        // when the task runs, not on the thread that delivered it.
                        GlobalLoginSuccessCallback(VAndroidAccountUtil.ParseAndroidObj(user), VAndroidAccountUtil.ParseLoginMode(apiLoginType));
                    });
                }
            }

            public void onFail(AndroidJavaObject result, int apiLoginType)
            {
                if (GlobalLoginFailCallback != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        // Code and message are read through the Java result's getCode and getMsg
                        // methods, also inside the task.
                        int code = result.Call<int>("getCode");
                        string message = result.Call<string>("getMsg");
                        GlobalLoginFailCallback(code, message, VAndroidAccountUtil.ParseLoginMode(apiLoginType));
                    });
                }
            }
        }

        /// <summary>
        /// Method names and parameter lists in these proxies must match the Java interface, because
        /// AndroidJavaProxy dispatches by name; renaming onQuerySuccess would stop it being called.
        /// </summary>
        private sealed class QueryAccountInfoCallBack : AndroidJavaProxy
        {
            private Action<Dictionary<string, object>> _onSuccess;

            private Action<int, string> _onFail;

            public QueryAccountInfoCallBack(Action<Dictionary<string, object>> onSuccess, Action<int, string> onFail) : base("com.ss.union.game.sdk.account.callback.IQueryAccountInfoCallback")
            {
                _onSuccess = onSuccess;
                _onFail = onFail;
            }

            public void onQuerySuccess(string json)
            {
                if (_onSuccess != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        // The cast uses as, so a JSON value that is not an object reaches the
                        // handler as null instead of throwing.
                        _onSuccess(Json.Deserialize(json) as Dictionary<string, object>);
                    });
                }
            }

            public void onFail(int code, string message)
            {
                if (_onFail != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onFail(code, message);
                    });
                }
            }
        }

        /// <summary>
        /// Holds the handlers of one UpdateNickname call.
        /// </summary>
        private sealed class UpdateNicknameCallBack : AndroidJavaProxy
        {
            private Action<string> _onSuccess;

            private Action<int, string> _onFail;

            public UpdateNicknameCallBack(Action<string> onSuccess, Action<int, string> onFail) : base("com.ss.union.game.sdk.account.callback.INickNameUpdate")
            {
                _onSuccess = onSuccess;
                _onFail = onFail;
            }

            public void onSuccess(string nickName)
            {
                if (_onSuccess != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onSuccess(nickName);
                    });
                }
            }

            public void onFail(int code, string message)
            {
                if (_onFail != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onFail(code, message);
                    });
                }
            }
        }

        /// <summary>
        /// Holds the handlers of one CloseAccount call; success delivers only a message string.
        /// </summary>
        private sealed class CloseAccountCallBack : AndroidJavaProxy
        {
            private Action<string> _onSuccess;
            private Action<int, string> _onFail;

            public CloseAccountCallBack(Action<string> onSuccess, Action<int, string> onFail) : base("com.ss.union.game.sdk.account.callback.ICloseAccountCallback")
            {
                _onSuccess = onSuccess;
                _onFail = onFail;
            }

            public void onSuccess(string message)
            {
                if (_onSuccess != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onSuccess(message);
                    });
                }
            }

            public void onFail(int code, string message)
            {
                if (_onFail != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onFail(code, message);
                    });
                }
            }
        }

        private sealed class UnbindCallBack : AndroidJavaProxy
        {
            private Action<VUser> _onSuccess;
            private Action<int, String> _onFail;

            public UnbindCallBack(Action<VUser> onSuccess, Action<int, String> onFail) : base("com.ss.union.game.sdk.account.callback.IUnbindAccountCallback")
            {
                _onSuccess = onSuccess;
                _onFail = onFail;
            }

            /// <summary>
            /// The unbind interface calls onUnbindSuccess, not onSuccess, so this name has to stay
            /// as it is.
            /// </summary>
            public void onUnbindSuccess(AndroidJavaObject user)
            {
                if (_onSuccess != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onSuccess(VAndroidAccountUtil.ParseAndroidObj(user));
                    });
                }
            }

            public void onFail(int code, string message)
            {
                if (_onFail != null)
                {
                    UnityDispatcher.PostTask(delegate
                    {
                        _onFail(code, message);
                    });
                }
            }
        }
    }
}
