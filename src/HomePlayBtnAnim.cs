/*
 * Two endless sequences drive the play button: a pulse through scales 1.2, 1, 1.1 and 1 followed
 * by a 2.5 s pause, and a light flash followed by a progress bar slide.
 */
using DG.Tweening;
using UnityEngine;

public partial class HomePlayBtnAnim: MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image light;
    [SerializeField] private RectTransform progress;

    void Start()
    {
        var lightRect = light.GetComponent<RectTransform>();

        var seq = DOTween.Sequence();
        
        seq.Append(transform.DOScale(1.2f,0.5f))
            .Append(transform.DOScale(1,0.2f))
            .Append(transform.DOScale(1.1f,0.2f))
            .Append(transform.DOScale(1,0.2f))
            .AppendInterval(2.5f);
        seq.SetLoops(-1);
        
        var lightSeq = DOTween.Sequence();
        // Join runs the fade-in, scale-up and rotation together in 0.3 s; then the fade-out and
        // shrink to half run together in 0.2 s.
        lightSeq.Append(light.DOFade(1, 0.3f))
            .Join(lightRect.DOScale(1, 0.3f))
            .Join(lightRect.DORotate(new Vector3(0, 0, 0), 0.3f))
            .Append(light.DOFade(0, 0.2f))
            .Join(lightRect.DOScale(0.5f,0.2f))
            .AppendInterval(0.5f)
            .Append(progress.DOAnchorPosX(342,0.6f))
            .AppendInterval(2);
        lightSeq.SetLoops(-1);
    }
}
