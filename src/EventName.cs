/// <summary>
/// Event name strings grouped by feature: four per rewarded video placement (loaded, rewarded,
/// closed, clicked), then game, payment, coin and stage events. Each value is distinct, which
/// matters wherever event types are compared as strings. As public const fields they are copied
/// into the code that uses them, so changing a value needs those callers rebuilt.
/// </summary>
public class EventName {
    /// <summary>
    /// These follow the same loaded, rewarded, closed, clicked pattern as the other video groups,
    /// with a login prefix in the values.
    /// </summary>
    public const string LOGIN_VIDEO_LOADED = "loginVideoLoaded";
    public const string LOGIN_VIDEO_REWARDED = "loginVideoRewarded";
    public const string LOGIN_VIDEO_CLOSED = "loginVideoClosed";
    public const string LOGIN_VIDEO_CLICKED = "loginVideoClicked";

    /// <summary>
    /// Given to AppRewardAd.Double, view id 7, as its EventLoaded, EventRewarded, EventClosed and
    /// EventClicked names, in that order.
    /// </summary>
    public const string DOUBLE_VIDEO_LOADED = "doubleVideoLoaded";
    public const string DOUBLE_VIDEO_REWARDED = "doubleVideoRewarded";
    public const string DOUBLE_VIDEO_CLOSED = "doubleVideoClosed";
    public const string DOUBLE_VIDEO_CLICKED = "doubleVideoClicked";

    /// <summary>
    /// Used by AppRewardAd.Hint, view id 3, in the same order.
    /// </summary>
    public const string HINT_VIDEO_LOADED = "hintVideoLoaded";
    public const string HINT_VIDEO_REWARDED = "hintVideoRewarded";
    public const string HINT_VIDEO_CLOSED = "hintVideoClosed";
    public const string HINT_VIDEO_CLICKED = "hintVideoClicked";

    /// <summary>
    /// Used by AppRewardAd.FreeCoin, view id 4.
    /// </summary>
    public const string FREE_COIN_VIDEO_LOADED = "freeCoinVideoLoaded";
    public const string FREE_COIN_VIDEO_REWARDED = "freeCoinVideoRewarded";
    public const string FREE_COIN_VIDEO_CLOSED = "freeCoinVideoClosed";
    public const string FREE_COIN_VIDEO_CLICKED = "freeCoinVideoClicked";

    /// <summary>
    /// Used by AppRewardAd.Relive, view id 9.
    /// </summary>
    public const string RELIVE_VIDEO_LOADED = "reliveVideoLoaded";
    public const string RELIVE_VIDEO_REWARDED = "reliveVideoRewarded";
    public const string RELIVE_VIDEO_CLOSED = "reliveVideoClosed";
    public const string RELIVE_VIDEO_CLICKED = "reliveVideoClicked";

    /// <summary>
    /// Used by AppRewardAd.MoreTime, view id 10.
    /// </summary>
    public const string MORE_TIME_VIDEO_LOADED = "moreTimeVideoLoaded";
    public const string MORE_TIME_VIDEO_REWARDED = "moreTimeVideoRewarded";
    public const string MORE_TIME_VIDEO_CLOSED = "moreTimeVideoClosed";
    public const string MORE_TIME_VIDEO_CLICKED = "moreTimeVideoClicked";

    /// <summary>
    /// Values in this group use lower snake_case, unlike the camelCase video names above.
    /// </summary>
    public const string EVENT_REFRESH_STAR_COUNT = "refresh_star_count";

    public const string EVENT_SHOW_STAR_WIN = "show_star_win";

    public const string EVENT_SHOW_STAR_FAIL = "show_star_fail";

    public const string EVENT_START_RECORD = "start_record";

	/// <summary>
	/// The two payment names lack the EVENT_ prefix of their neighbours, but their values still use
	/// snake_case.
	/// </summary>
	public const string PAYMENT_FAILED = "payment_failed";
	public const string PAYMENT_SUCCESSED = "payment_successed";
    public const string EVENT_START_GIFT_INK_TIMER = "start_gift_ink_timer";
    public const string EVENT_CHANGE_GRAVITY_SCALE = "change_gravity_scale";
    public const string EVENT_BALL_GRAVITY_SCALE = "ball_gravity_scale";
    public const string EVENT_WATCH_PLAY_VIDEO = "watch_play_video";
    public const string EVENT_SHOW_MAGNIFY_GLASS = "show_magnify";
    public const string EVENT_HIDE_MAGNIFY_GLASS = "hide_magnify";

