/*
 * Runs one picture panel of a spot-the-difference game, handling pinch zoom, one-finger panning
 * and tap matching against the level's answer positions. Touch input in Update does not change
 * pivot, scale or pan directly; it raises GameEvents, and the handlers subscribed in Start apply
 * them, so any other panel listening to the same events moves in step. A tap is converted to a
 * point measured from the image centre and checked against the answers. A hit raises
 * ClickMatchedEvent, which places a correct mark on each listener, and a miss places a wrong mark
 * on this panel only. SetAnswers must run before taps or match events arrive, because answers is
 * used without a null check.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public partial class PictureArea : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// The difference spots of this picture; GameSession reads their positions from the prefab.
    /// </summary>
    public DiffItem[] diffItems;

    [SerializeField] private RawImage rawImage;
    [SerializeField] private Image correctMarkPrefab;
    [SerializeField] private Image wrongMarkPrefab;
    // Scale change per pixel of pinch distance.
    [SerializeField] private float zoomSpeed = 0.01f;

    /// <summary>
    /// Cached in Awake and passed to every screen-to-local conversion below.
    /// </summary>
    private Camera imageCamera;
    /// <summary>
    /// Set by SetAnswers; MatchAnswer marks entries as matched and CheckIfWin reads those flags.
    /// </summary>
    private PictureAnswer[] answers;
    private HintMagnifier hintMagnifier;
    /// <summary>
    /// Kept between 1 and 2 by the pinch clamp; ZoomIn sets 2, ZoomOut sets 1, and
    /// HandleImageScaleChange overwrites it with whatever value the event carries.
    /// </summary>
    private float scale = 1f;
    private bool isPinching;
    private bool isDragging;
    /// <summary>
    /// Set once a pinch starts or a drag passes 10 units; OnPointerClick only honours it while a
    /// drag is also in progress.
    /// </summary>
    private bool blocksClick;
    /// <summary>
    /// Lets OnAnswerMatched tell the panel that was tapped apart from panels that only receive the
    /// shared event.
    /// </summary>
    private bool isSelfClicked;
    private Vector2 dragStartPos;

    void Awake()
    {
        imageCamera = Camera.main;
    }

    void Start()
    {
        // GameEvents members are static, so these subscriptions outlive the panel unless OnDestroy
        // removes them.
        GameEvents.ClickMatchedEvent.AddListener(OnAnswerMatched);
        GameEvents.ImagePivotEvent.AddListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.AddListener(HandleImageAnchorChange);
    }

    void OnDestroy()
    {
        GameEvents.ClickMatchedEvent.RemoveListener(OnAnswerMatched);
        GameEvents.ImagePivotEvent.RemoveListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.RemoveListener(HandleImageAnchorChange);
    }

    void Update()
    {
        // The finger count picks the mode, and each branch clears the other mode's flag, so going
        // from two fingers to one starts a new drag with a fresh start point.
        if (Input.touchCount == 2)
        {
            isDragging = false;
            if (!isPinching)
            {
                // OnPinchStart may leave isPinching false, in which case it is retried on the next
                // two-finger frame.
                OnPinchStart();
            }
            else if (isPinching)
            {
                OnPinch();
            }
        }
        else if (Input.touchCount == 1)
        {
            isPinching = false;
            if (!isDragging)
            {
                OnDragStart();
            }
            else
            {
                OnDrag();
            }
        }
        else
        {
            isPinching = false;
            isDragging = false;
        }
    }

    public void BlockClick(bool isBlock)
    {
        blocksClick = isBlock;
    }

    void OnPinchStart()
    {
        Vector2 touchZeroPos = Input.GetTouch(0).position;
        Vector2 touchOnePos = Input.GetTouch(1).position;

        if (!IsScreenPointInsideImage(touchZeroPos)) return;

        Vector2 centerPoint = (touchZeroPos + touchOnePos) / 2;

        Vector2 beforePivotPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, centerPoint, imageCamera, out beforePivotPos);

        // Distance from the rect's bottom-left corner to its pivot; adding the local touch point
        // measures the midpoint from that corner, and dividing by the size gives a normalised
        // pivot. Example: width 1000, pivot x 0.5, local x 100 gives 500 + 100 = 600, so 0.6.
        Vector2 offset = new Vector3(rawImage.rectTransform.pivot.x * rawImage.rectTransform.rect.size.x, rawImage.rectTransform.pivot.y * rawImage.rectTransform.rect.size.y);
        Vector2 centerPointToImagePivot = offset + beforePivotPos;
        Vector2 pivotRatio = new Vector2(centerPointToImagePivot.x / rawImage.rectTransform.rect.width, centerPointToImagePivot.y / rawImage.rectTransform.rect.height);

        // Only the vertical ratio is range-checked before the pivot is moved to the pinch
        // midpoint.
        if (pivotRatio.y > 0 && pivotRatio.y < 1)
        {
            isPinching = true;
            blocksClick = true;
            GameEvents.ImagePivotEvent.Invoke(pivotRatio);
        }
    }

    void OnPinch()
    {
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

        // Positive when the fingers move closer. Example: distance 300 last frame and 350 now
        // gives -50, so with zoomSpeed 0.01 scale grows by 0.5 before the clamp.
        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

        scale -= deltaMagnitudeDiff * zoomSpeed;

        scale = Mathf.Min(2, Mathf.Max(1, scale));

        // Average finger movement this frame, used to pan the image while zooming.
        Vector2 centerDelta = (touchZero.deltaPosition + touchOne.deltaPosition) / 2;

        Vector2 beforePivotPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, centerDelta, imageCamera, out beforePivotPos);

        // Scale is raised before the anchor because HandleImageAnchorChange clamps the pan using
        // the rect's current localScale, which the scale handler has just set.
        GameEvents.ImageScaleEvent.Invoke(scale);

        GameEvents.ImageAnchorEvent.Invoke(rawImage.rectTransform.anchoredPosition + centerDelta);
    }

    void OnDragStart()
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, Input.GetTouch(0).position, imageCamera, out dragStartPos);

        isDragging = true;
        blocksClick = false;
    }

    void OnDrag()
    {
        Touch touch = Input.GetTouch(0);
        Vector2 touchPosOnImage;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, touch.position, imageCamera, out touchPosOnImage);

        // Both points are local to the rect being moved, so at scale 1 the offset shrinks to zero
        // once the image catches up with the finger instead of accumulating.
        Vector2 dragOffset = touchPosOnImage - dragStartPos;

        // A move of more than 10 local units turns the touch into a drag so it will not also count
        // as a tap.
        if (dragOffset.magnitude > 10)
        {
            blocksClick = true;
        }

        rawImage.rectTransform.anchoredPosition += dragOffset;

        LimitToBoundary();
    }

    bool IsScreenPointInsideImage(Vector2 screenPoint)
    {
        Vector2 touchPosOnImage;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, screenPoint, imageCamera, out touchPosOnImage);

        Vector2 rectSize = rawImage.rectTransform.rect.size;
        // Same corner shift as in OnPinchStart; strict comparisons make the exact edges count as
        // outside.
        Vector2 pivotPosToTouchPos = touchPosOnImage + new Vector2(rawImage.rectTransform.pivot.x * rectSize.x, rawImage.rectTransform.pivot.y * rectSize.y);

        return pivotPosToTouchPos.x > 0 && pivotPosToTouchPos.x < rectSize.x && pivotPosToTouchPos.y > 0 && pivotPosToTouchPos.y < rectSize.y;
    }

    void LimitToBoundary()
    {
        Vector2 pivot = rawImage.rectTransform.pivot;
        Vector2 currentPos = rawImage.rectTransform.anchoredPosition;
        float currentScale = rawImage.rectTransform.localScale.x;

        rawImage.rectTransform.anchoredPosition = AdjustImageAnchorPosition(currentPos, currentScale, pivot);
    }

    Vector2 AdjustImageAnchorPosition(Vector2 targetPos, float targetScale, Vector2 pivot)
    {
        // parentSize is the unscaled rect, which serves as the visible frame; childSize is the
        // picture at the given scale.
        Vector2 parentSize = rawImage.rectTransform.rect.size;
        Vector2 childSize = parentSize * targetScale;

        Vector2 pivotToBottomLeftOffset = new Vector2(pivot.x * childSize.x, pivot.y * childSize.y);
        Vector2 result = targetPos;
        // Left and bottom edges of the scaled picture, measured from the frame's left and bottom
        // edges, assuming centred anchors.
        Vector2 pivotPos = result + parentSize / 2 - pivotToBottomLeftOffset;

        // A gap on the left snaps the left edge to the frame; otherwise a gap on the right snaps
        // the right edge. Example: frame 1000, scale 2, pivot 0.5, target x 600 gives edge 600 +
        // 500 - 1000 = 100, so x becomes 1000 - 500 = 500. At scale 1 any x is forced to 0.
        if (pivotPos.x > 0)
        {
            result.x = pivotToBottomLeftOffset.x - parentSize.x / 2;
        }
        else if (pivotPos.x + childSize.x < parentSize.x)
        {
            result.x = pivotToBottomLeftOffset.x - parentSize.x / 2 + parentSize.x - childSize.x;
        }

        if (pivotPos.y > 0)
        {
            result.y = pivotToBottomLeftOffset.y - parentSize.y / 2;
        }
        else if (pivotPos.y + childSize.y < parentSize.y)
        {
            result.y = pivotToBottomLeftOffset.y - parentSize.y / 2 + parentSize.y - childSize.y;
        }

        return result;
    }

    static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return;

        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        // Shifting localPosition by the pivot change, scaled by localScale, keeps the picture
        // visually still. Example: size 1000, pivot 0.5 to 0.6, scale 2 gives -200, so
        // localPosition moves by +200.
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y) * rectTransform.localScale.x;
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    void OnAnswerMatched(int answerOrder)
    {
        HideHintMagnifier();

        // answerOrder is 1-based, coming from MatchAnswer's i + 1.
        var answerPos = answers[answerOrder - 1].Position;

        // Parented to the picture so the mark pans and scales with it.
        var mark = Instantiate(correctMarkPrefab, rawImage.transform);
        mark.rectTransform.anchoredPosition = answerPos;

        // Only the tapped panel reports the mark's world position, then clears the flag.
        if (isSelfClicked)
        {
            isSelfClicked = false;
            GameEvents.ClickMatchedPositionEvent.Invoke(new AnswerPosition(mark.transform.position, answerOrder));
        }
    }

    void HandleImagePivotChange(Vector2 pivot)
    {
        SetPivot(rawImage.rectTransform, pivot);
    }

    void HandleImageScaleChange(float scale)
    {
        this.scale = scale;
        rawImage.rectTransform.localScale = scale * Vector3.one;
    }

    void HandleImageAnchorChange(Vector2 anchorPos)
    {
        rawImage.rectTransform.anchoredPosition = anchorPos;
        LimitToBoundary();
    }

    public void SetAnswers(int levelId, PictureAnswer[] answers, int variantMask, bool isDown = false)
    {
        this.answers = answers;

        for (int i = 0; i < diffItems.Length; i++)
        {
            var item = diffItems[i];
            // Bit i of variantMask selects diffItems[i]'s variant. isDown flips the choice, so two
            // panels given the same mask show opposite variants.
            bool isAnother = (variantMask & (1 << i)) == 0;
            item.SetIsAnother(isDown == isAnother);
        }

        // The texture comes from the story assets singleton by level id.
        rawImage.texture = MonoSingleton<StoryAssetsManager>.Instance.GetLevelPicture(levelId);
    }

    public HintMagnifier ShowHint(Vector2 hintPosition)
    {
        // Kept so HideHintMagnifier can destroy it later.
        hintMagnifier = HintMagnifier.Zoom(rawImage.transform, hintPosition);
        return hintMagnifier;
    }

    public void ZoomOut()
    {
        // The pivot is reset first so that an anchored position of zero means centred, which is
        // what the tween targets.
        SetPivot(rawImage.rectTransform, new Vector2(0.5f, 0.5f));
        if (scale > 1)
        {
            rawImage.rectTransform.DOAnchorPos(Vector2.zero, 0.4f);
            rawImage.rectTransform.DOScale(Vector3.one, 0.4f);
            scale = 1;
        }
    }

    public Vector3 ZoomIn(Vector2 position)
    {
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        SetPivot(rawImage.rectTransform, pivot);

        scale = 2;
        // position is measured from the image centre; at scale 2, anchoring at -2 × position
        // brings that point to the middle before clamping. Example: (200, 100) gives (-400, -200).
        Vector2 anchorPosition = position * (-scale);
        anchorPosition = AdjustImageAnchorPosition(anchorPosition, scale, pivot);

        // The final scale and pan are applied for a moment only to read where position will sit in
        // world space, then restored so the tweens start from the current state.
        var beforeScale = rawImage.rectTransform.localScale;
        var beforeAnchorPos = rawImage.rectTransform.anchoredPosition;

        rawImage.rectTransform.localScale = scale * Vector3.one;
        // Anchoring the centre pivot at anchorPosition + position × scale puts it exactly where
        // the target point will appear after zooming.
        rawImage.rectTransform.anchoredPosition = anchorPosition + position * scale;

        var imagePosition = rawImage.rectTransform.position;

        rawImage.rectTransform.localScale = beforeScale;
        rawImage.rectTransform.anchoredPosition = beforeAnchorPos;

        float duration = 0.5f;
        rawImage.rectTransform.DOScale(scale * Vector3.one, duration);
        rawImage.rectTransform.DOAnchorPos(anchorPosition, duration);
        return imagePosition;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if ((isDragging && blocksClick) || isPinching || eventData.dragging) return;

        Vector2 dragOffset = eventData.position - eventData.pressPosition;
        // A press and release more than 20 screen units apart counts as a drag, not a tap.
        if (dragOffset.magnitude > 20) return;

        Vector2 beforePivotPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, eventData.position, imageCamera, out beforePivotPos);

        // Converts a point measured from the current pivot into one measured from the rect centre,
        // the frame answers use. Example: pivot x 0.6, width 1000 adds 100.
        Vector2 offset = new Vector2(rawImage.rectTransform.pivot.x - 0.5f, rawImage.rectTransform.pivot.y - 0.5f);
        beforePivotPos += new Vector2(offset.x * rawImage.rectTransform.rect.size.x, offset.y * rawImage.rectTransform.rect.size.y);

        MatchResult result = MatchAnswer(beforePivotPos);

        switch (result)
        {
            case MatchResult.AlreadyMatched:
                // Tapping a spot already found leaves no mark.
                break;

            case MatchResult.Correct:
                CheckIfWin();
                break;

            case MatchResult.Wrong:
                var wrongmark = Instantiate(wrongMarkPrefab, rawImage.transform);
                wrongmark.rectTransform.anchoredPosition = beforePivotPos;
                GameEvents.ClickWrongEvent.Invoke();
                break;
        }
    }

    MatchResult MatchAnswer(Vector2 position)
    {
        //在固定距离内匹配
        MatchResult result = MatchResult.Wrong;
        // The first unmatched answer within 80 units wins and stops the search; an already-matched
        // answer in range only records AlreadyMatched and the loop keeps looking.
        for (int i = 0; i < answers.Length; i++)
        {
            PictureAnswer answer = answers[i];

            if (Vector2.Distance(position, answer.Position) < 80f)
            {
                if (answer.Matched)
                {
                    result = MatchResult.AlreadyMatched;
                }
                else
                {
                    answer.Matched = true;
                    int order = i + 1;
                    // Set before the event because OnAnswerMatched on this panel reads it during
                    // the Invoke call.
                    isSelfClicked = true;
                    GameEvents.ClickMatchedEvent.Invoke(order);
                    result = MatchResult.Correct;
                    break;
                }
            }
        }
        return result;
    }

    void CheckIfWin()
    {
        // Runs after MatchAnswer has flagged the new match, so the last correct tap triggers the
        // win.
        if (answers.All(x => x.Matched))
        {
            GameEvents.GameWinEvent.Invoke();
        }
    }

    public void HideHintMagnifier()
    {
        // The null check lets OnAnswerMatched call this on every match even when no hint is
        // showing.
        if (hintMagnifier != null)
        {
            Destroy(hintMagnifier.gameObject);
            hintMagnifier = null;
        }
    }

    private void AddEffects(Transform parentTransform)
    {
        // The prefab is loaded from Resources by path on each call and spawned under the given
        // parent.
        var particlePrefab = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        Instantiate(particlePrefab, parentTransform);
    }
}
