/*
 * Star rating dialog: Show wires five star buttons, submit and back, and OnDestroy removes them.
 * Each star click sets rating and runs PlayedAnim, which grows the panel once, switches between
 * the five-star and four-star panels, and updates and pulses the stars up to the chosen one.
 * Submit opens PlatformUtils.ContactUs and closes; RateUsFiveStar opens PlatformUtils.RateUs and
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class RateUsDialog : Dialog
{
    [SerializeField] private Button[] stars = new Button[5];
    /// <summary>
    /// sprites[0] is the empty star and sprites[1] the filled one, as PlayedAnim assigns them.
    /// </summary>
    [SerializeField] private Sprite[] sprites = new Sprite[2];
    [SerializeField] private Button submit;
    [SerializeField] private Button back;
    [SerializeField] private Text rateText;
    [SerializeField] private GameObject fivePanel;
    [SerializeField] private GameObject fourPanel;
    [SerializeField] private RectTransform rectContent;
    [SerializeField] private RectTransform rectPanelBg;
    [SerializeField] private RectTransform rectTop;
    [SerializeField] private RectTransform rectStars;
    [SerializeField] private RectTransform rectButtons;

    /// <summary>
    /// rating is the latest click, 1 to 5; lastRating holds the previous click while PlayedAnim
    /// runs and starts at 0, so the first click takes the filling branch.
    /// </summary>
    private int rating;
    private int lastRating;
    /// <summary>
    /// Set on the first star click so the panel grows only once.
    /// </summary>
    private bool isPanelGrown;

    public override void Show()
    {
        base.Show();


        stars[0].onClick.AddListener(OnStarClick1);
        stars[1].onClick.AddListener(OnStarClick2);
        stars[2].onClick.AddListener(OnStarClick3);
        stars[3].onClick.AddListener(OnStarClick4);
        stars[4].onClick.AddListener(OnStarClick5);
        submit.onClick.AddListener(OnSubmitClick);
        back.onClick.AddListener(OnBackClick);

        rateText.text = "Rate 5 Stars in Google Play?";
    }

    private void OnDestroy()
    {
        stars[0].onClick.RemoveListener(OnStarClick1);
        stars[1].onClick.RemoveListener(OnStarClick2);
        stars[2].onClick.RemoveListener(OnStarClick3);
        stars[3].onClick.RemoveListener(OnStarClick4);
        stars[4].onClick.RemoveListener(OnStarClick5);
        submit.onClick.RemoveListener(OnSubmitClick);
        back.onClick.RemoveListener(OnBackClick);
    }

    private void OnStarClick1()
    {
        rating = 1;
        PlayedAnim();
        // lastRating is set after PlayedAnim, which compares the new rating with the previous
        // choice.
        lastRating = 1;
    }
    private void OnStarClick2()
    {
        rating = 2;
        PlayedAnim();
        lastRating = 2;
    }
    private void OnStarClick3()
    {
        rating = 3;
        PlayedAnim();
        lastRating = 3;
    }
    private void OnStarClick4()
    {
        rating = 4;
        PlayedAnim();
        lastRating = 4;
    }
    private void OnStarClick5()
    {
        rating = 5;
        PlayedAnim();
        lastRating = 5;
    }

    private void PlayedAnim()
    {
        if (!isPanelGrown)
        {
            Sequence growSequence = DOTween.Sequence();
            // The content grows 315 first; then the background grows 315 while, joined to that
            // step, top and stars rise 157.5, half the growth, and the buttons rise 257.5.
            growSequence.Append(rectContent.DOSizeDelta(new Vector2(rectContent.sizeDelta.x, rectContent.sizeDelta.y + 315), 0.2f));
            growSequence.Append(rectPanelBg.DOSizeDelta(new Vector2(rectPanelBg.sizeDelta.x, rectPanelBg.sizeDelta.y + 315), 0.2f));
            growSequence.Join(rectTop.DOAnchorPosY(rectTop.anchoredPosition.y + 157.5f, 0.2f));
            growSequence.Join(rectStars.DOAnchorPosY(rectStars.anchoredPosition.y + 157.5f, 0.2f));
            growSequence.Join(rectButtons.DOAnchorPosY(rectButtons.anchoredPosition.y + 157.5f + 100f, 0.2f));
            isPanelGrown = true;
        }

        // Five stars shows the five-star panel; a lower rating shows the four-star panel.
        fivePanel.SetActive(rating == 5);
        fourPanel.SetActive(rating < 5);

        // Only stars 0 to rating-1 are visited. Example: lastRating 4, click 2: for i 0 and 1 the
        // inner loop resets stars 2 to 4 each time, stars 0 and 1 keep their filled sprite, and
        // both pulse. With an equal rating the else branch fills again.
        for (int i = 0; i < rating; i++)
        {
            var starImage = stars[i].GetComponent<Image>();
            // When the rating drops, stars from rating to the fifth are reset to the empty sprite;
            // filled ones below keep their sprite.
            if (rating < lastRating)
            {
                for (int j = rating; j < 5; j++)
                {
                    stars[j].GetComponent<Image>().sprite = sprites[0];
                }
            }
            else
            {
                starImage.sprite = sprites[1];
            }

            // Scale is reset to 1 before each pulse, which grows to 1.5 and back to 1 over 0.6
            // seconds.
            starImage.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            Sequence pulseSequence = DOTween.Sequence();
            pulseSequence.Append(starImage.GetComponent<RectTransform>().DOScale(1.5f, 0.3f));
            pulseSequence.Append(starImage.GetComponent<RectTransform>().DOScale(1f, 0.3f));
        }
        Debug.Log(rating + "   " + lastRating);
    }

    private void OnSubmitClick()
    {
        // Submit goes to the contact route whatever the rating.
        RateUsUnderFourStar();
        Close();
    }

    public void RateUsUnderFourStar()
    {
        PlatformUtils.ContactUs();
    }

    public void RateUsFiveStar()
    {
        PlatformUtils.RateUs();
        Close();
    }

    private void OnBackClick()
    {
        Close();
    }
}
