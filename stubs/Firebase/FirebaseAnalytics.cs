// Stand-in for the analytics service: an event prints an [analytics] line while collection is on,
// and is dropped while it is off.
using System;
using System.Globalization;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        static bool collecting = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled) => collecting = enabled;

        public static void LogEvent(string name, string parameterName, string parameterValue) => Send(name, parameterName, parameterValue);

        public static void LogEvent(string name, string parameterName, double parameterValue) => Send(name, parameterName, parameterValue.ToString(CultureInfo.InvariantCulture));

        public static void LogEvent(string name, string parameterName, long parameterValue) => Send(name, parameterName, parameterValue.ToString(CultureInfo.InvariantCulture));

        public static void LogEvent(string name, string parameterName, int parameterValue) => Send(name, parameterName, parameterValue.ToString(CultureInfo.InvariantCulture));

        static void Send(string name, string parameterName, string value)
        {
            // The event prints at once here, while the real service batches events and uploads
            // them later.
            if (collecting)
                Console.WriteLine("[analytics] " + name + " " + parameterName + "=" + value);
        }

        internal static void Reset() => collecting = true;
    }
}
