using UnityEngine;
using UnityEngine.UI;

public partial class DiffItem : MonoBehaviour
{
    [SerializeField] private Image image;
    // The other variant of this spot; without one the spot is shown on one picture only.
    [SerializeField] private Sprite anotherSprite;

    public void SetIsAnother(bool isAnother)
    {
        if (anotherSprite != null)
        {
            if (isAnother)
            {
                image.sprite = anotherSprite;
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(!isAnother);
        }
    }
}
