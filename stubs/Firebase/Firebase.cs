// Stand-in for the Firebase analytics SDK (Firebase, Firebase.Analytics): each call is logged with Debug.Log.
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { UnavailableOther }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventSearch = "search";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterSearchTerm = "search_term";

        /// <summary>
        /// Each method below only writes a log line; the real SDK records the event, property or
        /// screen and sends it to Firebase.
        /// </summary>
        static void Log(string line) => Debug.Log("[analytics] " + line);

        public static void SetAnalyticsCollectionEnabled(bool enabled) => Log("collection enabled " + enabled);
        public static void SetCurrentScreen(string screenName, string screenClass) => Log($"screen {screenName} ({screenClass})");
        public static void SetUserProperty(string name, string property) => Log($"user property {name} = {property}");
        public static void LogEvent(string name, string parameterName, string parameterValue) => Log($"event {name} {parameterName} = {parameterValue}");
        public static void LogEvent(string name, string parameterName, long parameterValue) => Log($"event {name} {parameterName} = {parameterValue}");
        public static void LogEvent(string name, string parameterName, double parameterValue) => Log($"event {name} {parameterName} = {parameterValue}");
    }
}
