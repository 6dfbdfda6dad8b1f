using System;
using UnityEngine;

/// <summary>
/// One rewarded video placement: a view id, its four event names and optional callbacks.
/// </summary>
public class AppRewardAd {

    /// <summary>
    /// Gets the number view identifier.
    /// </summary>
    /// <value>The view identifier.</value>
    public int ViewId { get; private set;}

    /// <summary>
    /// Gets the event loaded.
    /// </summary>
    /// <value>The event loaded.</value>
    public string EventLoaded { get; private set;}

    /// <summary>
    /// Gets the event rewarded.
    /// </summary>
    /// <value>The event rewarded.</value>
    public string EventRewarded { get; private set;}

    /// <summary>
    /// Gets the event closed.
    /// </summary>
    /// <value>The event closed.</value>
    public string EventClosed { get; private set;}

    /// <summary>
    /// Gets the event clicked.
    /// </summary>
    /// <value>The event clicked.</value>
    public string EventClicked { get; private set;}

    /// <summary>
    /// Gets the on video loaded.
    /// </summary>
    /// <value>The on video loaded.</value>
    public Action OnVideoLoaded { get; set;}

    /// <summary>
    /// Gets the on video rewarded.
    /// </summary>
    /// <value>The on video rewarded.</value>
    public Action OnVideoRewarded { get; set;}

    /// <summary>
    /// Gets the action when video closed.
    /// </summary>
    /// <value>The on video closed.</value>
    public Action OnVideoClosed { get; set;}

    /// <summary>
    /// Gets the action when video clicked.
    /// </summary>
    public Action OnVideoClicked { get; set;}

    /// <summary>
    /// Called only through RegisterCallbacks; left null, it is skipped.
    /// </summary>
    public Action OnVideoFailure { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AppRewardAd"/> class.
    /// </summary>
    /// <param name="viewId">View identifier.</param>
    public AppRewardAd(int viewId, string eventLoaded, string eventRewarded, string eventClosed, string eventClicked) {
        ViewId = viewId;
        EventLoaded = eventLoaded;
        EventRewarded = eventRewarded;
        EventClosed = eventClosed;
        EventClicked = eventClicked;
    }

    /// <summary>
    /// The six view ids are distinct, and each one is paired with its own EventName group.
    /// </summary>
    public static AppRewardAd Double = new AppRewardAd(7, EventName.DOUBLE_VIDEO_LOADED, EventName.DOUBLE_VIDEO_REWARDED, EventName.DOUBLE_VIDEO_CLOSED, EventName.DOUBLE_VIDEO_CLICKED);

    public static AppRewardAd Hint = new AppRewardAd(3, EventName.HINT_VIDEO_LOADED, EventName.HINT_VIDEO_REWARDED, EventName.HINT_VIDEO_CLOSED, EventName.HINT_VIDEO_CLICKED);

    public static AppRewardAd FreeCoin = new AppRewardAd(4, EventName.FREE_COIN_VIDEO_LOADED, EventName.FREE_COIN_VIDEO_REWARDED, EventName.FREE_COIN_VIDEO_CLOSED, EventName.FREE_COIN_VIDEO_CLICKED);

    public static AppRewardAd ScratchCard = new AppRewardAd(31, EventName.SCRATCH_VIDEO_LOADED, EventName.SCRATCH_VIDEO_REWARDED, EventName.SCRATCH_VIDEO_CLOSED, EventName.SCRATCH_VIDEO_CLICKED);

    public static AppRewardAd Relive = new AppRewardAd(9, EventName.RELIVE_VIDEO_LOADED, EventName.RELIVE_VIDEO_REWARDED, EventName.RELIVE_VIDEO_CLOSED, EventName.RELIVE_VIDEO_CLICKED);

    public static AppRewardAd MoreTime = new AppRewardAd(10, EventName.MORE_TIME_VIDEO_LOADED, EventName.MORE_TIME_VIDEO_REWARDED, EventName.MORE_TIME_VIDEO_CLOSED, EventName.MORE_TIME_VIDEO_CLICKED);

    /// <summary>
    /// The lambdas read the Action properties when the bridge fires. Handlers assigned after
    /// registering still run, and null ones are skipped.
    /// </summary>
    public void RegisterCallbacks(AndroidAdBridge adBridge) {
        // On loaded
        adBridge.RegisterAdLoaded(ViewId, () => { if(OnVideoLoaded != null) OnVideoLoaded(); });

        // On rewarded
        adBridge.RegisterAdRewarded(ViewId, () => { if(OnVideoRewarded != null) OnVideoRewarded(); });

        // On clicked
        adBridge.RegisterAdClicked(ViewId, () => { if(OnVideoClicked != null) OnVideoClicked(); });

        //on failure
        adBridge.RegisterAdFailure(ViewId, () => { if(OnVideoFailure != null) OnVideoFailure(); });
        // On closed
        adBridge.RegisterAdClosed(ViewId, () => {
            // The close handler runs before any reload is requested; the reload happens only when
            // the bridge reports it for this view id.
            if(OnVideoClosed != null) {
                OnVideoClosed();
            }

            if(AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId)) {
                adBridge.LoadAd(ViewId);
            }
        });
    }

    /// <summary>
    /// Forwards straight to the bridge with no ad-free check, unlike AppInterstialAd.
    /// </summary>
    public void LoadAd() {
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }

    public bool IsLoaded() {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }

    public bool IsLoadedWhenShow() {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }

    public void ShowAd() {
        AndroidAdBridge.Instance.ShowAd(ViewId);
    }

}
