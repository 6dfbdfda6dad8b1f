/*
 * Shows a popup for a found clue and removes it again. Collect loads the ClueCollection prefab
 * from Resources, instantiates it under the given parent, stores the completion callback and calls
 * ShowClue, which sets the character, clue image and text and animates them in. Hiding starts
 * after 5 seconds, on tap or on GameTimeoutEvent, whichever comes first; the completion runs
 * shortly before the fade ends, and then the object destroys itself.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class ClueCollection : MonoBehaviour
{
    [SerializeField] private RawImage characterImage;
    [SerializeField] private Image clueImage;
    [SerializeField] private Text clueText;
    [SerializeField] private Text title;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float animDuration = 0.5f;

    private Action onCompletion;
    private bool isHiding;

    public static void Collect(Transform parent, int storyId, Sprite clueSprite, Clue clue, Action completion) {
        var go = Resources.Load<GameObject>("Prefabs/ClueCollection");
        go = Instantiate(go, parent);
        var clueCollection = go.GetComponent<ClueCollection>();
        // Stored before ShowClue so the hide that PlayAnim schedules can call it.
        clueCollection.onCompletion = completion;
        clueCollection.ShowClue(storyId, clueSprite, clue.Text);
    }
    
    void Start()
    {
        GameEvents.GameTimeoutEvent.AddListener(OnTimeout);
    }

    void OnDestroy()
    {
        GameEvents.GameTimeoutEvent.RemoveListener(OnTimeout);
    }

    public void ShowClue(int storyId, Sprite clueSprite, string text) {
        // Only positive story ids have a character; otherwise the character image keeps its prefab
        // texture.
        if (storyId > 0) {
            ShowClueCharacter(storyId);
        }
        clueImage.sprite = clueSprite;
        clueImage.SetNativeSize();
        // A null or empty clue text falls back to a placeholder.
        clueText.text = !String.IsNullOrEmpty(text) ? text : "Emmm...";
        PlayAnim();
    }

    private void ShowClueCharacter(int storyId) {
        var characterTexture = StoryAssetsManager.Instance.GetStoryClueCharacter(storyId);
        if (characterTexture != null) {
            characterImage.texture = characterTexture;
            characterImage.SetNativeSize();
        }
    }

    private void PlayAnim() {
        // The pieces start at a quarter or a fifth of full size and transparent, then grow and
        // fade in together over animDuration.
        characterImage.transform.localScale = Vector2.one / 4;
        clueImage.transform.localScale = Vector2.one / 5;
        title.transform.localScale = Vector2.one / 5;
        UnityUtil.SetAlpha(characterImage, 0);
        UnityUtil.SetAlpha(clueImage, 0);
        UnityUtil.SetAlpha(title, 0);
        UnityUtil.SetAlpha(clueText, 0);
        canvasGroup.alpha = 0;
        DOTween.Sequence()
            .Append(clueImage.transform.DOScale(1, animDuration).SetEase(Ease.OutFlash))
            .Join(clueImage.DOFade(1, animDuration).SetEase(Ease.OutFlash))
            .Join(characterImage.transform.DOScale(1, animDuration))
            .Join(characterImage.DOFade(1, animDuration))
            .Join(canvasGroup.DOFade(1, animDuration))
            .Join(title.transform.DOScale(1, animDuration).SetEase(Ease.OutBack))
            .Join(title.DOFade(1, animDuration).SetEase(Ease.OutBack))
            .Join(clueText.DOFade(1, animDuration));
        // Auto-hide 5 seconds after appearing; a tap or timeout can start it sooner.
        Timer.Schedule(5, () => {
            HideAnim();
        }, this);
    }

    private void HideAnim() {
        // 防止重入
        if (isHiding) {
            return;
        }
        isHiding = true;
        
        // The character starts shrinking 0.2 seconds after the rest, so the hide takes
        // animDuration + 0.2 seconds (0.7 with the default 0.5) before the object is destroyed.
        DOTween.Sequence()
            .Append(title.transform.DOScale(0, animDuration).SetEase(Ease.InBack))
            .Join(title.DOFade(0, animDuration).SetEase(Ease.InBack))
            .Join(clueText.DOFade(0, animDuration))
            .Join(clueImage.transform.DOScale(0, animDuration).SetEase(Ease.InBack))
            .Join(clueImage.DOFade(0, animDuration).SetEase(Ease.InBack))
            .Join(canvasGroup.DOFade(0, animDuration))
            .Insert(0.2f, characterImage.transform.DOScale(0, animDuration))
            .Insert(0.2f, characterImage.DOFade(0, animDuration))
            .OnComplete(() => { Destroy(gameObject); });
        if (onCompletion != null) {
            // The callback fires animDuration - 0.2 seconds in, 0.3 with the default, while the
            // popup is still fading out.
            Timer.Schedule(animDuration - 0.2f, onCompletion, this);
        }
    }

    public void OnTap() {
        HideAnim();
    }

    private void OnTimeout() {
        HideAnim();
    }
}
