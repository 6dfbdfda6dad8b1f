/*
 * Offers to unlock a hint for coins or through a video button, and reports success through the
 * context's OnHintUnlocked callback before closing. Show sets the video button's loading state
 * from whether the hint ad is ready, and a "hintVideoLoaded" event clears it; the listener is
 * removed when the object is destroyed.
 */
using static AdinCube;
using static Reg;
using UnityEngine;

public partial class UnlockHintDialog : Dialog<UnlockHintDialogContext>
{
    [SerializeField] private RewardedVideoButton videoButton;

    private bool isClickVideoBtn;
    private bool isRewarded;

    public override void Show()
    {
        base.Show();

        if (AppRewardAd.Hint.IsLoadedWhenShow())
        {
            videoButton.ShowLoading(false);
        }
        else
        {
            videoButton.ShowLoading(true);
            AppRewardAd.Hint.LoadAd();
        }

        EventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnVideoLoaded);
    }

    protected override float GetBackgroundAlpha()
    {
        return 0.6f;
    }

    public void OnCoinClicked()
    {
        // The hint is charged only when the balance covers HintCost; a balance exactly equal to
        // the cost is enough.
        if (WalletManager.Instance.Coins >= WalletManager.HintCost)
        {
            WalletManager.Instance.ConsumeCoins(WalletManager.HintCost);
            dialogContext.OnHintUnlocked?.Invoke();
            Close();
        }
        else
        {
            if (Interstitial.IsReady())
            {
                Interstitial.Show();
            }

            // Too few coins: the shop opens and nothing is spent.
            DialogUtil.ShowDialog("ShopDialog");
        }
    }

    public void OnVideoAdClicked()
    {
        if (Interstitial.IsReady())
        {
            Interstitial.Show();
        }

        // Unlocks right away, after showing an interstitial when one is ready.
        dialogContext.OnHintUnlocked?.Invoke();

        Close();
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
        isClickVideoBtn = false;
        // The hint unlocks only if a reward arrived before the close; the flag is then cleared and
        // the loading state refreshed.
        if (isRewarded)
        {
            dialogContext.OnHintUnlocked?.Invoke();
            Close();
        }

        isRewarded = false;
        videoButton.ShowLoading(!AppRewardAd.Hint.IsLoadedWhenShow());
    }
}
