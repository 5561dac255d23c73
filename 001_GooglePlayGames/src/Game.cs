/*
 * Static state shared across scenes: a lazily loaded Config asset, plus the current level, the
 * mode-select flag and the levels scroll position.
 */
using UnityEngine;

public static class Game 
{
	static private Config config;
	
	static string[] levels;
	
	static string settingsName = "Config";
	
	public static Config Config
	{
		get
		{
			// Loaded on first access; if the load or the cast yields null, the next access tries
			// again.
			if (config == null)
			{
				config = Resources.Load(settingsName) as Config;
			}
			return config;
		}
	}
	
	public static int CurrentLevel  { get; set; }

	public static bool ModeSelect { get; set; }

	public static float LevelsPosition { get; set; }
}
