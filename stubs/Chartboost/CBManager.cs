// Stand-in for the Chartboost plug-in's CBManager: raises the interstitial events; a shown interstitial is
// dismissed after one second of real time, driven by this behaviour's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Chartboost
{
	public class CBManager : MonoBehaviour
	{
		public static event Action<string> didShowInterstitialEvent;
		public static event Action<string> didDismissInterstitialEvent;

		/// <summary>Locations of the interstitials on screen, with the real time each one closes.</summary>
		private static readonly List<KeyValuePair<string, float>> showing = new List<KeyValuePair<string, float>>();

		internal static void InterstitialShown(string location)
		{
			showing.Add(new KeyValuePair<string, float>(location, Time.realtimeSinceStartup + 1f));
			if (didShowInterstitialEvent != null)
			{
				didShowInterstitialEvent(location);
			}
		}

		void Update()
		{
			while (showing.Count > 0 && Time.realtimeSinceStartup >= showing[0].Value)
			{
				string location = showing[0].Key;
				showing.RemoveAt(0);
				Debug.Log("CBManager: interstitial dismissed");
				if (didDismissInterstitialEvent != null)
				{
					didDismissInterstitialEvent(location);
				}
			}
		}
	}
}
