// Stand-in for Unity Analytics (namespace UnityEngine.Analytics): CustomEvent prints the event and keeps
// it, with a copy of its parameters, in UnityStandIn.SdkHost.AnalyticsEvents.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            SdkHost.AnalyticsEvents.Add(new AnalyticsEvent(customEventName, copy));
            Debug.Log($"[Analytics] {customEventName} {{{string.Join(", ", copy.Select(kv => kv.Key + "=" + kv.Value))}}}");
            return AnalyticsResult.Ok;
        }
    }
}
