// Rules, branches and error paths the framework jobs rest on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>In a new app domain the framework starts afresh; its first identify fails.</summary>
public class FreshStart : MarshalByRefObject
{
	/// <summary>
	/// Runs inside a new app domain, so the framework's statics start unset. It loads the level
	/// select, lets identify fail, then switches to the working URL it is given. It returns six
	/// flags in a fixed order: overlay dark on the first frame, request still held after the
	/// failure, request done, no error, identified, overlay hidden. The caller expects every one to
	/// be "True".
	/// </summary>
	public string Run(string url)
	{
		Fw.Listen();
		// Fw.ClosedUrl gives a loopback URL whose port was just released, so a request sent there
		// finds nothing listening.
		Scenes.Register(Fw.ClosedUrl(), "test-secret");
		Host.LoadScene("2-LevelSelect");
		Fw.Frames(1);
		var overlay = DalrilinOverlay.Instance.GetComponent<SpriteRenderer>();
		// Checked after a single frame: an alpha above 0.9 shows that the first fade-in starts
		// from a dark overlay.
		bool dark = overlay.color.a > 0.9f;
		var req = new DalrilinRequest();
		req["mode"] = "classic";
		req["limit"] = "1";
		var waiter = Waiter.For(req.Post("scores/get"));
		// Runs at least 60 frames, then keeps going until "Failed to identify" is logged, up to
		// 5000; the 1 ms sleep gives background network work real time between frames.
		for (int i = 0; i < 60 || (i < 5000 && !Fw.Logged("Failed to identify")); i++)
		{
			Fw.Frames(1);
			Thread.Sleep(1);
		}
		// True only if the request is still unfinished although identify has already failed, i.e.
		// it waits for identification.
		bool held = !waiter.done;
		// Pointing apiURL at the reachable server lets the retried identify succeed, after which
		// the held request may finish.
		DalrilinNet.Instance.apiURL = url;
		for (int i = 0; i < 5000 && !waiter.done; i++)
		{
			Fw.Frames(1);
			Thread.Sleep(1);
		}
		return dark + " " + held + " " + waiter.done + " " + (req.Error == null) + " " + DalrilinNet.IsIdentified + " " + !overlay.gameObject.activeSelf;
	}
}

/// <summary>In a new app domain no scene has woken and no interstitial is initialised.</summary>
public class FreshStatics : MarshalByRefObject
{
	/// <summary>
	/// Registers two scenes whose DalrilinScene lists nothing to preload, and a loader that lists
	/// F10Listed. F10Empty is loaded first, so a scene with an empty list wakes before the loader.
	/// The caller expects "1 True": progress complete, and the listed scene present as a root.
	/// </summary>
	public string Scenes()
	{
		foreach (string scene in new[] { "F10Empty", "F10Listed" })
		{
			string name = scene;
			Host.RegisterScene(name, delegate { new GameObject(name).AddComponent<DalrilinScene>().scenesToPreLoad = new string[0]; });
		}
		Host.RegisterScene("F10Loader", delegate { new GameObject("F10Loader").AddComponent<DalrilinScene>().scenesToPreLoad = new[] { "F10Listed" }; });
		Host.LoadScene("F10Empty");
		Application.LoadLevelAdditive("F10Loader");
		Fw.Frames(5);
		return DalrilinScene.Progress + " " + (GameObject.Find("/F10Listed") != null);
	}

	/// <summary>
	/// Initializes with an empty ad unit id; the caller expects "True False": the missing id is
	/// logged and no show() call is logged.
	/// </summary>
	public string Interstitial()
	{
		Fw.Listen();
		AdMobInterstitial.Initialize("", false);
		AdMobInterstitial.Show();
		return Fw.Logged("Missing Ad Unit ID") + " " + Fw.Logged("show()");
	}
}

