/*
 * Shop that pauses the game while open and offers coin packs, a free-coin rewarded video and a
 * remove-ads-with-unlimited-lives item. Show sets time scale 0, registers the video and payment
 * listeners that OnDestroy removes, sets the ad button's loading state, and hides the remove-ads
 * cell for users who already have it. Purchases arrive through OnPurchaseSuccess, and a rewarded
 * video pays 200 coins when it closes. Close restores time scale 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using static Reg;

public partial class ShopDialog : Dialog
{
    [SerializeField] private RectTransform content;
    [SerializeField] private RectTransform removeAdCell;
    [SerializeField] private RectTransform costGroup;
    [SerializeField] private GameObject coinsGroup;
    [SerializeField] private RewardedAdButton adButton;

    /// <summary>
    /// Height freed by hiding the remove-ads cell: its height plus 40, e.g. 160 + 40 = 200.
    /// </summary>
    private float moveHeight;
    private bool isRewarded;
    /// <summary>
    /// Set while a video is shown, so further clicks are ignored until the close event clears it.
    /// </summary>
    private bool isClickVideoBtn;

    public override void Show()
    {
        base.Show();
        Time.timeScale = 0;
        // Computed before InitScrollView below, which uses it.
        moveHeight = removeAdCell.sizeDelta.y + 40;
        EventDispatcher.AddEventListener<AppEvent<string>>("freeCoinVideoRewarded", OnVideoReward);
        EventDispatcher.AddEventListener<AppEvent>("freeCoinVideoLoaded", OnVideoLoaded);
        EventDispatcher.AddEventListener<AppEvent>("freeCoinVideoClosed", OnVideoClosed);
        EventDispatcher.AddEventListener<AppEvent<string>>("payment_successed", OnPurchaseSuccess);

        if (AppRewardAd.FreeCoin.IsLoadedWhenShow())
        {
            adButton.ShowLoading(false);
        }
        else
        {
            adButton.ShowLoading(true);
            AppRewardAd.FreeCoin.LoadAd();
        }

        // Checked on each Show, so here the cell is removed at once rather than animated.
        if (PlatformUtils.IsAdFreeUser() || WalletManager.Instance.HeartsInfinite)
        {
            InitScrollView();
        }
        content.gameObject.SetActive(true);
    }

    protected override bool ShouldPauseGame()
    {
        return true;
    }

    public override void Close()
    {
        Time.timeScale = 1;
        coinsGroup.SetActive(false);
        base.Close();
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<AppEvent<string>>("freeCoinVideoRewarded", OnVideoReward);
        EventDispatcher.RemoveEventListener<AppEvent>("freeCoinVideoLoaded", OnVideoLoaded);
        EventDispatcher.RemoveEventListener<AppEvent>("freeCoinVideoClosed", OnVideoClosed);
        EventDispatcher.RemoveEventListener<AppEvent<string>>("payment_successed", OnPurchaseSuccess);
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        adButton.ShowLoading(false);
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // isRewarded is reset here so each reward pays 200 coins once; the button then shows
        // loading if no further ad is loaded.
        if (isRewarded)
        {
            isRewarded = false;
            AddCoinsAnimation.AddCoins(200, adButton.transform.position, true);
        }
        isClickVideoBtn = false;
        adButton.ShowLoading(!AppRewardAd.FreeCoin.IsLoaded());
    }

    public void OnVideoAdClicked()
    {
        if (isClickVideoBtn)
        {
            return;
        }

        if (!AppRewardAd.FreeCoin.IsLoadedWhenShow())
        {
            return;
        }

        isClickVideoBtn = true;

        AppRewardAd.FreeCoin.ShowAd();
    }

    /// <summary>
    /// 点击购买道具
    /// </summary>
    /// <param name="sku"></param>
    public void OnShopItemClicked(string sku)
    {
        PaymentController.Instance.PurchaseCoins(sku, Vector3.zero);
    }

    /// <summary>
    /// 点击去广告和无限道具
    /// </summary>
    /// <param name="sku"></param>
    public void OnRemoveAdAndUnlimitedClicked(string sku)
    {
        PaymentController.Instance.PurchaseItem(sku, Vector3.zero);
    }

    public void OnPurchaseSuccess(AppEvent<string> appEvent)
    {
        // Coin SKUs are matched by prefix and priced from ShopConfig; the remove-ads SKU sets
        // infinite hearts, removes its cell, shows a 300-coin reward and records the time. Other
        // SKUs do nothing.
        var sku = appEvent.data;
        // 购买金币成功
        if (sku.StartsWith("fd2_coin"))
        {
            AddCoinsAnimation.AddCoins(ShopConfig.DefaultConfig.GetCoins(sku), Vector3.zero, true);
        }
        // 没广告和无限生命
        else if (sku.Equals("no_ads_unlimited_lives"))
        {
            WalletManager.Instance.SetHeartsInfinite();
            RefreshScrollView();
            RewardDialog.ShowReward(300);
            UserStrategy.RecordVIPRewardCoinssGotTime();
        }
    }

    /// <summary>
    /// 删除去广告和无限道具cell
    /// </summary>
    public void InitScrollView()
    {
        removeAdCell.gameObject.SetActive(false);

        // Example with moveHeight 200: the content height shrinks by 200 and the cost group moves
        // up by 200; width is set to 0 in sizeDelta.
        content.sizeDelta = new Vector2(0, content.sizeDelta.y - moveHeight);
        costGroup.anchoredPosition = new Vector2(0, costGroup.anchoredPosition.y + moveHeight);
    }

    /// <summary>
    ///  动态删除去广告和无限道具cell
    /// </summary>
    public void RefreshScrollView()
    {
        removeAdCell.gameObject.SetActive(false);

        content.sizeDelta = new Vector2(0, content.sizeDelta.y - moveHeight);
        // Same layout change as InitScrollView, but the items slide up over 1 second, in unscaled
        // time, as the shop stops game time.
        costGroup.DOAnchorPos(new Vector2(0, costGroup.anchoredPosition.y + moveHeight), 1f).SetUpdate(true);
    }
}
