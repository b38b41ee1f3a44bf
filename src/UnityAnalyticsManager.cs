using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Sends the game's analytics packets as custom events: screens visited, store clicks, rewarded ads,
/// hits and free-form info.
/// </summary>
public class UnityAnalyticsManager : MonoBehaviour
{
    public static UnityAnalyticsManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void SendScreenVisitPacket(string screenName)
    {
        Analytics.CustomEvent("screen_visit", new Dictionary<string, object> { { "screen_name", screenName } });
    }

    public void SendStoreItemClickPacket(string itemId)
    {
        Analytics.CustomEvent("store_item_click", new Dictionary<string, object> { { "item_id", itemId } });
    }

    public void SendRewardedAdStartedPacket(string placement)
    {
        Analytics.CustomEvent("rewarded_ad_started", new Dictionary<string, object> { { "placement", placement } });
    }

    public void SendCustomInfoPacket(string info)
    {
        Analytics.CustomEvent("custom_info", new Dictionary<string, object> { { "info", info } });
    }

    /// <summary>
    /// Where and how far into a run the runner hit something.
    /// </summary>
    public void SendHitSomethingPacket(AnalyticsHitSomethingInfo hitInfo)
    {
        Analytics.CustomEvent("hit_something", new Dictionary<string, object>
        {
            { "parkways_processed", hitInfo.ParkwaysProcessed },
            { "score", hitInfo.CurrentScore },
            { "distance", hitInfo.CurrentDistance },
            { "run_time", hitInfo.CurrentRunTime },
            { "parkway_name", hitInfo.ParkwayName },
            { "hit_item_name", hitInfo.HitItemName }
        });
    }
}
