// Stand-in for the Unity player (the Android player the game ships in): starts the web API stand-in on
// 127.0.0.1, registers the scenes with the engine stand-in, loads the first scene and runs frames at
// about 60 a second in real time, taking typed commands from standard input between frames. It prints
// what the game logs, the addresses it opens and the scenes it loads. It holds no game logic.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	static readonly Dictionary<string, tk2dUIItem> pressed = new Dictionary<string, tk2dUIItem>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;
	static bool quitted;

	static int Main(string[] args)
	{
		var dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (string.IsNullOrEmpty(dataDir))
		{
			dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/game-player");
		}
		Directory.CreateDirectory(dataDir);
		var secretKey = Environment.GetEnvironmentVariable("GAME_SECRET_KEY");
		if (string.IsNullOrEmpty(secretKey))
		{
			secretKey = "local-secret";
		}
		var server = new ApiServer(Path.Combine(dataDir, "server.xml"), "1", secretKey);
		var url = server.Start();
		Console.WriteLine("Server: " + url);
		Host.OpenURL = delegate(string address) { Console.WriteLine("OpenURL: " + address); };
		Host.SceneLoaded = delegate(string scene) { Console.WriteLine("Scene: " + scene); };
		Host.Quitted = delegate { quitted = true; };
		Scenes.Register(url, secretKey);
		var reader = new Thread(ReadInput);
		reader.IsBackground = true;
		reader.Start();

		Host.LoadScene(args.Length > 0 ? string.Join(" ", args) : "0-Loading");
		lastFrame = clock.Elapsed.TotalSeconds;
		while (!quitted)
		{
			string line;
			if (!lines.TryDequeue(out line))
			{
				Step();
			}
			else if (line == null)
			{
				Quit();
			}
			else
			{
				try
				{
					Run(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error: " + e.Message);
				}
			}
		}
		server.Stop();
		Console.WriteLine("Quit");
		return 0;
	}

	static void ReadInput()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			lines.Enqueue(line);
		}
		// The end of the input quits.
		lines.Enqueue(null);
	}

	/// <summary>
	/// One frame with the real time elapsed since the last, at most about 60 a second.
	/// </summary>
	static void Step()
	{
		var wait = lastFrame + 1.0 / 60 - clock.Elapsed.TotalSeconds;
		if (wait > 0)
		{
			Thread.Sleep((int)(wait * 1000));
		}
		var now = clock.Elapsed.TotalSeconds;
		Host.Frame((float)(now - lastFrame));
		lastFrame = now;
	}

	static void Quit()
	{
		Host.Quit();
		quitted = true;
	}

	static void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0)
		{
			return;
		}
		var space = line.IndexOf(' ');
		var command = space < 0 ? line : line.Substring(0, space);
		// The rest of the line is the argument: paths may hold spaces.
		var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		tk2dUIItem item;
		switch (command)
		{
			case "tap":
				item = Press(rest);
				if (item != null)
				{
					Step();
					pressed.Remove(rest);
					item.Release();
				}
				break;
			case "press":
				Press(rest);
				break;
			case "release":
				if (!pressed.TryGetValue(rest, out item))
				{
					item = Item(rest);
				}
				pressed.Remove(rest);
				if (item != null)
				{
					item.Release();
				}
				break;
			case "mouse":
				var xy = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Host.MousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
				break;
			case "key":
				Host.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				break;
			case "type":
				Host.Type(rest);
				break;
			case "wait":
				var end = clock.Elapsed.TotalSeconds + double.Parse(rest, CultureInfo.InvariantCulture);
				while (!quitted && clock.Elapsed.TotalSeconds < end)
				{
					Step();
				}
				break;
			case "tree":
				Console.Write(Tree(rest));
				break;
			case "load":
				Host.LoadScene(rest);
				break;
			case "quit":
				Quit();
				break;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
	}

	static tk2dUIItem Item(string path)
	{
		var go = GameObject.Find(path);
		if (go == null)
		{
			Console.WriteLine("Not found: " + path);
			return null;
		}
		var item = go.GetComponent<tk2dUIItem>();
		if (item == null)
		{
			Console.WriteLine("No tk2dUIItem: " + path);
		}
		return item;
	}

	/// <summary>
	/// Presses the tk2dUIItem of the active object at path, with the pointer moved to its screen point.
	/// Returns the item, or null when there is none or it takes no press.
	/// </summary>
	public static tk2dUIItem Press(string path)
	{
		var item = Item(path);
		if (item == null)
		{
			return null;
		}
		var point = Camera.main.WorldToScreenPoint(item.transform.position);
		Host.MousePosition = point;
		if (!item.Press(new tk2dUITouch(TouchPhase.Began, tk2dUITouch.MOUSE_POINTER_FINGER_ID, new Vector2(point.x, point.y), Vector2.zero, 0f)))
		{
			Console.WriteLine("Press not taken: " + path);
			return null;
		}
		pressed[path] = item;
		return item;
	}

	/// <summary>
	/// The live hierarchy (every root, or the object at path): active objects, indented, with local
	/// positions, sprite names, texts with their colour's alpha, renderer and collider state.
	/// </summary>
	public static string Tree(string path)
	{
		var text = new StringBuilder();
		if (path.Length > 0)
		{
			var go = GameObject.Find(path);
			if (go == null)
			{
				return "Not found: " + path + "\n";
			}
			Tree(go, 0, text);
		}
		else
		{
			foreach (var root in Host.Roots())
			{
				if (root.activeSelf)
				{
					Tree(root, 0, text);
				}
			}
		}
		return text.ToString();
	}

	static void Tree(GameObject go, int depth, StringBuilder text)
	{
		var p = go.transform.localPosition;
		text.Append(' ', depth * 2).Append(go.name).Append(" (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(", ").Append(F(p.z)).Append(")");
		var sprite = go.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			text.Append(" sprite=").Append(sprite.CurrentSprite.name);
		}
		var mesh = go.GetComponent<tk2dTextMesh>();
		if (mesh != null)
		{
			text.Append(" text=\"").Append((mesh.text ?? string.Empty).Replace("\r", "").Replace("\n", "\\n")).Append("\" alpha=").Append(F(mesh.color.a));
		}
		var renderer = go.GetComponent<Renderer>();
		if (renderer != null)
		{
			text.Append(renderer.enabled ? " renderer=on" : " renderer=off");
		}
		var collider = go.GetComponent<Collider>();
		if (collider != null)
		{
			text.Append(collider.enabled ? " collider=on" : " collider=off").Append(collider.isTrigger ? ",trigger" : "");
		}
		text.Append('\n');
		for (int i = 0; i < go.transform.childCount; i++)
		{
			var child = go.transform.GetChild(i).gameObject;
			if (child.activeSelf)
			{
				Tree(child, depth + 1, text);
			}
		}
	}

	static string F(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
