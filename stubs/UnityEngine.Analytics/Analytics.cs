// Stand-in for the UnityEngine Analytics module (nothing is sent).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        private const int MaxParameters = 10;

        /// <summary>Checks the event as the service does (a name, at most ten parameters) and sends nothing.</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            if (eventData != null && eventData.Count > MaxParameters)
            {
                return AnalyticsResult.TooManyItems;
            }
            return AnalyticsResult.Ok;
        }
    }
}
