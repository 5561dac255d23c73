// Stands in for Unity's engine API: Application (the Android player: platform, data path, scene loading,
// URLs and quitting, the last two handed to the host), RuntimePlatform and NetworkReachability.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static NetworkReachability internetReachability
		{
			get { return Host.Reachability; }
		}

		/// <summary>The app's files folder as on Android, under GAME_DATA_DIR (default
		/// ~/.local/share/game-player); created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(root))
				{
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/game-player");
				}
				string path = Path.Combine(root, "com.dorvolia.game/files");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>At the end of the frame: destroys the roots not kept by DontDestroyOnLoad, builds the scene.</summary>
		public static void LoadLevel(string name)
		{
			Engine.QueueLoad(name, false);
		}

		/// <summary>At the end of the frame: builds the scene beside the current one.</summary>
		public static void LoadLevelAdditive(string name)
		{
			Engine.QueueLoad(name, true);
		}

		public static void OpenURL(string url)
		{
			Host.OpenURL(url);
		}

		public static void Quit()
		{
			Host.Quit();
			Host.Quitted();
		}
	}
}
