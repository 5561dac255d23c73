// Stand-in for the Chartboost plug-in's CBBinding: caches an interstitial per location on request and shows
// a cached one (no network: the ad is a placeholder that the CBManager dismisses a second later).
using System.Collections.Generic;
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		private static readonly HashSet<string> cached = new HashSet<string>();

		/// <summary>A null location is Chartboost's default one.</summary>
		static string Location(string location)
		{
			return location == null ? "Default" : location;
		}

		public static void init(string appId, string appSignature)
		{
			Debug.Log("CBBinding: init " + appId);
		}

		public static void cacheInterstitial(string location)
		{
			Debug.Log("CBBinding: cacheInterstitial " + Location(location));
			cached.Add(Location(location));
		}

		public static bool hasCachedInterstitial(string location)
		{
			Debug.Log("CBBinding: hasCachedInterstitial " + Location(location) + ": " + cached.Contains(Location(location)));
			return cached.Contains(Location(location));
		}

		/// <summary>Uses up the cached interstitial; with none cached nothing shows.</summary>
		public static void showInterstitial(string location)
		{
			Debug.Log("CBBinding: showInterstitial " + Location(location));
			if (cached.Remove(Location(location)))
			{
				CBManager.InterstitialShown(location);
			}
		}
	}
}