public class FrameworkFaultTests
{
	/// <summary>
	/// Each call gets a new app domain with the current setup, so static state such as a woken
	/// scene or an initialised interstitial starts unset. FreshStatics derives from
	/// MarshalByRefObject, so the call runs in that domain through a proxy and only the string
	/// result comes back. The domain is unloaded even when the call throws.
	/// </summary>
	static string Fresh(Func<FreshStatics, string> call)
	{
		var domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
		try
		{
			return call((FreshStatics)domain.CreateInstanceAndUnwrap(typeof(FreshStatics).Assembly.FullName, typeof(FreshStatics).FullName));
		}
		finally
		{
			AppDomain.Unload(domain);
		}
	}

	[Fact]
	public void F1_Clear_EmptiesLocalOnly_SharedClearEmptiesShared()
	{
		Play.Load("2-LevelSelect");
		var prefs = DalrilinPrefs.Instance;
		// Copies taken before the test, so the finally block can write the earlier local and
		// shared entries back and save them for later tests.
		var local = new Hashtable(prefs.data);
		var shared = new Hashtable(prefs.sharedData);
		try
		{
			DalrilinPrefs.Int["F1:Gone"] = 1;
			DalrilinPrefs.Shared.Int["F1:Kept"] = 2;
			DalrilinPrefs.Save();
			// Only the local table is expected to empty; the shared value 2 survives.
			DalrilinPrefs.Clear();
			Assert.Equal(2, DalrilinPrefs.Shared.Int["F1:Kept"]);
			// Reloading after the earlier save still gives an empty local table, so Clear's effect
			// reaches the saved file and not only memory.
			DalrilinPrefs.Load();
			Assert.Empty(prefs.data);
			Assert.Equal(2, DalrilinPrefs.Shared.Int["F1:Kept"]);
			// Shared.Clear is the separate step that empties the shared table, again checked after
			// a reload.
			DalrilinPrefs.Shared.Clear();
			DalrilinPrefs.Load();
			Assert.Empty(prefs.sharedData);
		}
		finally
		{
			foreach (DictionaryEntry entry in local)
			{
				prefs.data[entry.Key] = entry.Value;
			}
			foreach (DictionaryEntry entry in shared)
			{
				prefs.sharedData[entry.Key] = entry.Value;
			}
			DalrilinPrefs.Save();
		}
	}

	[Fact]
	public void F1_FailedSave_KeepsTheLastSavedFile()
	{
		Play.Load("2-LevelSelect");
		DalrilinPrefs.Int["F1:Saved"] = 5;
		DalrilinPrefs.Save();
		// An anonymous type is not marked Serializable, so this save is expected to fail; the load
		// must then give back the earlier save, with 5 kept and the object key absent.
		DalrilinPrefs.Object["F1:Unserializable"] = new { F1 = 1 };
		DalrilinPrefs.Save();
		DalrilinPrefs.Load();
		Assert.Equal(5, DalrilinPrefs.Int["F1:Saved"]);
		Assert.Null(DalrilinPrefs.Object["F1:Unserializable"]);
	}

	[Fact]
	public void F1_SetWhileSaving_SavesWithoutError()
	{
		Play.Load("2-LevelSelect");
		// Listen comes before the thread starts, so a message from either thread is captured.
		Fw.Listen();
		DalrilinPrefs.Int["F1:Busy"] = 0;
		// A background thread saves 300 times while this thread keeps writing the same key with a
		// rising value until the saver ends; no logged message may contain "Exception".
		var saver = new Thread(delegate() { for (int i = 0; i < 300; i++) DalrilinPrefs.Save(); });
		saver.Start();
		for (int n = 1; saver.IsAlive; n++)
		{
			DalrilinPrefs.Int["F1:Busy"] = n;
		}
		Assert.False(Fw.Logged("Exception"));
	}

	[Fact]
	public void F3_ErrorReplyAndTransportFailure_ReportedAsError()
	{
		Play.Load("2-LevelSelect");
		Fw.Identified();
		var refused = new DalrilinRequest();
		// An unknown path gets an error reply from the server: Error carries its message and Text
		// still holds the reply body.
		Fw.Await(refused.Post("nowhere"));
		Assert.Equal("Unknown path: nowhere", refused.Error);
		Assert.NotNull(refused.Text);
		var net = DalrilinNet.Instance;
		string url = net.apiURL;
		var down = new DalrilinRequest();
		try
		{
			// Swapping in a closed URL makes the transport itself fail; the finally block puts the
			// working URL back even if Await throws.
			net.apiURL = Fw.ClosedUrl();
			Fw.Await(down.Post("identify"));
		}
		finally
		{
			net.apiURL = url;
		}
		// A transport failure is expected to give an Error, no Text, and a UnityException on
		// reading Xml.
		Assert.NotNull(down.Error);
		Assert.Null(down.Text);
		Assert.Throws<UnityException>(delegate { return down.Xml; });
	}

