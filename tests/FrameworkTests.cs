// One test per framework job (F1-F19), run inside a scene with the shared Dalrilin prefab.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Lets a test know when a coroutine started elsewhere has finished. For puts a Waiter on a new
/// object whose own coroutine yields the given one, which in Unity waits for it to end, and then
/// sets done.
/// </summary>
public class Waiter : MonoBehaviour
{
	public bool done;

	public static Waiter For(Coroutine routine)
	{
		var waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.Wait(routine));
		return waiter;
	}

	IEnumerator Wait(Coroutine routine)
	{
		yield return routine;
		done = true;
	}
}

static class Fw
{
	static ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

	/// <summary>Keeps what the game logs from now on, for Logged.</summary>
	public static void Listen()
	{
		// Each Listen makes a new queue and a log hook that writes only into it, so Logged sees
		// just the messages since the latest Listen. A ConcurrentQueue accepts messages from other
		// threads while Logged takes a snapshot.
		var queue = new ConcurrentQueue<string>();
		lines = queue;
		Host.Log = delegate(LogType type, string message) { queue.Enqueue(message); };
	}

	public static bool Logged(string part)
	{
		// A substring match over a snapshot of the queue.
		return Array.Exists(lines.ToArray(), delegate(string line) { return line.Contains(part); });
	}

	public static void Await(Coroutine routine)
	{
		var waiter = Waiter.For(routine);
		Play.Until(delegate { return waiter.done; });
	}

	public static void Identified()
	{
		Play.Until(delegate { return DalrilinNet.IsIdentified; });
	}

	public static string ClosedUrl()
	{
		// Port 0 asks the system for a free port; after the listener stops nothing is bound there,
		// so a request to it fails to connect.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	public static void Near(Vector3 expected, Vector3 actual)
	{
		// Passes within 0.01 units of distance, and the failure message shows both vectors.
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame(Play.Frame);
		}
	}

	/// <summary>An inactive button: activate it once its controls are set.</summary>
	public static tk2dUIItem Button(string name)
	{
		// Stays inactive until the caller sets its fields, because tk2dUIToggleButton hooks
		// uiItem.OnClick only in OnEnable. The collider is a non-trigger box, because Press
		// refuses an item without one.
		var go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<BoxCollider>().size = new Vector3(400, 400, 1);
		go.AddComponent<tk2dSprite>();
		return go.AddComponent<tk2dUIItem>();
	}

	/// <summary>Null while a refresh has not reached the mode.</summary>
	public static DalrilinHighscore.ModeData Mode(string mode)
	{
		try
		{
			return DalrilinHighscore.Mode[mode];
		}
		catch (ArgumentOutOfRangeException)
		{
			// The indexer throws ArgumentOutOfRangeException for a mode the refresh has not
			// reached yet.
			return null;
		}
	}

	public static int Position(string mode)
	{
		// 0 stands for a mode that is not there yet.
		return Mode(mode) == null ? 0 : Mode(mode).Player.Position;
	}
}

public class FrameworkTests
{
	class F17Lazy : SingletonBehaviour<F17Lazy>
	{
	}

	class F17Missing : DalrilinSingleton<F17Missing>
	{
	}

	[Fact]
	public void F1_Prefs_TypedWithDefaults_EncryptedSaveAndLoad()
	{
		Play.Load("2-LevelSelect");
		// A key never set returns the default given in the indexer, here 7.
		Assert.Equal(7, DalrilinPrefs.Int["F1:None", 7]);
		DalrilinPrefs.Int["F1:Int"] = 42;
		DalrilinPrefs.Float["F1:Float"] = 1.5f;
		DalrilinPrefs.String["F1:String"] = "plain-F1";
		DalrilinPrefs.Shared.Bool["F1:Shared"] = true;
		// Pausing and resuming the host is expected to write both files; the checks below only
		// read them.
		Host.Pause(true);
		Host.Pause(false);
		// Neither file may hold the string value or the shared key as plain text.
		Assert.DoesNotContain("plain-F1", File.ReadAllText(Application.persistentDataPath + "/DalrilinPrefs.bin"));
		Assert.DoesNotContain("F1:Shared", File.ReadAllText(Play.DataDir + "/com.dorvolia.shared/DalrilinPrefsShared.bin"));
		// Removing the keys from memory and then reloading shows that they come back from the
		// files.
		DalrilinPrefs.Instance.data.Remove("F1:Int");
		DalrilinPrefs.Instance.sharedData.Remove("F1:Shared");
		DalrilinPrefs.Load();
		Assert.Equal(42, DalrilinPrefs.Int["F1:Int"]);
		Assert.Equal(1.5f, DalrilinPrefs.Float["F1:Float"]);
		Assert.Equal("plain-F1", DalrilinPrefs.String["F1:String"]);
		Assert.True(DalrilinPrefs.Shared.Bool["F1:Shared"]);
	}

