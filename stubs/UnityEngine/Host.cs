// Stand-in for the Unity player's native side: the API the host (stubs/Player and the tests) uses to
// register scenes, run frames, feed input and quit. Not part of Unity's own API.
using System;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Registers the builder of a scene; it creates the scene's root objects with new GameObject(...).
		/// Awake/OnEnable of everything the builder adds run after the builder returns, as in a loaded scene.</summary>
		public static void RegisterScene(string name, Action build)
		{
			Engine.scenes[name] = build;
		}

		/// <summary>Loads a scene now (as Application.LoadLevel, but immediately): destroys the roots not kept by
		/// DontDestroyOnLoad, builds the scene, runs Awake/OnEnable.</summary>
		public static void LoadScene(string name)
		{
			Engine.QueueLoad(name, false);
			Engine.RunLoads();
		}

		/// <summary>Runs one frame: real time advances by realDelta, Time.deltaTime is min(realDelta,
		/// maximumDeltaTime) * timeScale. Start, Update, coroutines, LateUpdate, end-of-frame destroys, then a
		/// pending LoadLevel/LoadLevelAdditive, then the frame's key presses are cleared.</summary>
		public static void Frame(float realDelta)
		{
			Engine.Frame(realDelta);
		}

		/// <summary>Input.GetKeyUp(key) is true during the next frame.</summary>
		public static void KeyUp(KeyCode key)
		{
			Input.Release(key);
		}

		/// <summary>What Application.internetReachability answers.</summary>
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Input.mousePosition, in screen pixels.</summary>
		public static Vector3 MousePosition { get; set; }

		/// <summary>The keyboard opened last by TouchScreenKeyboard.Open, or null.</summary>
		public static TouchScreenKeyboard Keyboard { get; internal set; }

		/// <summary>The open keyboard gets text and is done.</summary>
		public static void Type(string text)
		{
			if (Keyboard != null)
			{
				Keyboard.text = text;
				Keyboard.done = true;
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every behaviour.</summary>
		public static void Pause(bool paused)
		{
			Engine.SendAll("OnApplicationPause", paused);
		}

		/// <summary>Application.Quit's path: OnApplicationQuit to every behaviour, then every object destroyed.</summary>
		public static void Quit()
		{
			Engine.SendAll("OnApplicationQuit");
			Engine.DestroyAll();
		}

		/// <summary>Called by Application.OpenURL with the address.</summary>
		public static Action<string> OpenURL = delegate { };

		/// <summary>Called by Application.Quit (after Quit() has run).</summary>
		public static Action Quitted = delegate { };

		/// <summary>Called with each scene name that loads (LoadLevel or LoadLevelAdditive).</summary>
		public static Action<string> SceneLoaded = delegate { };

		/// <summary>Where Debug.Log* goes; the default writes to the console.</summary>
		public static Action<LogType, string> Log = delegate(LogType type, string message) { Console.WriteLine(type + ": " + message); };

		/// <summary>Roots of every live object (scene and DontDestroyOnLoad), for the Player's tree command.</summary>
		public static GameObject[] Roots()
		{
			return Engine.Roots().ToArray();
		}
	}
}