	[Fact]
	public void F3_FreshStart_RequestHeldUntilIdentified_IdentifyRetried_FirstFadeIn()
	{
		Play.Load("2-LevelSelect");
		// The working URL is read here and handed to the fresh domain, which switches to it only
		// after its first identify fails.
		string url = DalrilinNet.Instance.apiURL;
		string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		// Environment variables are process-wide, so the new domain created next sees
		// GAME_DATA_DIR set to a "fresh" subfolder of Play.DataDir; the old value is restored in
		// finally.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Play.DataDir, "fresh"));
		var domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
		try
		{
			var fresh = (FreshStart)domain.CreateInstanceAndUnwrap(typeof(FreshStart).Assembly.FullName, typeof(FreshStart).FullName);
			Assert.Equal("True True True True True True", fresh.Run(url));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			AppDomain.Unload(domain);
		}
	}

	/// <summary>Another player, straight through the server's API.</summary>
	internal static void Seed(string udid, string scores)
	{
		// Identifies the player, then submits its scores; only the submit payload carries the
		// scores query.
		foreach (string path in new[] { "identify", "scores/submit" })
		{
			// The token is the ToSHA1 hex of a fixed prefix, the udid and a trailing "1". The
			// payload is then Base64-encoded and URL-escaped into the request form field.
			string payload = "appID=1&udid=" + udid + (path == "identify" ? "" : scores) + "&time=1&accessToken=" + ("1test-secret" + udid + "1").ToSHA1();
			using (var web = new WebClient())
			{
				// A null proxy makes WebClient connect straight to the local server without a
				// proxy lookup.
				web.Proxy = null;
				// Any reply containing "<error>" fails the test.
				Assert.DoesNotContain("<error>", web.UploadString(DalrilinNet.Instance.apiURL + path, "request=" + Uri.EscapeDataString(payload.ToBase64())));
			}
		}
	}

