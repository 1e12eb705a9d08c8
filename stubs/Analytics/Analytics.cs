// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok }

    public static class Analytics {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Debug.Log("analytics: " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
