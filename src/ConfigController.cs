/*
 * Reads tunable settings from a JSON config string supplied by PlatformUtils, each with a fallback
 * default, and keeps a "don't show again" flag for the get-coins dialog in PlayerPrefs. GetTrigger
 * parses the whole string again on every call and returns the node under the key, or null when the
 * string is empty or parsing throws.
 */
using UnityEngine;
using SimpleJSON;

public class ConfigController: MonoBehaviour
{
    public static bool ShouldShowGetCoinsDialog()
    {
        // GetInt returns 0 for a missing key, so the dialog keeps showing until
        // SetGetCoinsDontShowAgain stores 1.
        return PlayerPrefs.GetInt("game_show_coin_dlg") != 1;
    }

    public static void SetGetCoinsDontShowAgain()
    {
        PlayerPrefs.SetInt("game_show_coin_dlg", 1);
        PlayerPrefs.Save();
    }

    public static int GetDelayHintAdConfig()
    {
        var trigger = GetTrigger("delay_hint_ad");
        if (trigger != null)
            return trigger.AsInt;
        return 0;
    }

    public static int GetLevelTime()
    {
        var trigger = GetTrigger("level_time");
        if (trigger != null)
        {
            var time = trigger.AsInt;
            // Values of 30 or less fall back to 180: 20 gives 180, 45 gives 45.
            if (time > 30)
                return time;
        }
        return 180;
    }

    public static int GetPunishTime()
    {
        var trigger = GetTrigger("punish_time");
        if (trigger != null)
        {
            var time = trigger.AsInt;
            // Zero or negative values fall back to 30.
            if (time > 0)
                return time;
        }
        return 30;
    }

    public static int GetVerifyIAPEnabled()
    {
        return 0;
    }

    public static JSONNode GetTrigger(string key)
    {
        var configJson = PlatformUtils.getConfigString();
        JSONNode node = null;
        // Any exception is swallowed; node keeps whatever was last assigned to it.
        try
        {
            if (!string.IsNullOrEmpty(configJson))
            {
                node = JSON.Parse(configJson);
                node = node[key];
            }
        }catch
        {
            
        }
        return node;
    }

    public static int GetInterstialTestMode()
    {
        var node = GetTrigger("interstial");
        // The "interstial" object holds test_mode, interval and level_times; the defaults 0, 60
        // and 1 apply only when that whole object is absent.
        if (node != null)
            return node["test_mode"].AsInt;
        return 0;
    }

    public static int GetInterstialInterval()
    {
        var node = GetTrigger("interstial");
        if (node != null)
            return node["interval"].AsInt;
        return 60;
    }

    public static int GetInterstialLevelTimes()
    {
        var node = GetTrigger("interstial");
        if (node != null)
            return node["level_times"].AsInt;
        return 1;
    }
}
