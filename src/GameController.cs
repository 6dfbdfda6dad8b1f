/*
 * Drives one timed level. Start loads the current chapter, level and session from LevelManager,
 * hands the session to the game area, and subscribes to the click, win, resume and reward events;
 * OnDestroy unsubscribes them. Matches and wrong clicks update the bottom bar, the counters and
 * the hint-button pulse, and hints are unlocked through a dialog once per level, after which they
 * are free. gameState limits hint and coin clicks to Ready and makes OnFail run once. OnWin and
 * OnFail both block clicks, schedule the end dialog with an optional ad half a second before it,
 * and report analytics events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class GameController : BaseController
{
    /// <summary>
    /// Seconds without a match or a hint click before the hint button starts to pulse.
    /// </summary>
    private const float TIME_WAIT_SHOW_HINT_BTN_ANIM = 20f;

    /// <summary>
    /// The win dialog waits until this long after the last clue collection.
    /// </summary>
    private const float TIME_DELAY_AFTER_COLLECT_CLUE = 1.5f;

    /// <summary>
    /// Receives the session in Start, is told to block or allow clicks as the state changes, and
    /// shows guides and hints.
    /// </summary>
    [SerializeField]
    private GameArea gameArea;

    /// <summary>
    /// Holds the timer and the differences list: it is paused, resumed, reset and told of wrong
    /// clicks, and SetupBottomBar points its OnTimeoutAction at OnTimeout.
    /// </summary>
    [SerializeField]
    private BottomBar bottomBar;

    [SerializeField]
    private HintButton hintButton;

    /// <summary>
    /// Parent for the effects spawned during play: the timer penalty, the hint tip, the float hint,
    /// clue collection and the opening.
    /// </summary>
    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private UnityEngine.UI.Text hintCoinText;

    /// <summary>
    /// Spawned under the canvas on a wrong click while wrongCount is below TIME_TOTAL /
    /// TIME_DECREASE_ON_WRONG.
    /// </summary>
    [SerializeField]
    private GameObject reduceTimerPrefab;

    /// <summary>
    /// Spawned under the canvas each time PlayHintVideoOnEndEvent fires.
    /// </summary>
    [SerializeField]
    private GameObject hintTipPrefab;

    /// <summary>
    /// One ending per chapter, by chapter - 1; an empty place means no ending.
    /// </summary>
    [SerializeField]
    private StoryEnding[] endings = new StoryEnding[3];

    /// <summary>
    /// Synopsis prefabs indexed by chapter - 1, like endings; a null place or a short array means
    /// that chapter has no synopsis.
    /// </summary>
    [SerializeField]
    private GameObject[] synopses;

    /// <summary>
    /// Level time and the time penalty for each wrong click, both read from ConfigController in
    /// Start; their integer quotient caps how many penalty effects are spawned.
    /// </summary>
    private int TIME_TOTAL;

    private int TIME_DECREASE_ON_WRONG;

    /// <summary>
    /// Stays at its default until the page-transition timer sets Ready, so hint and coin clicks do
    /// nothing before that; GameOver makes OnFail return early.
    /// </summary>
    private GameState gameState;

    private int chapter;

    private ChapterInfo chapterInfo;

    private int level;

    private LevelInfo levelInfo;

    private GameSession gameSession;

    /// <summary>
    /// The first match triggers the ad preloads, and in chapter 1 level 1 the count picks the next
    /// guide step.
    /// </summary>
    private int matchCount;

    /// <summary>
    /// Limits the penalty effects and is reported in level_fail and level_finish.
    /// </summary>
    private int wrongCount;

    private int watchHintAdCount;

    /// <summary>
    /// Set when a hint is shown, so that the next match resets the picture zoom once.
    /// </summary>
    private bool zoomOutOnCorrect;

    /// <summary>
    /// True while a hint's float animation runs; OnHintClick ignores clicks during that time.
    /// </summary>
    private bool isHintOnGoing;

    /// <summary>
    /// Once the unlock dialog reports success, every later hint in this level skips the dialog.
    /// </summary>
    private bool isHintCoinConsumed;

    /// <summary>
    /// Limits the time-out offer in OnFail to one showing per level.
    /// </summary>
    private bool timeOutHasShown;

    /// <summary>
    /// Set by PlayHintVideoOnEndEvent; OnWin and OnFail then show the hint reward ad 0.5 s before
    /// their dialog, and the time-out dialog receives it as PlayHintOnFail.
    /// </summary>
    private bool shouldPlayHintVideoOnEnd;

    /// <summary>
    /// Real time of the last clue collection; OnWin compares against it to push the win dialog
    /// back.
    /// </summary>
    private float collectClueTime;

    /// <summary>
    /// Seconds left before the hint button pulses; LateUpdate counts it down, and each match or
    /// hint click refills it.
    /// </summary>
    private float waitToShowHintBtnAnim;

    /// <summary>
    /// Chapters whose synopsis this controller has shown; the set is created on first use.
    /// </summary>
    private HashSet<int> synopsisPlayedChapter;

    /// <summary>
    /// Created by the preload methods when their conditions hold and null otherwise; the win dialog
    /// receives both.
    /// </summary>
    private FloatVideoAd floatVideoAd;

    /// <summary>
    /// Also passed to CaseInfoDialog by ShowCaseFile.
    /// </summary>
    private InHouseAdLargeImg inHouseAdLargeImg;

    public GameController()
    {
        // The countdown starts full, so the first pulse comes 20 s after play begins unless a
        // match or a hint click refills it.
        this.waitToShowHintBtnAnim = GameController.TIME_WAIT_SHOW_HINT_BTN_ANIM;
    }

    private void Start()
    {
        this.TIME_TOTAL = ConfigController.GetLevelTime();
        this.TIME_DECREASE_ON_WRONG = ConfigController.GetPunishTime();
        if (!CPlayerPrefs.GetBool("is_quiet_music", false))
        {
            SoundManager.PlayLevelMusic();
        }
        // gameState becomes Ready only once the page transition has finished.
        Timer.Schedule(TransitionHelper.PageTransitionDuration, delegate ()
        {
            this.gameState = GameState.Ready;
        }, this);
        // Chapter, level and their infos are read before the session is created, and the session
        // before SetupBottomBar, which needs its answer count.
        this.chapter = LevelManager.Instance.CurrentChapter;
        this.chapterInfo = LevelManager.Instance.GetCurrentChapter();
        this.level = LevelManager.Instance.CurrentLevel;
        this.levelInfo = LevelManager.Instance.GetLevelInfo(this.chapterInfo, this.level);
        this.gameSession = LevelManager.Instance.CreateSession(this.chapterInfo, this.levelInfo);
        this.gameArea.SetGameSession(this.gameSession);
        this.SetupBottomBar();
        // Each subscription here has a matching removal in OnDestroy.
        GameEvents.GameWinEvent.AddListener(new UnityEngine.Events.UnityAction(this.OnWin));
        GameEvents.GameResumeEvent.AddListener(new UnityEngine.Events.UnityAction(this.OnResume));
        GameEvents.ClickMatchedEvent.AddListener(new UnityEngine.Events.UnityAction<int>(this.OnMatchedEvent));
        GameEvents.ClickWrongEvent.AddListener(new UnityEngine.Events.UnityAction(this.OnWrongEvent));
        GameEvents.ClickMatchedPositionEvent.AddListener(new UnityEngine.Events.UnityAction<AnswerPosition>(this.OnMatchedPositionEvent));
        GameEvents.ReliveTimerDialogResume.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnReliveTimerDialogResume));
        GameEvents.GameAddTimeEvent.AddListener(new UnityEngine.Events.UnityAction<float>(this.OnAddTimeVideoRewarded));
        GameEvents.PlayHintVideoOnEndEvent.AddListener(new UnityEngine.Events.UnityAction(this.SetPlayHintVideoOnEnd));
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>(EventName.HINT_VIDEO_REWARDED, this.OnHintVideoRewarded);
        this.PreLoadAds();
        this.ShowOpening();
        // Chapter 1 level 1 starts the guide at step 1, and OnMatchedEvent advances it with each
        // match.
        if (this.chapter == 1 && this.level == 1)
        {
            this.gameArea.ShowGuide(1, null);
        }
        // Counts level starts for the ad strategy; ShowInterstitialAdOrHintAd sets it back to 0.
        UserStrategy.retryCountForAd++;
        this.hintCoinText.text = WalletManager.HintCost.ToString();
        new GameObject("FB").AddComponent<facebook_analytics>();
    }

    private void PreLoadAds()
    {
        // The hint reward ad is requested early because OnGetCoinsClick and the end-of-level hint
        // video both show it.
        if (!AppRewardAd.Hint.IsLoaded())
        {
            AppRewardAd.Hint.LoadAd();
        }
        // The relive ad is loaded only when hearts are 1 or fewer, and only 60 s after start.
        if (WalletManager.Instance.Hearts <= 1)
        {
            Timer.Schedule(60f, delegate ()
            {
                if (!AppRewardAd.Relive.IsLoaded())
                {
                    AppRewardAd.Relive.LoadAd();
                }
            }, this);
        }
        this.PreLoadFloatVideoAds();
        this.PreLoadInHouseAdsInFinal();
    }

    /// <summary>
    /// The countdown ignores gameState and keeps running while paused, as long as Time.deltaTime is
    /// not zero.
    /// </summary>
    private void LateUpdate()
    {
        this.TimingForHintButtonAnim();
    }

    private void OnDestroy()
    {
        // Each removal uses a fresh delegate for the same method on this instance. C# delegates
        // compare equal by target and method, so these match the listeners added in Start.
        GameEvents.GameWinEvent.RemoveListener(new UnityEngine.Events.UnityAction(this.OnWin));
        GameEvents.GameResumeEvent.RemoveListener(new UnityEngine.Events.UnityAction(this.OnResume));
        GameEvents.ClickMatchedEvent.RemoveListener(new UnityEngine.Events.UnityAction<int>(this.OnMatchedEvent));
        GameEvents.ClickWrongEvent.RemoveListener(new UnityEngine.Events.UnityAction(this.OnWrongEvent));
        GameEvents.ClickMatchedPositionEvent.RemoveListener(new UnityEngine.Events.UnityAction<AnswerPosition>(this.OnMatchedPositionEvent));
        GameEvents.ReliveTimerDialogResume.RemoveListener(new UnityEngine.Events.UnityAction<bool>(this.OnReliveTimerDialogResume));
        GameEvents.GameAddTimeEvent.RemoveListener(new UnityEngine.Events.UnityAction<float>(this.OnAddTimeVideoRewarded));
        GameEvents.PlayHintVideoOnEndEvent.RemoveListener(new UnityEngine.Events.UnityAction(this.SetPlayHintVideoOnEnd));
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>(EventName.HINT_VIDEO_REWARDED, this.OnHintVideoRewarded);
    }

    /// <summary>
    /// The back key acts like the pause button.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        this.OnPauseClick();
        return true;
    }

    /// <summary>
    /// answerOrder is 1-based: Answers is indexed at answerOrder - 1.
    /// </summary>
    private void OnMatchedEvent(int answerOrder)
    {
        SoundManager.RightSound();
        this.hintButton.StopAnim();
        this.ResetTimingForHintButtonAnim();
        if (this.zoomOutOnCorrect)
        {
            this.zoomOutOnCorrect = false;
            this.gameArea.ResetPictureZoom();
        }
        this.matchCount++;
        int displayLevel = LevelManager.Instance.GetDisplayLevel();
        // Both preloads run on the first match only: the double-reward ad when this display level
        // offers a reward button, and interstitial slot 2 when the strategy allows one.
        if (this.matchCount == 1 && GiftManager.Instance.IsShowRewardButton(displayLevel) && !AppRewardAd.Double.IsLoaded())
        {
            AppRewardAd.Double.LoadAd();
        }
        if (this.matchCount == 1 && UserStrategy.ShouldShowInterstialAd(displayLevel) && !AppInterstialAd.isAdLoaded(2))
        {
            AppInterstialAd.LoadAd(2);
        }
        // After the increment the guide step is matchCount + 1, so the first match shows step 2
        // with the answer just matched.
        if (this.chapter == 1 && this.level == 1)
        {
            this.gameArea.ShowGuide(this.matchCount + 1, this.gameSession.Answers[answerOrder - 1]);
        }
    }

    /// <summary>
    /// Finds the clue whose Order equals the matched answer's Order. If there is one, it records
    /// collectClueTime and, after 0.3 s, starts ClueCollection on the canvas with a callback that
    /// marks the bottom-bar item and plays fireworks from the answer to it. If there is none, the
    /// item is marked and the fireworks play at once.
    /// </summary>
    protected void OnMatchedPositionEvent(AnswerPosition answerPosition)
    {
        if (answerPosition == null)
        {
            return;
        }
        Sprite clueSprite = null;
        Action callback = null;
        Clue[] clues = this.levelInfo.Clues;
        // Only the first clue with that Order is used; the loop breaks after it.
        for (int i = 0; i < clues.Length; i++)
        {
            Clue clue = clues[i];
            if (clue.Order == answerPosition.Order)
            {
                clueSprite = clue.GetSprite();
                this.collectClueTime = Time.realtimeSinceStartup;
                Timer.Schedule(0.3f, delegate ()
                {
                    Transform canvasTransform = this.canvas.transform;
                    int storyId = this.chapterInfo.StoryId;
                    // callback is captured by the timer delegate and built on its first run, so
                    // ClueCollection gets the delegate that marks the bottom bar.
                    if (callback == null)
                    {
                        callback = delegate ()
                        {
                            DifferencesListItem differencesListItem = this.bottomBar.Bingo(clueSprite);
                            ClueFireworksAnim.Show(answerPosition.Position, differencesListItem.transform.position, null);
                        };
                    }
                    ClueCollection.Collect(canvasTransform, storyId, clueSprite, clue, callback);
                }, this);
                break;
            }
        }
        if (clueSprite == null)
        {
            DifferencesListItem differencesListItem = this.bottomBar.Bingo(clueSprite);
            ClueFireworksAnim.Show(answerPosition.Position, differencesListItem.transform.position, null);
        }
    }

    private void OnWrongEvent()
    {
        // Integer quotient: a level time of 120 with a penalty of 10 lets the first 12 wrong
        // clicks spawn the effect, and later ones skip it.
        if (this.wrongCount < this.TIME_TOTAL / this.TIME_DECREASE_ON_WRONG)
        {
            UnityEngine.Object.Instantiate<GameObject>(this.reduceTimerPrefab, this.canvas.transform);
        }
        SoundManager.WrongSound();
        this.bottomBar.Wrong();
        this.Vibrate();
        this.wrongCount++;
        // Every wrong click restarts the hint button's pulse.
        if (this.wrongCount >= 1)
        {
            this.hintButton.PlayAnim();
        }
    }

    private void Vibrate()
    {
        Handheld.Vibrate();
    }

    private void SetupBottomBar()
    {
        this.bottomBar.SetDifferencesCount(this.gameSession.Answers.Length);
        this.bottomBar.OnTimeoutAction = new Action(this.OnTimeout);
    }

    public void OnPauseClick()
    {
        // The dialog is told that quitting costs a heart once GetElapsedTime reports 30 or more.
        bool consumesHeartIfQuit = this.bottomBar.GetElapsedTime() >= 30;
        DialogUtil.ShowDialogWithContext<PauseDialogContext>("PauseDialog", new PauseDialogContext
        {
            ConsumesHeartIfQuit = consumesHeartIfQuit
        });
        this.OnPause();
    }

    public void OnPause()
    {
        this.gameState = GameState.Pause;
        this.bottomBar.Pause();
        this.gameArea.BlockClick(true);
    }

    public void OnResume()
    {
        this.gameState = GameState.Ready;
        this.bottomBar.Resume();
        this.gameArea.BlockClick(false);
    }

    /// <summary>
    /// Unlike OnResume, this resets the bottom bar instead of resuming it.
    /// </summary>
    public void OnRelive()
    {
        this.gameState = GameState.Ready;
        this.bottomBar.Reset();
        this.gameArea.BlockClick(false);
    }

    public void OnHintClick()
    {
        if (this.gameState != GameState.Ready)
        {
            return;
        }
        SoundManager.HintSound();
        this.hintButton.StopAnim();
        this.ResetTimingForHintButtonAnim();
        // The countdown is refilled even when the click is then ignored because a hint is already
        // running.
        if (this.isHintOnGoing)
        {
            return;
        }
        // Coins were paid earlier this level, so the hint is shown without the dialog and logged
        // as free.
        if (this.isHintCoinConsumed)
        {
            this.ShowHint(false);
            return;
        }
        DialogUtil.ShowDialogWithContext<UnlockHintDialogContext>("UnlockHintDialog", new UnlockHintDialogContext
        {
            OnHintUnlocked = delegate ()
            {
                this.isHintCoinConsumed = true;
                this.ShowHint(true);
            }
        });
    }

    public void OnGetCoinsClick()
    {
        if (this.gameState != GameState.Ready)
        {
            return;
        }
        // If the ad is not ready, the player sees a toast and a new load is requested; nothing
        // else happens on this click.
        if (!AppRewardAd.Hint.IsLoadedWhenShow())
        {
            PlatformUtils.ShowToast("Ads is not available, try again later.");
            AppRewardAd.Hint.LoadAd();
            return;
        }
        // Config can send the player through GetCoinsDialog instead of showing the ad directly.
        if (ConfigController.ShouldShowGetCoinsDialog())
        {
            DialogUtil.ShowDialog("GetCoinsDialog");
            return;
        }
        AppRewardAd.Hint.ShowAd();
    }

    public void OnTimeout()
    {
        this.OnFail();
    }

    public void OnFail()
    {
        // Only the first fail call reports and schedules dialogs; a timeout arriving after another
        // fail does nothing.
        if (this.gameState == GameState.GameOver)
        {
            return;
        }
        this.gameState = GameState.GameOver;
        this.gameArea.BlockClick(true);
        this.gameArea.HideHint();
        this.bottomBar.OnFail();
        float dialogDelay = 2.3f;
        // The time-out offer is shown at most once per level, and only when the wallet holds at
        // least 200 coins. Any other fail opens the failure dialog after 2.3 s.
        if (!this.timeOutHasShown && WalletManager.Instance.Coins >= WalletManager.MoreTimeCoins)
        {
            this.timeOutHasShown = true;
            DialogUtil.ShowDialogWithContext<TimeOutDialogContext>("TimeOutDialog", new TimeOutDialogContext(this.chapter, false)
            {
                PlayHintOnFail = this.shouldPlayHintVideoOnEnd
            });
        }
        else
        {
            // A requested hint video starts at 1.8 s, half a second before the failure dialog at
            // 2.3 s.
            float adDelay = dialogDelay - 0.5f;
            if (this.shouldPlayHintVideoOnEnd)
            {
                Timer.Schedule(adDelay, delegate ()
                {
                    AppRewardAd.Hint.ShowAd();
                }, this);
            }
            Timer.Schedule(dialogDelay, delegate ()
            {
                DialogUtil.ShowDialogWithContext<FailureDialogContext>("FailureDialog", new FailureDialogContext
                {
                    StoryId = this.chapterInfo.StoryId
                });
            }, this);
        }
        // paramAfter is wrongCount@watchHintAdCount, for example 3@1.
        string paramAfter = string.Format("{0}@{1}", this.wrongCount, this.watchHintAdCount.ToString());
        // The level number is (chapter - 1) * 10 + level: chapter 2 level 3 gives 13, sent as
        // L013_ followed by the level Id padded to three digits, for example L013_007.
        int levelNumber = (this.chapter - 1) * 10 + this.level;
        PlatformUtils.ReportRealTimeEvent("level_fail", string.Format("L{0:000}_{1:000}", levelNumber, this.levelInfo.Id), paramAfter);
        StringBuilder stringBuilder = new StringBuilder();
        // Builds the 1-based indices of unmatched answers joined by underscores, for example 2_5
        // when the second and fifth are left; the string is empty if every answer is matched.
        for (int i = 0; i < this.gameSession.Answers.Length; i++)
        {
            if (!this.gameSession.Answers[i].Matched)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("_");
                }
                stringBuilder.Append(i + 1);
            }
        }
        PlatformUtils.ReportRealTimeEvent("diff_left", string.Format("L{0:000}_{1:000}", levelNumber, this.levelInfo.Id), stringBuilder.ToString());
    }

    /// <summary>
    /// Called when the relive-timer dialog closes. A consumed heart leads to the failure dialog;
    /// otherwise play goes on through OnRelive with a reset bottom bar.
    /// </summary>
    public void OnReliveTimerDialogResume(bool isConsumeHeart)
    {
        if (isConsumeHeart)
        {
            DialogUtil.ShowDialogWithContext<FailureDialogContext>("FailureDialog", new FailureDialogContext
            {
                StoryId = this.chapterInfo.StoryId
            });
            return;
        }
        this.OnRelive();
    }

    public void OnWin()
    {
        this.gameState = GameState.GameOver;
        this.gameArea.BlockClick(true);
        this.bottomBar.OnWin();
        this.gameArea.HideHint();
        float dialogDelay = 2.2f;
        // The dialog comes at least 1.5 s after the last clue collection: with a clue collected
        // 0.4 s before the win, the delay is 2.2 + 1.1 = 3.3 s.
        float sinceClueCollected = Time.realtimeSinceStartup - this.collectClueTime;
        if (sinceClueCollected < GameController.TIME_DELAY_AFTER_COLLECT_CLUE)
        {
            dialogDelay += GameController.TIME_DELAY_AFTER_COLLECT_CLUE - sinceClueCollected;
        }
        // Either the hint video or the interstitial check runs 0.5 s before the dialog.
        float adDelay = dialogDelay - 0.5f;
        if (this.shouldPlayHintVideoOnEnd)
        {
            Timer.Schedule(adDelay, delegate ()
            {
                AppRewardAd.Hint.ShowAd();
            }, this);
        }
        else
        {
            int displayLevel = LevelManager.Instance.GetDisplayLevel();
            Timer.Schedule(adDelay, delegate ()
            {
                this.ShowInterstitialAdOrHintAd(displayLevel);
            }, this);
        }
        // Levels are 1-based, so the last level of a chapter equals LevelList.Length.
        bool isChapterEnd = this.chapterInfo.LevelList.Length == this.level;
        // With PassedChapter 1 and PassedLevel 4, playing chapter 2 level 5 counts as a first pass
        // and chapter 2 level 3 does not. The value is computed and captured before
        // LevelManager.Instance.Win runs below.
        bool isFirstPass = this.chapter > LevelManager.Instance.PassedChapter + 1 || (this.chapter == LevelManager.Instance.PassedChapter + 1 && this.level > LevelManager.Instance.PassedLevel);
        Timer.Schedule(dialogDelay, delegate ()
        {
            SoundManager.WinSound();
            if (!isChapterEnd)
            {
                DialogUtil.ShowDialogWithContext<WinDialogContext>("WinDialog", new WinDialogContext(this.chapter, this.level, this.floatVideoAd, isFirstPass, this.inHouseAdLargeImg));
                return;
            }
            // An ending prefab at chapter - 1 plays first and opens the win dialog on its
            // Completion; without one the dialog opens directly.
            int endingIndex = this.chapter - 1;
            if (endingIndex < this.endings.Length && this.endings[endingIndex] != null)
            {
                UnityEngine.Object.Instantiate<StoryEnding>(this.endings[endingIndex]).Completion = delegate ()
                {
                    DialogUtil.ShowDialogWithContext<WinDialogContext>("WinDialog", new WinDialogContext(this.chapter, this.level, this.floatVideoAd, isFirstPass, this.inHouseAdLargeImg));
                };
                return;
            }
            DialogUtil.ShowDialogWithContext<WinDialogContext>("WinDialog", new WinDialogContext(this.chapter, this.level, this.floatVideoAd, isFirstPass, this.inHouseAdLargeImg));
        }, this);
        LevelManager.Instance.Win();
        string paramAfter = string.Format("{0}@{1}@{2}", this.wrongCount, this.watchHintAdCount.ToString(), this.bottomBar.GetElapsedTime());
        int levelNumber = (this.chapter - 1) * 10 + this.level;
        PlatformUtils.ReportRealTimeEvent("level_finish", string.Format("L{0:000}_{1:000}", levelNumber, this.levelInfo.Id), paramAfter);
    }

    /// <summary>
    /// Shows interstitial slot 2 only when this display level offers no reward button, the strategy
    /// allows an interstitial and the ad is ready. After showing it, the show time is recorded, the
    /// retry count is reset and the next load is requested.
    /// </summary>
    private void ShowInterstitialAdOrHintAd(int displayLevel)
    {
        if (!GiftManager.Instance.IsShowRewardButton(displayLevel) && UserStrategy.ShouldShowInterstialAd(displayLevel) && AppInterstialAd.IsAdLoadedWhenShow(2))
        {
            AppInterstialAd.ShowAd(2);
            CPlayerPrefs.RecordInterstialShowTime();
            UserStrategy.retryCountForAd = 0;
            AppInterstialAd.LoadAd(2);
        }
        // Every tenth display level (10, 20, and so on) also resets the retry count, whether or
        // not an ad was shown.
        if (displayLevel % 10 == 0)
        {
            UserStrategy.retryCountForAd = 0;
        }
    }

    /// <summary>
    /// Clears any current hint, asks the game area for a new one and logs it. consumedCoins only
    /// affects the log label.
    /// </summary>
    private void ShowHint(bool consumedCoins)
    {
        this.isHintOnGoing = true;
        this.gameArea.HideHint();
        // With a null position the float animation is skipped, and LogHint logs nothing.
        AnswerPosition answerPosition = this.gameArea.ShowHint();
        if (answerPosition != null)
        {
            this.zoomOutOnCorrect = true;
            // isHintOnGoing is cleared when FloatHint calls this completion delegate.
            FloatHint.Show(this.canvas, this.hintButton.transform.position, answerPosition, delegate ()
            {
                this.isHintOnGoing = false;
            });
        }
        this.LogHint(answerPosition, consumedCoins);
    }

    private void ShowOpening()
    {
        // Opening.Show is reached only for level 1; when it returns true, the level stays paused
        // until its callback calls OnResume.
        if (this.level == 1 && Opening.Show(this.canvas.transform, this.chapter, this.level, delegate ()
        {
            this.OnResume();
        }))
        {
            this.OnPause();
            this.bottomBar.HideMask();
        }
    }

    /// <summary>
    /// For level 1, shows the chapter's synopsis once per controller if one exists, then the case
    /// file: it waits 5.35 s after a synopsis and 0.65 s otherwise.
    /// </summary>
    private void ShowSynopsis()
    {
        if (this.level != 1)
        {
            return;
        }
        bool synopsisShown = false;
        int synopsisIndex = this.chapter - 1;
        if (!this.HasPlayedSynopsis() && this.synopses != null && synopsisIndex < this.synopses.Length)
        {
            GameObject synopsis = this.synopses[synopsisIndex];
            // Unity's bool conversion treats a null or destroyed object as false.
            if (synopsis)
            {
                synopsisShown = true;
                UnityEngine.Object.Instantiate<GameObject>(synopsis);
                this.MarkSynopsisPlayed();
            }
        }
        if (!synopsisShown)
        {
            this.ShowCaseFile(0.65f);
            return;
        }
        this.ShowCaseFile(5.35f);
    }

    private bool HasPlayedSynopsis()
    {
        return this.synopsisPlayedChapter != null && this.synopsisPlayedChapter.Contains(this.chapter);
    }

    private void MarkSynopsisPlayed()
    {
        if (this.synopsisPlayedChapter == null)
        {
            this.synopsisPlayedChapter = new HashSet<int>();
        }
        this.synopsisPlayedChapter.Add(this.chapter);
    }

    /// <summary>
    /// Pauses only the bottom bar, not gameState or clicks, before CaseInfoDialog shows with the
    /// given delay.
    /// </summary>
    private void ShowCaseFile(float delay)
    {
        if (this.level != 1)
        {
            return;
        }
        this.bottomBar.Pause();
        CaseInfoDialog.Show(this.chapter, true, delay, this.inHouseAdLargeImg);
    }

    private void LogHint(AnswerPosition answerPosition, bool isConsumedCoins)
    {
        if (answerPosition != null)
        {
            // Unlike the level_fail key, the label uses chapter and level: chapter 2 level 3 gives
            // L002_003. The value is the answer order plus 1 if coins were paid, for example 4_1.
            PlatformUtils.ReportEvent("hint_click", string.Format("L{0:000}_{1:000}", this.chapter, this.level), string.Format("{0}_{1}", answerPosition.Order.ToString(), (!isConsumedCoins) ? "0" : "1"));
        }
    }

    /// <summary>
    /// Once the countdown reaches 0 or below, PlayAnim is called on every frame until
    /// ResetTimingForHintButtonAnim refills it.
    /// </summary>
    private void TimingForHintButtonAnim()
    {
        if (this.waitToShowHintBtnAnim > 0f)
        {
            this.waitToShowHintBtnAnim -= Time.deltaTime;
            return;
        }
        this.hintButton.PlayAnim();
    }

    private void ResetTimingForHintButtonAnim()
    {
        this.waitToShowHintBtnAnim = GameController.TIME_WAIT_SHOW_HINT_BTN_ANIM;
    }

    /// <summary>
    /// Plays the add-time animation with the granted amount and resumes play.
    /// </summary>
    private void OnAddTimeVideoRewarded(float extraTime)
    {
        this.bottomBar.PlayAddTimeAnim(true, extraTime);
        this.OnResume();
    }

    /// <summary>
    /// Each rewarded hint video is counted for the level reports and gives 200 coins.
    /// </summary>
    private void OnHintVideoRewarded(AppEvent<string> evt)
    {
        this.watchHintAdCount++;
        AddCoinsAnimation.AddCoins(200, this.hintButton.transform.position, true);
    }

    /// <summary>
    /// Each event adds another tip instance.
    /// </summary>
    private void SetPlayHintVideoOnEnd()
    {
        this.shouldPlayHintVideoOnEnd = true;
        UnityEngine.Object.Instantiate<GameObject>(this.hintTipPrefab, this.canvas.transform);
    }

    /// <summary>
    /// The float video ad object is created only when interstitial slot 2 will not be shown,
    /// because the strategy declines it or it is not loaded; the field stays null if creation
    /// returns nothing.
    /// </summary>
    private void PreLoadFloatVideoAds()
    {
        if (!UserStrategy.ShouldShowInterstialAd(LevelManager.Instance.GetDisplayLevel()) || !AppInterstialAd.IsAdLoadedWhenShow(2))
        {
            GameObject floatVideoAdObject = FloatVideoAd.createObject(base.transform.gameObject);
            if (floatVideoAdObject)
            {
                this.floatVideoAd = floatVideoAdObject.GetComponent<FloatVideoAd>();
            }
        }
    }

    /// <summary>
    /// Only when the strategy asks for an in-house ad at the end; otherwise the field stays null.
    /// </summary>
    private void PreLoadInHouseAdsInFinal()
    {
        if (UserStrategy.IsShowInHouseAdInFinal())
        {
            this.inHouseAdLargeImg = new InHouseAdLargeImg();
            this.inHouseAdLargeImg.preload();
        }
    }
}
