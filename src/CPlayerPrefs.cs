/*
 * Persists small pieces of player state through Unity's PlayerPrefs: typed get and set wrappers
 * that return a caller-supplied default when a key is absent, plus feature accessors for a
 * challenge badge version, a no-ads timer, one-off flags, usage counters, free skip and boost
 * allowances, and free-coin and super-bundle timers. The timers share one pattern. An Add method
 * stores an absolute end timestamp from TimeUtil, extending from whichever is later of now and the
 * stored end. Companion methods then compare that end with the current time or format what
 * remains. The plain setters leave writing to disk to Save, while most feature setters call Save
 * themselves.
 */
using UnityEngine;
using Utils;

public static class CPlayerPrefs
{

    #region Classic_Mode

    /// <summary>
    /// Raising this value makes IsChallengeNewChange true again for every player whose stored read
    /// version is lower.
    /// </summary>
    public const int CHALLENGE_VERSION = 3;

    #endregion

    /// <summary>
    /// Seconds added to the no-ads end time by each AddNoAdsEndTime call; 300 formats as 05:00.
    /// </summary>
    public const int NO_ADS_TIME_PER_VIDOE = 300;
    /// <summary>
    /// 480 seconds per grant, shown as 08:00 or 8min 0s by the two free-coin formatters.
    /// </summary>
    public const int FREE_COINS_TIME_PER_INTERVEL = 480;
    /// <summary>
    /// 48 * 3600 = 172800 seconds, which the super-bundle clock renders as 48:00:00.
    /// </summary>
    public const int SUPER_BUNDLE_TIME_PER_INTERVEL = 48 * 3600;

    /// <summary>
    /// Returned by every time-left formatter once the end time has passed, including the
    /// three-field super-bundle clock.
    /// </summary>
    public const string ZERO_TIME_IN_MIN_SEC = "00:00";

    #region PlayerPrefs


    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Returns defaultValue only when the key is absent; a stored value, zero included, always
    /// wins. GetFloat, GetString and GetBool follow the same pattern.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        if (HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        return defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        if (HasKey(key))
        {
            return PlayerPrefs.GetFloat(key);
        }

        return defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    /// <summary>
    /// With no key and no supplied default this returns null, not an empty string.
    /// </summary>
    public static string GetString(string key, string defaultValue = null)
    {
        if (HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }

        return defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        if (HasKey(key))
        {
            // Only a stored 1 reads as true; any other integer, such as 2 or -1, reads as false.
            return 1 == PlayerPrefs.GetInt(key);
        }

        return defaultValue;
    }

