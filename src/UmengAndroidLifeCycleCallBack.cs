/*
 * Forwards app pause, resume and quit to Umeng Analytics. The object survives scene loads, so
 * these notices are sent whatever scene is open.
 */
using UnityEngine;

/// <summary>
/// 友盟SDK需要监听App的生命周期，以便统计时间和清除App残留
/// </summary>
public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
