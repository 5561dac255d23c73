/*
 * Serializable scoring, nut timeout and interstitial interval values, reached through
 * Config.MiscData.
 */
using UnityEngine;
using System;
 
[Serializable]
public class MiscData 
{
	public int moleScore;     
	public int nutScore;
	public int squirrelScore; 
	public int maxMultiplier;
	
	public float nutTimeout;
	
	public float interstitialInterval;
}
