/*
 * Returns TapForTapAndroid on Android and TapForTapNull on every other platform, so callers always
 * get a non-null ITapForTap.
 */
using UnityEngine;

public class TapForTapFactory
{
	public static ITapForTap createTapForTap()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return new TapForTapAndroid();
		}

		return new TapForTapNull();
	}
}
