/*
 * Switches an ad button between its loading image and its video image, so that only one of them is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class RewardedAdButton : MonoBehaviour
{
    [SerializeField] private Image loading;
    [SerializeField] private Image videoImage;

    public void ShowLoading(bool isLoading)
    {
        loading.gameObject.SetActive(isLoading);
        videoImage.gameObject.SetActive(!isLoading);
    }
}
