using UnityEngine;

/// <summary>
/// The tutorial marker put on an answer; it carries the tapping GuideHand, which can be hidden
/// while the marker stays.
/// </summary>
public class HandGuide : MonoBehaviour
{
    [SerializeField] private GuideHand guideHand;

    public void SetHandActive(bool isActive)
    {
        guideHand.gameObject.SetActive(isActive);
    }
}
