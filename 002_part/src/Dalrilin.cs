using UnityEngine;

/// <summary>
/// Root of the Dalrilin prefab. It keeps the prefab across scene loads, drives DalrilinTime and gives
/// the player's identity: UDID, the ID and name the server gave, and whether this is the first launch.
/// </summary>
public class Dalrilin : SingletonBehaviour<Dalrilin>
{
	private static bool firstPlayChecked;
	private static bool isFirstPlay;

	/// <summary>
	/// True on the first launch only; the first read of a launch decides it for the whole launch.
	/// </summary>
	public static bool IsFirstPlay
	{
		get
		{
			if (!firstPlayChecked)
			{
				firstPlayChecked = true;
				isFirstPlay = !DalrilinPrefs.Bool["Dalrilin:Played", false];
				DalrilinPrefs.Bool["Dalrilin:Played"] = true;
			}
			return isFirstPlay;
		}
	}

	/// <summary>
	/// The player's name, "Guest" until the server gives one. Setting it stores it and sends it to the
	/// server, so that the next identify and the rankings carry it.
	/// </summary>
	public static string Name
	{
		get { return DalrilinPrefs.Shared.String["Dalrilin:Name", "Guest"]; }
		set
		{
			DalrilinPrefs.Shared.String["Dalrilin:Name"] = value;
			DalrilinRequest req = new DalrilinRequest();
			req["username"] = value;
			req.Post("identify");
		}
	}

	/// <summary>
	/// The ID the server gave, -1 until identified.
	/// </summary>
	public static int ID
	{
		get { return DalrilinPrefs.Shared.Int["Dalrilin:ID", -1]; }
	}

	public static string UDID
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		DalrilinTime.Init();
	}

	private void Update()
	{
		DalrilinTime.Update();
	}
}
