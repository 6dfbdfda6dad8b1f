using UnityEngine;
using UnityEngine.UI;

public partial class DiffItem : MonoBehaviour
{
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
