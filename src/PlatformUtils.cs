/*
 * Bridges the Unity game to native Android code. The static constructor looks up several Java
 * classes once on Android and keeps them in static fields. Each public method forwards a JNI
 * static call to one of those classes. Most methods first check the handle they need, and some
 * also check the running platform. When the handle is missing they fall back to null, an empty
 * string, zero or false, or they do nothing, so the same calls still run in the editor. A few
 * methods fall back to Unity or .NET equivalents instead, such as the persistent data path or
 * File.Exists.
 */
using UnityEngine;
using System.IO;
using Facebook.Unity;

public partial class PlatformUtils
{
  public const string ABT_CHALLENGE_GUIDE2 = "129";
  public const string ABT_LEVEL_TEST = "130";
  private static int buildNumber;
  /// <summary>
  /// These Java class handles stay null off Android or when the lookup below throws. The null
  /// checks in the methods below rely on that.
  /// </summary>
  private static AndroidJavaClass activityClass;
  private static AndroidJavaClass androidUtility;
  private static AndroidJavaClass analyticsHelperClass;
  private static AndroidJavaClass firebaseAnalyticsHelperClass;
  private static AndroidJavaClass fbAppEventUtil;
  
  static PlatformUtils()
  {
    if (Application.platform == RuntimePlatform.Android)
    {
      // Any failure during the lookups is swallowed, so the static constructor itself does not
      // throw. Handles assigned before the failing lookup stay set and the rest stay null. For
      // example, if the second lookup throws, only activityClass is set.
      try
      {
        activityClass = new AndroidJavaClass("com.puzzles.game.fd.two.UnityPlayerActivity");
        androidUtility = new AndroidJavaClass("com.puzzles.game.fd.two.util.Utility");
        analyticsHelperClass = new AndroidJavaClass("com.puzzles.game.fd.two.analytics.AnalyticsHelper");
        firebaseAnalyticsHelperClass = new AndroidJavaClass("com.puzzles.game.fd.two.analytics.FirebaseAnalyticsHelper");
        fbAppEventUtil = new AndroidJavaClass("com.puzzles.game.fd.two.util.AppEventsUtil");

      }
      catch
      {
      }
    }
    
  }

