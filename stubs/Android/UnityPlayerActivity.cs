// Stand-in for the game's Java side (UnityPlayerActivity): purchases answer unpaid, remote config from a file, the rest prints or answers no.
using System;
using System.IO;
using UnityEngine;

namespace Android
{
    public static class UnityPlayerActivity
    {
        // Only a test sets this; then purchases answer paid.
        public static bool PayPurchases;

        static void Print(string msg) => Console.WriteLine("[android] " + msg);

        static void Pay(string sku)
        {
            if (PayPurchases)
                Engine.UnitySendMessage("PaymentController", "PaymentSuccess", sku);
            else
                Engine.UnitySendMessage("PaymentController", "PaymentFailure", "not paid: " + sku);
        }

        public static void purchaseCoins(string sku, string verify) { Print("purchase coins " + sku); Pay(sku); }
        public static void purchaseItem(string sku, string verify) { Print("purchase item " + sku); Pay(sku); }

        // The remote config JSON from the file that GAME_REMOTE_CONFIG names; null without one.
        public static string getConfigString(string a, string b, string c, string d, string e, string f,
            string g, string h, string i, string j, string isForce)
        {
            string path = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG");
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public static void sendFeedback() => Print("feedback mail opened");
        public static void gotoGooglePlayPage() => Print("store page opened");
        public static void showToast(string msg) => Print("toast: " + msg);
        public static bool isSuperiorBundleUnlocked() => false;
    }
}
