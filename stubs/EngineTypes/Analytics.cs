// Stand-in for UnityEngine.Analytics (Unity Analytics): custom events are kept in memory, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        // Every CustomEvent name, in order.
        public static readonly List<string> CustomEvents = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            CustomEvents.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
