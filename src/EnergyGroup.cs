/*
 * Shows the player's lives in one of three states: permanent infinite hearts, a timed
 * infinite-life window with a red countdown, or the normal heart count with "Full" or the time
 * until the next heart. The display is redrawn once per second from Update and on every
 * EnergyChangeEvent. A click opens the energy dialog.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;

public partial class EnergyGroup: MonoBehaviour
{
    [SerializeField] private Image infinteLiveBgImage;
    [SerializeField] private Image infinteLiveImage;
    [SerializeField] private Sprite infinteLivesBg;
    [SerializeField] private Sprite normalLives;
    [SerializeField] private Text energyCount;
    [SerializeField] private Text energyTime;

    /// <summary>
    /// Seconds since the last refresh; it is reset to 0, so any fraction above one second is
    /// dropped.
    /// </summary>
    private float timeCount;

    void Start()
    {
        RefreshEnergyCount();
        GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
    }

    void Update()
    {
        timeCount += Time.deltaTime;
        if(timeCount >= 1f)
        {
            RefreshEnergyCount();
            timeCount = 0;
        }
    }

    void OnDestroy()
    {
        GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
    }
    
    /// <summary>
    /// The energy argument is not used; the display re-reads the wallet.
    /// </summary>
    void UpdateEnergyCount(int energy)
    {
        RefreshEnergyCount();
    }

    void RefreshEnergyCount()
    {
        // Checked in order: permanent infinite hearts win over a timed window, and the normal view
        // applies only when neither holds.
        if (WalletManager.Instance.HeartsInfinite)
        {
            infinteLiveBgImage.sprite = infinteLivesBg;
            infinteLiveImage.gameObject.SetActive(true);
            energyCount.text = string.Empty;
            energyTime.text = string.Empty;
            // Font size is set only here, so the other branches keep whatever size was last set.
            energyTime.fontSize = 20;
            energyTime.SetColor("#ffffff");
        }
        else if (UserStrategy.IsInfiniteLifeTime ())
        {
            infinteLiveBgImage.sprite = infinteLivesBg;
            infinteLiveImage.gameObject.SetActive(true);
            energyCount.text = string.Empty;
            // Remaining time is the stored end stamp minus the current Unix timestamp: an end of
            // 1000 at 880 gives 120.
            var countDownTime = UserStrategy.GetInfiniteLifeEndTime() - TimeUtil.GetCurentUnixTimeStamp();
            energyTime.text = TimeUtil.TimeFormatInMinSec(countDownTime);
            energyTime.SetColor("#ff2b00");
        }    
        else
        {
            infinteLiveBgImage.sprite = normalLives;
            infinteLiveImage.gameObject.SetActive(false);
            energyCount.text = WalletManager.Instance.Hearts.ToString();
            // At or above MaxHeartCount there is no regeneration timer to show.
            if(WalletManager.Instance.Hearts >= WalletManager.MaxHeartCount)
            {
                energyTime.text = "Full";
            }
            else
            {
                var countingTime = WalletManager.Instance.GetHeartCountingTimeLeft();
                // Zero or negative time left shows an empty label.
                energyTime.text = countingTime > 0 ? TimeUtil.TimeFormatInMinSec (countingTime) : string.Empty;
            }
            energyTime.SetColor("#ffffff");
        }
    }

    public void OnClick()
    {
        DialogUtil.ShowDialog("EnergyDialog");
    }
}
