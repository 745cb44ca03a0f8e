/*
 * Keeps this object across scene loads so it forwards app pause, resume and quit events to Umeng's
 * Analytics calls for the app's whole lifetime.
 */
using Umeng;
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.transform.gameObject);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Analytics.onPause();
        }
        else
        {
            Analytics.onResume();
        }
    }

    void OnApplicationQuit()
    {
        Analytics.onKillProcess();
    }
}
