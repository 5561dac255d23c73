// Stand-in for the TapForTap plug-in's Android side (no Java SDK here): logs each call, and showing an
// interstitial tells the listener it was shown, then dismissed.
using UnityEngine;

public class TapForTapAndroid : ITapForTap
{
	private ITapForTapInterstitial listener;

	public void initialize(string apiKey)
	{
		Debug.Log("TapForTapAndroid: initialize " + apiKey);
	}

	public void PrepareInterstitial()
	{
		Debug.Log("TapForTapAndroid: PrepareInterstitial");
	}

	public void setInterstitiallListener(ITapForTapInterstitial listener)
	{
		Debug.Log("TapForTapAndroid: setInterstitiallListener");
		this.listener = listener;
	}

	public void ShowInterstitial()
	{
		Debug.Log("TapForTapAndroid: ShowInterstitial");
		if (listener != null)
		{
			listener.OnShow();
			listener.OnDismiss();
		}
	}
}
