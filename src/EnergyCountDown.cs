/*
 * Shows the energy refill countdown as "NEXT IN mm:ss" on the attached Text, driven by two game
 * events, and blanks it when hearts are full or the countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public partial class EnergyCountDown : MonoBehaviour
{
    private Text text;

    void Start()
    {
        text = GetComponent<Text>();
        GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
        GameEvents.EnergyCountDownChangeEvent.AddListener(UpdateEnergyCountDown);
        UpdateEnergyCount(WalletManager.Instance.Hearts);
    }

    private void OnDestroy()
    {
        // Listeners are removed so the static events stop calling into a destroyed component.
        GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
        GameEvents.EnergyCountDownChangeEvent.RemoveListener(UpdateEnergyCountDown);
    }

    void UpdateEnergyCount(int energy)
    {
        if(WalletManager.Instance.IsHeartsFull())
        {
            text.text = string.Empty;
        }
    }

    void UpdateEnergyCountDown(int seconds)
    {
        if(seconds > 0)
        {
            // For example, 125 seconds shows NEXT IN 02:05.
            text.text = string.Format("NEXT IN {0:00}:{1:00}", seconds / 60, seconds % 60);
        }
        else
        {
            text.text = string.Empty;
        }
    }

}
