/*
 * Forwards a named integer value to GameAnalytics as a design event.
 */
using UnityEngine;

public class DataLog : Singleton<DataLog>
{
    public void LogData(string id, int val)
    {
        GameAnalyticsSDK.GA_Design.NewEvent(id, val);
    }
}
