/*
 * Ad networks as integer codes built from bit shifts, e.g. Vungle is 7 and AppLovin is 9.
 */
namespace DraviVik
{
    public enum ADNetworkType
    {
        None = 0,
        AudienceNetwork = 1,
        Admob = 1 << 1,
        Mopub = 1 << 2,
        Vungle = 1 << 2 | 1 << 1 | 1 << 0,
        UnityAds = 1 << 3,
        AppLovin = 1 << 3 | 1 << 0,
        MopubBanner = 1 << 3 | 1 << 1,
    }
}
