// Stand-in for Unity Analytics: a custom event is logged on one line with its data.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics;

public enum AnalyticsResult { Ok }

public static class Analytics
{
    public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
    {
        Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
        // Always Ok, whereas Unity can also return errors such as NotInitialized.
        return AnalyticsResult.Ok;
    }
}
