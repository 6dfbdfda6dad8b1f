/*
 * Animates a heart breaking on a wrong answer: Wrong shakes the heart image in growing
 * side-to-side swings, then hides it and shows the two broken halves.
 */
using DG.Tweening;
using UnityEngine;

public partial class HeartItem : MonoBehaviour
{
    private const float SHAKE_DURATION = 0.05f;

    [SerializeField] private UnityEngine.UI.Image heartImg;
    [SerializeField] private UnityEngine.UI.Image heartBrokenImgLeft;
    [SerializeField] private UnityEngine.UI.Image heartBrokenImgRight;

    private Vector3 originPosition;
    private int shakeCount;

    void Start()
    {
        originPosition = heartImg.rectTransform.localPosition;
    }
    
    public void Wrong() {
        BrokenAnim(() => {
            HeartBrokenAnim();
        }, 0);
    }

    /// <summary>
    /// Calls itself from each sequence's OnComplete, giving swings of 2, 4, 6, 8 and 10 units, each
    /// four 0.05 second moves, so about 1 second passes before onComplete runs.
    /// </summary>
    private void BrokenAnim(System.Action onComplete, float shakeX) {
        // shakeCount is never reset, so a later Wrong skips the shaking and breaks the heart at
        // once.
        if (shakeCount >= 5) {
            if (onComplete != null) {
                onComplete();
            }
            return;
        }
        shakeCount++;
        shakeX += 2f;
        DOTween.Sequence()
            .Append(heartImg.rectTransform.DOLocalMove(new Vector2(shakeX, 0), SHAKE_DURATION, false).SetEase(Ease.Flash))
            .Append(heartImg.rectTransform.DOLocalMove(new Vector2(0, 0), SHAKE_DURATION, false).SetEase(Ease.Linear))
            .Append(heartImg.rectTransform.DOLocalMove(new Vector2(-shakeX, 0), SHAKE_DURATION, false).SetEase(Ease.Flash))
            .Append(heartImg.rectTransform.DOLocalMove(new Vector2(0, 0), SHAKE_DURATION, false).SetEase(Ease.Linear))
            .OnComplete(() => {
                BrokenAnim(onComplete, shakeX);
            });
    }

    private void HeartBrokenAnim() {
        heartImg.gameObject.SetActive(false);
        heartBrokenImgLeft.gameObject.SetActive(true);
        heartBrokenImgRight.gameObject.SetActive(true);
    }
}
