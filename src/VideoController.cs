/*
 * Keeps one static list of six rewarded-ad slots and forwards each slot's callbacks to the app
 * event dispatcher. Setup must run with an ad bridge before ads report back. After that,
 * TryLookVideo shows an ad only when it is loaded, and LoadAd requests one. Both calls ignore null
 * slots.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VideoController
{
    public static VideoController Instance { get; private set; }

    public static List<AppRewardAd> ads = new List<AppRewardAd>();

    static VideoController()
    {
        Instance = new VideoController();
        ads.Add(AppRewardAd.Double);
        ads.Add(AppRewardAd.Hint);
        ads.Add(AppRewardAd.FreeCoin);
        ads.Add(AppRewardAd.ScratchCard);
        ads.Add(AppRewardAd.Relive);
        ads.Add(AppRewardAd.MoreTime);
    }

    /// <summary>
    /// For each ad, Init sets the four callbacks before RegisterCallbacks hands the ad to the
    /// bridge; the delegates are assigned, not added, so repeated calls replace them.
    /// </summary>
    public void Setup(AndroidAdBridge adBridge)
    {
        foreach (AppRewardAd ad in ads)
        {
            Init(ad);
            ad.RegisterCallbacks(adBridge);
        }
    }

    /// <summary>
    /// Returns true only when the ad was loaded and ShowAd was called; otherwise nothing is shown.
    /// </summary>
    public bool TryLookVideo(AppRewardAd instance)
    {
        bool isLoaded = false;
        if (IsLoaded(instance))
        {
            isLoaded = true;
            instance.ShowAd();
        }
        return isLoaded;
    }

    public bool IsLoaded(AppRewardAd instance)
    {
        bool isLoaded = false;
        if (instance != null)
        {
            isLoaded = instance.IsLoadedWhenShow();
        }
        return isLoaded;
    }

    public void LoadAd(AppRewardAd instance)
    {
        if (instance != null)
        {
            instance.LoadAd();
        }
    }

    /// <summary>
    /// Detaches every ad's callbacks and empties the shared static list, which affects every user
    /// of VideoController.
    /// </summary>
    private void OnDestroy()
    {
        foreach (AppRewardAd ad in ads)
        {
            Destroy(ad);
        }
        ads.Clear();
    }

    private void Init(AppRewardAd ad)
    {
        ad.OnVideoLoaded = () =>
        {
            Reg.EventDispatcher.DispatchEvent(ad.EventLoaded);
        };
        // A reward dispatches the ad's reward event with an empty string and then bumps the reward
        // count in CPlayerPrefs.
        ad.OnVideoRewarded = () =>
        {
            Reg.EventDispatcher.DispatchEventWith<string>(ad.EventRewarded, String.Empty);
            CPlayerPrefs.AddRewardTimes();
        };
        ad.OnVideoClosed = () => { Reg.EventDispatcher.DispatchEvent(ad.EventClosed); };
        ad.OnVideoClicked = () => { Reg.EventDispatcher.DispatchEvent(ad.EventClicked); };
    }

    private void Destroy(AppRewardAd ad)
    {
        ad.OnVideoLoaded = null;
        ad.OnVideoRewarded = null;
        ad.OnVideoClosed = null;
        ad.OnVideoClicked = null;
    }
}
