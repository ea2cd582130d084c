// Stand-in for Unity Analytics (UnityEngine.Analytics): there is no service here, so CustomEvent
// keeps each event it is sent, with a copy of its data as it was when sent, for
// EngineLoop.AnalyticsEvents.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        internal static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
