// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics): no network. A custom event is written to the
// log and answered Ok while analytics are enabled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4,
        TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7
    }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;

        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            // Any number of items is accepted and logged, unlike Unity, which limits a custom
            // event's parameters and their size and answers TooManyItems or SizeLimitReached
            // beyond them.
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Debug.Log("Analytics.CustomEvent " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
