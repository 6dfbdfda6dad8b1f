/// <summary>
/// Facebook standard event names are reused here for game-specific meanings, so the constant names
/// do not match the strings.
/// </summary>
public class AppEventConstants
{
    // https://docs.unity.com/ugs/manual/analytics/manual/fb-recommended-events
    
    /// <summary>
    /// 跳過障礙關至"第X關"
    /// 参數注意事項：1. 需將關卡數值範圍固化在 0-500 之間
    /// 2. 需帶上必須的 key：level_number_str、level_number_int
    /// </summary>
    public const string EVENT_NAME_ACHIEVED_LEVEL = "fb_mobile_level_achieved";

    /// <summary>
    ///  玩家看激励视频获得奖励次数
    /// </summary>
    public const string EVENT_NAME_REWARD_VIDEO = "fb_mobile_initiated_checkout";
    
    /// <summary>
    /// 跳過障礙關提示
    /// 参数：
    ///  1. search_string：引導使用者操作方式或是進行描述
    ///  2. eventType： 提示内容（石头回收，道具拿取）
    /// </summary>
    public const string EVENT_NAME_HINT = "fb_mobile_search";
}
