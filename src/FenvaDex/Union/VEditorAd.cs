/*
 * Ad backend that does nothing: ShowAd ignores its arguments and never calls either callback.
 */
namespace FenvaDex.Union
{
    using System;

    public class VEditorAd : VAbsAd
    {
        public override void ShowAd(int type, string name, int amount, int adstyle, string rewardTip, Action<int, string> error, Action<int, string, int, int, string> success)
        {
        }

        public override void Dispose()
        {
        }
    }
}
