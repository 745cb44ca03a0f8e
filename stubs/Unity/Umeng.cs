// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): each call is logged, nothing
// is sent anywhere.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        protected static void Log(string call, params object[] args) { Debug.Log("[umeng] " + call + "(" + string.Join(", ", args) + ")"); }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Log("StartWithAppKeyAndChannelId", appKey, channelId); }

        public static void SetLogEnabled(bool value) { Log("SetLogEnabled", value); }

        public static string GetTestDeviceInfo() { return "{\"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}"; }

        public static void Event(string eventId, string label) { Log("Event", eventId, label); }

        public static void PageBegin(string pageName) { Log("PageBegin", pageName); }

        public static void PageEnd(string pageName) { Log("PageEnd", pageName); }

        public static void onPause() { Log("onPause"); }

        public static void onResume() { Log("onResume"); }

        public static void onKillProcess() { Log("onKillProcess"); }
    }

    public class GA : Analytics
    {
        public static void ProfileSignIn(string userId) { Log("ProfileSignIn", userId); }
    }
}