	[Fact]
	public void F2_Audio_SettingsReachLiveSources_FinishedOnesRemoved()
	{
		Play.Load("2-LevelSelect");
		// Both settings are saved here and restored in finally, because other tests share them.
		bool sound = DalrilinAudio.Sound;
		float volume = DalrilinAudio.SoundVolume;
		try
		{
			DalrilinAudio.Sound = true;
			var hit = DalrilinAudio.Play("MoleHit");
			var lost = DalrilinAudio.Play("ComboLost");
			Assert.True(hit.isPlaying && !hit.mute);
			// Turning sound off and changing the volume must reach sources already playing, and a
			// source started afterwards plays muted.
			DalrilinAudio.Sound = false;
			DalrilinAudio.SoundVolume = 0.25f;
			Assert.True(hit.mute && lost.mute);
			Assert.Equal(0.25f, hit.volume);
			Assert.True(DalrilinAudio.Play("RabbitHit").mute);
			var music = DalrilinAudio.PlayMusic("BackgroundMusic");
			Assert.True(DalrilinAudio.IsMusicPlaying("BackgroundMusic"));
			music.Stop();
			// Finished sources are destroyed, and Unity's == treats a destroyed object as null; 15
			// s is the wait limit.
			Play.Until(delegate { return hit == null; }, 15f);
			Assert.True(lost == null && music == null);
		}
		finally
		{
			DalrilinAudio.Sound = sound;
			DalrilinAudio.SoundVolume = volume;
		}
	}

	[Fact]
	public void F3_Net_IdentifiesAndPostsSignedRequests()
	{
		Play.Load("2-LevelSelect");
		Fw.Identified();
		Assert.True(Dalrilin.ID > 0);
		var who = new DalrilinRequest();
		Fw.Await(who.Post("identify"));
		// The identify reply's id and username match the values the framework holds.
		Assert.Equal(Dalrilin.ID.ToString(), who.Xml["id"].InnerText);
		Assert.Equal(Dalrilin.Name, who.Xml["username"].InnerText);
		var req = new DalrilinRequest();
		req["mode"] = "classic";
		req["limit"] = "2";
		Fw.Await(req.Post("scores/get"));
		Assert.Null(req.Error);
		Assert.Contains("<place>", req.Text);
	}

	[Fact]
	public void F4_Highscore_SubmitKeepsBest_SyncsAndRanks()
	{
		Play.Load("2-LevelSelect");
		Play.Until(delegate { return DalrilinHighscore.IsReady && Fw.Position("endless") > 0; });
		var endless = DalrilinHighscore.Mode["endless"];
		// 10 above the current best, so the submission is a new best.
		int best = endless.Player.Score + 10;
		endless.Submit(best);
		// Read with a default of true, so it is false only if the submit stored false: the score
		// is waiting to sync.
		Assert.False(DalrilinPrefs.Bool["DalrilinHighscore:endlessSync", true]);
		// Polled through Fw.Mode because the mode can be missing while a refresh runs; the top
		// ranking entry must be the submitted score.
		Play.Until(delegate { var data = Fw.Mode("endless"); return data != null && data.Ranking.Count > 0 && data.Ranking[0].Score == best; });
		Assert.True(DalrilinPrefs.Bool["DalrilinHighscore:endlessSync"]);
		Assert.Equal(Dalrilin.Name, DalrilinHighscore.Mode["endless"].Ranking[0].Username);
		Assert.Equal("1st", DalrilinHighscore.Mode["endless"].Player.Place);
		// A lower score keeps the best and leaves the sync flag true.
		endless.Submit(best - 5);
		Assert.Equal(best, DalrilinHighscore.Mode["endless"].Player.Score);
		Assert.True(DalrilinPrefs.Bool["DalrilinHighscore:endlessSync"]);
	}

