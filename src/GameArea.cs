/*
 * Sets up the two copies of a level picture, fits them to the screen, and drives the tutorial
 * guides and hints on both copies. SetGameSession must run before any other public method, since
 * it creates the two picture areas and the list of answers still open for guides. ShowGuide takes
 * the current tutorial step: a tapping hand for step 1, a pinch icon for step 2 and neither after
 * that, and a zoom change during step 2 swaps the pinch icon for the hand. ShowHint zooms both
 * copies onto the first unmatched answer and marks it on one of them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public partial class GameArea : MonoBehaviour
{
    [SerializeField] private RectTransform upContainer;
    [SerializeField] private RectTransform downContainer;
    [SerializeField] private HandGuide handGuidePrefab;
    [SerializeField] private RectTransform pinchGuidePrefab;

    private GameSession gameSession;
    private PictureArea upArea;
    private PictureArea downArea;
    private List<PictureAnswer> guideHandPos;
    private int guideStep;
    private GameObject upHandObject;
    private GameObject downHandObject;
    private GameObject pinchObject;

    private void Start()
    {
        float imageWidth = 1080;
        float imageHeight = 1476;

        // The integer arithmetic runs before the float conversion and truncates: on a 720-wide
        // screen 206*720/1080 gives 137, not 137.33.
        float tipWidth = 206 * Screen.width / 1080;
        float areaWidth = imageWidth;
        float areaHeight = imageHeight + tipWidth * 2;

        float unScaleAreaRatio = (float) Screen.height / Screen.width;
        float areaRatio = areaHeight / areaWidth;
        // Shrinks the area only when the screen is wider than the content; e.g. 1080x1800 has
        // ratio 1.667, below 1888/1080 = 1.748, giving scale 1080/1888*1800/1080 ≈ 0.953, while
        // 1080x1920 (1.778) keeps scale 1.
        if (unScaleAreaRatio < areaRatio)
        {
            float gameAreaScale = areaWidth / areaHeight * Screen.height / Screen.width;
            transform.localScale = Vector3.one * gameAreaScale;
        }

        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
    }

    private void OnDestroy()
    {
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
    }

    public void SetGameSession(GameSession session)
    {
        gameSession = session;
        upArea = Instantiate(session.RawLevel.PicturePrefab, upContainer);
        downArea = Instantiate(session.RawLevel.PicturePrefab, downContainer);
        // Both pictures get the same random variant mask so their answers line up; only the last
        // flag differs.
        var variantMask = Random.Range(0, 65536);
        // The upper bound of Random.Range is exclusive for ints, so the mask lies in 0..65535.
        upArea.SetAnswers(gameSession.RawLevel.Id, gameSession.Answers, variantMask, false);
        downArea.SetAnswers(gameSession.RawLevel.Id, gameSession.Answers, variantMask, true);
        // A separate list, so removing matched answers for guides leaves the session's answers
        // untouched.
        guideHandPos = gameSession.Answers.ToList();
    }

    public void ShowGuide(int step, PictureAnswer matchedAnswer)
    {
        if (matchedAnswer != null)
        {
            guideHandPos.Remove(matchedAnswer);
        }

        // Matched answers are dropped even when no guide is shown, keeping the list current for
        // later steps.
        if (step <= 0)
        {
            return;
        }

        guideStep = step;
        if (step == 1)
        {
            PictureAnswer answer = null;
            // Targets the third remaining answer when more than two remain; otherwise the helper
            // picks one at random.
            if (guideHandPos.Count > 2)
            {
                answer = guideHandPos[2];
            }

            ShowHandGuide(answer);
        }
        else
        {
            // Any step above 1 clears the hand; step 3 and above also clear the pinch icon.
            RemoveHandGuide();
            if (step == 2)
            {
                PictureAnswer answer = null;
                if (guideHandPos.Count > 2)
                {
                    answer = guideHandPos[2];
                }
                
                ShowPinchGuide(answer);
            }
            else
            {
                RemovePinchGuide();
            }
        }
    }

    private void ShowHandGuide(PictureAnswer answer)
    {
        if (answer == null)
        {
            var index = Random.Range(0, guideHandPos.Count);
            answer = guideHandPos[index];
        }

        ShowHandGuide(answer.Position);
    }

    private void ShowHandGuide(Vector2 anchoredPosition)
    {
        var up = Instantiate(handGuidePrefab, upArea.transform);
        up.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        // The upper copy keeps the guide object but hides its hand, so only the lower picture
        // shows the tapping hand.
        up.SetHandActive(false);
        upHandObject = up.gameObject;
        var down = Instantiate(handGuidePrefab, downArea.transform);
        down.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        downHandObject = down.gameObject;
    }

    private void RemoveHandGuide()
    {
        if (upHandObject != null)
        {
            Destroy(upHandObject);
            upHandObject = null;
        }

        if (downHandObject != null)
        {
            Destroy(downHandObject);
            downHandObject = null;
        }
    }

    private void ShowPinchGuide(PictureAnswer answer)
    {
        var guide = Instantiate(pinchGuidePrefab, downArea.transform);
        if (answer == null)
        {
            var index = Random.Range(0, guideHandPos.Count);
            answer = guideHandPos[index];
        }

        guide.anchoredPosition = answer.Position;
        pinchObject = guide.gameObject;
    }

    private void RemovePinchGuide()
    {
        if (pinchObject != null)
        {
            Destroy(pinchObject);
            pinchObject = null;
        }
    }

    private void HandleImageScaleChange(float scale)
    {
        // A zoom during step 2 replaces the pinch icon with a hand guide at the same spot;
        // pinchObject is then null, so later zoom events add no further hands.
        if (guideStep == 2 && pinchObject != null)
        {
            ShowHandGuide(pinchObject.GetComponent<RectTransform>().anchoredPosition);
        }

        RemovePinchGuide();
    }

    public void ResetPictureZoom()
    {
        upArea.ZoomOut();
        downArea.ZoomOut();
    }

    public AnswerPosition ShowHint()
    {
        PictureAnswer answer = null;
        int index = 0;
        foreach (var value in gameSession.Answers)
        {
            // index counts from 1: with answers [matched, unmatched, …] it ends at 2.
            index++;
            if (!value.Matched)
            {
                answer = value;
                break;
            }
        }

        if (answer == null)
        {
            return null;
        }

        var upAnswerPos = upArea.ZoomIn(answer.Position);
        var downAnswerPos = downArea.ZoomIn(answer.Position);

        Vector3 highlightTargetPos;
        // Random.Range(0, 2) yields 0 or 1, so each copy gets the magnifier half the time, and the
        // returned position is that copy's zoomed position.
        if (Random.Range(0, 2) == 0)
        {
            upArea.ShowHint(answer.Position);
            highlightTargetPos = upAnswerPos;
        }
        else
        {
            downArea.ShowHint(answer.Position);
            highlightTargetPos = downAnswerPos;
        }

        return new AnswerPosition(highlightTargetPos, index);
    }

    public void HideHint()
    {
        upArea.HideHintMagnifier();
        downArea.HideHintMagnifier();
    }

    public void BlockClick(bool isBlock)
    {
        upArea.BlockClick(isBlock);
        downArea.BlockClick(isBlock);
    }
}
