/*
 * Forwards ad requests from the game to a static Java class through AndroidJavaClass and routes
 * the callbacks that come back, keyed by integer view id, to actions the game registered
 * beforehand. Outside Android the Java class is never created, so every call does nothing, the
 * queries return false and GetTransferFlowAds returns null. The instance publishes itself as
 * Instance in Awake, so anything reading Instance must run after that. The video-shown and
 * video-closed callbacks also freeze and resume game time.
 */
using System;
using System.Collections.Generic;
using static Reg;
using UnityEngine;

public partial class AndroidAdBridge : MonoBehaviour
{
    /// <summary>
    /// Null on every platform except Android; each call below checks it before using it.
    /// </summary>
    private AndroidJavaClass adBridgeClass;

    /// <summary>
    /// One map per callback kind; registering again for a view id replaces the earlier action, and
    /// a callback for an id with no entry does nothing.
    /// </summary>
    private Dictionary<int, Action> adLoadedActions;
    private Dictionary<int, Action> adRewardedActions;
    private Dictionary<int, Action> adClickedActions;
    private Dictionary<int, Action> adClosedActions;
    private Dictionary<int, Action> adFailureActions;

    public static AndroidAdBridge Instance { get; private set; }

    private void Awake()
    {
        Instance = this;

        adLoadedActions = new Dictionary<int, Action>();
        adRewardedActions = new Dictionary<int, Action>();
        adClickedActions = new Dictionary<int, Action>();
        adClosedActions = new Dictionary<int, Action>();
        adFailureActions = new Dictionary<int, Action>();
        
        if (Application.platform == RuntimePlatform.Android)
        {
            adBridgeClass = new AndroidJavaClass("com.puzzles.game.fd.two.adbridge.UnityAdBridge");
        }

        // Setup gets a bridge whose maps and Java class are already in place.
        VideoController.Instance.Setup(this);
    }

    public void LoadAd(int viewId)
    {
        if (adBridgeClass != null)
            adBridgeClass.CallStatic("loadAd", viewId);
    }

    public void ShowAd(int viewId)
    {
        if (adBridgeClass != null)
            adBridgeClass.CallStatic("showAd", viewId);
    }
    
    public bool IsAdLoaded(int viewId)
    {
        return adBridgeClass != null && adBridgeClass.CallStatic<bool>("isAdLoaded", viewId);
    }

    public bool IsAdLoadedWhenShow(int viewId)
    {
        return adBridgeClass != null && adBridgeClass.CallStatic<bool>("isAdLoadedWhenShow", viewId);
    }

    public void logMsg(string msg)
    {
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("logMsg", msg);
        }
    }

    public bool IsLoadAdOnVideoClose(int viewId)
    {
        return adBridgeClass != null && adBridgeClass.CallStatic<bool>("isLoadAdOnVideoClose", viewId);
    }

    public string GetTransferFlowAds()
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<string>("getTransferFlowAds");
        }

        return null;
    }

    /// <summary>
    /// Callbacks receive the view id as text; int.Parse throws on anything that is not a whole
    /// number, while "3" becomes 3 and runs adLoadedActions[3] if one was registered.
    /// </summary>
    public void OnAdLoaded(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        Action action = adLoadedActions.ContainsKey(viewId) ? adLoadedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdRewarded(string viewIdString)
    { 
        var viewId = int.Parse(viewIdString);
        Action action = adRewardedActions.ContainsKey(viewId) ? adRewardedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdClicked(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        Action action = adClickedActions.ContainsKey(viewId) ? adClickedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdClosed(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        Action action = adClosedActions.ContainsKey(viewId) ? adClosedActions[viewId] : null;
        action?.Invoke();
    }

    public void OnAdFailure(string viewIdString)
    {
        var viewId = int.Parse(viewIdString);
        Action action = adFailureActions.ContainsKey(viewId) ? adFailureActions[viewId] : null;
        action?.Invoke();
    }

    public void OnVideoShown()
    {
        // A time scale of 0 stops scaled time, so Update code using Time.deltaTime and tweens on
        // scaled time halt while the video plays.
        Time.timeScale = 0;
    }

    public void OnVideoClosed()
    {
        // Time stays frozen when a dialog has paused the game, so closing the video does not
        // resume play behind that dialog.
        if (!Dialog.GamePausedByDialog())
        {
            Time.timeScale = 1;
        }
    }

    public void RegisterAdLoaded(int viewId, Action callback)
    {
        adLoadedActions[viewId] = callback;
    }

    public void RegisterAdRewarded(int viewId, Action callback)
    {
        adRewardedActions[viewId] = callback;
    }

    public void RegisterAdClicked(int viewId, Action callback)
    {
        adClickedActions[viewId] = callback;
    }

    public void RegisterAdClosed(int viewId, Action callback)
    {
        adClosedActions[viewId] = callback;
    }

    public void RegisterAdFailure(int viewId, Action callback)
    {
        adFailureActions[viewId] = callback;
    }

    public void OnReUpdate()
    {
        // The returned string is discarded.
        PlatformUtils.getConfigString(1);
    }

    public void OnVideoUploaded()
    {
        EventDispatcher.DispatchEvent(new AppEvent("video_uploaded"));
    }
}