	[Fact]
	public void F5_Analytics_PostsPlainObjectAndDictionaryEvents()
	{
		Play.Load("2-LevelSelect");
		Fw.Identified();
		DalrilinAnalytics.Log("F5Plain");
		// The anonymous object's Level property and the dictionary's key each become a bracketed
		// sub-key on the server.
		DalrilinAnalytics.Log("F5Obj", new { Level = 3 });
		DalrilinAnalytics.Log("F5Dict", new Dictionary<string, string> { { "key", "value" } });
		DalrilinAnalytics.Flush();
		// The pending list empties once the flush has been accepted.
		Play.Until(delegate { return ((IList)DalrilinPrefs.Object["DalrilinAnalytics:Log"]).Count == 0; });
		var data = new System.Xml.XmlDocument();
		data.LoadXml(G.Server());
		Assert.NotNull(data.SelectSingleNode("//event[@key='e[F5Plain]']"));
		Assert.Equal("3", data.SelectSingleNode("//event[@key='e[F5Obj][Level]']").InnerText);
		Assert.Equal("value", data.SelectSingleNode("//event[@key='e[F5Dict][key]']").InnerText);
	}

	[Fact]
	public void F6_Ad_BannerAnchors_ChartboostDimsThenUndims()
	{
		Play.Load("2-LevelSelect");
		var ad = DalrilinAd.Instance;
		Fw.Listen();
		DalrilinAd.ShowBanner(AdMobBanner.Anchor.Bottom);
		// After bottom and then top, setAnchor(1) must have been logged.
		DalrilinAd.ShowBanner(AdMobBanner.Anchor.Top);
		Assert.True(ad.adMobBanner.enabled);
		Assert.True(Fw.Logged("Banner.setAnchor(1)"));
		DalrilinAd.HideBanner();
		Assert.False(ad.adMobBanner.enabled);
		Assert.True(Fw.Logged("Banner.hide()"));
		// When nothing is cached, a first call is made, so the checked call below has a cached
		// interstitial to show.
		if (!Chartboost.CBBinding.hasCachedInterstitial(null))
		{
			DalrilinAd.ShowInterstitial();
		}
		DalrilinAd.ShowInterstitial();
		// The show stamps LastTime with the current timestamp, allowing one second of drift.
		Assert.InRange(DalrilinPrefs.Int["DalrilinAd:LastTime"], DateTimeExt.Timestamp - 1, DateTimeExt.Timestamp);
		var dim = GameObject.Find("/Dalrilin/OverlayCamera").GetComponent<SpriteRenderer>();
		Assert.Equal(0.5f, dim.color.a);
		// After 1.7 s the dim is gone and another interstitial has been cached.
		Play.Run(1.7f);
		Assert.False(dim.gameObject.activeSelf);
		Assert.True(Chartboost.CBBinding.hasCachedInterstitial(null));
	}

	[Fact]
	public void F7_AdMob_PluginCalls_PositionAnchorEvents_MissingIdDeactivates()
	{
		Play.Load("2-LevelSelect");
		Fw.Listen();
		var go = new GameObject("F7Banner");
		// Kept inactive while the id and the handler are set, so activation already sees them.
		go.SetActive(false);
		go.transform.position = new Vector3(320, 200, 0);
		var banner = go.AddComponent<AdMobBanner>();
		banner.androidAdUnitID = "id-7";
		string loaded = null;
		banner.OnAdLoaded += delegate(string message) { loaded = message; };
		go.SetActive(true);
		Host.Frame(Play.Frame);
		string java = "AndroidJavaObject com.google.unity.ads.Banner.";
		Assert.True(Fw.Logged(java + "new(F7Banner, id-7, 0, False, False)"));
		Assert.True(Fw.Logged(java + "request(False)") && Fw.Logged(java + "show()"));
		// The logged position is three times the transform's: 320, 200 becomes 960, 600.
		Assert.True(Fw.Logged(java + "setPosition(960, 600)"));
		banner.SetAnchor(AdMobBanner.Anchor.Bottom);
		Assert.True(Fw.Logged(java + "setAnchor(2)"));
		// Anchoring to Bottom logs setAnchor(2) and moves the transform to the origin.
		Assert.Equal(Vector3.zero, go.transform.position);
		banner.AdLoaded("ok");
		Assert.Equal("ok", loaded);
		AdMobInterstitial.Show();
		Assert.True(Fw.Logged("AndroidJavaClass com.google.unity.ads.Interstitial.show()"));
		// A banner with no ad unit id deactivates its own object.
		Assert.False(new GameObject("F7Bare").AddComponent<AdMobBanner>().gameObject.activeSelf);
	}

