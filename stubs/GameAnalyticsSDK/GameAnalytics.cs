// Stand-in for the GameAnalytics SDK (an analytics service): logs each event.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail,
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// The real SDK starts its session here, but this stub only logs a line.
        /// </summary>
        public static void Initialize()
        {
            Debug.Log("GameAnalytics: initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics: design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics: design " + eventName + " = " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Debug.Log("GameAnalytics: progression " + progressionStatus + " " + progression01 + "/" + progression02 + " " + score);
        }
    }
}
