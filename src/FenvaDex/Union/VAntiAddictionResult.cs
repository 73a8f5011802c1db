/*
 * What the anti-addiction global callback receives: the limit, the play time left and whether the
 * SDK shows its own popup.
 */
namespace FenvaDex.Union
{
    public class VAntiAddictionResult
    {
        public VAntiAddictionLimitType LimitType;
        public int CanPlayTime;
        public bool AutoPopup;
    }
}
