/*
 * Drives a level's countdown and its bottom bar of found differences. Update subtracts frame time
 * while not paused and calls UpdateTimer, which redraws the digits, fill bar and two clock
 * pointers, steps timeState through warning stages, ticks the countdown sound and, at zero, sets
 * isOver and raises the timeout callback and GameTimeoutEvent. SetDifferencesCount must run before
 * Bingo, since it builds the list slots that Bingo fills in order and scrolls through. Wrong
 * removes time, Reset restores it and OnAddTime extends it and clears the warnings; ad events,
 * registered in Start and removed in OnDestroy, toggle the more-time button.
 */
using System;
using System.Linq;
using DG.Tweening;
using static Reg;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public partial class BottomBar : MonoBehaviour
{
    // Seconds left when the timer turns red and the clock starts to shake.
    private const float TIME_LEFT_TO_WARNING = 20f;
    // Seconds left when the tick sound starts and the warning flash loops.
    private const float TIME_LEFT_TO_WARNING_SOUND = 10f;
    // Seconds left when the more-time video button may appear.
    private const float TIME_LEFT_TO_SHOW_AD = 15f;

    [SerializeField] private Canvas canvas;
    [SerializeField] private Text digitTime;
    [SerializeField] private Image progress;
    // [0] normal, [1] warning.
    [SerializeField] private Sprite[] progressImgs = new Sprite[2];
    [SerializeField] private Image clock;
    [SerializeField] private RotationPivot clockPointerPivot;
    [SerializeField] private RotationPivot clockPointerPivotMin;
    [SerializeField] private Image warningBg;
    [SerializeField] private GameObject moreTime;
    [SerializeField] private Text foundCount;
    [SerializeField] private ScrollRect scrollView;
    [SerializeField] private RectTransform scrollViewContent;
    [SerializeField] private HorizontalLayoutGroup listView;
    [SerializeField] private GameObject list;
    [SerializeField] private GameObject listItemPrefab;
    [SerializeField] private Mask viewportMask;

    /// <summary>
    /// Level length in seconds from ConfigController; UpdateTimer divides by it to get the
    /// remaining fraction.
    /// </summary>
    private int TIME_TOTAL;
    private int TIME_DECREASE_ON_WRONG;
    private float timeLeft;
    /// <summary>
    /// Warning stage: 0 normal, 1 just crossed 20 seconds (applied and left in the same call), 2
    /// red and shaking, 3 flash looping from 10 seconds.
    /// </summary>
    private int timeState;
    /// <summary>
    /// Set by OnTimeout; UpdateTimer returns at once while it is true, and only initConfig and
    /// OnAddTime clear it.
    /// </summary>
    private bool isOver;
    /// <summary>
    /// Counts down from 2 each frame; the tick sound plays only when it has just been refilled to
    /// 2.
    /// </summary>
    private float countDownTimer;
    private bool isPause;
    private bool isShowMoreTime;
    private Color digitTimeColor;
    /// <summary>
    /// Horizontal spacing of the list layout, read in Start and used as the extra content width per
    /// difference beyond five.
    /// </summary>
    private float perDiffWidthExtra;
    private int differencesCount;
    private DifferencesListItem[] differencesItems;
    /// <summary>
    /// Number of differences found; also the index of the next slot in differencesItems to fill.
    /// </summary>
    private int bingoCount;
    private Sequence clockAnimSequence;
    private Sequence warningBgSequence;
    /// <summary>
    /// Set on the first click of the more-time button and not cleared in this class, so the button
    /// grants time once.
    /// </summary>
    private bool isClickVideoBtn;
    private bool isRewarded;

    public Action OnTimeoutAction { get; set; }
    /// <summary>
    /// Restores the timer to a full level: remaining time back to TIME_TOTAL, no warning stage, not
    /// over, not paused. isShowMoreTime is set to true, which makes ShowMoreTimeVideoButton return
    /// early while it stays set.
    /// </summary>
    private void initConfig()
    {
        TIME_TOTAL = ConfigController.GetLevelTime();
        TIME_DECREASE_ON_WRONG = ConfigController.GetPunishTime();
        timeLeft = TIME_TOTAL;
        timeState = 0;
        isOver = false;
        countDownTimer = 2f;
        isPause = false;
        isShowMoreTime = true;
    }
    
    void Awake()
    {
        // Runs before Start so the time values exist before the first Update.
        initConfig();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Keeps the editor-set digit colour so ResetTimerUI can undo the red warning colour.
        digitTimeColor = digitTime.color;
        perDiffWidthExtra = listView.spacing;

        RegEvents();
    }

    void OnDestroy() {
        UnRegEvents();
    }

    // Update is called once per frame
    void Update()
    {
        // While paused (after win, fail or Pause) time does not run and the UI is not refreshed.
        if (!isPause) {
            timeLeft -= Time.deltaTime;
            // Clamp so a large frame step or a Wrong penalty still shows zero instead of a
            // negative time.
            if (timeLeft < 0) { timeLeft = 0f; }

            UpdateTimer();
        }
    }

    public int GetElapsedTime() {
        // Truncates toward zero; with a 180 second level and 37.6 seconds left it returns 142.
        // Time added through OnAddTime can push the result below zero.
        return (int) (TIME_TOTAL - timeLeft);
    }

    public void UpdateTimeAfterVideoClose() {
        // Only a nearly expired timer gets the bonus: 4.2 seconds left becomes 14.2, while 6
        // seconds left stays 6.
        if (timeLeft <= 5f) {
            timeLeft += 10f;
        }
    }
    
    public void SetDifferencesCount(int count) {
        // The count feeds, in turn, the content width, the (0/n) label, the slot count and the
        // first-time scroll guide.
        differencesCount = count;
        SetScrollViewContentWidth();
        UpdateFoundCount();
        GenDiffListItems();
        ScrollForTheFirstTime();
    }

    private void GenDiffListItems() {
        // One slot per difference under the list object; Bingo fills them left to right.
        differencesItems = new DifferencesListItem[differencesCount];
        for (var i = 0; i < differencesCount; i++) {
            var go = GameObject.Instantiate(listItemPrefab, list.transform);
            var item = go.GetComponent<DifferencesListItem>();
            differencesItems[i] = item;
        }
    }

    private void SetScrollViewContentWidth() {
        if (differencesCount > 5) {
            // Up to five slots fit without widening; with 8 differences and a spacing of 100 the
            // content grows by 300. The extra width is added to the current size, so each call
            // widens it again.
            var extraWidth = (differencesCount - 5) * perDiffWidthExtra;
            scrollViewContent.sizeDelta = new Vector2(
                scrollViewContent.sizeDelta.x + extraWidth,
                scrollViewContent.sizeDelta.y);
        }
    }

    public DifferencesListItem Bingo(Sprite clueSprite) {
        // Once every slot is filled, further calls change nothing and return null.
        if (bingoCount >= differencesCount) {
            return null;
        }

        bingoCount++;
        var item = differencesItems[bingoCount - 1];
        item.Bingo(clueSprite);
        // The slot reveals its image 1.35 seconds after Bingo, so the list scrolls to the new page
        // only once that image is showing.
        Timer.Schedule(1.8f, () => {
            ScrollIfNeeded();
        }, this);
        UpdateFoundCount();
        return item;
    }

    private void UpdateFoundCount() {
        foundCount.text = $"({bingoCount}/{differencesCount})";
    }
    
    private void ScrollIfNeeded() {
        if (bingoCount >= 5) {
            // With 12 differences, pageStep = (5 + 2) / 12 ≈ 0.583; bingoCount / 5 is integer
            // division, so the view steps once per five found: 5-9 found give 0.583, 10-12 give
            // 1.17.
            var pageStep = (5 + differencesCount % 5f) / differencesCount;
            var normalPos = bingoCount / 5 * pageStep;
            scrollView.DOHorizontalNormalizedPos(normalPos, 0.2f);
        } else {
            scrollView.DOHorizontalNormalizedPos(0, 0.2f);
        }
    }

    private void ScrollForTheFirstTime() {
        // The guide runs once per saved preference and only when there are more slots than fit
        // without scrolling.
        if (differencesCount > 5 && !CPlayerPrefs.GetBool("bottom_bar_diff_list_scroll_guide", false)) {
            CPlayerPrefs.SetBool("bottom_bar_diff_list_scroll_guide", true);
            // After a 2 second wait the view is driven to 1.5 and then to -0.2, positions outside
            // the usual 0 to 1 range.
            var seq = DOTween.Sequence();
            seq.AppendInterval(2f)
                .Append(scrollView.DOHorizontalNormalizedPos(1.5f, 0.6f))
                .AppendInterval(1.5f)
                .Append(scrollView.DOHorizontalNormalizedPos(-0.2f, 0.35f));
        }
    }

    public void Wrong() {
        if (!isOver) {
            // No floor here; timeLeft can go negative until the next unpaused Update clamps it to
            // 0.
            timeLeft -= TIME_DECREASE_ON_WRONG;
        }
    }

    public void UpdateTimer() {
        // After a timeout nothing is redrawn and no warning stage advances until OnAddTime or
        // Reset clears isOver.
        if (isOver) {
            return;
        }
        // The remaining fraction, 0 to 1.
        var fractionLeft = timeLeft / TIME_TOTAL;
        // Reached on the frame time hits zero; OnTimeout sets isOver so later calls return early.
        if (fractionLeft <= 0) {
            digitTime.text = TimeUtil.TimeFormatInMinSec(0);
            OnTimeout();
        } else {
            progress.fillAmount = fractionLeft;
            digitTime.text = TimeUtil.TimeFormatInMinSec((int)timeLeft);
            // fractionLeft * TIME_TOTAL equals timeLeft, so below 60 seconds the pointer turns 360
            // degrees per second left, and from 60 up 6 degrees per second, e.g. 90 seconds left
            // gives 540 degrees.
            if (timeLeft < 60) {
                clockPointerPivot.SetRotation(Quaternion.Euler(0, 0, 360f * fractionLeft * TIME_TOTAL));
            } else {
                clockPointerPivot.SetRotation(Quaternion.Euler(0, 0, 360f * fractionLeft * TIME_TOTAL / 60));
            }
            // This pointer makes one turn over the whole level: half the time left gives 180
            // degrees.
            clockPointerPivotMin.SetRotation(Quaternion.Euler(0, 0, 360f * fractionLeft));
            
            // The stage checks run in sequence in one call, so a penalty that drops timeLeft from
            // 25 to 8 passes through stages 1, 2 and 3 in a single frame.
            if (timeState == 0) {
                if (timeLeft <= TIME_LEFT_TO_WARNING) {
                    timeState = 1;
                }
                // State 1: 第一次变红p
            }
        }

        // Stage 1 is applied once: red sprite and digits, endless clock shake and a single
        // background flash, then it moves straight on to stage 2.
        if (timeState == 1) {
            progress.sprite = progressImgs[1];
            // 设置颜色
            Color red;
            // TryParseHtmlString fills red from the literal; its bool result is not checked.
            ColorUtility.TryParseHtmlString("#C1281B", out red);
            digitTime.color = red;
            PlayTimerAnimation();
            PlayWarningAnimation(false);
            timeState = 2;
        }
        if (timeState == 2) {
            // From 10 seconds the flash restarts as an endless loop.
            if (timeLeft <= TIME_LEFT_TO_WARNING_SOUND) {
                PlayWarningAnimation(true);
                timeState = 3;
            }
        }
        
        // Runs on every call, not only in the final 10 seconds, so the 2 second countdown keeps
        // cycling and the first tick comes within 2 seconds of crossing 10.
        PlayWarningSound();
        // From 15 seconds this is called every frame; the flag in ShowMoreTimeVideoButton keeps it
        // to one showing.
        if (timeLeft <= TIME_LEFT_TO_SHOW_AD) {
            ShowMoreTimeVideoButton();
        }
    }

    public void PlayWarningSound() {
        // The check comes before the subtraction, so the tick plays on the frame after a refill,
        // about once every 2 seconds: 2, 1.98, ... below 0, back to 2.
        if (timeLeft <= TIME_LEFT_TO_WARNING_SOUND && timeLeft >= 0 && countDownTimer >= 2) {
            SoundManager.CountDownSound();
        }
        countDownTimer -= Time.deltaTime;
        if (countDownTimer <= 0) { countDownTimer = 2f; }
    }

    public void PlayTimerAnimation() {
        // Endless shake of position and rotation; the handle is kept so StopTimerAnimation can
        // kill it.
        clockAnimSequence = DOTween.Sequence()
            .Append(clock.transform.DOShakePosition(0.3f, new Vector3(2.5f, 0), 10, 90, false))
            .Join(clock.transform.DOShakeRotation(0.3f, new Vector3(0, 0, 20), 10, 90))
            .SetLoops(-1);
    }

    public void StopTimerAnimation() {
        // Killed without completing, so the clock stays where the shake left it.
        clockAnimSequence.Kill(false);
    }

    // bool isLoop: flash animation loop flag
    public void PlayWarningAnimation(bool isLoop) {
        // Starts fully transparent; one cycle fades in to 0.65 over 0.6 s, holds 0.4 s, fades out
        // over 0.6 s and holds 0.4 s, 2 seconds in all.
        warningBg.gameObject.SetActive(true);
        UnityUtil.SetAlpha(warningBg, 0);
        warningBgSequence = DOTween.Sequence()
            .Append(warningBg.DOFade(0.65f, 0.6f).SetEase(Ease.OutCubic))
            .AppendInterval(0.4f)
            .Append(warningBg.DOFade(0, 0.6f).SetEase(Ease.OutCubic))
            .AppendInterval(0.4f);
        if (isLoop) {
            warningBgSequence.SetLoops(-1);
        }
    }

    public void StopWarningAnimation() {
        // Hides the background and kills the sequence held in warningBgSequence.
        warningBg.gameObject.SetActive(false);
        warningBgSequence.Kill(false);
    }

    public void OnTimeout() {
        // Set before the callbacks so any UpdateTimer call they trigger returns early.
        isOver = true;
        if (OnTimeoutAction != null) {
            OnTimeoutAction();
        }
        // Open clue popups listen to this event and start hiding.
        GameEvents.GameTimeoutEvent.Invoke();
    }

    public void OnWin() {
        // Win and fail only stop the clock; isOver stays false, so Resume would run it again.
        isPause = true;
    }

    public void OnFail() {
        isPause = true;
    }

    public void Pause() {
        isPause = true;
    }

    public void Resume() {
        isPause = false;
    }

    public void Reset() {
        // Rereads the level and penalty times and clears the timer state; found differences and
        // list slots are kept.
        initConfig();
        ResetTimerUI();
    }

    public void OnAddTime(float extraTime) {
        // Adds to what is left rather than restarting, e.g. 3 seconds left plus 60 gives 63, and
        // timeState 0 lets the warnings replay at 20 and 10 seconds.
        timeLeft += extraTime;
        isOver = false;
        countDownTimer = 2f;
        isPause = false;
        timeState = 0;
        // Initial the timer UI
        ResetTimerUI();
    }
    
    // Reset the timer UI after OnAddTime
    private void ResetTimerUI() {
        // Undoes every stage-1 change: shake, flash, red sprite and digit colour.
        StopTimerAnimation();
        StopWarningAnimation();
        progress.sprite = progressImgs[0];
        digitTime.color = digitTimeColor;
    }

    public void OnMoreTimeButtonClick() {
        // Only the first click counts; it grants 60 seconds through PlayAddTimeAnim.
        if (isClickVideoBtn) {
            return;
        }
        isClickVideoBtn = true;
        PlayAddTimeAnim(true, 60f);
    }

    public void ShowMoreTimeVideoButton() {
        // Setting the flag before the ad check means later frames do not try again, even when no
        // video was loaded.
        if (isShowMoreTime || WalletManager.Instance.IsHeartsInfinite()) {
            return;
        }
        isShowMoreTime = true;
        if (AppRewardAd.MoreTime.IsLoadedWhenShow()) {
            moreTime.SetActive(true);
            CustomUtil.SetGroupAlpha(moreTime, 0);
            CustomUtil.DoGroupFade(moreTime, 1, 0.2f);
            // Each loop waits 1 second and then wobbles through seven 0.14 second turns, about
            // 1.98 seconds per loop, repeating forever.
            DOTween.Sequence()
                .AppendInterval(1f)
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, -10), 0.14f, RotateMode.Fast))
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, 15), 0.14f, RotateMode.Fast))
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, -24), 0.14f, RotateMode.Fast))
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, 20), 0.14f, RotateMode.Fast))
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, -18), 0.14f, RotateMode.Fast))
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, 12), 0.14f, RotateMode.Fast))
                .Append(moreTime.transform.DOLocalRotate(
                    new Vector3(0, 0, 0), 0.14f, RotateMode.Fast)).SetLoops(-1);
        }
    }

    public void PlayAddTimeAnim(bool addMoreTime, float extraTime) {
        // The button always fades out; time is added only when addMoreTime is true.
        CustomUtil.DoGroupFade(moreTime, 0, 0.2f);
        if (addMoreTime) {
            AddTimeAnim.Show(canvas.transform, extraTime, null);
            OnAddTime(extraTime);
        }
    }

    private void RegEvents() {
        // The same handlers are removed in UnRegEvents, called from OnDestroy, so a destroyed bar
        // gets no more events.
        EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
        EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
        GameEvents.OpeningOutEvent.AddListener(OnOpeningOut);
    }

    private void UnRegEvents() {
        EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
        EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
        GameEvents.OpeningOutEvent.RemoveListener(OnOpeningOut);
    }

    private void OnVideoReward(AppEvent<string> evt) {
        // Held until the video closes so OnVideoLoaded does not re-enable the button while a
        // reward is pending.
        isRewarded = true;
    }

    private void OnVideoLoaded(AppEvent evt) {
        // The button becomes clickable only if it was never clicked and no reward is pending.
        if (!isClickVideoBtn && !isRewarded) {
            moreTime.GetComponent<Button>().interactable = true;
        }
    }
    
    private void OnVideoClosed(AppEvent evt) {
        isRewarded = false;
    }

    public void HideMask() {
        // Turns off clipping of the difference list; the opening-out event turns it back on.
        viewportMask.enabled = false;
    }

    private void OnOpeningOut() {
        viewportMask.enabled = true;
    }
}