	[Fact]
	public void F8_Overlay_DimsPerObject_FadesOneAtATime()
	{
		Play.Load("2-LevelSelect");
		// 1.1 s lets the scene's first fade finish before dimming.
		Play.Run(1.1f);
		var behind = new GameObject("F8Board");
		behind.transform.position = new Vector3(0, 0, -20);
		DalrilinOverlay.Dim(behind, 0.2f);
		var dim = GameObject.Find("/Dalrilin/OverlayF8Board");
		// The dim is named Overlay plus the object's name, and its z is 0.3 greater: −20 + 0.3 =
		// −19.7.
		Assert.Equal(-19.7f, dim.transform.position.z, 3);
		Play.Run(0.3f);
		Assert.Equal(0.5f, dim.GetComponent<SpriteRenderer>().color.a);
		DalrilinOverlay.Undim(behind, 0.2f);
		Play.Run(0.3f);
		Assert.False(dim.activeSelf);
		// DimImmediate brings the deactivated dim back at 0.5 alpha at once.
		DalrilinOverlay.DimImmediate(behind);
		Assert.True(dim.activeSelf && dim.GetComponent<SpriteRenderer>().color.a == 0.5f);
		var a = new GameObject("F8A");
		var b = new GameObject("F8B");
		b.SetActive(false);
		// The fades run one after the other. At 0.3 s neither object has switched; by 0.8 s a is
		// off and b is on; 0.6 s later the overlay object itself is inactive.
		DalrilinOverlay.FadeOut(a, 0.5f);
		DalrilinOverlay.FadeIn(b, 0.5f);
		Play.Run(0.3f);
		Assert.True(a.activeSelf && !b.activeSelf);
		Play.Run(0.5f);
		Assert.True(!a.activeSelf && b.activeSelf);
		Play.Run(0.6f);
		Assert.False(DalrilinOverlay.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void F9_Popup_SlidesInAndOut_ThenDeactivates()
	{
		Play.Load("2-LevelSelect");
		var go = new GameObject("F9Popup");
		go.transform.position = new Vector3(0, 0, -30);
		var popup = go.AddComponent<DalrilinPopup>();
		// With the camera at the origin, the off-screen points for TopCenter and MiddleLeft are
		// (0, 800) and (−1280, 0), the spans of 1600 and 2560 that F11 checks. z stays −30
		// throughout.
		popup.appearFrom = DalrilinScreen.Side.TopCenter;
		popup.dissapearTo = DalrilinScreen.Side.MiddleLeft;
		go.SetActive(false);
		// Show activates the popup and puts it at its start point at once, before any frame runs.
		DalrilinPopup.Show("F9Popup");
		Fw.Near(new Vector3(0, 800, -30), go.transform.localPosition);
		Play.Run(0.6f);
		Assert.Equal(new Vector3(0, 0, -30), go.transform.localPosition);
		DalrilinPopup.Hide("F9Popup");
		Play.Run(0.6f);
		Assert.False(go.activeSelf);
		Fw.Near(new Vector3(-1280, 0, -30), go.transform.localPosition);
	}

	static GameObject Root(string name)
	{
		// Finds a scene root by name among Host.Roots.
		return Array.Find(Host.Roots(), delegate(GameObject root) { return root.name == name; });
	}

	[Fact]
	public void F10_Scene_PreloadsAtDepths_ShowsHidesReloads()
	{
		foreach (string scene in new[] { "F10A", "F10B", "F10C" })
		{
			string name = scene;
			Host.RegisterScene(name, delegate { new GameObject(name).AddComponent<DalrilinScene>().scenesToPreLoad = new string[0]; });
		}
		// F10 lists three empty scenes to preload.
		Host.RegisterScene("F10", delegate { new GameObject("F10").AddComponent<DalrilinScene>().scenesToPreLoad = new[] { "F10A", "F10B", "F10C" }; });
		Play.Load("2-LevelSelect");
		Play.Load("F10");
		Play.Run(1.1f);
		// After 1.1 s preloading is complete.
		Assert.Equal(1f, DalrilinScene.Progress);
		GameObject a = Root("F10A"), b = Root("F10B"), c = Root("F10C");
		// Only the first listed scene is shown; each one sits 10 deeper than the one before, in
		// list order.
		Assert.True(a.activeSelf && !b.activeSelf && !c.activeSelf);
		Assert.Equal(new[] { -10f, -20f, -30f }, new[] { a.transform.position.z, b.transform.position.z, c.transform.position.z });
		DalrilinScene.Show("F10B");
		Assert.True(b.activeSelf);
		// Moved off centre so that ShowImmediate's reset of x and y can be seen. z stays −30, and
		// a dim named OverlayF10C appears.
		c.transform.localPosition = new Vector3(50, 60, -30);
		DalrilinScene.ShowImmediate("F10C");
		Assert.Equal(new Vector3(0, 0, -30), c.transform.localPosition);
		Assert.True(c.activeSelf && GameObject.Find("/Dalrilin/OverlayF10C") != null);
		Play.Run(0.6f);
		DalrilinScene.Hide("F10B");
		Play.Run(0.6f);
		Assert.False(b.activeSelf);
		// Reload destroys the old root by the next frame, and the new one takes the same depth,
		// −10.
		DalrilinScene.Reload("F10A");
		Host.Frame(Play.Frame);
		Assert.True(a == null);
		Assert.Equal(-10f, Root("F10A").transform.position.z);
	}

	[Fact]
	public void F11_Screen_SidesOnAndOffScreen_CenterAtOrigin()
	{
		Play.Load("2-LevelSelect");
		var eye = Camera.main.transform;
		var old = eye.position;
		eye.position = new Vector3(100, 50, -100);
		try
		{
			for (int s = 1; s <= 9; s++)
			{
				// s covers nine sides in rows from the top left, with integer division in y. s = 6
				// gives x 0.5 and y 0, so with the camera at (100, 50) the on-screen point is
				// (740, 50, 0) and the off-screen point (1380, 50, 0).
				float x = (s - 1) % 3 * 0.5f - 0.5f, y = 0.5f - (s - 1) / 3 * 0.5f;
				var side = (DalrilinScreen.Side)s;
				Fw.Near(new Vector3(100 + x * 1280, 50 + y * 800, 0), DalrilinScreen.ScreenSideToWorldPoint(side));
				Fw.Near(new Vector3(100 + x * 2560, 50 + y * 1600, 0), DalrilinScreen.ScreenSideToOffscreenWorldPoint(side));
			}
			// Side.Center gives the zero vector, whatever the camera position.
			Assert.Equal(Vector2.zero, DalrilinScreen.ScreenSideToWorldPoint(DalrilinScreen.Side.Center));
			Assert.Equal(Vector2.zero, DalrilinScreen.ScreenSideToOffscreenWorldPoint(DalrilinScreen.Side.Center));
		}
		finally
		{
			eye.position = old;
		}
	}

	[Fact]
	public void F12_Move_RealTimeRunsWhilePaused_GameTimeWaits()
	{
		Play.Load("2-LevelSelect");
		var real = new GameObject("F12Real").transform;
		var game = new GameObject("F12Game").transform;
		var to = new Vector3(10, 20, 30);
		Time.timeScale = 0f;
		try
		{
			// At time scale 0, the real-time move must finish within 0.6 s while the game-time
			// move stays at zero until time runs. Both end with z 0 although the target's z is 30.
			DalrilinLerp.Move(real, Vector3.zero, to, DalrilinLerp.Type.Linear, 0.5f, true, true);
			game.Move(Vector3.zero, to, DalrilinLerp.Type.Linear, 0.5f);
			Play.Run(0.6f);
			Assert.Equal(new Vector3(10, 20, 0), real.localPosition);
			Assert.Equal(Vector3.zero, game.localPosition);
			Time.timeScale = 1f;
			Play.Run(0.6f);
			Assert.Equal(new Vector3(10, 20, 0), game.localPosition);
			// A finished move removes its DalrilinLerp.
			Assert.True(game.GetComponent<DalrilinLerp>() == null);
		}
		finally
		{
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void F13_Camera_DalrilinCameraStaysMain_OthersDestroyed()
	{
		// Loads 1-Menu first; DalrilinCamera.Main must be the camera under /Dalrilin.
		Play.Load("1-Menu");
		var main = DalrilinCamera.Main;
		Assert.Same(GameObject.Find("/Dalrilin/Camera").GetComponent<Camera>(), main);
		var scene = new GameObject("F13Cam");
		scene.AddComponent<Camera>();
		scene.AddComponent<DalrilinCamera>();
		var extra = new GameObject("F13Extra");
		extra.transform.parent = GameObject.Find("/Dalrilin").transform;
		extra.AddComponent<Camera>();
		extra.AddComponent<DalrilinCamera>();
		// One frame later, extra DalrilinCamera objects, loose in the scene or under /Dalrilin,
		// are destroyed.
		Host.Frame(Play.Frame);
		Assert.True(scene == null && extra == null);
		Play.Load("2-LevelSelect");
		// Main survives another scene load and stays Camera.main.
		Assert.Same(main, DalrilinCamera.Main);
		Assert.Same(main, Camera.main);
	}

	[Fact]
	public void F14_Time_DeltaIgnoresScale_RealTimeWhenPaused()
	{
		Play.Load("2-LevelSelect");
		try
		{
			Time.timeScale = 0.5f;
			Host.Frame(Play.Frame);
			// At scale 0.5, Time.deltaTime halves while DalrilinTime and tk2dUITime keep the full
			// frame.
			Assert.Equal(Play.Frame / 2, Time.deltaTime, 4);
			Assert.Equal(Play.Frame, DalrilinTime.DeltaTime, 3);
			Assert.Equal(Play.Frame, tk2dUITime.deltaTime, 3);
			Time.timeScale = 0f;
			Host.Frame(Play.Frame);
			Assert.Equal(Play.Frame, DalrilinTime.DeltaTime, 3);
			Assert.Equal(Play.Frame, tk2dUITime.deltaTime, 3);
			// A 0.25 s frame is capped: DalrilinTime at 0.1 s and tk2dUITime at 1/15 s.
			Host.Frame(0.25f);
			Assert.Equal(0.1f, DalrilinTime.DeltaTime, 4);
			Assert.Equal(1f / 15f, tk2dUITime.deltaTime, 4);
		}
		finally
		{
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void F15_Fade_FadesChildren_NewFadeReplacesOld()
	{
		Play.Load("2-LevelSelect");
		var root = new GameObject("F15");
		var sprite = root.AddComponent<tk2dSprite>();
		var child = new GameObject("Text");
		child.transform.parent = root.transform;
		var text = child.AddComponent<tk2dTextMesh>();
		// A fade on the root reaches the child text mesh too, in both its colours.
		FadeCoroutine.Fade(root, 1f, 0f, 1f);
		Play.Run(0.5f);
		Assert.Equal(0.5f, sprite.color.a, 1);
		Assert.Equal(0.5f, text.color.a, 1);
		Assert.Equal(0.5f, text.color2.a, 1);
		// A second fade on the same object replaces the first; afterwards alpha may pass 1 by up
		// to 0.07.
		FadeCoroutine.Fade(root, 0f, 1f, 0.25f);
		Play.Run(1f);
		Assert.InRange(text.color.a, 1f, 1.07f);
		Assert.True(sprite.color.a >= 1f);
		FadeCoroutine.Fade(root, 1f, 0f, 0.5f);
		Play.Run(1f);
		Assert.True(sprite.color.a <= 0f && text.color.a <= 0f && text.color2.a <= 0f);
		// After the replacements only one FadeCoroutine remains.
		Assert.Single(root.GetComponents<FadeCoroutine>());
	}

	[Fact]
	public void F16_Helpers_CloneRaycastListsArray()
	{
		Play.Load("2-LevelSelect");
		var box = new GameObject("F16Box");
		box.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		var clone = box.Clone("F16Copy", new Vector3(600, 300, -50));
		Assert.Equal("/F16Copy", clone.GetPath());
		Assert.Same(clone.GetComponent<BoxCollider>(), clone.UseComponent<BoxCollider>());
		Assert.Equal("F16Box", box.Clone().name);
		// Pointer offsets from the screen centre (640, 400) map one to one onto world units here.
		// (1240, 700) points at (600, 300), on the clone's box, and the hit is on its face at z
		// −50.5. At (1240, 550) the point is (600, 150), outside the 100-unit box, so nothing is
		// hit.
		Host.MousePosition = new Vector3(1240, 700, 0);
		Assert.Same(clone, PhysicsExt.Raycast());
		Fw.Near(new Vector3(600, 300, -50.5f), PhysicsExt.RaycastPoint().Value);
		Host.MousePosition = new Vector3(1240, 550, 0);
		Assert.Null(PhysicsExt.Raycast());
		var list = new List<GameObject> { box, clone };
		// IndexOf by name finds the clone at index 1.
		Assert.Equal(1, list.IndexOf("F16Copy"));
		// Items already present are skipped, so the count stays 2.
		list.AddUniqueRange(new[] { box, clone, box });
		Assert.Equal(2, list.Count);
		Assert.Same(clone, ListExt.Last(list));
		list.RemoveLast();
		Assert.Same(box, list.GetRandom());
		list.RemoveLast();
		// GetRandom on an empty list throws UnityException.
		Assert.Throws<UnityException>(delegate { list.GetRandom(); });
		// Each count repeats the matching item: "a" twice, "b" once.
		Assert.Equal(new[] { "a", "a", "b" }, ArrayExt.GenerateXtimesY(new[] { 2, 1 }, new[] { "a", "b" }));
	}

	[Fact]
	public void F17_Singletons_PersistAndDestroyOnLoad()
	{
		Play.Load("2-LevelSelect");
		var dalrilin = GameObject.Find("/Dalrilin");
		Assert.Same(dalrilin.GetComponent<Dalrilin>(), Dalrilin.Instance);
		Assert.Same(dalrilin.GetComponent<DalrilinPrefs>(), DalrilinPrefs.Instance);
		Assert.Same(dalrilin.transform, DalrilinOverlay.Instance.transform.parent);
		// No object carries F17Missing, so its Instance throws. F17Lazy is made on first access,
		// on an object named after the type.
		Assert.Throws<UnityException>(delegate { return F17Missing.Instance; });
		var lazy = F17Lazy.Instance;
		Assert.Equal("F17Lazy", lazy.name);
		Assert.Same(lazy, F17Lazy.Instance);
		var keep = new GameObject("F17Keep");
		keep.AddComponent<DontDestroyOnLoad>();
		var gone = new GameObject("F17Gone");
		gone.AddComponent<AlwaysDestroyOnLoad>();
		Play.Load("2-LevelSelect");
		// Loading destroys the lazy singleton and the AlwaysDestroyOnLoad object but keeps the
		// DontDestroyOnLoad one; the next Instance access makes a new lazy one.
		Assert.True(gone == null && lazy == null && keep != null);
		Assert.True(F17Lazy.Instance != null);
		// Destroyed so that it does not leak into later tests.
		UnityEngine.Object.Destroy(keep);
	}

	[Fact]
	public void F18_ToggleColorAndPrefsItems_FollowPresses()
	{
		Play.Load("2-LevelSelect");
		bool sound = DalrilinAudio.Sound;
		try
		{
			DalrilinAudio.Sound = true;
			// Fields are set on the inactive button, and activation then runs each control's
			// OnEnable with them.
			var item = Fw.Button("F18Toggle");
			var toggle = item.gameObject.AddComponent<tk2dUIToggleSpriteItem>();
			toggle.uiItem = item;
			toggle.sprite = item.GetComponent<tk2dSprite>();
			toggle.onStateTexture = new Texture2D(1, 1) { name = "On" };
			toggle.offStateTexture = new Texture2D(1, 1) { name = "Off" };
			toggle.isDalrilinSound = true;
			item.gameObject.SetActive(true);
			Host.Frame(Play.Frame);
			// With sound on, the sprite starts on the On texture; a tap turns sound off and shows
			// Off.
			Assert.Equal("On", toggle.sprite.CurrentSprite.name);
			Play.Tap("/F18Toggle");
			Assert.False(DalrilinAudio.Sound || toggle.IsOn);
			Assert.Equal("Off", toggle.sprite.CurrentSprite.name);

			var press = Fw.Button("F18Color");
			var color = press.gameObject.AddComponent<tk2dUIColorItem>();
			color.uiItem = press;
			color.sprite = press.GetComponent<tk2dSprite>();
			var label = new GameObject("Label").AddComponent<tk2dTextMesh>();
			label.transform.parent = press.transform;
			press.gameObject.SetActive(true);
			// Press and Release are called directly. Pressing tints the sprite and the child label
			// gray within 0.2 s, and releasing brings back white.
			press.Press(new tk2dUITouch());
			Play.Run(0.2f);
			Assert.Equal(Color.gray, color.sprite.color);
			Assert.Equal(Color.gray, label.color);
			press.Release();
			Play.Run(0.2f);
			Assert.Equal(Color.white, color.sprite.color);

			var stored = Fw.Button("F18Prefs");
			// The toggle button is added before the prefs item. With the stored value true,
			// activation shows it on, and a tap writes false back.
			stored.gameObject.AddComponent<tk2dUIToggleButton>().uiItem = stored;
			stored.gameObject.AddComponent<tk2dUIDalrilinPrefsItem>().key = "F18:Key";
			DalrilinPrefs.Bool["F18:Key"] = true;
			stored.gameObject.SetActive(true);
			Host.Frame(Play.Frame);
			Assert.True(stored.GetComponent<tk2dUIToggleButton>().IsOn);
			Play.Tap("/F18Prefs");
			Assert.False(DalrilinPrefs.Bool["F18:Key"]);
		}
		finally
		{
			DalrilinAudio.Sound = sound;
		}
	}

	[Fact]
	public void F18_DragClipAnimateAndViewportPlace()
	{
		Play.Load("2-LevelSelect");
		var item = Fw.Button("F18Drag");
		item.transform.position = new Vector3(0, 0, -60);
		item.GetComponent<BoxCollider>().size = new Vector3(1000, 1000, 1);
		var drag = item.gameObject.AddComponent<tk2dUIDragExItem>();
		drag.item = item;
		drag.transformDragged = item.transform;
		item.gameObject.SetActive(true);
		// Pressed at the screen centre, the pointer then moves by (100, −50), and the item follows
		// to (100, −50, −60).
		Host.MousePosition = new Vector3(640, 400, 0);
		item.Press(new tk2dUITouch());
		Host.MousePosition = new Vector3(740, 350, 0);
		Host.Frame(Play.Frame);
		Fw.Near(new Vector3(100, -50, -60), item.transform.localPosition);
		// With the pointer at 440, the item is expected at x −20 rather than −200. After release
		// and 2 s, it settles at x 0 while y stays −50.
		Host.MousePosition = new Vector3(440, 350, 0);
		Host.Frame(Play.Frame);
		Fw.Near(new Vector3(-20, -50, -60), item.transform.localPosition);
		item.Release();
		Play.Run(2f);
		Fw.Near(new Vector3(0, -50, -60), item.transform.localPosition);

		var clip = new GameObject("F18Clip").AddComponent<tk2dUIClipping>();
		var clipped = new Material();
		clip.Materials.Add(clipped);
		// _Clip holds the rect's centre and its half-size less the falloff: (100, 50) and (100 −
		// 10, 50 − 10).
		clip.Rect = new Rect(0, 0, 200, 100);
		clip.Falloff = 10f;
		Assert.Equal(10f, clipped.GetFloat("_Falloff"));
		Assert.Equal("(100.0, 50.0, 90.0, 40.0)", clipped.GetVector("_Clip").ToString());
		var user = new GameObject("F18Clipped");
		user.SetActive(false);
		user.AddComponent<MeshRenderer>();
		var part = user.AddComponent<tk2dUIClipped>();
		part.clipping = clip;
		part.materialClipped = clipped;
		var place = new GameObject("F18Place");
		place.SetActive(false);
		var viewport = place.AddComponent<tk2dViewportPosition>();
		// Viewport (1, 1) is the top-right corner, here world (640, 400); the offset gives (630,
		// 390), with z expected at 0.
		viewport.positionViewport = new Vector3(1, 1, 100);
		viewport.positionOffset = new Vector3(-10, -10, 0);
		var animator = new GameObject("F18Anim").AddComponent<tk2dUISpriteAnimator>();
		user.SetActive(true);
		place.SetActive(true);
		// With game time frozen, Time.deltaTime is zero, and that is what tk2dSpriteAnimator's
		// LateUpdate adds. A clip time near 0.5 s therefore shows that tk2dUISpriteAnimator
		// advances by other time.
		Time.timeScale = 0f;
		try
		{
			Play.Run(0.5f);
		}
		finally
		{
			Time.timeScale = 1f;
		}
		Assert.Same(clipped, user.renderer.material);
		Fw.Near(new Vector3(630, 390, 0), place.transform.position);
		Assert.InRange(animator.ClipTimeSeconds, 0.45f, 0.55f);
	}

	[Fact]
	public void F19_TapForTapFactory_AndroidImplementation_DrivesAdListener()
	{
		Play.Load("2-LevelSelect");
		// The factory returns the Android implementation.
		Assert.IsType<TapForTapAndroid>(TapForTapFactory.createTapForTap());
		Fw.Listen();
		Time.timeScale = 0.75f;
		try
		{
			// Showing through TapForTap logs the call and, unlike the ad views in F6, leaves the
			// time scale at 0.75 and audio unpaused.
			TapForTap.ShowInterstitial();
			Assert.True(Fw.Logged("TapForTapAndroid: ShowInterstitial"));
			Assert.Equal(0.75f, Time.timeScale);
			Assert.False(AudioListener.pause);
		}
		finally
		{
			Time.timeScale = 1f;
		}
	}
}
