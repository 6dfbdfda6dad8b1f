/// <summary>
/// One tile of the spin reward grid. A struct, so a changed copy must be written back to its list.
/// </summary>
public struct SpinRewardItemValue
{
    public SpinRewardItemType itemType;

    /// <summary>
    /// Coins or hearts given; for a heart, -1 means unlimited hearts for a while.
    /// </summary>
    public int itemValue;

    /// <summary>
    /// Weight of the tile in the pick; zero is never picked.
    /// </summary>
    public float chance;
}
