// Stand-in for the game's Java side (Utility): logging and store calls print, queries answer no.
using System;

namespace Android
{
    public static class Utility
    {
        public static void recordRatingTriggerEventTimes() { }
        public static bool ratingUsOnTrigger() => false;
        public static void log(string str) => Console.WriteLine("[android] log: " + str);
        public static void logcat(string msg) => Console.WriteLine("[android] logcat: " + msg);
        public static bool isAppInstalled(string pkg) => false;
        public static bool openInMarketWithUrl(string url) { Console.WriteLine("[android] store opened: " + url); return true; }
        public static void trackTrVideoAdClickLog(string appId, string pkg, string cate) =>
            Console.WriteLine("[android] ad click: " + appId + "," + pkg + "," + cate);
        public static long GetLastQuitTime() => 0;
        public static void SetNextWelcomeBackMaxFans(string maxFans) { }
    }
}
