/*
 * This is the level-complete dialog. WinDialogContext carries the chapter, the level, an optional
 * floating video ad, whether this is the first pass, and an optional in-house ad. Show pays a
 * first-pass bonus and lays out the story clues for the chapter, then staggers the button entrance
 * animations. It may also offer a reward bought with the Double ad, which pays either coins or a
 * SpinRewardDialog depending on the gift type. Its listeners use the same "doubleVideo*" events as
 * SpinRewardDialog, so OnReward removes them before opening the spin dialog. A later Next tap may
 * show the in-house ad instead of moving on.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class WinDialogContext : DialogContext
{
    public int Chapter { get; private set; }

    public int Level { get; private set; }

    public FloatVideoAd FloatVideoAd { get; private set; }

    public bool IsFirstPass { get; private set; }

    public InHouseAdLargeImg InHouseAdLargeImg { get; private set; }

    /// <summary>
    /// The dialog context passes null to its base constructor.
    /// </summary>
    public WinDialogContext(int chapter, int level, FloatVideoAd floatVideoAd, bool isFirstPass, InHouseAdLargeImg inHouseAdLargeImg) : base(null)
    {
        Chapter = chapter;
        Level = level;
        FloatVideoAd = floatVideoAd;
        IsFirstPass = isFirstPass;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }
}

public partial class WinDialog : Dialog<WinDialogContext>
{
    [SerializeField] private Button btn1;
    [SerializeField] private Button btn2;
    [SerializeField] private Text titleText;
    [SerializeField] private RawImage character;
    [SerializeField] private Image flashShadow;
    [SerializeField] private RewardedAdButton adButton;
    [SerializeField] private CanvasGroup rewardGroup;
    [SerializeField] private GameObject coinContainer;
    [SerializeField] private GameObject spinContainer;
    [SerializeField] private GameObject imagePrefab;
    [SerializeField] private GameObject imageCollectedPrefab;
    [SerializeField] private GameObject[] clues = new GameObject[5];
    [SerializeField] private GameObject[] floatVideoAdPositions = new GameObject[2];

    private ChapterInfo chapterInfo;
    private GiftType mGiftType;
    private float startFlashShadowX;
    private bool isClickVideoBtn;
    private bool isRewarded;
    private bool isInHouseAdShown;

    public override void Show()
    {
        base.Show();

        if (AdinCube.Interstitial.IsReady())
            AdinCube.Interstitial.Show();

        // set group alpha to 0 to play flash next player button animation
        CustomUtil.SetGroupAlpha(btn1.gameObject, 0);
        CustomUtil.SetGroupAlpha(btn2.gameObject, 0);

        // An exact 3:4 width-to-height ratio, such as 1536x2048, moves the panel to y 180 and
        // shrinks it to 90%.
        if((float)Screen.width/Screen.height == 0.75f)
        {
            panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(panel.GetComponent<RectTransform>().anchoredPosition.x, 180);
            panel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }

        // The flash shadow's starting X is recorded so PlayVideoButtonAnim can slide it to the
        // mirrored position -X.
        startFlashShadowX = flashShadow.transform.localPosition.x;

        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);

        ShowEndingCharacter();
        ShowClue();

        // The gift system is queried with the display level minus one. The same value drives both
        // the entrance delays and whether the reward group is shown.
        bool showRwardButton = GiftManager.Instance.IsShowRewardButton(LevelManager.Instance.GetDisplayLevel() - 1);
        PlatButtonAnim(showRwardButton);
        if (showRwardButton)
        {
            ShowRewardButton();
        }
        else
        {
            adButton.gameObject.SetActive(false);
        }

        if (dialogContext.IsFirstPass)
        {
            // First-time completions pay 24 coins, animated from the ad button's position.
            AddCoinsAnimation.AddCoins(24, adButton.transform.position, true);
        }

        // Listeners are removed in OnDestroy, or earlier by OnReward when it opens the spin
        // dialog.
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);

        // After chapter 1 level 6, the rate dialog opens once; the saved "is_rate_us" flag stops
        // it from opening again.
        if (dialogContext.Chapter == 1 && dialogContext.Level == 6)
        {
            if (CPlayerPrefs.GetBool("is_rate_us", false) == false)
            {
                DialogUtil.ShowDialog("RateUsDialog");
                CPlayerPrefs.SetBool("is_rate_us", true);
            }
        }

        if (dialogContext.Level == 10)
        {
            titleText.text = LevelManager.Instance.GetRandomWinTitle();
        }
        else
        {
            titleText.text = "GOOD JOB!";
        }

        ShowAdsIfNeeded();
    }

    private void ShowEndingCharacter()
    {
        // The last level of the chapter, where Level equals the number of levels, shows the ending
        // character art.
        bool isEnding = dialogContext.Level == chapterInfo.LevelList.Length;
        character.texture = StoryAssetsManager.Instance.GetStoryWinCharacter(chapterInfo.StoryId, isEnding);
        character.SetNativeSize();
    }

    private void ShowRewardButton()
    {
        // The reward group is shown but faded out here; PlayFadeAndScaleAnim fades it back in.
        rewardGroup.gameObject.SetActive(true);
        rewardGroup.alpha = 0;

        // Without a loaded ad the button is disabled and shows loading until OnVideoLoaded enables
        // it and starts its pulse.
        if (AppRewardAd.Double.IsLoadedWhenShow())
        {
            adButton.GetComponent<Button>().interactable = true;

            PlayVideoButtonAnim(adButton.gameObject);
        }
        else
        {
            adButton.GetComponent<Button>().interactable = false;
            adButton.ShowLoading(true);
        }

        // The gift type picks which reward container is visible, and GetLogTag reports it as
        // "spin" or "coin".
        mGiftType = GiftManager.Instance.GetWinpageGiftType(LevelManager.Instance.GetDisplayLevel() - 1);
        coinContainer.SetActive(mGiftType == GiftType.Coin);
        spinContainer.SetActive(mGiftType == GiftType.SpinReward);

        PlatformUtils.ReportRealTimeEvent("winpage_reward", "show", GetLogTag());
    }

    //isShowRewardBtn: 展示小广告或金币 分离2个按钮
    private void PlatButtonAnim(bool isShowRewardBtn)
    {
        //入场动画延时时间
        float rewardGroupDelay = 0.4f;
        float delay = 0.6f;

        //当展示小广告或金币分离两个按钮 入场动画需延时2.2秒 
        if (isShowRewardBtn)
        {
            delay = 2.2f;
        }
        // With the reward group shown, it appears at 0.4 s and the two buttons wait until 2.2 s.
        // Otherwise the buttons appear at 0.6 s.
        PlayFadeAndScaleAnim(btn1.gameObject, delay);
        PlayFadeAndScaleAnim(btn2.gameObject, delay);
        if (isShowRewardBtn)
        {
            PlayFadeAndScaleAnim(rewardGroup.gameObject, rewardGroupDelay);
        }

    }

    private void PlayFadeAndScaleAnim(GameObject button, float delay)
    {
        float duration = 0.5f;
        // The object starts at zero scale, then fades in and grows to full size together over 0.5
        // s after the delay.
        button.transform.localScale = Vector3.zero;

        Sequence sequence = DOTween.Sequence();
        sequence.Join(CustomUtil.DoGroupFade(button, 1, duration).SetDelay(delay));
        sequence.Join(button.transform.DOScale(1, duration).SetDelay(delay));
        // Runs independent of timeScale.
        sequence.SetUpdate(true);
    }

    private void ShowClue()
    {
        // Clue slots are filled in order across every level of the chapter, so the clues array
        // needs one slot per clue in the chapter.
        int index = 0;

        for (int i = 0; i < chapterInfo.LevelList.Length; i++)
        {
            LevelInfo levelInfo = chapterInfo.LevelList[i];

            // Once this chapter is passed, every clue shows as collected; otherwise only levels
            // whose Order is at most PassedLevel count.
            if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
            {
                for (int j = 0; j < levelInfo.Clues.Length; j++)
                {
                    MarkClueCollected(levelInfo.Clues[j], index, true);
                    index += 1;
                }
            }
            else
            {
                for (int j = 0; j < levelInfo.Clues.Length; j++)
                {
                    if (levelInfo.Order <= LevelManager.Instance.PassedLevel)
                    {
                        MarkClueCollected(levelInfo.Clues[j], index, true);
                    }
                    else
                    {
                        MarkClueCollected(levelInfo.Clues[j], index, false);
                    }
                    index += 1;
                }
            }
        }
    }

    private void MarkClueCollected(Clue clue, int index, bool isCollected)
    {
        if (isCollected)
        {
            // A collected clue is drawn inside the collected-frame prefab at 80x80.
            GameObject imgColltedGameObj = GameObject.Instantiate(imageCollectedPrefab, clues[index].transform);

            GameObject imgObj = GameObject.Instantiate(imagePrefab, imgColltedGameObj.transform);
            imgObj.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            imgObj.GetComponent<Image>().sprite = clue.GetSprite();
        }
        else
        {
            GameObject imgObj = GameObject.Instantiate(imagePrefab, clues[index].transform);
            imgObj.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            imgObj.GetComponent<Image>().sprite = clue.GetSprite();
            // An uncollected clue shows its sprite tinted black at 60% alpha, as a dark outline.
            imgObj.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        }
    }

    private void OnDestroy()
    {
        UnRegisterAdCallBack();

    }

    private void UnRegisterAdCallBack()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
    }

    protected override bool HandleBackEvent()
    {
        // The back event leads to the level list.
        OnLevelListClicked();
        return true;
    }

    public void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
    }

    public void OnNextClick()
    {
        SoundManager.ClickSound();

        // One tap either shows the in-house ad (and stays here) or navigates away. If the ad was
        // already shown, from the 3 s timer or an earlier tap, Next goes to the level list instead
        // of the next level.
        if (!ShowInHouseAd())
        {
            if (isInHouseAdShown)
            {
                SceneNavigator.GotoLevelList();
            } 
            else
            {
                SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
            }
        }
    }

    public void OnRewardVideoClicked()
    {
        // Blocks repeat taps while an ad is open and taps made before the Double ad has loaded.
        if(isClickVideoBtn)
        {
            return;
        }

        if(!AppRewardAd.Double.IsLoadedWhenShow())
        {
            return;
        }

        isClickVideoBtn = true;
        AppRewardAd.Double.ShowAd();
    }

    private void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        // The button is not enabled or pulsed again while an ad launched from here is open or its
        // reward is waiting.
        if (!isClickVideoBtn && !isRewarded)
        {
            adButton.GetComponent<Button>().interactable = true;
            adButton.ShowLoading(false);
            PlayVideoButtonAnim(adButton.gameObject);
        }
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // With the reward event received, the button is hidden for good and the gift is paid; an
        // ad closed without a reward leaves the button disabled.
        if (isRewarded)
        {
            isRewarded = false;
            adButton.gameObject.SetActive(false);
            OnReward();
        }
        else
        {
            adButton.GetComponent<Button>().interactable = false;
        }
    }

    private void OnReward()
    {
        if (mGiftType == GiftType.SpinReward)
        {
            // Removing these listeners first keeps the spin dialog's own "doubleVideo*" ad events
            // from reaching this dialog's handlers.
            UnRegisterAdCallBack();
            SpinRewardDialogContext context = new SpinRewardDialogContext { IsGuideSpin = false, DisableSpinAgain = false };
            DialogUtil.ShowDialogWithContext("SpinRewardDialog", context);
        }
        else if (mGiftType == GiftType.Coin)
        {
            // The coin gift pays 240 coins.
            AddCoinsAnimation.AddCoins(240, adButton.transform.position, true);
        }

        PlatformUtils.ReportRealTimeEvent("winpage_reward", "click", GetLogTag());
    }

    private string GetLogTag()
    {
        if (mGiftType == GiftType.SpinReward)
            return "spin";
        return "coin";
    }

    private void PlayVideoButtonAnim(GameObject buttonObject)
    {
        const float delay = 2.0f;

        // Each loop of the sequence waits 2 s, slides the flash shadow over 0.6 s, then pulses the
        // button to 1.1 and back twice with 0.1 s pauses, 3.6 s per cycle.
        buttonObject.transform.localScale = Vector3.one;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(delay);
        sequence.Append(flashShadow.transform.DOLocalMoveX(-startFlashShadowX, 0.6f, false));

        sequence.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        sequence.Append(buttonObject.transform.DOScale(1.0f, 0.2f));
        sequence.AppendInterval(0.1f);

        sequence.Append(buttonObject.transform.DOScale(1.1f, 0.2f));
        sequence.Append(buttonObject.transform.DOScale(1.0f, 0.2f));
        sequence.AppendInterval(0.1f);

        // -1 repeats the sequence forever.
        sequence.SetLoops(-1);
    }

    private void ShowAdsIfNeeded()
    {
        ShowFloatVideoAd();
        // The in-house ad is tried 3 s after showing; if it appears, a later Next tap goes to the
        // level list.
        Timer.Schedule(3f, () => { ShowInHouseAd(); }, this);
    }

    private void ShowFloatVideoAd()
    {
        if (dialogContext.FloatVideoAd != null)
        {
            dialogContext.FloatVideoAd.ShowAtRandomPosition(floatVideoAdPositions);
        }
    }

    private bool ShowInHouseAd()
    {
        // The in-house ad shows at most once per dialog. It needs a non-null ad in the context
        // that reports loaded.
        if (isInHouseAdShown)
            return false;

        if (dialogContext.InHouseAdLargeImg != null && dialogContext.InHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.InHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }
        return false;
    }
}
