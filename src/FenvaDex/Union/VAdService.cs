/*
 * Gives game code one shared entry point for ads; the constructor always builds the Android
 * backend and forwards ShowAd and Dispose to it. Unlike the account facade, a missing backend
 * turns both calls into silent no-ops instead of throwing.
 */
namespace FenvaDex.Union
{
    using System;

    public class VAdService : Singeton<VAdService>
    {
        private VAbsAd _absAd;

        public VAdService()
        {
            _absAd = new VAndroidAd();
        }

        public void ShowAd(int type, string name, int amount, int adstyle, string rewardTip, Action<int, string> error, Action<int, string, int, int, string> success)
        {
            if (_absAd != null)
            {
                _absAd.ShowAd(type, name, amount, adstyle, rewardTip, error, success);
            }
        }

        public void Dispose()
        {
            if (_absAd != null)
            {
                _absAd.Dispose();
            }
        }
    }
}
