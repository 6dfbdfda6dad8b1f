/*
 * Lets the user pan and pinch-zoom this object by wrapping it in a new parent whose scale is the
 * zoom, kept between 1 and 2. Update pans with one finger while zoomed, resets on a double tap,
 * then calls checkForMultiTouch. That method grows or shrinks the parent by scale_factor per frame
 * around the midpoint of two moving fingers, and clamps or resets the position when a finger
 * lifts. scaleFromPosition moves the parent's pivot to the pinch point and compensates the child
 * so it doesn't jump.
 */
using System;
using UnityEngine;

public partial class PinchGesture : MonoBehaviour
{
    private const float MIN_SCALE = 1f;
    private const float MAXSCALE = 2f;

    /// <summary>
    /// Static, so the last pinch pivot is shared by every PinchGesture instance.
    /// </summary>
    private static Vector3 prevPos;

    // Scale step per frame of pinching.
    [SerializeField] private float scale_factor = 0.02f;

    private GameObject parentObject;
    private Vector3 ScreenSize;
    private Vector3 originalPos;
    private bool isMousePressed;
    private Vector3 midPoint;
    private Vector2 curDist;
    private Vector2 prevDist;

    private void Start()
    {
        // The parent sits at the object's x and y negated; reparenting through transform.parent
        // keeps the child's world position.
        this.parentObject = new GameObject("ParentObject");
        this.parentObject.transform.parent = base.transform.parent;
        this.parentObject.transform.position = new Vector3(base.transform.position.x * -1f, base.transform.position.y * -1f, base.transform.position.z);
        base.transform.parent = this.parentObject.transform;
        // The screen's top-right corner in world space; multiplied by (scale - 1), it bounds how
        // far the object may be panned.
        this.ScreenSize = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
        this.originalPos = base.transform.position;
        this.isMousePressed = false;
    }

