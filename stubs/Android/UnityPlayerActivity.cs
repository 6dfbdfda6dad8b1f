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
        public static void payRemoveAds(string arg) => Print("pay remove ads (not paid)");
        public static void paySuperiorBundle(string arg) => Print("pay superior bundle (not paid)");

        // The remote config JSON from the file that GAME_REMOTE_CONFIG names; null without one.
        public static string getConfigString(string a, string b, string c, string d, string e, string f,
            string g, string h, string i, string j, string isForce)
        {
            string path = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG");
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public static void sendFeedback() => Print("feedback mail opened");
        public static void gotoGooglePlayPage() => Print("store page opened");
        public static void shareApp() => Print("app shared");
        public static void shareImg(string filePath) => Print("image shared: " + filePath);
        public static void showToast(string msg) => Print("toast: " + msg);
        public static void performHapticFeedback() => Print("vibrate");
        public static string getVersionName() => "1.0.0";

        public static bool isHintVideoNotify() => false;
        public static bool isFromSuperBundleNotify() => false;
        public static bool isStickManNotify() => false;
        public static bool isChallengeNotify() => false;
        public static bool isVideoLikeNotify() => false;
        public static bool isFromRewardNotify() => false;
        public static bool isHideStickmanStage() => false;
        public static string getRewardNotifyTag() => string.Empty;
        public static int getLevelFromVideoLikeNotify() => 0;
        public static int getLevelFromGamePlayNotify() => 0;

        public static string getDataFilesDir() => Application.persistentDataPath;
        public static bool isFileExist(string path) => File.Exists(path);
        public static void clearVideoCacheFile() { }

        public static void recordCurLevelFailureTimes(int level) { }
        public static void recordUseNewBall() { }
        public static void recordCostCoin() { }
        public static void recordCoinVolume(int coin) { }
        public static void recordLastPlayChalllengeTime() { }
        public static int getCurLevelFailureTimes() => 0;
        public static void resetCurLevelRetryTimes() { }
        public static void recordOpenChallenge() { }
        public static bool isOpenChallenge() => false;
        public static void setSuperBundleGuideShow() { }
        public static bool isSuperBundleGuideShow() => false;
        public static bool isNextDay() => false;
        public static void recordMaxPassedLevel(int level) { }
        public static void recordMaxLevelCount(int count) { }
        public static bool isNotificationOn() => false;
        public static void setIsNotificationOn(int on) => Print("notifications " + (on == 1 ? "on" : "off"));
        public static bool isSuperiorBundleUnlocked() => false;
        public static int getLoginRewardStars() => 0;
        public static void recordWelcomeBack() { }
        public static void setPassAllChallengeLevel(int pass) { }
    }
}
