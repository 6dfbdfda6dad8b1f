/*
 * Displays one slot of a reward spinner: SetItemValue chooses which child images and texts show
 * for a coin, heart, random or empty reward. SetHilightShowing swaps the background and selection
 * frame, SetSelected starts an endless blinking highlight, and Reset stops that blinking.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class SpinRewardItem : MonoBehaviour
{
    [SerializeField] private Image itemBg;
    [SerializeField] private Image itemImage;
    [SerializeField] private Text itemText;
    [SerializeField] private Image questionMarkImage;
    [SerializeField] private Image selectImg;
    [SerializeField] private Image highlightImg;
    [SerializeField] private Image shinningImg;
    [SerializeField] private Image heart;
    [SerializeField] private Image heartInfinity;
    [SerializeField] private Text heartNum;
    [SerializeField] private Text heartTimeText;
    [SerializeField] private Sprite defaultBg;
    [SerializeField] private Sprite selectedBg;

    private SpinRewardItemValue itemValue;
    /// <summary>
    /// Set by SetSelected and killed by Reset.
    /// </summary>
    private Sequence selectedAnim;

    public void SetItemValue(SpinRewardItemValue itemValue)
    {
        this.itemValue = itemValue;
        string label = null;

        questionMarkImage.gameObject.SetActive(false);
        switch (itemValue.itemType)
        {
            case SpinRewardItemType.Coin:
                // Coin rewards show the amount with a plus sign, e.g. 50 becomes "+50".
                label = $"+{itemValue.itemValue}";
                questionMarkImage.gameObject.SetActive(false);
                itemImage.gameObject.SetActive(true);
                itemText.gameObject.SetActive(true);
                break;
            case SpinRewardItemType.Heart:
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                heart.gameObject.SetActive(true);
                // -1 marks an unlimited heart reward, shown by the infinity icon and time text; a
                // positive value shows its count; 0 or any other negative leaves the heart's
                // children as they were.
                if (itemValue.itemValue == -1)
                {
                    heartTimeText.gameObject.SetActive(true);
                    heartInfinity.gameObject.SetActive(true);
                    heartNum.gameObject.SetActive(false);
                }
                else if (itemValue.itemValue > 0)
                {
                    heartNum.text = itemValue.itemValue.ToString();
                    heartTimeText.gameObject.SetActive(false);
                    heartInfinity.gameObject.SetActive(false);
                    heartNum.gameObject.SetActive(true);
                }
                // label stays null here, so the shared step below hides itemText for hearts.
                break;
            
            case SpinRewardItemType.Random:
                label = null;
                questionMarkImage.gameObject.SetActive(true);
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                break;
            case SpinRewardItemType.Empty:
                // Empty slots fade the background to transparent and hide every decoration; label
                // stays null, so the text is hidden too.
                UnityUtil.SetAlpha(itemBg, 0);
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                selectImg.gameObject.SetActive(false);
                highlightImg.gameObject.SetActive(false);
                shinningImg.gameObject.SetActive(false);
                break;
        }

        // Only coin rewards set a label, so only coin slots end with visible text.
        if (string.IsNullOrEmpty(label))
        {
            itemText.gameObject.SetActive(false);
        }
        else
        {
            itemText.text = label;
            itemText.gameObject.SetActive(true);
        }
    }
    
    public void SetHilightShowing(bool isShowing)
    {
        if (isShowing)
        {
            itemBg.sprite = selectedBg;
        }
        else
        {
            itemBg.sprite = defaultBg;
        }

        selectImg.gameObject.SetActive(isShowing);
    }

    public void SetSelected()
    {
        var flashSeconds = 0.4f;

        selectedAnim = DOTween.Sequence();

        var itemAnim = DOTween.Sequence();
        // One cycle is 0.4s off then 0.4s on, so the highlight blinks with a 0.8s period.
        itemAnim.AppendInterval(flashSeconds);
        itemAnim.AppendCallback(() => highlightImg.gameObject.SetActive(true));
        itemAnim.AppendInterval(flashSeconds);
        itemAnim.AppendCallback(() => highlightImg.gameObject.SetActive(false));
        selectedAnim.Insert(0, itemAnim);
        // -1 loops forever, and SetUpdate(true) runs on unscaled time, so the blinking continues
        // while Time.timeScale is 0.
        selectedAnim.SetLoops(-1);
        selectedAnim.SetUpdate(true);
    }

    public void Reset()
    {
        if (selectedAnim != null)
        {
            selectedAnim.Kill();
            selectedAnim = null;
        }

        // The highlight is hidden here because killing the sequence can stop it mid-cycle with the
        // image still on.
        highlightImg.gameObject.SetActive(false);
    }
}
