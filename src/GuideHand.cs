/*
 * Animates a hand icon by cycling through its sprites at a fixed interval, and destroys itself on
 * Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GuideHand : MonoBehaviour
{
    [SerializeField] private Sprite[] handsSprites = new Sprite[2];
    [SerializeField] private float animInterval = 0.5f;

    private Image image;
    private int spriteIndex;
    private float time;

    private void Start()
    {
        image = GetComponent<Image>();
        image.sprite = handsSprites[spriteIndex];
    }

    private void Update()
    {
        time += Time.deltaTime;
        if (time >= animInterval)
        {
            // Resetting to 0 instead of subtracting drops the overshoot, so each frame can last
            // slightly longer than animInterval.
            time = 0;
            spriteIndex++;
            if (spriteIndex >= handsSprites.Length)
            {
                spriteIndex = 0;
            }
            image.sprite = handsSprites[spriteIndex];
        }
    }

    public void Hide()
    {
        Destroy(gameObject);
    }
}
