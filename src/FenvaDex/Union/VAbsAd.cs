/*
 * Contract for ad backends: one ShowAd taking ad parameters with error and success delegates, plus
 * disposal.
 */
namespace FenvaDex.Union
{
    using System;

    public abstract class VAbsAd : IDisposable
    {
        public abstract void ShowAd(int type, string name, int amount, int adstyle, string rewardTip, Action<int, string> error, Action<int, string, int, int, string> success);

        public abstract void Dispose();
    }
}
