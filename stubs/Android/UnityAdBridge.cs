// Stand-in for the game's Java side (UnityAdBridge): every ad loads at once and plays through at once.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Android
{
    public static class UnityAdBridge
    {
        const string Bridge = "AndroidAdBridge";
        static readonly HashSet<int> loaded = new HashSet<int>();

        static UnityAdBridge() => Engine.Booted += loaded.Clear;

        public static void loadAd(int viewId)
        {
            loaded.Add(viewId);
            Engine.UnitySendMessage(Bridge, "OnAdLoaded", viewId.ToString());
        }

        public static void showAd(int viewId)
        {
            if (!loaded.Remove(viewId))
            {
                Console.WriteLine("[ads] no ad loaded for view " + viewId);
                return;
            }
            Console.WriteLine("[ads] video ad shown for view " + viewId);
            string id = viewId.ToString();
            Engine.UnitySendMessage(Bridge, "OnVideoShown", id);
            Engine.UnitySendMessage(Bridge, "OnAdRewarded", id);
            Engine.UnitySendMessage(Bridge, "OnAdClosed", id);
            Engine.UnitySendMessage(Bridge, "OnVideoClosed", id);
        }

        public static bool isAdLoaded(int viewId) => loaded.Contains(viewId);

        public static bool isAdLoadedWhenShow(int viewId) => loaded.Contains(viewId);

        // Asked when an ad closes; yes makes the game load the next one.
        public static bool isLoadAdOnVideoClose(int viewId) => true;

        public static void logMsg(string msg) => Console.WriteLine("[ads] " + msg);

        // The offers JSON from the file that GAME_AD_OFFERS names; null without one.
        public static string getTransferFlowAds()
        {
            string path = Environment.GetEnvironmentVariable("GAME_AD_OFFERS");
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
