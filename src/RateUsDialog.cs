using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class RateUsDialog : Dialog
{
    [SerializeField] private Button[] stars = new Button[5];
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

    private int number;
    private int lastNumber;
    private bool anim;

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

        // Listeners are added on each Show, so a reshown instance would stack handlers.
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
        number = 1;
        PlayedAnim();
        // lastNumber is set after PlayedAnim, which compares the new number with the previous
        // choice.
        lastNumber = 1;
    }
    private void OnStarClick2()
    {
        number = 2;
        PlayedAnim();
        lastNumber = 2;
    }
    private void OnStarClick3()
    {
        number = 3;
        PlayedAnim();
        lastNumber = 3;
    }
    private void OnStarClick4()
    {
        number = 4;
        PlayedAnim();
        lastNumber = 4;
    }
    private void OnStarClick5()
    {
        number = 5;
        PlayedAnim();
        lastNumber = 5;
    }

    private void PlayedAnim()
    {
        // The panel grows once, on the first star click; later clicks only redraw stars.
        if (!anim)
        {
            Sequence s1 = DOTween.Sequence();
            // Content and background grow by 315 while top, stars and buttons rise by half of it,
            // 157.5, to stay centred; buttons move 100 more.
            s1.Append(rectContent.DOSizeDelta(new Vector2(rectContent.sizeDelta.x, rectContent.sizeDelta.y + 315), 0.2f));
            s1.Append(rectPanelBg.DOSizeDelta(new Vector2(rectPanelBg.sizeDelta.x, rectPanelBg.sizeDelta.y + 315), 0.2f));
            s1.Join(rectTop.DOAnchorPosY(rectTop.anchoredPosition.y + 157.5f, 0.2f));
            s1.Join(rectStars.DOAnchorPosY(rectStars.anchoredPosition.y + 157.5f, 0.2f));
            s1.Join(rectButtons.DOAnchorPosY(rectButtons.anchoredPosition.y + 157.5f + 100f, 0.2f));
            anim = true;
        }

        // Five stars shows the five-star panel; a lower rating shows the four-star panel.
        fivePanel.SetActive(number == 5);
        fourPanel.SetActive(number < 5);

        for (int i = 0; i < number; i++)
        {
            var m = stars[i].GetComponent<Image>();
            // When the rating drops, stars from number to the fifth are reset to the empty sprite;
            // filled ones below keep their sprite.
            if (number < lastNumber)
            {
                for (int j = number; j < 5; j++)
                {
                    stars[j].GetComponent<Image>().sprite = sprites[0];
                }
            }
            else
            {
                m.sprite = sprites[1];
            }

            // Scale is reset before each pulse so a click during a running pulse starts again from
            // 1.
            m.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            Sequence s = DOTween.Sequence();
            s.Append(m.GetComponent<RectTransform>().DOScale(1.5f, 0.3f));
            s.Append(m.GetComponent<RectTransform>().DOScale(1f, 0.3f));
        }
        Debug.Log(number + "   " + lastNumber);
    }

    private void OnSubmitClick()
    {
        // Submit always goes to contact, since it is reached from ratings below five stars.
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
