// Stand-in for Firebase Analytics: each event is written as a log line.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Debug.Log("FirebaseAnalytics " + name);
        public static void LogEvent(string name, string parameterName, int parameterValue) => Debug.Log($"FirebaseAnalytics {name} {parameterName}={parameterValue}");
    }
}
