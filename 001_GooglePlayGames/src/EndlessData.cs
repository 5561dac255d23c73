/*
 * Endless-mode settings. Inherits every LevelData field and adds paired Start and End values for
 * the creature mix, how many creatures appear together, spawn interval and tolerance, stay and pop
 * times, and hit delay, plus a separate nut count.
 */
using System;
using UnityEngine;

[Serializable]
public class EndlessData: LevelData
{
	/// <summary>
	/// Each Start/End pair is a float, even where the inherited LevelData counterpart is an int.
	/// </summary>
	public float percentOfMolesStart;     
	public float percentOfMolesEnd;
	public float percentOfRabbitsStart;  
	public float percentOfRabbitsEnd;    
	public float percentOfSquirrelsStart; 
	public float percentOfSquirrelsEnd;
	
	public float oneAtOncePercentStart;
	public float oneAtOncePercentEnd;
	public float twoAtOncePercentStart;
	public float twoAtOncePercentEnd;
	public float threeAtOncePercentStart;  
	public float threeAtOncePercentEnd;    
	public float fourAtOncePercentStart;
	public float fourAtOncePercentEnd;
	
	public float spawnIntervalStart;
	public float spawnIntervalEnd;
	public float spawnIntervalToleranceStart;  
	public float spawnIntervalToleranceEnd;    
	
	public float stayTimeStart; 
	public float stayTimeEnd;  
	public float popTimeStart;
	public float popTimeEnd;  
	
	/// <summary>
	/// Held apart from the inherited nuts field, so both exist on every EndlessData.
	/// </summary>
	public int nutsEndless;
	
	public float delayHitStart;
	public float delayHitEnd;
}
