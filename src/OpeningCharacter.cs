/*
 * Slides a character in from off-screen, holds it, then slides it back out and destroys it. Start
 * records the laid-out x and parks the image off-screen. Show then plays the entry and either
 * starts the exit itself (autoMoveOut) or hands control back through its callback, so the caller
 * can later call PlayOutAnim.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class OpeningCharacter : MonoBehaviour 
{
    [SerializeField] private MoveDirection moveDirection;
    [SerializeField] private float startDelay = 0.2f;
    [SerializeField] private float moveDuration = 0.5f;
    [SerializeField] private float stayDuration = 0.5f;
    // On: the character leaves by itself after its stay.
    [SerializeField] private bool autoMoveOut = false;

    private Image image;
    private RectTransform rectTransform;
    private float initPosX;
    private float movePosX;
    private System.Action onComplete;
    private bool isPlayingOutAnim;

    private void Awake()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        initPosX = rectTransform.anchoredPosition.x;
        // Offset of half the screen plus half the image, moved left for UP and right otherwise.
        // Example: screen 1080, width 200 and initPosX 0 give -640 for UP.
        movePosX = Screen.width / 2f + rectTransform.rect.width / 2f;

        if(moveDirection == MoveDirection.UP) {
            movePosX = initPosX - movePosX;
        } else {
            movePosX = initPosX + movePosX;
        }

        rectTransform.anchoredPosition = new Vector2(movePosX, rectTransform.anchoredPosition.y);
    }

    public void Show(int index, System.Action onComplete)
    {
        this.onComplete = onComplete; 
        PlayInAnim(index);
    }

    private void PlayInAnim(int index) 
    {
        var seq = DOTween.Sequence();
        seq.AppendInterval(startDelay)
            .Append(rectTransform.DOAnchorPosX(initPosX, moveDuration, false).SetEase(Ease.OutBack))
            .AppendInterval(stayDuration);
        // With autoMoveOut, the Show callback waits for the exit to finish, where PlayOutAnim
        // calls it; otherwise it fires as soon as the stay ends.
        if(autoMoveOut) {
            seq.OnComplete(() => {
                PlayOutAnim(null);
            });
        } else if(onComplete != null) {
            seq.OnComplete(() => {
                onComplete();
            });
        }
    }

    public void PlayOutAnim(System.Action outAnimComplete)
    {
        // A repeated call returns here, and its callback never runs.
        if(isPlayingOutAnim) {
            return;
        }
        isPlayingOutAnim = true;
        DOTween.Sequence()
            .Append(rectTransform.DOAnchorPosX(movePosX, moveDuration, false).SetEase(Ease.InBack))
            .OnComplete(() => {
                // The callbacks still run after Destroy, because Unity removes the object only at
                // the end of the frame.
                Destroy(gameObject);        
                if(autoMoveOut) {
                    if(onComplete != null) {
                        onComplete();
                    }
                }
                if(outAnimComplete != null) {
                    outAnimComplete();
                }
            });
    }
}
