/*
 * Shows a level loading screen. Start fills the texts from the current chapter and level, Update
 * sweeps a progress strip across a bar, and PlayGoneAnim fades and slides everything away. The
 * fade-out never begins before minShowTime of real time has passed since Start. If it is asked for
 * earlier, it waits out the rest and then calls the caller's callback when the sequence ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class LevelTransition : MonoBehaviour
{
    [SerializeField] private Text title;
    [SerializeField] private Text subTitle;
    [SerializeField] private GameObject progressBar;
    [SerializeField] private Image progress;
    // Units per second the strip sweeps across the bar.
    [SerializeField] private float speed = 600f;
    // Seconds the screen stays up before the fade-out may begin.
    [SerializeField] private float minShowTime = 1f;

    /// <summary>
    /// Taken from realtimeSinceStartup, so the minimum show time ignores Time.timeScale, unlike the
    /// strip's movement in Update.
    /// </summary>
    private float transitionStartTime;
    private float progressBarWidth;
    private RectTransform progressTransform;
    private float progressWidth;
    private float progressAnimWidth;
    private float progressPosX;

    private void Start() {
        transitionStartTime = Time.realtimeSinceStartup;
        progressBarWidth = progressBar.GetComponent<RectTransform>().sizeDelta.x;
        progressTransform = progress.GetComponent<RectTransform>();
        // progressWidth is three times the strip's own width, and the strip travels between
        // -progressAnimWidth and +progressAnimWidth.
        progressWidth = progressTransform.sizeDelta.x * 3;
        progressAnimWidth = GetProgressAnimWidth();
        progressPosX = -progressAnimWidth;

        var currentChapter = LevelManager.Instance.GetCurrentChapter();
        // With no current chapter, the texts keep whatever the scene gave them.
        if(currentChapter != null) {
            var levelInfo = LevelManager.Instance.GetLevelInfo(currentChapter, LevelManager.Instance.CurrentLevel);
            title.text = currentChapter.Title;
            subTitle.text = string.Format("Level {0}", levelInfo.Order);
        }

        PlayStartAnim();
    }

    private void Update() {
        // Wraps to the left end once past the right one. Example: a 600-wide bar and a 100-wide
        // strip give progressWidth 300 and a range of ±450, so at speed 600 each 900-unit pass
        // takes 1.5 s.
        progressPosX += speed * Time.deltaTime;
        if(progressPosX > progressAnimWidth) {
            progressPosX = -progressAnimWidth;
        }
        progressTransform.anchoredPosition = new Vector2(progressPosX, progressTransform.anchoredPosition.y);
    }

    private float GetProgressAnimWidth() {
        return (progressBarWidth / 2) + (progressWidth / 2);
    }

    public void PlayStartAnim() {
    }

    public void PlayGoneAnim(System.Action onComplete) {
        // What is left of minShowTime since Start; the fade-out waits that long before it begins.
        float remainTime = minShowTime - (Time.realtimeSinceStartup - transitionStartTime);
        var duration = 0.5f;
        // Example: minShowTime 1 and a call 0.3 s after Start leave 0.7 s to wait; a call after
        // 1.5 s gives -0.5, and the else branch runs at once.
        if(remainTime > 0) {
            Timer.Schedule(remainTime, () => {
                // The title fades over 0.5 s while it slides to x 1100 in about 0.33 s; the
                // subtitle does the same from 0.1 s, so the text is gone by 0.6 s, when onComplete
                // runs.
                DOTween.Sequence()
                    .Append(title.DOFade(0f, duration))
                    .Join(title.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration / 1.5f, false).SetEase(Ease.InOutFlash))
                    .Insert(0.1f, subTitle.DOFade(0f, duration))
                    .Insert(0.1f, subTitle.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration / 1.5f, false).SetEase(Ease.InOutFlash))
                    .Join(progressBar.DoGroupFade(0f, duration))
                    .OnComplete(() => {
                        if(onComplete != null) {
                            onComplete();
                        }
                    }
                );
            }, this);
        } else {
            // Same sequence as above, run at once when minShowTime has passed.
            DOTween.Sequence()
                .Append(title.DOFade(0f, duration))
                .Join(title.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration / 1.5f, false).SetEase(Ease.InOutFlash))
                .Insert(0.1f, subTitle.DOFade(0f, duration))
                .Insert(0.1f, subTitle.GetComponent<RectTransform>().DOAnchorPosX(1100f, duration / 1.5f, false).SetEase(Ease.InOutFlash))
                .Join(progressBar.DoGroupFade(0f, duration))
                .OnComplete(() => {
                    if(onComplete != null) {
                        onComplete();
                    }
                }
            );
        }
    }
}
