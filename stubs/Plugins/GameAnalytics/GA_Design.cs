// Stand-in for the GameAnalytics SDK plug-in (analytics service): design events go to the log.

using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Design (game-specific) analytics events.
    /// </summary>
    public static class GA_Design
    {
        /// <summary>Sends the design event with its value; the stand-in logs it.</summary>
        public static void NewEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " = " + eventValue);
        }
    }
}