    /// <summary>
    /// Used by AppRewardAd.ScratchCard, view id 31; unlike the other video groups, these values
    /// start with SC rather than a spelled-out name.
    /// </summary>
    public const string SCRATCH_VIDEO_LOADED = "SCVideoLoaded";
    public const string SCRATCH_VIDEO_REWARDED = "SCVideoRewarded";
    public const string SCRATCH_VIDEO_CLOSED = "SCVideoClosed";
    public const string SCRATCH_VIDEO_CLICKED = "SCVideoClicked";

    public const string EVENT_ADD_COINS_ANIM_END = "add_coins_anim_end";

    public const string EVENT_RESTART_GAME = "restart_game";
    public const string EVENT_USE_HINT = "use_hint";
    public const string EVENT_GET_FREE_HINT = "get_free_hint";
    public const string EVENT_CLOSE_DIALOG = "close_dialog";

    /// <summary>
    /// The value of EVENT_RETRY_GAME starts with on_, so its name and value put the words in a
    /// different order; search by value when tracing listeners.
    /// </summary>
    public const string EVENT_RETRY_GAME = "on_game_retry";
    public const string EVENT_ENTERY_PORTAL = "entery_portal";
    public const string EVENT_VIDEO_UPLOADED = "video_uploaded";
    public const string EVENT_GO_NEXT_LEVEL = "go_next_level";
    public const string EVENT_START_GAME = "start_game";
    public const string EVENT_GAME_OVER = "game_over";
    public const string EVENT_CATCH_COIN = "catch_coin";

    public const string EVENT_SHOP_DIALOG_CLOSED = "shop_dialog_closed";
    public const string EVENT_ACTIVE_GHOST = "active_ghost";
    public const string EVENT_ACTIVE_GRAVITY = "active_gravity";
    public const string EVENT_SHOW_ERASER_GUIDE = "show_eraser_guide";
    public const string EVENT_GET_REWARD = "get_reward";
    public const string EVENT_COST_COIN = "cost_coin";

    public const string EVENT_ON_BOARDING_HOT_AIR_BALLOON = "on_boarding_hot_air_balloon";

    public const string EVENT_ADD_LINE = "add_line";
    public const string EVENT_TOUCH_OBSTACLE = "touch_obstacle";  

    public const string EVENT_CLOSE_ARCADE_DIALOG = "close_arcade_dialog";
    public const string EVENT_CLOSE_ADD_COINS_COMPLETE = "close_add_coins_complete";
    public const string EVENT_CLOSE_ADD_CANDYS_COMPLETE = "close_add_candys_complete";

    public const string EVENT_CHALLENGE_REVIVE = "challenge_revive";
    public const string EVENT_BALL_TOUCH_PLATFORMER = "ball_touch_platformer";
    public const string EVENT_BOOST_SPEED = "boost_speed";

    //スティックマンRPG (Stage･Arena)
    public const string STAGE_LEVEL_UP_STICKMAN = "stage_level_up_stickman";
    /// <summary>
    /// Level-up names for stage items, where the item is the last word of each value.
    /// </summary>
    public const string STAGE_LEVEL_UP_HIFI = "stage_level_up_hifi";
    public const string STAGE_LEVEL_UP_LIGHT = "stage_level_up_light";
    public const string STAGE_LEVEL_UP_DANCER = "stage_level_up_dancer";

    /// <summary>
    /// stage_level_up_stage_msg begins with the whole stage_level_up_stage value, so code matching
    /// by prefix rather than equality would catch both.
    /// </summary>
    public const string STAGE_LEVEL_UP_STAGE = "stage_level_up_stage";
    public const string STAGE_LEVEL_UP_STAGE_MSG = "stage_level_up_stage_msg";
    public const string STAGE_UPGRADE_DLG_CLOSED = "stage_upgrade_dlg_closed";

    /// <summary>
    /// Touch counting names; reach_1 carries its number inside the value.
    /// </summary>
    public const string STAGE_TOUCH_COUNT_UP = "stage_touch_count_up";
    public const string STAGE_TOUCH_COUNT_REACH_1 = "stage_touch_count_reach_1";
    public const string STAGE_TOUCH_PER = "stage_touch_per";

    /// <summary>
    /// Guide step names: a dialog-shown event, two numbered finishes and two per-target upgrade
    /// finishes.
    /// </summary>
    public const string STAGE_GUIDE_DIALOG_SHOW = "stage_guide_dialog_show";
    public const string STAGE_GUIDE_1_FINISHED = "stage_guide_1_finished";
    public const string STAGE_GUIDE_2_FINISHED = "stage_guide_2_finished";
    public const string STAGE_GUIDE_ITEM_UPGRADE_FINISHED = "stage_guide_item_upgrade_finished";
    public const string STAGE_GUIDE_STICKMAN_UPGRADE_FINISHED = "stage_guide_stickman_upgrade_finished";
}
