/*
 * Serialized settings asset holding per-level, endless and shared data; LevelData picks the active
 * level's settings from Game.CurrentLevel.
 */
using System;
using UnityEngine;

[Serializable]
public class Config : ScriptableObject
{
	[SerializeField]
	internal LevelData[] allLevelsData;
	
	[SerializeField]
	private EndlessData endlessData;
	
	[SerializeField]
	private MiscData miscData;
	
	public MiscData MiscData
	{
		get { return miscData; }
	}
	
	public EndlessData EndlessData
	{
		get { return endlessData; }
	}
	
	public LevelData LevelData
	{
		get
		{
			// A CurrentLevel of 999 returns the endless settings, which fit because EndlessData
			// derives from LevelData; any other value indexes allLevelsData directly.
			if (Game.CurrentLevel != 999)
			{
				return allLevelsData[Game.CurrentLevel];
			}
			else
			{
				return endlessData;
			}
		}
	}
}
