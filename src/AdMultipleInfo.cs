/// <summary>
/// One band of the interstitial trigger: up to this level, an ad needs times multiples of the
/// retry count.
/// </summary>
public class AdMultipleInfo
{
    public int level;

    public int times;
}
