// Stand-in for the game's Java side (Utility): store calls print, queries answer no.
using System;

namespace Android
{
    public static class Utility
    {
        public static bool isAppInstalled(string pkg) => false;
        public static bool openInMarketWithUrl(string url) { Console.WriteLine("[android] store opened: " + url); return true; }
        public static void trackTrVideoAdClickLog(string appId, string pkg, string cate) =>
            Console.WriteLine("[android] ad click: " + appId + "," + pkg + "," + cate);
    }
}
