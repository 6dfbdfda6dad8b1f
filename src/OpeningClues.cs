/*
 * Animates one clue image in the opening. After showDelay it fades in with a scale pulse, a shake,
 * both, or a zoom-in followed by a spin that Update drives up to finalAngle. When OpeningOutEvent
 * fires, the clue slides off to the left and fades. The listener is added in Start and removed in
 * OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class OpeningClues : MonoBehaviour
{
    [SerializeField] private OpeningClueAnim anim;
    [SerializeField] private float showDelay = 0.5f;
    // Degrees per second while a Rotate clue spins.
    [SerializeField] private float rotateSpeed = 720f;
    // Total turn of a Rotate clue, its starting 120 degrees included.
    [SerializeField] private float finalAngle = 360f;
    // Seconds a Scale clue stays before it fades out; 0 keeps it.
    [SerializeField] private float autoFadeDelay = 0f;
    // Off: the clue only fades when the opening goes.
    [SerializeField] private bool isWithOutAnim = true;

    private Image image;
    private RectTransform rectTransform;
    private float initPosY;
    private float tmpAngle;
    private RotationState rotationState;
    private bool isPlayingOutAnim;

    private void Start() {      
        image = GetComponent<Image>();
        image.SetAlpha(0);
        rectTransform = GetComponent<RectTransform>();
        initPosY = rectTransform.anchoredPosition.y;

        if(anim == OpeningClueAnim.Rotate) {
            // Rotate clues start turned by 120 degrees, and tmpAngle counts that turn toward
            // finalAngle.
            rectTransform.Rotate(0, 0, 120);
            tmpAngle += 120;
        }

        Timer.Schedule(showDelay, PlayInAnim, this);

        GameEvents.OpeningOutEvent.AddListener(OnOpeningOut);
    }

    private void Update() {
        if(rotationState == RotationState.FINAL) {
            return;
        }
        // Only the ROTATING state turns the clue. Example: from 120 toward 360 at 720 degrees per
        // second it spins for about a third of a second, and the last step can pass finalAngle by
        // one frame's turn.
        if(rotationState == RotationState.ROTATING) {
            float angle = rotateSpeed * Time.deltaTime;
            rectTransform.Rotate(0, 0, angle);
            tmpAngle += angle;
        } 
        if(tmpAngle >= finalAngle) {
            rotationState = RotationState.FINAL;
        }
    }

    private void OnDestroy() {
        GameEvents.OpeningOutEvent.RemoveListener(OnOpeningOut);
    }

    public void PlayInAnim() {
        if(anim == OpeningClueAnim.Rotate) {
            rotationState = RotationState.ROTATING;
        }
        switch(anim) {
            case OpeningClueAnim.Scale:
                AnimScale();
                break;
            case OpeningClueAnim.Shake:
                AnimShake();
                break;
            case OpeningClueAnim.Scale_Shake:
                AnimScaleAndShake();
                break;
            case OpeningClueAnim.Rotate:
                AnimRotate();
                break;
        }
    }

    private void OnOpeningOut() {
        // The fade starts at 1.2 s, after the slide (at most a 0.5 s delay plus 0.3 s) has
        // finished, and it runs even when OutAnim returns early.
        DOTween.Sequence()
            .AppendInterval(1.2f)
            .Append(image.DOFade(0, 0.25f));

        OutAnim();
    }

    private void AnimScale() {
        image.DOFade(1f, 0.3f).OnComplete(FadeOutAuto);
        // Pulses from 1 to 1.2 and back every 0.7 s, looping without end.
        DOTween.Sequence()
            .Append(rectTransform.DOScale(1.2f, 0.35f))
            .Append(rectTransform.DOScale(1f, 0.35f))
            .SetLoops(-1);
    }

    private void AnimShake() {
        image.DOFade(1f, 0.3f);
        DOTween.Sequence()
            .Join(rectTransform.DOShakeAnchorPos(1f, 18f, 60, 90, false, true))
            .SetLoops(-1);
    }

    private void AnimScaleAndShake() {
        image.DOFade(1f, 0.3f);
        DOTween.Sequence()
            .Append(rectTransform.DOScale(1.2f, 0.35f))
            .Join(rectTransform.DOShakeAnchorPos(1f, 18f, 60, 90, false, true))
            .Append(rectTransform.DOScale(1f, 0.35f))
            .SetLoops(-1);
    }

    private void AnimRotate() {
        // Starts at 3.5 times its size and shrinks to 1 while fading in; the spin itself comes
        // from Update once PlayInAnim has set ROTATING.
        rectTransform.localScale = Vector3.one * 3.5f;
        DOTween.Sequence()
            .Append(image.DOFade(1, 0.25f).SetEase(Ease.OutCirc))
            .Join(rectTransform.DOScale(1f, 0.15f).SetEase(Ease.OutCirc))
            .AppendInterval(UnityEngine.Random.Range(0, 0.15f))
            .OnComplete(() => {
            });
    }

    private void OutAnim() {
        if(isPlayingOutAnim || !isWithOutAnim) {
            return;
        }
        isPlayingOutAnim = true;
        DOTween.Sequence()
            .AppendInterval(UnityEngine.Random.Range(0, 0.5f))
            .Append(rectTransform.DOAnchorPosX(-(Screen.width + rectTransform.rect.width), 0.3f, false).SetEase(Ease.InBack));
    }

    private void FadeOutAuto() {
        if(autoFadeDelay > 0) {
            Timer.Schedule(autoFadeDelay, () => {
                image.DOFade(0, 0.3f);
            }, this);
        }
    }
}
