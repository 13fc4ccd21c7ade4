// Stand-in for the Unity engine: the ads and analytics services (plain, no network) and PostProcessing's GraphicsUtils.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum PlacementState { NotAvailable, Disabled, Waiting, Ready, NoFill }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
        public string gamerSid { get; set; }
    }

    /// <summary>An ad service that is always ready; Show ends at once with ShowResult.Finished.</summary>
    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; } = true;
        public static bool isShowing { get; private set; }
        public static bool testMode { get; set; }
        public static string version { get { return "2.0"; } }
        public static void Initialize(string gameId) { isInitialized = true; }
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; Advertisement.testMode = testMode; }
        public static bool IsReady() { return true; }
        public static bool IsReady(string placementId) { return true; }
        public static PlacementState GetPlacementState() { return PlacementState.Ready; }
        public static PlacementState GetPlacementState(string placementId) { return PlacementState.Ready; }
        public static void Show() { Show(null, null); }
        public static void Show(string placementId) { Show(placementId, null); }
        public static void Show(ShowOptions showOptions) { Show(null, showOptions); }
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show(" + (placementId ?? "") + ")");
            isShowing = false;
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    /// <summary>Logs each custom event instead of sending it.</summary>
    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("Analytics.CustomEvent: " + customEventName);
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            if (eventData != null) foreach (var p in eventData) parts.Add(p.Key + "=" + p.Value);
            Debug.Log("Analytics.CustomEvent: " + customEventName + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position)
        {
            Debug.Log("Analytics.CustomEvent: " + customEventName + " " + position);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys obj: DestroyImmediate outside play mode in Unity, Destroy in play; the stand-in always plays.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
