/*
 * Contract for the SDK's debug service.
 */
namespace FenvaDex.Union
{
    public abstract class LGAbsDebug
    {
        public abstract void ShowSdkVersion();
        public abstract string GetSDKVersion();
        public abstract void PlayBackgroundMusic();
        public abstract void StopBackgroundMusic();
    }
}
