// Stand-in for the GameAnalytics SDK: design events are kept in memory instead of being sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        private static readonly List<DesignEvent> designEvents = new List<DesignEvent>();

        // Every design event sent so far, oldest first.
        public static List<DesignEvent> DesignEvents
        {
            get { return designEvents; }
        }

        public static void NewDesignEvent(string eventName)
        {
            designEvents.Add(new DesignEvent(eventName, null));
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            designEvents.Add(new DesignEvent(eventName, eventValue));
        }

        public static void Clear()
        {
            designEvents.Clear();
        }
    }

    public class DesignEvent
    {
        public string EventName { get; private set; }
        // Null when the event was sent without a value.
        public float? Value { get; private set; }

        public DesignEvent(string eventName, float? value)
        {
            EventName = eventName;
            Value = value;
        }

        public override string ToString()
        {
            return Value.HasValue ? EventName + ":" + Value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : EventName;
        }
    }
}

namespace GameAnalyticsSDK.Events
{
}
