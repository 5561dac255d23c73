using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: sends the level's creatures out of free holes in groups, keeps the score, nuts and
/// multiplier, and ends the level once every creature has come and gone.
/// </summary>
public class LevelManager : SingletonBehaviour<LevelManager>
{
	public GameObject molePrefab;
	public GameObject rabbitPrefab;
	public GameObject squirrelPrefab;

	private int multiplier = 1;
	private Transform[] holes;

	/// <summary>
	/// Counts running creatures and nuts; the level can end only at 0.
	/// </summary>
	public int GameBusy { get; set; }
	public bool[] BusyHoles { get; private set; }
	public int Nuts { get; set; }
	public int MolesHit { get; set; }
	public int Score { get; set; }
	public int Bonus { get; set; }
	public bool CanPause { get; set; }

	/// <summary>
	/// Never above maxMultiplier.
	/// </summary>
	public int Multiplier
	{
		get { return multiplier; }
		set { multiplier = Mathf.Min(value, Game.Config.MiscData.maxMultiplier); }
	}

	private void Awake()
	{
		CanPause = true;
		Transform holesParent = GameObject.Find("/Level/Holes").transform;
		holes = new Transform[holesParent.childCount];
		for (int i = 0; i < holes.Length; i++)
		{
			holes[i] = holesParent.Find("Hole " + (i + 1));
		}
		BusyHoles = new bool[holes.Length];
	}

	private void Start()
	{
		LevelData data = Game.Config.LevelData;
		Nuts = data.nuts;
		GameObject[] animals = ArrayExt.GenerateXtimesY(
			new int[] { data.numberOfMoles, data.numberOfRabbits, data.numberOfSquirrels },
			new GameObject[] { molePrefab, rabbitPrefab, squirrelPrefab });
		int[] groups = ArrayExt.GenerateXtimesY(
			new int[] { data.oneAtOnce, data.twoAtOnce, data.threeAtOnce, data.fourAtOnce },
			new int[] { 1, 2, 3, 4 });
		animals.Shuffle();
		groups.Shuffle();
		DalrilinOverlay.FadeIn();
		StartCoroutine(Play(animals, groups));
	}

	private IEnumerator Play(GameObject[] animals, int[] groups)
	{
		int next = 0;
		for (int g = 0; next < animals.Length; g++)
		{
			// Creatures left over when the groups run out come one at a time.
			int size = g < groups.Length ? groups[g] : 1;
			for (int i = 0; i < size && next < animals.Length; i++)
			{
				int hole = FreeHole();
				while (hole < 0)
				{
					yield return null;
					hole = FreeHole();
				}
				Spawn(animals[next++], hole);
			}
			LevelData data = Game.Config.LevelData;
			yield return new WaitForSeconds(Random.Range(data.spawnInterval - data.spawnIntervalTolerance,
				data.spawnInterval + data.spawnIntervalTolerance));
		}
		while (GameBusy > 0)
		{
			yield return null;
		}
		EndLevel();
		yield return DalrilinOverlay.FadeOut();
		Application.LoadLevel("2-LevelSelect");
	}

	private int FreeHole()
	{
		List<int> free = new List<int>();
		for (int i = 0; i < BusyHoles.Length; i++)
		{
			if (!BusyHoles[i]) free.Add(i);
		}
		return free.Count > 0 ? free.GetRandom() : -1;
	}

	private void Spawn(GameObject prefab, int hole)
	{
		// The prefab is inactive, so the clone gets its hole before its OnEnable reads the parent.
		GameObject animal = (GameObject)Instantiate(prefab);
		animal.transform.parent = holes[hole];
		animal.transform.localPosition = Vector3.zero;
		BusyHoles[hole] = true;
		animal.SetActive(true);
	}

	/// <summary>
	/// Keeps the level's highscore and submits the classic total, summed as the prefs migration does.
	/// </summary>
	private void EndLevel()
	{
		string key = "Level " + (Game.CurrentLevel + 1) + " Highscore";
		if (Score > DalrilinPrefs.Int[key, 0])
		{
			DalrilinPrefs.Int[key] = Score;
		}
		int total = 0;
		for (int i = 1; i <= 30; i++)
		{
			total += DalrilinPrefs.Int["Level " + i + " Highscore", 0];
		}
		DalrilinHighscore.Mode["classic"].Submit(total);
	}
}