	[Fact]
	public void F4_Places_SuffixesFromServerRanking_AutoRefreshed()
	{
		Play.Load("2-LevelSelect");
		Play.Until(delegate { return DalrilinHighscore.IsReady && Fw.Position("endless") > 0; });
		// A random six-character suffix gives a mode with no earlier scores, so after n seeded
		// players the local player is expected at position n + 1.
		string mode = "f4" + Guid.NewGuid().ToString("N").Substring(0, 6);
		var modes = DalrilinHighscore.Instance.gameModes;
		modes.Add(mode);
		try
		{
			var places = new List<string>();
			// Worked through the expected list: n = 0, 1 and 2 give 1st, 2nd and 3rd. n = 10, 11
			// and 12 give 11th, 12th and 13th, so the teens take "th" although they end in 1, 2
			// and 3. n = 20 gives 21st.
			for (int n = 0; n <= 20; n++)
			{
				if (n > 0)
				{
					Seed(mode + n, "&" + mode + "=100");
				}
				if (n == 20)
				{
					// At n = 20 no Refresh call is made: the place must arrive through the
					// automatic refresh, with game time running 1000 times faster.
					Time.timeScale = 1000f;
				}
				else if (Array.IndexOf(new[] { 0, 1, 2, 10, 11, 12 }, n) < 0)
				{
					// Other values of n only add seeded players, without a check.
					continue;
				}
				else
				{
					DalrilinHighscore.Refresh();
				}
				Play.Until(delegate { return Fw.Position(mode) == n + 1; });
				places.Add(DalrilinHighscore.Mode[mode].Player.Place);
			}
			Assert.Equal(new[] { "1st", "2nd", "3rd", "11th", "12th", "13th", "21st" }, places);
		}
		finally
		{
			// The mode list and the time scale are put back even when an assert fails.
			modes.Remove(mode);
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void F4_Refresh_KeepsEveryModeReadableWhileItRuns()
	{
		Play.Load("2-LevelSelect");
		Play.Until(delegate { return DalrilinHighscore.IsReady && Fw.Position("endless") > 0; });
		Fw.Listen();
		DalrilinHighscore.Refresh();
		// Unlike Fw.Mode, this reads DalrilinHighscore.Mode directly without catching
		// ArgumentOutOfRangeException, so endless must stay readable at every poll while the
		// refresh runs.
		Play.Until(delegate { return DalrilinHighscore.Mode["endless"].Player.Position > 0 && Fw.Logged("endless request: OK."); });
	}

	[Fact]
	public void F4_RefreshIntervalZero_StopsAutoRefreshing()
	{
		Play.Load("2-LevelSelect");
		Play.Until(delegate { return DalrilinHighscore.IsReady; });
		var highscore = DalrilinHighscore.Instance;
		Fw.Listen();
		// With the interval at zero and game time 1000 times faster, 400 frames must pass with no
		// "request: OK." logged.
		highscore.refreshInterval = 0f;
		Time.timeScale = 1000f;
		try
		{
			for (int i = 0; i < 400; i++)
			{
				Host.Frame(Play.Frame);
				Thread.Sleep(2);
			}
		}
		finally
		{
			highscore.refreshInterval = 3600f;
			Time.timeScale = 1f;
		}
		Assert.False(Fw.Logged("request: OK."));
		// Back on an interval, the next pass refreshes at once.
		Play.Until(delegate { return Fw.Logged("endless request: OK."); });
	}

	[Fact]
	public void F5_FailedFlushKeepsEvents_GoodFlushRemovesOnlySent()
	{
		Play.Load("2-LevelSelect");
		Fw.Identified();
		var net = DalrilinNet.Instance;
		string url = net.apiURL;
		// Game time stays frozen for the test and is set back to 1 in finally.
		Time.timeScale = 0f;
		try
		{
			// The list instance is kept to the end; the last assert checks that the prefs still
			// hold this same list.
			var log = (IList)DalrilinPrefs.Object["DalrilinAnalytics:Log"];
			// Same-named events that other tests left go one a flush.
			while (log.Count > 0)
			{
				Fw.Listen();
				DalrilinAnalytics.Flush();
				Play.Until(delegate { return Fw.Logged("Logged."); });
			}
			DalrilinAnalytics.Log("F5Kept");
			int count = log.Count;
			Fw.Listen();
			net.apiURL = Fw.ClosedUrl();
			DalrilinAnalytics.Flush();
			// A flush against the closed URL must keep every event: the count is compared with the
			// one before.
			Play.Until(delegate { return Fw.Logged("Failed to send event data"); });
			Assert.Equal(count, log.Count);
			net.apiURL = url;
			DalrilinAnalytics.Flush();
			// Logged while the good flush is in flight, so exactly this event must remain when it
			// finishes: a flush removes only what it sent.
			DalrilinAnalytics.Log("F5Later");
			Play.Until(delegate { return Fw.Logged("DalrilinAnalytics: Logged."); });
			Assert.Single(log);
			Assert.Same(log, DalrilinPrefs.Object["DalrilinAnalytics:Log"]);
		}
		finally
		{
			net.apiURL = url;
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void F5_OverlappingFlushesAndSameNamedEvents_LoseNoEvent()
	{
		Play.Load("2-LevelSelect");
		Fw.Identified();
		var net = DalrilinNet.Instance;
		string url = net.apiURL;
		Time.timeScale = 0f;
		try
		{
			Fw.Listen();
			DalrilinAnalytics.Log("F5First");
			// The first flush is still in flight when F5Second is logged, and the second flush
			// goes to the closed URL and fails. F5Second must survive that failure and reach the
			// server later.
			DalrilinAnalytics.Flush();
			DalrilinAnalytics.Log("F5Second");
			net.apiURL = Fw.ClosedUrl();
			DalrilinAnalytics.Flush();
			net.apiURL = url;
			Play.Until(delegate { return Fw.Logged("Logged.") && Fw.Logged("Failed to send event data"); });
			// Two events share a name and a key; both values must reach the server, in order "1"
			// then "2", over the two flushes.
			DalrilinAnalytics.Log("F5Twice", new Dictionary<string, string> { { "n", "1" } });
			DalrilinAnalytics.Log("F5Twice", new Dictionary<string, string> { { "n", "2" } });
			for (int i = 0; i < 2; i++)
			{
				Fw.Listen();
				DalrilinAnalytics.Flush();
				Play.Until(delegate { return Fw.Logged("Logged."); });
			}
		}
		finally
		{
			net.apiURL = url;
			Time.timeScale = 1f;
		}
		// The server's stored data comes back as XML from G.Server(); each event key has the form
		// e[Name][param].
		var data = new System.Xml.XmlDocument();
		data.LoadXml(G.Server());
		Assert.NotNull(data.SelectSingleNode("//event[@key='e[F5Second]']"));
		var twice = new List<string>();
		foreach (System.Xml.XmlNode node in data.SelectNodes("//event[@key='e[F5Twice][n]']"))
		{
			twice.Add(node.InnerText);
		}
		Assert.Equal(new[] { "1", "2" }, twice);
	}

	/// <summary>"A" AdMob, "T" TapForTap or "-" none, once no Chartboost one is cached.</summary>
	static string Interstitial(int sinceLast)
	{
		// Showing once uses up an interstitial that is already cached, so the call checked below
		// goes elsewhere.
		if (Chartboost.CBBinding.hasCachedInterstitial(null))
		{
			DalrilinAd.ShowInterstitial();
		}
		// Rewinds DalrilinAd:LastTime to sinceLast seconds ago, then classifies the show by which
		// log line appears.
		DalrilinPrefs.Int["DalrilinAd:LastTime"] = DateTimeExt.Timestamp - sinceLast;
		Fw.Listen();
		DalrilinAd.ShowInterstitial();
		return Fw.Logged("Interstitial.show()") ? "A" : Fw.Logged("TapForTapAndroid: ShowInterstitial") ? "T" : "-";
	}

	[Fact]
	public void F6_InterstitialInterval_GrowsBySqrt2_StopsAt660_ResetsAfterAnHour()
	{
		Play.Load("2-LevelSelect");
		string seen = "";
		// Worked against the expected string: 3601 is past an hour and shows. 38 is refused and 45
		// shows; 55 is refused and 62 shows; 80 is refused and 86 shows. 120 through 470 all show.
		// 655 is refused but 665 shows twice, so the growth stops there. 3601 resets the interval,
		// so 45 shows again.
		foreach (int since in new[] { 3601, 38, 45, 55, 62, 80, 86, 120, 170, 240, 335, 470, 655, 665, 665, 3601, 45 })
		{
			seen += Interstitial(since) == "-" ? "-" : "+";
		}
		Assert.Equal("+-+-+-++++++-++++", seen);
	}

	[Fact]
	public void F6_Interstitials_ThreeAdMobPerTapForTap()
	{
		Play.Load("2-LevelSelect");
		string seen = "";
		for (int i = 0; i < 8; i++)
		{
			seen += Interstitial(4000);
		}
		// With this argument order, seen is the substring to find in the 12-letter pattern. The 8
		// results therefore pass whatever point of the three-to-one rotation they start at, e.g.
		// "ATAAATAA".
		Assert.Contains(seen, "AAATAAATAAAT");
	}

	static bool Popup(int sinceLast)
	{
		DalrilinPrefs.Int["DalrilinAd:LastTime"] = DateTimeExt.Timestamp - sinceLast;
		DalrilinAd.ShowPopup();
		return DalrilinAd.IsPopupActive;
	}

	/// <summary>
	/// 0.6 s lets the slide-out finish before the next check.
	/// </summary>
	static void HidePopup()
	{
		DalrilinAd.HidePopup();
		Play.Run(0.6f);
	}

	[Fact]
	public void F6_Popup_SlidesIn_ShowsEverySecondCall_RefusalsDoNotCount()
	{
		Play.Load("2-LevelSelect");
		var popup = DalrilinAd.Instance.adMobPopup.transform;
		if (DalrilinAd.IsPopupActive)
		{
			HidePopup();
		}
		try
		{
			// One of two calls is expected to show, since only every second accepted call does.
			Assert.True(Popup(40) || Popup(40));
			Play.Run(0.6f);
			// Slid in, the popup rests at y = -150; once hidden, it waits off screen at y = -800.
			Fw.Near(new Vector3(0, -150, 0), popup.localPosition);
			HidePopup();
			Assert.False(DalrilinAd.IsPopupActive);
			Fw.Near(new Vector3(0, -800, 0), popup.localPosition);
			string seen = "";
			// Worked through "--+--+": 5 s is too soon, so it is refused and not counted. The
			// first 40 is then still the odd call and is refused; the second shows. Offline the
			// call is refused and not counted, so the next 40 is refused again and the one after
			// shows.
			seen += Popup(5) ? "+" : "-";
			seen += Popup(40) ? "+" : "-";
			seen += Popup(40) ? "+" : "-";
			HidePopup();
			// Also restored in finally, so later tests keep a network.
			Host.Reachability = NetworkReachability.NotReachable;
			seen += Popup(40) ? "+" : "-";
			Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			seen += Popup(40) ? "+" : "-";
			seen += Popup(40) ? "+" : "-";
			HidePopup();
			Assert.Equal("--+--+", seen);
		}
		finally
		{
			Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void F6_AdViews_PauseKeepsFirstScale_DimThenRestore()
	{
		Play.Load("2-LevelSelect");
		var ad = DalrilinAd.Instance;
		// Starting from 0.5 lets the restored scale be told apart from both 0 and 1.
		Time.timeScale = 0.5f;
		try
		{
			ad.OnTapJoyViewOpened(TapjoyViewType.Offerwall);
			var dim = GameObject.Find("/Dalrilin/OverlayCamera").GetComponent<SpriteRenderer>();
			Assert.Equal(0.5f, dim.color.a);
			Assert.True(Time.timeScale == 0f && AudioListener.pause);
			// Another view's show and dismiss during the offerwall pause must bring back the first
			// saved scale, 0.5, not the 0 set by the pause.
			ad.OnShow();
			ad.OnDismiss();
			Assert.Equal(0.5f, Time.timeScale);
			Assert.False(AudioListener.pause);
			ad.OnTapJoyViewClosed(TapjoyViewType.Offerwall);
			Play.Run(0.6f);
			Assert.False(dim.gameObject.activeSelf);
		}
		finally
		{
			Time.timeScale = 1f;
			AudioListener.pause = false;
		}
	}

	[Fact]
	public void F7_InterstitialWithoutId_ShowsNothing()
	{
		Assert.Equal("True False", Fresh(delegate(FreshStatics fresh) { return fresh.Interstitial(); }));
	}

	[Fact]
	public void F9_ReloadedScenePopup_TakesThePlaceOfTheOldOne()
	{
		// Each load builds a new F9Reloaded popup, and Hide by name must reach the current one.
		// GameObject.Find skips inactive objects, so null means no active F9Reloaded root remains.
		Host.RegisterScene("F9Scene", delegate { new GameObject("F9Reloaded").AddComponent<DalrilinPopup>(); });
		Play.Load("F9Scene");
		Play.Load("F9Scene");
		DalrilinPopup.Hide("F9Reloaded");
		Play.Run(0.6f);
		Assert.Null(GameObject.Find("/F9Reloaded"));
	}

	[Fact]
	public void F10_SceneWithoutListWakingFirst_LeavesPreloadToTheLoader()
	{
		Assert.Equal("1 True", Fresh(delegate(FreshStatics fresh) { return fresh.Scenes(); }));
	}

	/// <summary>
	/// Reads the colour from whichever component kind the F12 theory created; anything else is
	/// taken as a TextMesh.
	/// </summary>
	static Color ColorOf(Component target)
	{
		if (target is tk2dBaseSprite)
		{
			return ((tk2dBaseSprite)target).color;
		}
		if (target is tk2dTextMesh)
		{
			return ((tk2dTextMesh)target).color;
		}
		return target is SpriteRenderer ? ((SpriteRenderer)target).color : ((TextMesh)target).color;
	}

	/// <summary>
	/// kind picks the colour target and, through kind % 2, whether Colorize runs on real time.
	/// </summary>
	[Theory]
	[InlineData(DalrilinLerp.Type.Linear, 0.5f, 0)]
	[InlineData(DalrilinLerp.Type.Acceleration, 0.25f, 1)]
	[InlineData(DalrilinLerp.Type.Deceleration, 0.75f, 2)]
	[InlineData(DalrilinLerp.Type.Smooth, 0.5f, 3)]
	public void F12_EachCurve_HalfwayFraction_EndsExactlyOnTarget(DalrilinLerp.Type type, float half, int kind)
	{
		Play.Load("2-LevelSelect");
		var to = new Vector3(100.3f, -7.7f, 5f);
		var real = new GameObject("F12Real").transform;
		var game = new GameObject("F12Game").transform;
		// Real-time and game-time moves run side by side at time scale 1, so both reach the same
		// point; with the sixth argument false, the target's z of 5 is reached too.
		DalrilinLerp.Move(real, Vector3.zero, to, type, 0.5f, false, true);
		game.Move(Vector3.zero, to, type, 0.5f, false, false);
		var go = new GameObject("F12Color");
		Component target = kind == 0 ? (Component)go.AddComponent<tk2dSprite>() : kind == 1 ? (Component)go.AddComponent<tk2dTextMesh>()
			: kind == 2 ? (Component)go.AddComponent<SpriteRenderer>() : go.AddComponent<TextMesh>();
		DalrilinLerp.Colorize(target, Color.black, Color.white, type, 0.5f, kind % 2 == 0);
		// After 15 frames each value is expected at the curve's halfway fraction, e.g.
		// Acceleration at 0.25 × 100.3 ≈ 25.08 within 0.05, and red at 0.25 within 0.01.
		Fw.Frames(15);
		Assert.InRange(real.localPosition.x, half * 100.3f - 0.05f, half * 100.3f + 0.05f);
		Assert.InRange(game.localPosition.x, half * 100.3f - 0.05f, half * 100.3f + 0.05f);
		Assert.InRange(ColorOf(target).r, half - 0.01f, half + 0.01f);
		Fw.Frames(20);
		// After 20 more frames every value must equal its target exactly, and each DalrilinLerp
		// must be gone.
		Assert.Equal(to, real.localPosition);
		Assert.Equal(to, game.localPosition);
		Assert.Equal(Color.white, ColorOf(target));
		Assert.True(real.GetComponent<DalrilinLerp>() == null && game.GetComponent<DalrilinLerp>() == null && go.GetComponent<DalrilinLerp>() == null);
	}

	/// <summary>
	/// Builds a mesh from the outline and returns the triangle indices that the Triangulate
	/// extension sets.
	/// </summary>
	static int[] Triangles(params Vector3[] outline)
	{
		var mesh = new Mesh();
		mesh.vertices = outline;
		mesh.Triangulate();
		return mesh.triangles;
	}

	[Fact]
	public void F16_Triangulate_ClipsEarsOfClockwiseOutlines()
	{
		Play.Load("2-LevelSelect");
		// In the order (0,0), (0,1), (1,1), (1,0) the square runs clockwise and is cut as a fan
		// from vertex 0. The second outline is a dart notched at (1,1) and is expected as
		// triangles 1-2-3 then 1-3-0.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, Triangles(new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0)));
		Assert.Equal(new[] { 1, 2, 3, 1, 3, 0 }, Triangles(new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(2, 0, 0), new Vector3(1, 1, 0)));
		Fw.Listen();
		// The same square given counterclockwise yields no triangles and logs "Infinite loop
		// detected.".
		Assert.Empty(Triangles(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0)));
		Assert.True(Fw.Logged("Infinite loop detected."));
	}

	/// <summary>
	/// The first two rows cross the square's diagonals, either way round, at (1, 1). The third pair
	/// is parallel, both of slope 1. In the fourth the lines would meet at (2, 2), past the end of
	/// the segment from (0,0) to (1,1), so NaN marks that segments do not meet.
	/// </summary>
	[Theory]
	[InlineData(0f, 0f, 2f, 2f, 0f, 2f, 2f, 0f, 1f, 1f)]
	[InlineData(2f, 2f, 0f, 0f, 2f, 0f, 0f, 2f, 1f, 1f)]
	[InlineData(0f, 0f, 2f, 2f, 0f, 1f, 2f, 3f, float.NaN, float.NaN)]
	[InlineData(0f, 0f, 1f, 1f, 0f, 4f, 4f, 0f, float.NaN, float.NaN)]
	public void F16_Line2LineIntersect_PointOrNaN(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy, float x, float y)
	{
		var hit = MathExt.Line2LineIntersect(new Vector2(ax, ay), new Vector2(bx, by), new Vector2(cx, cy), new Vector2(dx, dy));
		Assert.Equal(x, hit.x);
		Assert.Equal(y, hit.y);
	}

	[Fact]
	public void F16_CircleWrapSplineAndTriangleTests()
	{
		// The first two segments pass through the unit circle at the origin. The third runs at y =
		// 5. The fourth lies on the x-axis but stops at x = -3, so only the segment, not its line,
		// counts.
		Assert.True(MathExt.Line2CircleIntersect(new Vector2(-2, 0), new Vector2(2, 0), Vector2.zero, 1f));
		Assert.True(MathExt.Line2CircleIntersect(new Vector2(0, -2), new Vector2(0, 2), Vector2.zero, 1f));
		Assert.False(MathExt.Line2CircleIntersect(new Vector2(-2, 5), new Vector2(2, 5), Vector2.zero, 1f));
		Assert.False(MathExt.Line2CircleIntersect(new Vector2(-5, 0), new Vector2(-3, 0), Vector2.zero, 1f));
		// 550 − 720 = −170; likewise 3π/2 − 2π = −π/2.
		Assert.Equal(-170f, MathExt.Wrap180(550f));
		Assert.Equal(-Mathf.PI / 2, MathExt.WrapPI(3 * Mathf.PI / 2), 4);
		Vector3 p0 = new Vector3(0, 0, 0), p1 = new Vector3(1, 2, 0), p2 = new Vector3(3, 3, 0), p3 = new Vector3(4, 0, 0);
		Fw.Near(p1, MathExt.CubicInterpolate(p0, p1, p2, p3, 0f));
		Fw.Near(p2, MathExt.CubicInterpolate(p0, p1, p2, p3, 1f));
		// The midpoint matches the Catmull-Rom formula through p1 and p2: for y, 0.5 × (4 + 1.5 +
		// 0.5 − 0.375) = 2.8125, and x comes to 2.
		Fw.Near(new Vector3(2f, 2.8125f, 0), MathExt.CubicInterpolate(p0, p1, p2, p3, 0.5f));
		// (1, 1) lies inside because 1 + 1 < 3; (2, 2) lies past the hypotenuse because 2 + 2 > 3.
		Assert.True(MathExt.IsPointInsideTriangle(new Vector3(1, 1, 0), p0, new Vector3(0, 3, 0), new Vector3(3, 0, 0)));
		Assert.False(MathExt.IsPointInsideTriangle(new Vector3(2, 2, 0), p0, new Vector3(0, 3, 0), new Vector3(3, 0, 0)));
	}

	[Fact]
	public void F16_DateTimeRoundTrip_AndStringDigests()
	{
		var time = new DateTime(2014, 5, 6, 7, 8, 9);
		Assert.Equal(time, DateTimeExt.FromUnixTime(time.ToUnixTime()));
		// 86400 seconds after the epoch is exactly one day later.
		Assert.Equal(0, DateTimeExt.Epoch.ToUnixTime());
		Assert.Equal(DateTimeExt.Epoch.AddDays(1), DateTimeExt.FromUnixTime(86400));
		Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", "abc".ToSHA1());
		// ToSHA1 is expected to give a lowercase hex digest, and ToBase64 standard Base64.
		Assert.Equal("YWJj", "abc".ToBase64());
	}
}