  /// <summary>
  /// Asks the native analytics helper which group the user falls in for the given test ID. Returns
  /// null when not on Android or when the helper is missing.
  /// </summary>
  public static string GetTestUserGroup(string testId)
  {
    if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) 
      return analyticsHelperClass.CallStatic<string>("getTestUserGroup", testId);
    return null;
  }
  
  #region analytics

  /// <summary>
  /// Sends the event natively when possible, but writes the console log on every platform, so
  /// events can still be seen in the editor.
  /// </summary>
  public static void ReportEvent(string category, string action, string label)
  {
    if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) 
      analyticsHelperClass.CallStatic("sendEvents", category, action, label);
    Debug.Log("Analytics.SE: " + category + "," + action + "," + label);
  }
  
  /// <summary>
  /// Takes the same three values as ReportEvent but uses the native real-time send and writes no
  /// console log.
  /// </summary>
  public static void ReportRealTimeEvent(string category, string action, string label)
  {
    if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) 
      analyticsHelperClass.CallStatic("sendRealTimeEvents", category, action, label);
  }
  
  /// <summary>
  /// The parameters go across as one JSON string and are not parsed on this side.
  /// </summary>
  public static void ReportEventByFireBase(string eventName, string paramsJson)
  {
    if (Application.platform == RuntimePlatform.Android && firebaseAnalyticsHelperClass != null) 
      firebaseAnalyticsHelperClass.CallStatic("sendEvent", eventName, paramsJson);
  }
  
  #endregion

  #region common

  /// <summary>
  /// Methods in this region check only activityClass, not the platform. That is enough here because
  /// the handle is only set on Android.
  /// </summary>
  public static void ContactUs()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("sendFeedback");
  }

  public static void RateUs()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("gotoGooglePlayPage");
  }

  /// <summary>
  /// Returns an empty string rather than null when there is no activity class.
  /// </summary>
  public static string GetVersionName()
  {
    if (activityClass == null)
      return string.Empty;
    
    return activityClass.CallStatic<string>("getVersionName");
  }
  
  public static void ShareApp()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("shareApp");
  }
  
  public static void ShareImage(string filePath)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("shareImg", filePath);
  }

  public static string GetReferKeyword()
  {
    return null;
  }

  #endregion

  #region rating

  /// <summary>
  /// Counts a win toward the native rating trigger. ShowRatingIfNecessary later lets the native
  /// side decide whether the prompt appears.
  /// </summary>
  public static void RecordGameWinForRating()
  {
    if (Application.platform == RuntimePlatform.Android && androidUtility != null)
      androidUtility.CallStatic("recordRatingTriggerEventTimes");
  }

  public static void RecordLog(string str)
  {
    if (Application.platform == RuntimePlatform.Android && androidUtility != null)
      androidUtility.CallStatic("log", str);
  }

  /// <summary>
  /// The &amp;&amp; chain short-circuits, so the native call is never tried off Android or when the
  /// handle is null, and the result is false.
  /// </summary>
  public static bool ShowRatingIfNecessary()
  {
    return (Application.platform == RuntimePlatform.Android
      && androidUtility != null && androidUtility.CallStatic<bool>("ratingUsOnTrigger"));
    
  }

  #endregion


  #region CaseFromVideoAD

  /// <summary>
  /// Each query in this region asks the native activity whether the app was opened from a
  /// particular notification. Off Android, or without the handle, each returns false.
  /// </summary>
  public static bool IsFromHintVideoNotify()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isHintVideoNotify"));
  }
  
  public static bool IsFromSuperBundleNotify()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isFromSuperBundleNotify"));
  }

  public static bool IsFromStickManNotify()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isStickManNotify"));
  }
  
  public static bool IsFromChallengeNotify()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isChallengeNotify"));
  }
  
  public static bool IsFromVideoLikeNotify()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isVideoLikeNotify"));
  }

  public static bool IsFromRewardNotify()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isFromRewardNotify"));
  }
  
  public static bool IsHideStickmanStage()
  {
    return (Application.platform == RuntimePlatform.Android
            && activityClass != null
            && activityClass.CallStatic<bool>("isHideStickmanStage"));
  }

  /// <summary>
  /// Returns an empty string rather than null when not on Android or when the handle is missing.
  /// </summary>
  public static string GetRewardNotifyTag()
  {
    if (Application.platform == RuntimePlatform.Android 
        && activityClass != null)
      return activityClass.CallStatic<string>("getRewardNotifyTag");
    return string.Empty;
  }

  /// <summary>
  /// Returns 0 when not on Android or when the activity class is missing; GetRecommendLevel below
  /// does the same.
  /// </summary>
  public static int GetVideoLikeNotifyDisplayLevel()
  {
    if (Application.platform == RuntimePlatform.Android 
        && activityClass != null)
      return activityClass.CallStatic<int>("getLevelFromVideoLikeNotify");
      return 0;
  }

  public static int GetRecommendLevel()
  {
    if (Application.platform == RuntimePlatform.Android 
        && activityClass != null)
      return activityClass.CallStatic<int>("getLevelFromGamePlayNotify");
    return 0;
  }
  
  /// <summary>
  /// Without the activity class it falls back to Unity's persistentDataPath, so callers still get a
  /// usable directory in the editor.
  /// </summary>
  public static string GetCachedPath()
  {
    if (activityClass == null)
    {
      return Application.persistentDataPath;
    }
    return activityClass.CallStatic<string>("getDataFilesDir");
  }

  /// <summary>
  /// Falls back to File.Exists when there is no activity class, so the check still works outside
  /// Android.
  /// </summary>
  public static bool IsFileExist(string path)
  {
    if (activityClass == null)
    {
      return File.Exists(path);
    }
    return activityClass.CallStatic<bool>("isFileExist", path);
  }
  
  public static void ClearVideoCacheFile()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("clearVideoCacheFile");
  }

  #endregion

  #region initial f events

  /// <summary>
  /// Both numbers are turned into strings by interpolation before the call. For example, sum 3 and
  /// paramValue 12 are sent as "3" and "12". Only fbAppEventUtil is checked here.
  /// </summary>
  public static void logAppEvent(string name, int sum, int paramValue)
  {
    if (fbAppEventUtil == null)
      return;
    fbAppEventUtil.CallStatic("logEvent", name, $"{sum}", $"{paramValue}");
  }
  
  /// <summary>
  /// Reads LevelManager.Instance.CurrentLevel only after the handle check, so off Android the level
  /// manager is never touched. GetCurLevelFailureTimes reads the native count back, and
  /// ResetCurLevelRetryTimes clears it.
  /// </summary>
  public static void RecordCurLevelFailureTimes()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordCurLevelFailureTimes", LevelManager.Instance.CurrentLevel);
  }

  public static void RecordUseNewBall()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordUseNewBall");
  }

  public static void RecordCostCoin()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordCostCoin");
  }

  public static void RecordCoinVolume(int coin)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordCoinVolume", coin);
  }

  public static void RecordLastPlayChalllengeTime()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordLastPlayChalllengeTime");
  }
  #endregion
  
  #region case from initial f events

  /// <summary>
  /// Returns 0 failures when the activity class is missing.
  /// </summary>
  public static int GetCurLevelFailureTimes()
  {
    if (activityClass == null)
      return 0;
    return activityClass.CallStatic<int>("getCurLevelFailureTimes");
  }
  
  public static void ResetCurLevelRetryTimes()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("resetCurLevelRetryTimes");
  }

  #endregion

  #region open challenge

  public static void RecordOpenChallenge()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordOpenChallenge");
  }
  
  /// <summary>
  /// Returns false without the activity class, pairing with RecordOpenChallenge above.
  /// </summary>
  public static bool IsOpenChallenge()
  {
    return (activityClass != null 
            && activityClass.CallStatic<bool>("isOpenChallenge"));
  }
  
  public static void SetSuperBundleGuideShow()
  {
  if (activityClass == null)
    return;
  activityClass.CallStatic("setSuperBundleGuideShow");
  }
  
  public static bool IsSuperBundleGuideShow()
  {
    return (activityClass != null 
            && activityClass.CallStatic<bool>("isSuperBundleGuideShow"));
  }

  #endregion

  #region WelcomeBack

  /// <summary>
  /// Returns false when the activity class is missing.
  /// </summary>
  public static bool IsNextDay()
  {
    return (activityClass != null
     && activityClass.CallStatic<bool>("isNextDay"));
  }
  
  public static void RecordMaxPassedLevel(int level)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordMaxPassedLevel", level);
  }
  
  public static void RecordMaxLevelCount(int count)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("recordMaxLevelCount", count);
  }
  
  #endregion
  
  #region Notifications
  
  /// <summary>
  /// Unlike the other queries, this returns true when the activity class is missing, so
  /// notifications count as on outside Android.
  /// </summary>
  public static bool IsNotificationOn()
  {
    return activityClass == null || activityClass.CallStatic<bool>("isNotificationOn");
  }
  
  /// <summary>
  /// The flag is sent as an int: 1 for on, 0 for off.
  /// </summary>
  public static void SetIsNotificationOn(bool on)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("setIsNotificationOn", on ? 1 : 0);
  }
  
  #endregion

  #region rewarded videos

  public static bool IsAdFreeUser()
  {
    return true;
  }

  #endregion

  public static bool IsSuperiorBundleUnlocked()
  {
    return activityClass != null
      && activityClass.CallStatic<bool>("isSuperiorBundleUnlocked");
  }

  /// <summary>
  /// Returns 0 stars when not on Android or when the handle is missing.
  /// </summary>
  public static int getLoginRewardStar()
  {
    if (Application.platform == RuntimePlatform.Android
        && activityClass != null)
      return activityClass.CallStatic<int>("getLoginRewardStars");
      return 0;
  }

  public static void recordLoginRewardShown()
  {
    if (Application.platform == RuntimePlatform.Android
        && activityClass != null)
      activityClass.CallStatic("recordWelcomeBack");
  }
  
  public static void SetPassAllChallengeLevel()
  {
    if (Application.platform == RuntimePlatform.Android
        && activityClass != null)
      activityClass.CallStatic("setPassAllChallengeLevel", 1);
  }
  
  public static int GetBuildNumber()
  {
    return buildNumber;
  }


  #region pay
  
  /// <summary>
  /// Sends the SKU together with the result of ConfigController.GetVerifyIAPEnabled turned into a
  /// string. Both are packed into an object array as the call's two arguments. PurchaseItem below
  /// builds the same pair.
  /// </summary>
  public static void PurchaseCoins(string sku)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("purchaseCoins", new object[]
    {
        sku,
        ConfigController.GetVerifyIAPEnabled().ToString()
    });
  }

  public static void PurchaseItem(string sku)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("purchaseItem", new object[]
    {
        sku,
        ConfigController.GetVerifyIAPEnabled().ToString()
    });
  }

  /// <summary>
  /// Passes the fixed string "0" as its only argument, as PaySuperiorBundle does.
  /// </summary>
  public static void PayRemoveAds()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("payRemoveAds", "0");
  }

  public static void PaySuperiorBundle()
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("paySuperiorBundle", "0");
  }

  public static void RestorePurchases()
  {
  }
  
  #endregion
  
  /// <summary>
  /// Same as calling the overload below with isForce 0.
  /// </summary>
  public static string getConfigString()
  {
    return getConfigString(0);
  }

  /// <summary>
  /// The native method takes eleven string arguments: ten empty strings followed by isForce as
  /// text, so 1 is sent as "1". Returns null without the activity class.
  /// </summary>
  public static string getConfigString(int isForce)
  {
    if (activityClass == null)
      return null;
    return activityClass.CallStatic<string>("getConfigString", new object[]
    {
      string.Empty, string.Empty, string.Empty, string.Empty,
      string.Empty, string.Empty, string.Empty, string.Empty,
      string.Empty, string.Empty, isForce.ToString()
    });
  }
  
  public static void ShowToast(string msg)
  {
    if (activityClass == null)
      return;
    activityClass.CallStatic("showToast", msg);
  }

  /// <summary>
  /// Goes through the utility class rather than the activity, so it depends on androidUtility
  /// alone.
  /// </summary>
  public static void Logcat(string msg)
  {
    if (androidUtility == null)
      return;
    androidUtility.CallStatic("logcat", msg);
  }

  /// <summary>
  /// Uses ShowToast, so it does nothing when the activity class is missing.
  /// </summary>
  public static void showToastNoAds()
  {
    ShowToast("Ads is not available, try again later.");
  }

  #region Local Notification

  public static void RequestNotification()
  {
  }

  #endregion
  
  public static void RequestNotificationOnLevelStart(int displayLevel)
  {
  }
  
  public static void performHapticFeedback()
  {
    if (activityClass == null) 
      return;
    activityClass.CallStatic("performHapticFeedback");
  }

  /// <summary>
  /// Returns false when the utility class is missing. OpenInMarket below behaves the same way.
  /// </summary>
  public static bool IsAppInstalled(string pkg_appStoreId)
  {
    return androidUtility != null && androidUtility.CallStatic<bool>("isAppInstalled", pkg_appStoreId);
  }
  
  public static bool OpenInMarket(string url)
  {
    return androidUtility != null && androidUtility.CallStatic<bool>("openInMarketWithUrl", url);
  }
  
  public static void TrackTrVideoAdClickLog(string appId, string pkg, string analyticsCate)
  {
    if (androidUtility != null)
    {
      androidUtility.CallStatic("trackTrVideoAdClickLog", appId, pkg, analyticsCate);
    }
  }
  
  /// <summary>
  /// The native value is in milliseconds and is divided by 1000 with integer division to give whole
  /// seconds, so 123456789 becomes 123456. Off Android it returns
  /// Utils.TimeUtil.GetCurentUnixTimeStamp minus 600.
  /// </summary>
  public static long GetLastQuitTime()
  {
    if (Application.platform == RuntimePlatform.Android 
        && androidUtility != null)
    {
      var lastQuitMillis = androidUtility.CallStatic<long>("GetLastQuitTime");
      return lastQuitMillis/1000L;
    }
    return Utils.TimeUtil.GetCurentUnixTimeStamp() - 600;
  }

  /// <summary>
  /// The value is passed through as a string, with no parsing on this side.
  /// </summary>
  public static void SetNextWelcomeBackMaxFans(string maxFansNextTime)
  {
    if (Application.platform == RuntimePlatform.Android 
        && androidUtility != null)
    {
      androidUtility.CallStatic("SetNextWelcomeBackMaxFans", maxFansNextTime);
    }
  }
}