    /// <summary>
    /// Stores 1 or 0 so GetBool can read it back; like the other plain setters it does not call
    /// Save.
    /// </summary>
    public static void SetBool(string key, bool value)
    {
        if (value)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        else
        {
            PlayerPrefs.SetInt(key, 0);
        }
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    #region Challenge

    public static bool IsChallengeNewChange()
    {
        // An absent key reads as 1, so a fresh install sees the badge until it is marked read.
        int readVersion = PlayerPrefs.GetInt("challenge_new_badge", 1);
        // With CHALLENGE_VERSION at 3, a missing or older value such as 1 or 2 shows the badge.
        // Once SetChallengeNewChangeRead stores 3, it stays hidden until the constant is raised.
        return readVersion < CHALLENGE_VERSION;
    }

    public static void SetChallengeNewChangeRead()
    {
        PlayerPrefs.SetInt("challenge_new_badge", CHALLENGE_VERSION);
        PlayerPrefs.Save();
    }

    #endregion

    #endregion

    #region NoAds
    /// <summary>
    /// Extends the no-ads window by 300 seconds, stacking on any time still left. With now 1000 and
    /// a stored end of 1100 the new end is 1400, while an expired end of 900 restarts from now and
    /// gives 1300.
    /// </summary>
    public static void AddNoAdsEndTime()
    {
        int endTime = GetNoAdsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();
        if (now > endTime)
        {
            endTime = now;
        }
        PlayerPrefs.SetInt("no_ads_end_time", endTime + NO_ADS_TIME_PER_VIDOE);
        PlayerPrefs.Save();
    }

    public static int GetNoAdsEndTime()
    {
        // Zero when never granted, which any current timestamp exceeds, so the window reads as
        // expired.
        return PlayerPrefs.GetInt("no_ads_end_time", 0);
    }

    public static string GetNoAdsTimeLeft()
    {
        int endTime = GetNoAdsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();

        // At exactly now == endTime this falls through and formats 0 seconds, which also gives
        // 00:00.
        if (now > endTime)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int timeSec = endTime - now;
        // Minutes are not capped at 59: 125 seconds left gives min 2 and sec 5, formatted 02:05,
        // while stacked grants totalling 6000 seconds give 100:00.
        int min = Mathf.FloorToInt(timeSec / 60f);
        int sec = Mathf.FloorToInt(timeSec - (min * 60));

        return string.Format("{0:00}:{1:00}", min, sec);
    }

    public static bool IsInNoAdsTime()
    {
        int endTime = GetNoAdsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();
        // Strictly greater, so the window closes at the stored second itself, agreeing with the
        // now > endTime test in GetNoAdsTimeLeft.
        return endTime > now;
    }

    public static bool IsNoAdsFirstTime()
    {
        // An absent key reads as true, so this stays true until SetNoAdsFirstTime(false) is
        // stored.
        return GetBool("no_ads_first_time", true);
    }

    public static void SetNoAdsFirstTime(bool isFirstTime)
    {
        SetBool("no_ads_first_time", isFirstTime);
        PlayerPrefs.Save();
    }

    #endregion

    #region First_Used

    public static bool IsFirstTimePlay()
    {
        return GetBool("is_first_play", true);
    }

    public static void SetFirstTimePlay(bool isFirstTime)
    {
        SetBool("is_first_play", isFirstTime);
        PlayerPrefs.Save();
    }

    public static bool EverUsedHint()
    {
        return GetBool("ever_used_hint", false);
    }

    public static void SetUsedHint(bool usedHint)
    {
        SetBool("ever_used_hint", usedHint);
        PlayerPrefs.Save();
    }

    public static bool EverShowFreeCoinGuide()
    {
        return GetBool("ever_show_free_coin_guide", false);
    }

    public static void SetShowFreeCoinGuide(bool isShow)
    {
        SetBool("ever_show_free_coin_guide", isShow);
        PlayerPrefs.Save();
    }

	public static bool EverShowEraserGuide()
    {
        return GetBool("ever_show_eraser_guide", false);
    }

    public static void SetShowEraserGuide(bool isShow)
    {
        SetBool("ever_show_eraser_guide", isShow);
        PlayerPrefs.Save();
    }

	public static bool IsFirstOpenShop()
    {
        return GetBool("is_first_open_shop", true);
    }

    public static void SetFirstTimeOpenShop(bool isFirstTime)
    {
        SetBool("is_first_open_shop", isFirstTime);
        PlayerPrefs.Save();
    }

    #endregion

    #region TrackData

    public static bool IsFreeSpinRewardUsed()
    {
        return GetBool("is_free_spin_reward_used", false);
    }

    public static void SetFreeSpinRewardUsed(bool used)
    {
        SetBool("is_free_spin_reward_used", used);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Counts rewarded videos and sends one app event when the running total reaches exactly 3 and
    /// again at 10; later counts send nothing. The new count is written without calling Save,
    /// unlike most setters here.
    /// </summary>
    public static void AddRewardTimes()
    {
        int count = GetInt("appevent_reward_video", 0);
        count++;
        SetInt("appevent_reward_video", count);

        if (3 == count || 10 == count)
        {
            PlatformUtils.logAppEvent("fb_mobile_initiated_checkout", count, 0);
        }
    }

    /// <summary>
    /// Same counting pattern as AddRewardTimes, firing its event only when the count reaches 2.
    /// </summary>
    public static void AddHintTimes()
    {
        int count = GetInt("appevent_hint", 0);
        count++;
        SetInt("appevent_hint", count);

        if (2 == count)
        {
            PlatformUtils.logAppEvent("fb_mobile_search", 0, count);
        }
    }

    /// <summary>
    /// Record the count of rewarded ad seen by user. Only count when the level number is at most 30.
    /// </summary>
    public static void RecordRewardedAdViewCount()
    {
        int levelNum = LevelManager.Instance.GetDisplayLevel();
        // Level 30 itself still counts; from level 31 on, the counter stops growing but keeps its
        // value.
        if (levelNum <= 30)
        {
            int count = GetInt("rewarded_ad_view_count", 0);
            count++;
            SetInt("rewarded_ad_view_count", count);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Get the count of rewarded ad seen by user.
    /// </summary>
    public static int GetRewardedAdViewCount()
    {
        return GetInt("rewarded_ad_view_count", 0);
    }

    /// <summary>
    /// record the time which intersitial ad shows.
    /// </summary>
    public static void RecordInterstialShowTime()
    {
        SetInt("last_show_interstial_ad_time", TimeUtil.GetCurentUnixTimeStamp());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Check if the interval is over given second
    /// </summary>
    /// <returns><c>true</c>, if interstial last show time is over interval time., <c>false</c> otherwise.</returns>
    public static bool IsOverInterstialInterval()
    {
        int lastShowInterstialTime = GetInt("last_show_interstial_ad_time", 0);
        // With no recorded show, the stored 0 makes the difference equal the whole timestamp, so
        // the first check passes. After that, the gap must be strictly greater than the configured
        // interval.
        return TimeUtil.GetCurentUnixTimeStamp() - lastShowInterstialTime > ConfigController.GetInterstialInterval();
    }

    public static void RecordRewardCoinGotTime()
    {
        SetInt("get_superior_bundle_coin_time", TimeUtil.GetCurentUnixTimeStamp());
        PlayerPrefs.Save();
    }

    public static int GetLastRewardCoinGotTime()
    {
        return GetInt("get_superior_bundle_coin_time", 0);
    }

    public static void RecordSuperiorBundleGuideShow()
    {
        // The guide-shown state for the superior bundle is kept through PlatformUtils rather than
        // under a key in this class.
        PlatformUtils.SetSuperBundleGuideShow();
    }

    public static bool IsSuperiorBundleGuideShow()
    {
        return PlatformUtils.IsSuperBundleGuideShow();
    }

    public static void RecordSuperBundleEntryShowCount()
    {
        int count = GetInt("show_superior_bundle_entry_count", 0);
        count++;
        SetInt("show_superior_bundle_entry_count", count);
        PlayerPrefs.Save();
    }
    #endregion

    #region FreeSkip

    public static int GetFreeSkipLevelChance()
    {
        // A player with no stored value starts with three free skips.
        return GetInt("free_skip_level_count", 3);
    }

    public static void RemoveFreeSkipLevelChance()
    {
        // Decrements and stores the count without going below zero: the first call on a fresh
        // install writes 2, and a call at 0 rewrites 0.
        int chance = GetInt("free_skip_level_count", 3);
        if (chance <= 0)
        {
            chance = 0;
        }
        else
        {
            chance--;
        }
        SetInt("free_skip_level_count", chance);
        PlayerPrefs.Save();
    }

    #endregion

    #region FreeCoins

    public static void RecordFloatPigShowTime()
    {
        SetInt("float_pig_show_time", TimeUtil.GetCurentUnixTimeStamp());
        PlayerPrefs.Save();
    }

    public static void AddFreeBoostTimes(int count)
    {
        // Adds to the current count, which is 1 when the key is absent, so AddFreeBoostTimes(2) on
        // a fresh install stores 3.
        int freeBoostTimes = GetFreeBoostTimes();
        freeBoostTimes += count;
        SetInt("free_boost_times", freeBoostTimes);
        PlayerPrefs.Save();
    }

    public static void RemoveFreeBoostTimes()
    {
        int freeBoostTimes = GetFreeBoostTimes();
        // Floors at zero: a count of 0 is rewritten as 0 instead of going negative.
        if (freeBoostTimes >= 1)
        {
            freeBoostTimes--;
        }
        else
        {
            freeBoostTimes = 0;
        }
        SetInt("free_boost_times", freeBoostTimes);
        PlayerPrefs.Save();
    }

    public static int GetFreeBoostTimes()
    {
        return GetInt("free_boost_times", 1);
    }

    public static bool IsShowDreamGuide()
    {
        return GetBool("is_show_dream_guide", false);
    }

    public static void SetDreamGuideShow(bool isShow)
    {
        SetBool("is_show_dream_guide", isShow);
        PlayerPrefs.Save();
    }

    public static bool IsShowStageUpgradeGuide()
    {
        return GetBool("is_show_stage_upgrade_guide", false);
    }

    public static void SetStageGuideShow(bool isShow)
    {
        SetBool("is_show_stage_upgrade_guide", isShow);
        PlayerPrefs.Save();
    }

	public static bool IsShowStickmanUpgradeGuide()
    {
        return GetBool("is_show_stickman_upgrade_guide", false);
    }

    public static void SetStickmanGuideShow(bool isShow)
    {
        SetBool("is_show_stickman_upgrade_guide", isShow);
        PlayerPrefs.Save();
    }

    public static bool IsShowWPUpgradeGuide()
    {
        return GetBool("is_show_wp_stage_upgrade_guide", false);
    }

    public static void SetWPUpgradeGuideShow(bool isShow)
    {
        SetBool("is_show_wp_stage_upgrade_guide", isShow);
        PlayerPrefs.Save();
    }
    #endregion

    #region FreeCoins_Clock

    /// <summary>
    /// Same extend-or-restart rule as the no-ads timer, in steps of 480 seconds.
    /// </summary>
    public static void AddFreeCoinsEndTime()
    {
        int endTime = GetFreeCoinsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();
        if (now > endTime)
        {
            endTime = now;
        }
        PlayerPrefs.SetInt("free_coins_end_time", endTime + FREE_COINS_TIME_PER_INTERVEL);
        PlayerPrefs.Save();
    }

    public static int GetFreeCoinsEndTime()
    {
        return PlayerPrefs.GetInt("free_coins_end_time", 0);
    }

    public static string GetFreeCoinsClockTimeLeft()
    {
        int endTime = GetFreeCoinsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();

        if (now > endTime)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int timeSec = endTime - now;
        int min = Mathf.FloorToInt(timeSec / 60f);
        int sec = Mathf.FloorToInt(timeSec - (min * 60));

        return string.Format("{0:00}:{1:00}", min, sec);
    }

    public static string GetFreeCoinsTimeLeft()
    {
        int endTime = GetFreeCoinsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();

        if (now > endTime)
        {
            return ZERO_TIME_IN_MIN_SEC;
        }

        int timeSec = endTime - now;
        int min = Mathf.FloorToInt(timeSec / 60f);
        int sec = Mathf.FloorToInt(timeSec - (min * 60));

        // Same remainder as GetFreeCoinsClockTimeLeft but without zero padding, so 485 seconds
        // gives 8min 5s rather than 08:05. Expiry still returns 00:00.
        return string.Format("{0}min {1}s", min, sec);
    }

    public static bool IsInFreeCoinsTime()
    {
        int endTime = GetFreeCoinsEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();
        return endTime > now;
    }
    #endregion

    #region SuperBundle

    /// <summary>
    /// Each call adds 48 hours, stacked on any end time that has not yet passed.
    /// </summary>
    public static void AddSuperBundleEndTime()
    {
        int endTime = GetSuperBundleEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();
        if (now > endTime)
        {
            endTime = now;
        }
        PlayerPrefs.SetInt("super_bundle_end_time", endTime + SUPER_BUNDLE_TIME_PER_INTERVEL);
        PlayerPrefs.Save();
    }

    public static int GetSuperBundleEndTime()
    {
        return PlayerPrefs.GetInt("super_bundle_end_time", 0);
    }

    public static string GetSuperBundleClockTimeLeft()
    {
        int endTime = GetSuperBundleEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();

        if (now > endTime)
        {
            // The expired value keeps the two-field 00:00 form, while live values have three
            // fields.
            return ZERO_TIME_IN_MIN_SEC;
        }

        int timeSec = endTime - now;
        // Splits the remainder into hours, minutes and seconds: 3725 seconds gives 1, 2 and 5,
        // formatted 01:02:05. Hours are not capped, so two stacked grants read 96:00:00.
        int hour = Mathf.FloorToInt(timeSec / 3600f);
        int min = Mathf.FloorToInt(((timeSec - (hour * 3600)) / 60f));
        int sec = Mathf.FloorToInt(timeSec - (hour * 3600) - (min * 60));

        return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
    }

    public static bool IsInSuperBundleTime()
    {
        int endTime = GetSuperBundleEndTime();
        int now = TimeUtil.GetCurentUnixTimeStamp();
        return endTime > now;
    }
    #endregion
}
