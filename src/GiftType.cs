/// <summary>
/// What the win page reward button gives: coins, or a turn of the spin reward.
/// </summary>
public enum GiftType
{
    Coin,
    SpinReward
}
