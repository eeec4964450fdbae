// Stand-in for Umeng analytics: start and app lifecycle calls are printed, not sent.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[Umeng] start appkey=" + appKey + " channel=" + channelId);
        }

        public static void onPause()
        {
            Debug.Log("[Umeng] pause");
        }

        public static void onResume()
        {
            Debug.Log("[Umeng] resume");
        }

        public static void onKillProcess()
        {
            Debug.Log("[Umeng] kill process");
        }
    }
}
