/*
 * Forwards debug actions to the SDK's debug service. Each method fetches that service again
 * through LGAndroidCoreObjectFactory.GetDebugService and calls the Java method of the same name,
 * and GetSDKVersion returns the Java string unchanged.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public class LGAndroidDebug : LGAbsDebug
    {
        public override void ShowSdkVersion()
        {
            LGAndroidCoreObjectFactory.GetDebugService().Call("showSdkVersion");
        }

        public override  string GetSDKVersion()
        {
            return  LGAndroidCoreObjectFactory.GetDebugService().Call<string>("getSdkVersion");
        }

        public override void PlayBackgroundMusic()
        {
            LGAndroidCoreObjectFactory.GetDebugService().Call("playBackgroundMusic");
        }

        public override void StopBackgroundMusic()
        {
            LGAndroidCoreObjectFactory.GetDebugService().Call("stopBackgroundMusic");
        }
    }
}
