// Stand-in for the Umeng analytics SDK: own code, only the members the game calls.
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Analytics events, written to the log.
    /// </summary>
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng start: " + appKey + " " + channelId);
        }

        public static void Event(string eventId)
        {
            Debug.Log("Umeng event: " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Debug.Log("Umeng event: " + eventId + " " + label);
        }
    }

    /// <summary>
    /// Level progress events, written to the log.
    /// </summary>
    public static class GA
    {
        public static void StartLevel(string level)
        {
            Debug.Log("Umeng level start: " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("Umeng level finish: " + level);
        }

        public static void FailLevel(string level)
        {
            Debug.Log("Umeng level fail: " + level);
        }
    }
}
