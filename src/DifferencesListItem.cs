/*
 * One slot in the bottom bar's list of differences. Bingo waits 1.35 seconds, then shows a star or
 * the clue sprite with a bouncing scale and fade-in, fades out the slot background and spawns a
 * particle effect on the slot.
 */
using DG.Tweening;
using UnityEngine;

public partial class DifferencesListItem : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image starImg;
    [SerializeField] private UnityEngine.UI.Image bgImg;
    [SerializeField] private Sprite starSprite;

    private float imgTargetScale;

    void Start()
    {
        starImg.gameObject.SetActive(false);
        starImg.SetNativeSize();
    }

    public void Bingo(Sprite clueSprite) {
        // Without a clue sprite the star is shown at full size; a clue sprite is shown at 0.3
        // scale.
        if (clueSprite == null) {
            imgTargetScale = 1f;
            ShowImageDelay(starSprite, 1.35f);
        } else {
            imgTargetScale = 0.3f;
            ShowImageDelay(clueSprite, 1.35f);
        }
    }

    private void ShowImageDelay(Sprite sprite, float delay) {
        Timer.Schedule(delay, () => {
            starImg.gameObject.SetActive(true);
            ShowImage(sprite);
        }, this);
    }

    private void ShowImage(Sprite sprite) {
        starImg.sprite = sprite;
        starImg.SetNativeSize();
        PlayAnim();
    }

    private void PlayAnim() {
        // Starts at zero scale and alpha, reaching imgTargetScale and full alpha over 0.5 s while
        // the background fades out.
        starImg.transform.localScale = Vector2.zero;
        var color = starImg.color;
        color.a = 0;
        starImg.color = color;
        var seq = DOTween.Sequence();
        seq.Append(starImg.transform.DOScale(imgTargetScale, 0.5f).SetEase(Ease.OutBounce));
        seq.Join(starImg.DOFade(1, 0.5f).SetEase(Ease.OutBounce));
        seq.Join(bgImg.DOFade(0, 0.5f));

        AddEffects();
    }

    private void AddEffects() {
        var go = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        go = Instantiate(go, transform);
        // The particle copy is made at half the prefab's scale.
        go.transform.localScale = go.transform.localScale / 2;
    }
}
