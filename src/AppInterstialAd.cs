/// <summary>
/// App interstial ad.
/// </summary>
public class AppInterstialAd {

	/// <summary>
	/// Load ad with view identifier.
	/// </summary>
	/// <param name="viewId">View identifier.</param>
	public static void LoadAd(int viewId) {
        if(PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked()) {
            return;
        }
		AndroidAdBridge.Instance.LoadAd(viewId);
	}

	/// <summary>
	/// Shows the ad.
	/// </summary>
	/// <param name="viewId">View identifier.</param>
	public static void ShowAd(int viewId) {
        if(PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked()) {
            return;
        }

		#if UNITY_EDITOR
		return;
		#endif

		AndroidAdBridge.Instance.ShowAd(viewId);
	}

	/// <summary>
	/// Determines whether this instance is ad loaded by the specified viewId.
	/// </summary>
	/// <returns><c>true</c> if this instance is ad loaded the specified viewId; otherwise, <c>false</c>.</returns>
	/// <param name="viewId">View identifier.</param>
	public static bool isAdLoaded(int viewId) {
        if(PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked()) {
            return false;
        }

		return AndroidAdBridge.Instance.IsAdLoaded(viewId);
	}

	/// <summary>
	/// Determines whether this instance is ad loaded when show the specified viewId.
	/// </summary>
	/// <returns><c>true</c> if this instance is ad loaded when show the specified viewId; otherwise, <c>false</c>.</returns>
	/// <param name="viewId">View identifier.</param>
	public static bool IsAdLoadedWhenShow(int viewId) {
        if(PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked()) {
            return false;
        }
		return AndroidAdBridge.Instance.IsAdLoadedWhenShow(viewId);
	}
}
