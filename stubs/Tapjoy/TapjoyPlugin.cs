// Stand-in for the Tapjoy plug-in's TapjoyPlugin: connecting only logs, and no Tapjoy view ever opens here,
// so viewOpened and viewClosed are never raised.
using System;
using UnityEngine;

public enum TapjoyViewType
{
	Offerwall
}

public static class TapjoyPlugin
{
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		Debug.Log("TapjoyPlugin: RequestTapjoyConnect " + appId);
	}
}
