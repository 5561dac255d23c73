// Test helpers: one engine per process, as in the game. The scenes come from the Player's builders, the web
// API from the server stand-in on 127.0.0.1, and frames are simulated at 60 a second.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public const float Frame = 1f / 60f;
	public static readonly string DataDir;
	public static readonly ApiServer Server;

	static Play()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Server = new ApiServer(Path.Combine(DataDir, "server.xml"), "1", "test-secret");
		Scenes.Register(Server.Start(), "test-secret");
		Host.Log = delegate(LogType type, string message) { Console.WriteLine(type + ": " + message); };
	}

	/// <summary>
	/// Loads a scene (with the shared Dalrilin prefab) and runs its first frame.
	/// </summary>
	public static void Load(string scene)
	{
		Time.timeScale = 1f;
		Host.LoadScene(scene);
		Host.Frame(Frame);
	}

	/// <summary>
	/// Runs simulated frames for the given game seconds.
	/// </summary>
	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			Host.Frame(Frame);
		}
	}

	/// <summary>
	/// Runs simulated frames until the condition holds; the wall clock only bounds the wait, for real HTTP
	/// on loopback.
	/// </summary>
	public static void Until(Func<bool> condition, float maxSeconds = 60f)
	{
		var clock = Stopwatch.StartNew();
		for (float t = 0; !condition(); t += Frame)
		{
			Assert.True(t < maxSeconds && clock.Elapsed.TotalSeconds < 20, "timed out");
			Host.Frame(Frame);
			Thread.Sleep(1);
		}
	}

	public static T Find<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// Presses and releases the item at path, a frame apart, as the Player's tap does.
	/// </summary>
	public static void Tap(string path)
	{
		var item = Find<tk2dUIItem>(path);
		item.Press(new tk2dUITouch(TouchPhase.Began, tk2dUITouch.MOUSE_POINTER_FINGER_ID, Vector2.zero, Vector2.zero, 0f));
		Host.Frame(Frame);
		item.Release();
		Host.Frame(Frame);
	}
}
