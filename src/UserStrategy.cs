/*
 * Static policy helpers that decide when to show ads, reward buttons and timed bonuses. They keep
 * their state in PlayerPrefs, CPlayerPrefs and remote config. The static constructor counts a
 * launch the first time any member is touched. The interstitial decision runs a chain of checks:
 * no-ads time, a video-ad cooldown and a test-mode interval. It ends with a level-based retry
 * threshold built from config or from a default table. The infinite-life window is an end
 * timestamp that stacks in 10-minute steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Utils;

public class UserStrategy
{
    /// <summary>
    /// Seconds that must pass after the last recorded video ad before an interstitial may show.
    /// </summary>
    private const int VIDEO_AD_COOLDOWN_SECONDS = 60;

    private static int launchCount;
    private const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";
    private const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";

    private const string PREF_KEY_FIRST_LOAD_SCREENSHOT_IMAGE = "first_load_screenshot_image";

    private const string PREF_KEY_VISIT_COMMUNITY_COUNT = "us_visit_community_count";
    private const string PREF_KEY_VISIT_COMMUNITY_TIME = "us_visit_community_time";

    private const string PREF_KEY_SHOW_HINT_GUIDE_TIME = "us_show_hint_guide_time";

    public const string PREF_KEY_RATE_BTN_CLICKED = "rate_btn_clicked";

    /// <summary>
    /// Runs once per process, the first time the class is used, so each app run adds one to the
    /// stored launch count.
    /// </summary>
    static UserStrategy()
    {
        Launch();
    }

    public static bool IsFirstLaunch()
    {
        return launchCount <= 1;
    }

    /// <summary>
    /// Each call increments and saves the count again, so calling it outside the static constructor
    /// also counts as a launch.
    /// </summary>
    public static void Launch()
    {
        launchCount = UnityEngine.PlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT) + 1;
        if (launchCount == 1)
        {
            // The first launch time is stored as DateTime ticks in a string, because a long does
            // not fit PlayerPrefs.SetInt.
            UnityEngine.PlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, DateTime.Now.Ticks.ToString());

        }
        UnityEngine.PlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
        UnityEngine.PlayerPrefs.Save();
    }

    public static DateTime GetFirstLaunchTime()
    {
        string value = UnityEngine.PlayerPrefs.GetString(PREF_KEY_FIRST_LAUNCH_TIME);
        if (string.IsNullOrEmpty(value))
        {
            // When no time was ever stored, the current time is returned.
            return DateTime.Now;
        }
        else
        {
            long ticks = Convert.ToInt64(value);
            return new DateTime(ticks);
        }
    }

    /// <summary>
    /// The stored reward time reads 0 when none has been recorded; the result also requires an
    /// ad-free user.
    /// </summary>
    public static bool ShouldGiveDailyReward()
    {
        int rewardTime = GetLastVIPRewardCoinsGotTime();
        return PlatformUtils.IsAdFreeUser() && Utils.TimeUtil.IsLater(
            Utils.TimeUtil.GetCurentUnixTimeStamp(), rewardTime);
    }

    public static void RecordVIPRewardCoinssGotTime()
    {
        CPlayerPrefs.SetInt("LAST_GET_VIP_REWARD_COIN_TIME", Utils.TimeUtil.GetCurentUnixTimeStamp());
        CPlayerPrefs.Save();
    }

    public static int GetLastVIPRewardCoinsGotTime()
    {
        return CPlayerPrefs.GetInt("LAST_GET_VIP_REWARD_COIN_TIME", 0);
    }

    public static bool ShowHintVideoAfterWin()
    {
        return ConfigController.GetDelayHintAdConfig() == 1;
    }

    /// <summary>
    /// Same rule as GiftManager.IsShowRewardButton: true when the last digit is 2, 4, 7 or 9, so 17
    /// gives true and a negative level gives false.
    /// </summary>
    public static bool IsShowRewardButton(int level)
    {
        int lastDigit = level % 10;
        switch (lastDigit)
        {
            case 7:
            case 4:
            case 2:
            case 9:
                return true;
        }
        return false;
    }

    /// <summary>
    /// The checks run in order, and each earlier one can veto on its own before the level table is
    /// consulted.
    /// </summary>
    public static bool ShouldShowInterstialAd(int level)
    {
        if (CPlayerPrefs.IsInNoAdsTime())
        {
            return false;
        }
        // Example: with the last video ad recorded 45 seconds ago, 45 < 60, so no interstitial
        // shows.
        if (TimeUtil.GetCurentUnixTimeStamp() - CPlayerPrefs.GetInt(LAST_WATCH_VIDEO_AD_TIME, 0) < VIDEO_AD_COOLDOWN_SECONDS)
        {
            return false;
        }
        int testConfig = ConfigController.GetInterstialTestMode();
        // Test mode 2 adds a minimum interval between interstitials.
        if (testConfig == 2 && !CPlayerPrefs.IsOverInterstialInterval())
        {
            return false;
        }
        return ShouldShowInterstialAdByLevel(level, GetInterstialTimesMultiple());
    }

    /// <summary>
    /// Uses the "multiple" array from the remote "interstial" trigger when present, otherwise the
    /// built-in table.
    /// </summary>
    private static List<AdMultipleInfo> GetInterstialTimesMultiple()
    {
        var node = ConfigController.GetTrigger("interstial");
        if (node != null)
        {
            var ret = new List<AdMultipleInfo>();

            // Entries that are null are skipped; missing fields read as 0 through AsInt.
            var subNode = node["multiple"].AsArray;
            for (int i = 0; i < subNode.Count; i++)
            {
                var multi = subNode[i];
                if (multi != null)
                {
                    ret.Add(new AdMultipleInfo()
                    {
                        level = multi["level"].AsInt,
                        times = multi["times"].AsInt
                    });
                }
            }
            return ret;
        }
        else
            return new List<AdMultipleInfo>()
            {
                {
                    new AdMultipleInfo()
                    {
                        // Default thresholds: levels up to 10 need 50 retry units, up to 20 need
                        // 2, and up to 30 and up to 1000 need 1 each.
                        level = 10,
                        times = 50
                    }
                },
                {
                    new AdMultipleInfo()
                    {
                        level = 20,
                        times = 2
                    }
                },
                {
                    new AdMultipleInfo()
                    {
                        level = 30,
                        times = 1
                    }
                },
                {
                    new AdMultipleInfo()
                    {
                        level = 1000,
                        times = 1
                    }
                },
            };
    }

    /// <summary>
    /// Sorts the list it receives in place, ascending by level, so the first entry whose level is
    /// at or above the given level decides.
    /// </summary>
    private static bool ShouldShowInterstialAdByLevel(int level, List<AdMultipleInfo> multiples)
    {
        if (multiples == null || multiples.Count == 0)
        {
            return false;
        }
        multiples.Sort((AdMultipleInfo x, AdMultipleInfo y) =>
        {
            return x.level.CompareTo(y.level);
        });

        foreach (AdMultipleInfo info in multiples)
        {
            if (level <= info.level)
            {
                // Example with the defaults: level 15 falls in the 20 bracket with times 2, so a
                // level-times config of 1 needs retryCountForAd of at least 2. A level above every
                // threshold returns false.
                return retryCountForAd >= info.times * ConfigController.GetInterstialLevelTimes();
            }
        }
        return false;
    }

    /// <summary>
    /// Shared retry counter compared against the thresholds above; it is not persisted.
    /// </summary>
    public static int retryCountForAd = 0;

    public const string LAST_WATCH_VIDEO_AD_TIME = "last_watch_video_ad_time";

    public static void RecordVideoAdLastTime()
    {
        CPlayerPrefs.SetInt(LAST_WATCH_VIDEO_AD_TIME, Utils.TimeUtil.GetCurentUnixTimeStamp());
        CPlayerPrefs.Save();
    }

    public static void ResetCurLevelRetryTimes()
    {
        PlatformUtils.ResetCurLevelRetryTimes();
    }

    /// <summary>
    /// One purchase of infinite life lasts 600 seconds.
    /// </summary>
    public const int INFINITE_LIFE_TIME = 10 * 60;
    public const string PREF_KEY_INFINITE_LIFE_END_TIME = "infinite_life_end_time";
    /// <summary>
    /// The extension starts from the later of now and the current end. Example: an end 200 seconds
    /// ahead becomes 800 seconds ahead; an expired end becomes now plus 600.
    /// </summary>
    public static void AddInfiniteLifeEndTime()
    {
        //readjust end time
        int endTime = GetInfiniteLifeEndTime();
        int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
        if (curTime > endTime)
        {
            endTime = curTime;
        }
        UnityEngine.PlayerPrefs.SetInt(UserStrategy.PREF_KEY_INFINITE_LIFE_END_TIME,
            endTime + INFINITE_LIFE_TIME);
        UnityEngine.PlayerPrefs.Save();

        // Raises the energy event with the unchanged heart count so that listeners refresh the
        // infinite-life display.
        GameEvents.EnergyChangeEvent.Invoke(WalletManager.Instance.Hearts);
    }

    public static int GetInfiniteLifeEndTime()
    {
        return UnityEngine.PlayerPrefs.GetInt(UserStrategy.PREF_KEY_INFINITE_LIFE_END_TIME, 0);
    }

    public static bool IsInfiniteLifeTime()
    {
        int endTime = GetInfiniteLifeEndTime();
        int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
        // A window stacked by AddInfiniteLifeEndTime may hold more than 10 minutes.
        return endTime > curTime;
    }

    public static bool IsShowFloatAd()
    {
        int chapter = LevelManager.Instance.CurrentChapter;
        int level = LevelManager.Instance.CurrentLevel;
        // Only from chapter 3 on, and only on levels 3 and 8 of a chapter.
        return (chapter >= 3 && (level == 3 || level == 8));
    }

    public static bool IsShowInHouseAdInFinal()
    {
        int chapter = LevelManager.Instance.CurrentChapter;
        int level = LevelManager.Instance.CurrentLevel;
        // True only on the last level of the last chapter.
        if (chapter == LevelManager.Instance.ChapterCount
            && level == LevelManager.Instance.GetChapter(chapter).LevelList.Length)
        {
            return true;
        }
        return false;
    }
}
