// Stand-in for the game's Java side (AnalyticsHelper, FirebaseAnalyticsHelper, AppEventsUtil): events print one line.
using System;

namespace Android
{
    public static class AnalyticsHelper
    {
        public static void sendEvents(string category, string action, string label) =>
            Console.WriteLine("[analytics] " + category + "," + action + "," + label);
        public static void sendRealTimeEvents(string category, string action, string label) =>
            Console.WriteLine("[analytics] realtime " + category + "," + action + "," + label);
    }

    // Bound by PlatformUtils' static constructor (a missing class would leave AppEventsUtil unbound); no member is called.
    public static class FirebaseAnalyticsHelper
    {
    }

    public static class AppEventsUtil
    {
        public static void logEvent(string name, string sum, string paramValue) =>
            Console.WriteLine("[fb app event] " + name + " " + sum + " " + paramValue);
    }
}
