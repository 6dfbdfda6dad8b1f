/// <summary>
/// Kinds of tile on the spin reward grid; Empty is the centre slot, which is never picked.
/// </summary>
public enum SpinRewardItemType
{
    Coin,
    Heart,
    Random,
    Empty
}
