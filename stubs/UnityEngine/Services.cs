// Stand-in for the Unity engine: the ads and analytics services (plain, no network) and PostProcessing's GraphicsUtils.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    /// <summary>An ad service that is always ready; Show ends at once.</summary>
    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isShowing { get { return false; } }
        public static void Show() { Debug.Log("Advertisement.Show"); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Logs each custom event instead of sending it.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            if (eventData != null) foreach (var p in eventData) parts.Add(p.Key + "=" + p.Value);
            Debug.Log("Analytics.CustomEvent: " + customEventName + (parts.Count > 0 ? " {" + string.Join(", ", parts) + "}" : ""));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Unity destroys immediately outside play mode and at the end of the frame in play; the stand-in always plays.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
