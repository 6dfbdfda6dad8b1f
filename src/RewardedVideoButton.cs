/*
 * Same loading toggle as RewardedAdButton, plus a Button property that looks up the Button
 * component on every access.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class RewardedVideoButton : MonoBehaviour
{
    [SerializeField] private Image loading;
    [SerializeField] private Image videoImg;

    public void ShowLoading(bool isLoading)
    {
        loading.gameObject.SetActive(isLoading);
        videoImg.gameObject.SetActive(!isLoading);
    }

    public Button Button
    {
        get
        {
            return GetComponent<Button>();
        }
    }
}
