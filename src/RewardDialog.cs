/*
 * Shows a coin reward and freezes game time while open. Close runs once: it starts the coin
 * animation from the coin icon, then after one second via Timer.ScheduleRealtime restores time
 * scale 1 and closes through the base Close.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public partial class RewardDialog : Dialog<RewardDialogContext>
{
    [SerializeField] private Text coinText;
    [SerializeField] private Transform coinsIconTransform;

    public static void ShowReward(int coins)
    {
        DialogUtil.ShowDialogWithContext<RewardDialogContext>("RewardDialog", new RewardDialogContext()
        {
            Coins = coins
        });
    }

    public override void Show()
    {
        base.Show();
        coinText.text = string.Format("+{0}", dialogContext.Coins);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Blocks repeated Close calls while the delayed close is pending.
    /// </summary>
    bool isClosing = false;

    public override void Close()
    {
        if (isClosing)
        {
            return;
        }

        isClosing = true;

        AddCoinsAnimation.AddCoins(dialogContext.Coins, coinsIconTransform.position, true);

        Timer.ScheduleRealtime(1f, () =>
        {
            Time.timeScale = 1;
            CloseInternal();
        }, this);
    }

    void CloseInternal()
    {
        base.Close();
    }
}