    private void Update()
    {
        // Unity raises mouse button 0 for touches by default, so panning needs this flag plus
        // exactly one touch.
        if (Input.GetMouseButtonDown(0))
        {
            this.isMousePressed = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            this.isMousePressed = false;
        }
        if (this.isMousePressed && Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            // Panning only happens while zoomed above 1 on some axis.
            if (touch.phase == TouchPhase.Moved && (this.parentObject.transform.localScale.x > MIN_SCALE || parentObject.transform.localScale.y > MIN_SCALE))
            {
                // A 20-pixel drag moves the object 2 world units.
                Vector3 panDelta = Input.GetTouch(0).deltaPosition * 0.1f;
                Vector3 targetPos = base.transform.position + panDelta;
                // Each axis is clamped to plus or minus ScreenSize times (scale - 1); with
                // ScreenSize.x 5 and scale 1.4, x stays between -2 and 2.
                if (targetPos.x > this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f))
                {
                    targetPos.x = this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f);
                }
                if (targetPos.x < this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f) * -1f)
                {
                    targetPos.x = this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f) * -1f;
                }
                if (targetPos.y > this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f))
                {
                    targetPos.y = this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f);
                }
                if (targetPos.y < this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f) * -1f)
                {
                    targetPos.y = this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f) * -1f;
                }
                base.transform.position = targetPos;
            }
        }
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            // A double tap restores scale 1 and the starting positions of both parent and child.
            if (touch.phase == TouchPhase.Began && Input.GetTouch(0).tapCount == 2)
            {
                this.parentObject.transform.localScale = Vector3.one;
                this.parentObject.transform.position = new Vector3(this.originalPos.x * -1f, this.originalPos.y * -1f, this.originalPos.z);
                base.transform.position = this.originalPos;
            }
        }
        checkForMultiTouch();
    }

    private void checkForMultiTouch()
    {
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            if (touchZero.phase == TouchPhase.Moved)
            {
                Touch touchOne = Input.GetTouch(1);
                if (touchOne.phase == TouchPhase.Moved)
                {
                    // The fingers' midpoint, converted to world space, becomes the zoom pivot.
                    this.midPoint = new Vector2((Input.GetTouch(0).position.x + Input.GetTouch(1).position.x) / 2f, (Input.GetTouch(0).position.y + Input.GetTouch(1).position.y) / 2f);
                    this.midPoint = Camera.main.ScreenToWorldPoint(this.midPoint);
                    this.curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
                    // Last frame's positions are rebuilt from deltaPosition, so distChange is how
                    // much the finger spread grew this frame.
                    this.prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                    float distChange = this.curDist.magnitude - this.prevDist.magnitude;
                    // Only the sign matters: each frame adds or subtracts scale_factor, so at 0.02
                    // going from 1 to 2 takes 50 frames, with the result clamped to the limits.
                    if (distChange > 0f)
                    {
                        if (this.parentObject.transform.localScale.x < MAXSCALE && parentObject.transform.localScale.y < MAXSCALE)
                        {
                            Vector3 newScale = new Vector3(this.parentObject.transform.localScale.x + this.scale_factor, this.parentObject.transform.localScale.y + this.scale_factor, 1f);
                            newScale.x = ((newScale.x > MAXSCALE) ? MAXSCALE : newScale.x);
                            newScale.y = ((newScale.y > MAXSCALE) ? MAXSCALE : newScale.y);
                            this.scaleFromPosition(newScale, this.midPoint);
                        }
                    }
                    else if (distChange < 0f)
                    {
                        if (this.parentObject.transform.localScale.x > MIN_SCALE && this.parentObject.transform.localScale.y > MIN_SCALE)
                        {
                            Vector3 newScale = new Vector3(this.parentObject.transform.localScale.x + this.scale_factor * -1f, this.parentObject.transform.localScale.y + this.scale_factor * -1f, 1f);
                            newScale.x = ((newScale.x < MIN_SCALE) ? MIN_SCALE : newScale.x);
                            newScale.y = ((newScale.y < MIN_SCALE) ? MIN_SCALE : newScale.y);
                            this.scaleFromPosition(newScale, this.midPoint);
                        }
                    }
                    return;
                }
            }
        }
        // When either of two fingers ends or is cancelled, a scale below 1 resets everything;
        // otherwise the position is clamped to the panning limits.
        if (Input.touchCount == 2 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled))
        {
            if (this.parentObject.transform.localScale.x < MIN_SCALE || parentObject.transform.localScale.y < MIN_SCALE)
            {
                this.parentObject.transform.localScale = Vector3.one;
                this.parentObject.transform.position = new Vector3(this.originalPos.x * -1f, this.originalPos.y * -1f, this.originalPos.z);
                base.transform.position = this.originalPos;
                return;
            }
            Vector3 position = base.transform.position;
            if (position.x > this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f))
            {
                position.x = this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f);
            }
            if (position.x < this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f) * -1f)
            {
                position.x = this.ScreenSize.x * (this.parentObject.transform.localScale.x - 1f) * -1f;
            }
            if (position.y > this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f))
            {
                position.y = this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f);
            }
            if (position.y < this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f) * -1f)
            {
                position.y = this.ScreenSize.y * (this.parentObject.transform.localScale.y - 1f) * -1f;
            }
            base.transform.position = position;
        }
    }
    /// <summary>
    /// prevPos starts at zero, so a first pivot exactly at the world origin skips re-pivoting.
    /// </summary>
    static PinchGesture()
    {
        prevPos = Vector3.zero;
    }

    private void scaleFromPosition(Vector3 scale, Vector3 fromPos)
    {
        // Re-pivoting happens only when the pinch point has moved since the last call; otherwise
        // only the scale changes.
        if (!fromPos.Equals(prevPos))
        {
            // Moving the parent would drag the child along, so the child's local position shifts
            // by -parentShift / scale, which in world space cancels the move; with scale 2 and a
            // shift of (4, 0), local x moves by -2.
            var oldParentPos = this.parentObject.transform.position;
            parentObject.transform.position = fromPos;
            var parentShift = parentObject.transform.position - oldParentPos;
            Vector3 childOffset = new Vector3(parentShift.x / parentObject.transform.localScale.x * -1, parentShift.y / parentObject.transform.localScale.y * -1, base.transform.position.z);

            transform.localPosition = new Vector3(transform.localPosition.x + childOffset.x, transform.localPosition.y + childOffset.y, childOffset.z);
        }
        parentObject.transform.localScale = scale;
        prevPos = fromPos;
    }
}
