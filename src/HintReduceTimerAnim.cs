/*
 * Shows a "-Ns" penalty label using the configured punish time, fading the clock, its pointer and
 * the text out over one second while moving up 150 units, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class HintReduceTimerAnim: MonoBehaviour
{
    [SerializeField] private Text reduceText;
    [SerializeField] private Image clock;
    [SerializeField] private Image clockPoint;

    private void Start()
    {
        reduceText.text = string.Format("-{0}s", ConfigController.GetPunishTime());
        // These fades run outside the sequence; they last one second, matching the move.
        clock.DOFade(0, 1);
        clockPoint.DOFade(0, 1);
        reduceText.DOFade(0, 1);
        var seq = DOTween.Sequence();
        var rectTransform = GetComponent<RectTransform>();
        var posY = rectTransform.anchoredPosition.y;
        seq.Append(rectTransform.DOAnchorPosY(posY + 150, 1));
        seq.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
