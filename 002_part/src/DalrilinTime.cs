/*
 * Tracks a frame delta in real seconds that ignores Time.timeScale; Init sets the real-time
 * baseline, and each Update measures from the previous call.
 */
using UnityEngine;

public static class DalrilinTime
{
	private static float lastRealTime;


	private static float deltaTime = 1f / 60f;


	static public float DeltaTime
	{
		get { return deltaTime; }
	}


	static internal void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		deltaTime = Time.maximumDeltaTime;
	}


	static internal void Update()
	{
		// Dividing by a near-zero scale would blow up, so the code uses elapsed real time capped
		// at 0.1 s instead; for example, a scale of 0.5 with Time.deltaTime 0.008 gives 0.016.
		if (Time.timeScale < 0.001f)
		{
			deltaTime = Mathf.Min(0.1f, Time.realtimeSinceStartup - lastRealTime);
		}
		else
		{
			deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = Time.realtimeSinceStartup;
	}
}
