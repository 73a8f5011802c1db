/*
 * Contract for the real-name backend: device checks and the real-name page, plus the static global
 * actions that receive every real-name and anti-addiction result.
 */
using System;

namespace FenvaDex.Union
{
    public abstract class VAbsRealName : IDisposable
    {
        public static Action<bool> GlobalRealNameSuccessCallback;
        public static Action<int, string> GlobalRealNameFailCallback;
        public static Action<VAntiAddictionResult> GlobalAntiAddictionCallback;

        public abstract void CheckDeviceRealName(Action<bool, bool> onSuccess = null, Action<int, string> onFail = null);
        public abstract void RealNameAuth();
        public abstract void Dispose();
    }
}
