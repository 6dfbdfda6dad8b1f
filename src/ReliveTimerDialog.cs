/*
 * Offers a relive during a five-second countdown: paying 200 coins, or watching a rewarded video,
 * closes the dialog with a relive, while timeout or the close button close it without one. Start
 * registers the video events and OnDestroy removes them; Show checks whether the relive ad is
 * ready and loads it if not. Every close path ends in OnClose, which reports through
 * GameEvents.ReliveTimerDialogResume.
 */
using UnityEngine;
using UnityEngine.UI;
using static Reg;

public partial class ReliveTimerDialog : Dialog<ReliveTimerDialogContext>
{
    private const float TIME_OUT = 5f;

    [SerializeField] private Button consumeButton;
    [SerializeField] private RewardedVideoButton continueButton;
    [SerializeField] private Text energyCostText;
    [SerializeField] private Text timerText;
    [SerializeField] private Image progress;

    private float time;
    private bool isOver;
    private bool isClickVideoBtn;
    /// <summary>
    /// isRewarded and isConsume record how the relive was earned and decide the flag OnClose sends.
    /// </summary>
    private bool isRewarded;
    private bool isConsume;

    // Use this for initialization
    void Start()
    {
        RegEvents();

        if (WalletManager.Instance.Coins < 200)
        {
            consumeButton.interactable = false;
        }
        energyCostText.text = 200.ToString();
        var levelTime = ConfigController.GetLevelTime();
        if (levelTime % 60 == 0)
        {
            // Whole minutes show as minutes, anything else as seconds: 120 gives "+2MIN", 90 gives
            // "+90s".
            timerText.text = string.Format("+{0}MIN", levelTime / 60);
        }
        else
        {
            timerText.text = string.Format("+{0}s", levelTime);
        }
    }

    private void Update()
    {
        // isOver stops the countdown once it expires, so OnTimerEnd runs once.
        if (isOver)
        {
            return;
        }
        time += Time.deltaTime;
        if (time < TIME_OUT)
        {
            // The bar empties linearly: after 2 of 5 seconds fillAmount is 1 - 0.4 = 0.6.
            progress.fillAmount = 1 - time / TIME_OUT;
        }
        else
        {
            progress.fillAmount = 0;
            isOver = true;
            OnTimerEnd();
        } 
    }

    private void OnDestroy()
    {
        UnregEvents();
    }

    protected override bool HandleBackEvent()
    {
        return true;
    }

    public override void Show()
    {
        base.Show();
        OnSetContent();
    }

    private void OnSetContent()
    {
        bool loaded = VideoController.Instance.IsLoaded(AppRewardAd.Relive);
        continueButton.ShowLoading(!loaded);
        if (!loaded)
        {
            VideoController.Instance.LoadAd(AppRewardAd.Relive);
        }
    }

    private void RegEvents()
    {
        EventDispatcher.AddEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        EventDispatcher.AddEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        EventDispatcher.AddEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
    }

    private void UnregEvents()
    {
        EventDispatcher.RemoveEventListener<AppEvent<string>>("reliveVideoRewarded", OnVideoReward);
        EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoLoaded", OnVideoLoaded);
        EventDispatcher.RemoveEventListener<AppEvent>("reliveVideoClosed", OnVideoClosed);
    }

    public void OnContinueClick()
    {
        isClickVideoBtn = true;
        VideoController.Instance.TryLookVideo(AppRewardAd.Relive);
    }

    public void OnConsumeClick()
    {
        if (WalletManager.Instance.Coins < 200)
        {
            PlatformUtils.ShowToast("Not enough money!");
            return;
        }

        // Coins are taken before closing, and isConsume makes OnClose report false.
        isConsume = true;
        WalletManager.Instance.ConsumeCoins(200);
        Close(() => Relive());
    }

    private void Relive()
    {
        OnClose();
    }

    public void OnTimerEnd()
    {
        Close(() =>
        {
            OnClose();
        });
    }

    public void OnCloseClick()
    {
        Close(() =>
        {
            OnClose();
        });
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        // A load that arrives after the player pressed the video button or earned the reward
        // leaves the button as it is.
        if (!isClickVideoBtn && !isRewarded)
        {
            continueButton.Button.interactable = true;
            continueButton.ShowLoading(false);
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // Only a rewarded view relives; closing the video without reward disables the video
        // button.
        if (isRewarded)
        {
            continueButton.gameObject.SetActive(false);
            Close(() => Relive());
        }
        else
        {
            continueButton.Button.interactable = false;
        }
    }

    protected void OnClose()
    {
        // Sends true only when no coins were paid and no video reward was earned.
        GameEvents.ReliveTimerDialogResume.Invoke(!isConsume && !isRewarded);
    }
}
