using UnityEngine;

/// <summary>
/// Interstitial for Admob Prefab
/// </summary>
public class AdMobInterstitial : MonoBehaviour
{
#if UNITY_ANDROID
	private static AndroidJavaClass adMobInterstitial;
#endif
	
	/// <summary>
	/// Initialize Interstitial with an admobId
	/// </summary>
	public static void Initialize (string adUnitID, bool testMode)
	{
#if UNITY_ANDROID
		if (string.IsNullOrEmpty(adUnitID)) {
			if (Debug.isDebugBuild) {
				Debug.LogError("AdMobInterstitial: Missing Ad Unit ID.");
			}
			return;
		}

		adMobInterstitial = new AndroidJavaClass("com.google.unity.ads.Interstitial");
		adMobInterstitial.CallStatic("initialize", adUnitID, testMode);
#endif
	}
	
	/// <summary>
	/// Shows the InterstitialAd if it is loaded
	/// </summary>
	public static void Show ()
	{
#if UNITY_ANDROID
		// Without an ad unit id Initialize made no interstitial, so there is nothing to show.
		if (adMobInterstitial != null)
			adMobInterstitial.CallStatic("show");
#endif
	}
}
