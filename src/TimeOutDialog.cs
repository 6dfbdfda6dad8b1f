/*
 * A time-out dialog offers 60 more seconds for the current level, paid either with coins or by
 * watching the MoreTime rewarded ad. Show shows the coin button when the balance covers the price
 * and the video button otherwise, starting an ad load if none is ready. The ad path uses two
 * flags: isClickVideoBtn blocks repeat clicks while an ad is open, and isRewarded carries the
 * reward event until the ad closes. Declining, by the close button or the back event, leads to the
 * failure dialog.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public partial class TimeOutDialog : Dialog<TimeOutDialogContext>
{
    [SerializeField] private GameObject consumeCoinButton;
    [SerializeField] private RewardedVideoButton videoButton;

    private ChapterInfo chapterInfo;
    private bool isClickVideoBtn;
    private bool isRewarded;

    public override void Show()
    {
        base.Show();

        // The chapter is kept so GoToFailDialog can pass its StoryId on.
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);

        // 200 coins buy 60 seconds; OnAddTime checks the same price again.
        bool hasEnoughCoins = WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins;

        consumeCoinButton.SetActive(hasEnoughCoins);
        videoButton.gameObject.SetActive(!hasEnoughCoins);

        if (!hasEnoughCoins)
        {
            if (AppRewardAd.MoreTime.IsLoadedWhenShow())
            {
                videoButton.ShowLoading(false);
            }
            else
            {
                // The video button shows a loading state until a "moreTimeVideoLoaded" event
                // arrives and OnVideoLoaded clears it.
                videoButton.ShowLoading(true);
                AppRewardAd.MoreTime.LoadAd();
            }
        }

        // Listeners are added in Show and removed in OnDestroy.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
    }

    protected override float GetBackgroundAlpha()
    {
        return 0.6f;
    }

    public void OnCloseClick()
    {
        // The failure dialog opens only after this dialog has closed.
        Close(() => { GoToFailDialog(); });
    }

    public void OnAddTime()
    {
        // The balance is checked again at click time. If it no longer covers the price, the shop
        // opens and this dialog stays open.
        if (WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins)
        {
            WalletManager.Instance.ConsumeCoins(WalletManager.MoreTimeCoins);
            // The time event fires only after the dialog has closed, passing 60 seconds.
            Close(() => { GameEvents.GameAddTimeEvent.Invoke(60); });
        }
        else
        {
            DialogUtil.ShowDialog("ShopDialog");
        }
    }

    public void OnWatchAdClicked()
    {
        // Ignores taps while an ad launched from here is still open; OnVideoClosed clears the
        // flag.
        if(isClickVideoBtn)
        {
            return;
        }

        if (AppRewardAd.MoreTime.IsLoadedWhenShow())
        {
            AppRewardAd.MoreTime.ShowAd();
            isClickVideoBtn = true;
        }
    }

    protected override bool HandleBackEvent()
    {
        // Unlike OnCloseClick, the back event opens the failure dialog without calling Close
        // first.
        GoToFailDialog();
        return true;
    }

    public void GoToFailDialog()
    {
        SoundManager.ClickSound();

        // A Hint ad plays first only when the context asks for it and one is already loaded; the
        // failure dialog opens either way.
        if (dialogContext.PlayHintOnFail && AppRewardAd.Hint.IsLoadedWhenShow())
        {
            AppRewardAd.Hint.ShowAd();
        }

        DialogUtil.ShowDialogWithContext("FailureDialog", new FailureDialogContext() { StoryId = chapterInfo.StoryId });
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        videoButton.ShowLoading(false);
    }

    private void OnVideoRewarded(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // Cleared on every close, so the button can be tapped again after an ad that gave no
        // reward.
        isClickVideoBtn = false;
        // Extra time is granted only when the reward event arrived before this close.
        if (isRewarded)
        {
            Close(() => { GameEvents.GameAddTimeEvent.Invoke(60); });
        }
        isRewarded = false;

        // The loading state now follows whether another MoreTime ad is ready.
        videoButton.ShowLoading(!AppRewardAd.MoreTime.IsLoadedWhenShow());
    }
}
