/*
 * Serializable per-level settings: creature counts, how many spawns come one to four at a time,
 * spawn timing, stay and pop times, nuts and hit delay.
 */
using UnityEngine;
using System;
 
[Serializable]
public class LevelData 
{
	public int numberOfMoles;     
	public int numberOfRabbits;  
	public int numberOfSquirrels; 
	
	public int oneAtOnce;
	public int twoAtOnce;
	public int threeAtOnce;   
	public int fourAtOnce;   
	
	public float spawnInterval;
	public int spawnIntervalTolerance;   
	
	public float stayTime; 
	public float popTime;  
	
	public int nuts; 
	
	public float delayHit;
}
