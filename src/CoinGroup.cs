/*
 * Shows the coin balance and animates increases. CoinChangeEvent arms a 0.5-second count-up, and
 * Update closes the gap between the shown count and the real balance each frame, while a drop or
 * no change is shown at once. The label text itself holds the shown count and is parsed back each
 * frame. A click opens the shop dialog unless disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinGroup: MonoBehaviour
{
    [SerializeField] private Text text;
    [SerializeField] private bool onClickEnabled = true;

    /// <summary>
    /// Seconds left in the count-up; above 0 means counting is active.
    /// </summary>
    private float countDownTime;
    /// <summary>
    /// Real-time stamp of the previous Update, refreshed every frame so the first counting frame
    /// measures only one frame.
    /// </summary>
    private float lastTime;

    void Start()
    {
        text.text = WalletManager.Instance.Coins.ToString();
        GameEvents.CoinChangeEvent.AddListener(UpdateCoinCount);
    }

    void OnDestroy()
    {
        GameEvents.CoinChangeEvent.RemoveListener(UpdateCoinCount);
    }

    void Update()
    {
        if (countDownTime > 0)
        {
            var deltaTime = Time.realtimeSinceStartup - lastTime;
            //计数
            var currentDisplayCount = GetCurrentDisplayCount();
            // Adds the share of the remaining gap matching the share of remaining time that has
            // passed: 0.1 s of 0.5 s with 100 coins to go adds 20. Truncating to int can leave a
            // remainder.
            var count = (int)(deltaTime / countDownTime * (WalletManager.Instance.Coins - currentDisplayCount));
            countDownTime -= deltaTime;
            var displayCount = currentDisplayCount + count;
            // When time runs out, the exact balance is shown, covering any truncated remainder.
            if(countDownTime <= 0)
            {
                displayCount = WalletManager.Instance.Coins;
            }
            //显示
            text.text = displayCount.ToString();
        }
        lastTime = Time.realtimeSinceStartup;
    }

    void UpdateCoinCount(int coins)
    {
        var currentDisplayCount = GetCurrentDisplayCount();
        // An equal or lower balance is shown immediately, without animation.
        if (currentDisplayCount >= coins)
        {
            text.text = coins.ToString();
        }
        else
        {
            countDownTime = 0.5f;
        }
    }

    private int GetCurrentDisplayCount()
    {
        if (string.IsNullOrEmpty(text.text))
            return 0;
        return int.Parse(text.text);
    }

    public void OnClick()
    {
        if(onClickEnabled)
        {
            DialogUtil.ShowDialog("ShopDialog");
        }
    }

}
