/*
 * Holds the helpers that the game tests share, plus the main scenario tests. G wraps the Play and
 * Host harness: it opens levels from the level select, finds creatures whose body collider is
 * enabled and taps them, picks audio sources by clip, and reads the server's stored XML to count
 * analytics events and find names. Ready and SignIn bring the menu and the server to a known state
 * before a test acts. GameTests then drives each screen and creature from a fresh scene load and
 * asserts on transforms, sprites, texts, prefs and those server counts, restoring any shared hook
 * or static in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames;
using GooglePlayGames.Android;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers of the game's tests: levels opened from the level select, creatures found in their holes,
/// sounds on the Dalrilin prefab and what the server stand-in keeps.
/// </summary>
static class G
{
	/// <summary>
	/// Both prefixes end in a slash because tests append child names directly.
	/// </summary>
	public const string PlayGamesPath = "/Menu/Buttons/UpperRightAnchor/PlayGames/";
	public const string Highscores = "/Menu/Score/LeftBoard/Highscores/";

	public static LevelManager M
	{
		get
		{
			// Fails here when no level is loaded, instead of returning whatever instance
			// LevelManager still holds.
			Assert.NotNull(GameObject.Find("/Level"));
			return LevelManager.Instance;
		}
	}

	/// <summary>
	/// Opens level n from the level select and runs its first frame; the tutorial is done unless wanted.
	/// </summary>
	public static void Level(int n, bool tutorial = false)
	{
		Play.Load("2-LevelSelect");
		// The pref is the inverse of the wanted tutorial. True marks the tutorial as done, so the
		// level starts without tips.
		DalrilinPrefs.Bool["Level 1 Tutorial"] = !tutorial;
		Play.Tap("/LevelSelect/Levels/Level " + n);
		Play.Until(() => GameObject.Find("/Level") != null);
		Host.Frame(Play.Frame);
	}

	/// <summary>
	/// Path of a creature of the kind that is up and not hit yet, or null.
	/// </summary>
	public static string Up(string kind)
	{
		var holes = GameObject.Find("/Level/Holes");
		// Holes are named "Hole 1" upward. The loop tries those names up to the child count and
		// returns the first clone whose body collider is enabled. A hit disables that collider, as
		// G10_MoleHit checks, so a hit creature is skipped.
		for (int i = 1; holes != null && i <= holes.transform.childCount; i++)
		{
			var body = holes.transform.Find("Hole " + i + "/" + kind + "(Clone)/Body");
			if (body != null && body.collider.enabled)
			{
				return "/Level/Holes/Hole " + i + "/" + kind + "(Clone)";
			}
		}
		return null;
	}

	/// <summary>
	/// Waits for a creature of the kind and taps it; returns its path.
	/// </summary>
	public static string Hit(string kind)
	{
		string path = null;
		Play.Until(() => (path = Up(kind)) != null);
		Play.Tap(path + "/Body");
		return path;
	}

	public static string HoleOf(string creature)
	{
		// Drops the last path segment. For example, "/Level/Holes/Hole 3/Mole(Clone)" gives
		// "/Level/Holes/Hole 3".
		return creature.Substring(0, creature.LastIndexOf('/'));
	}

	/// <summary>
	/// The newest float text over the creature's hole.
	/// </summary>
	public static string Float(string creature)
	{
		string text = null;
		// Later matches overwrite earlier ones, so the result is the last FloatText mesh in child
		// order, or null if there is none.
		foreach (var mesh in GameObject.Find(HoleOf(creature)).GetComponentsInChildren<tk2dTextMesh>())
		{
			if (mesh.name == "FloatText")
			{
				text = mesh.text;
			}
		}
		return text;
	}

	public static int Holes()
	{
		return GameObject.Find("/Level/Holes").transform.childCount;
	}

	public static List<AudioSource> Sounds(string clip)
	{
		var list = new List<AudioSource>(GameObject.Find("/Dalrilin/DalrilinAudio").GetComponents<AudioSource>());
		// Keeps only the sources on DalrilinAudio whose clip has this name. The list may hold
		// several sources, which G10 uses to count plays.
		list.RemoveAll(s => s.clip.name != clip);
		return list;
	}

	/// <summary>
	/// The server's data file, read with write sharing: the server saves it on its own thread, and Mono
	/// refuses that save, after emptying the file, while the file is open here without it.
	/// </summary>
	public static string Server()
	{
		string file = Path.Combine(Play.DataDir, "server.xml");
		if (!File.Exists(file))
		{
			// No file yet means the server has stored nothing, so every event count is 0.
			return "";
		}
		using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
		{
			return reader.ReadToEnd();
		}
	}

	/// <summary>
	/// Analytics events of that name the server has got.
	/// </summary>
	public static int Sent(string evt)
	{
		// Counts the text key="e[name]" in the XML, escaped so the brackets match literally. For
		// example, Sent("Quit") counts key="e[Quit]".
		return Regex.Matches(Server(), Regex.Escape("key=\"e[" + evt + "]\"")).Count;
	}

	public static void AssertSent(string evt, int before)
	{
		// The flush sends events already queued. The wait then ends only once the server count
		// passes the value taken earlier.
		DalrilinAnalytics.Flush();
		Play.Until(() => Sent(evt) > before);
	}

	/// <summary>
	/// The menu with the player identified (so a name set now is not overwritten by the first reply), the
	/// scores synced and the highscores of every mode there for a while (a refresh drops all modes but the
	/// first until its last reply).
	/// </summary>
	public static void Ready()
	{
		Play.Load("1-Menu");
		int calm = 0;
		// calm counts the frames in a row where the player is identified and everything is
		// complete, and any other frame resets it to 0. Until returns on the 151st such frame in a
		// row.
		Play.Until(() => (calm = DalrilinNet.IsIdentified && Complete() ? calm + 1 : 0) > 150);
	}

	static bool Complete()
	{
		try
		{
			// Unset sync prefs count as synced. Any ArgumentOutOfRangeException from these reads,
			// such as asking for a mode that is not there, counts as not complete.
			return DalrilinHighscore.IsReady && DalrilinHighscore.Mode["endless"] != null
				&& DalrilinPrefs.Bool["DalrilinHighscore:classicSync", true] && DalrilinPrefs.Bool["DalrilinHighscore:endlessSync", true];
		}
		catch (ArgumentOutOfRangeException)
		{
			return false;
		}
	}

	/// <summary>
	/// Opens the menu after a successful sign-in, so that it signs in as user by itself, and waits until the
	/// server carries the name.
	/// </summary>
	public static void SignIn(string user, string name, bool nameTaken)
	{
		Environment.SetEnvironmentVariable("PLAYGAMES_USER", user);
		// The name goes to the server before the sign-in's own rename, each awaited: requests race otherwise.
		DalrilinPrefs.Shared.String["Dalrilin:Name"] = name;
		var rename = new DalrilinRequest();
		rename["username"] = name;
		Fw.Await(rename.Post("identify"));
		// nameTaken presets PlayGamesNameChanged. The G7 tests show that this flag, together with
		// the stored name being Guest, decides whether the sign-in renames the player.
		DalrilinPrefs.Bool["PlayGamesNameChanged"] = nameTaken;
		DalrilinPrefs.Bool["PlayGamesAuth"] = true;
		Play.Load("1-Menu");
		// Waits for whichever name is current, so the server has caught up with the sign-in's own
		// rename if it made one.
		Play.Until(() => Server().Contains("name=\"" + Dalrilin.Name + "\""));
	}

	/// <summary>
	/// A GameDirectPlay in the current scene, which has no /Level; its load runs with the next frame.
	/// </summary>
	public static void DirectPlay(int level)
	{
		var go = new GameObject("Game");
		// Unity runs Awake of a component added to an inactive object only when the object is
		// activated, so level is already set when the component first runs.
		go.SetActive(false);
		go.AddComponent<GameDirectPlay>().level = level;
		go.SetActive(true);
		Host.Frame(Play.Frame);
	}
}

public class GameTests
{
	[Fact]
	public void G1_Boot_MigratesOldPrefsThenOpensMenu()
	{
		G.Ready();
		// Old values 1000 above the current totals make migrated numbers stand out from values
		// already there.
		int classic = DalrilinPrefs.Int["DalrilinHighscore:classic", 0] + 1000;
		int endless = DalrilinPrefs.Int["DalrilinHighscore:endless", 0] + 1000;
		PlayerPrefs.SetInt("Highscore Level 2", classic);
		// Sound 0 must turn both sound and music off, Tutorial 1 must mark the level 1 tutorial as
		// done, and the level 2 stars must move to the new key.
		PlayerPrefs.SetInt("Highscore Level 30", 7);
		PlayerPrefs.SetInt("Stars Level 2", 3);
		PlayerPrefs.SetInt("Highscore Endless", endless);
		PlayerPrefs.SetInt("Sound", 0);
		PlayerPrefs.SetInt("Tutorial", 1);
		// Clearing Migrated, and the tutorial flag, lets 0-Loading migrate again and shows that
		// the migration sets them.
		DalrilinPrefs.Bool["Migrated"] = false;
		DalrilinPrefs.Bool["Level 1 Tutorial"] = false;
		int boot = G.Sent("Bootup");
		try
		{
			Play.Load("0-Loading");
			var dots = Play.Find<tk2dSprite>("/Loading/LowerCenterAnchor/LoadingBoard/Dots");
			Assert.False(dots.renderer.enabled);
			var seen = new List<string>();
			// Records each change of the dots sprite until the menu exists. The loading board must
			// go from one to three dots, and the loading object must be gone by then.
			Play.Until(() =>
			{
				if (dots != null && (seen.Count == 0 || seen[seen.Count - 1] != dots.CurrentSprite.name))
				{
					seen.Add(dots.CurrentSprite.name);
				}
				return GameObject.Find("/Menu") != null;
			});
			Assert.Equal(new[] { "1Dots", "2Dots", "3Dots" }, seen);
			Assert.Null(GameObject.Find("/Loading"));
			int total = 0;
			// Each new level key must equal its old key, and the classic total must equal the sum
			// of the 30 old levels.
			for (int i = 1; i <= 30; i++)
			{
				total += PlayerPrefs.GetInt("Highscore Level " + i, 0);
				Assert.Equal(PlayerPrefs.GetInt("Highscore Level " + i, 0), DalrilinPrefs.Int["Level " + i + " Highscore", -1]);
			}
			Assert.Equal(3, DalrilinPrefs.Int["Level 2 Stars", 0]);
			Assert.Equal(total, DalrilinPrefs.Int["DalrilinHighscore:classic", 0]);
			Assert.Equal(endless, DalrilinPrefs.Int["DalrilinHighscore:endless", 0]);
			Assert.False(DalrilinAudio.Sound);
			Assert.False(DalrilinAudio.Music);
			Assert.True(DalrilinPrefs.Bool["Level 1 Tutorial", false]);
			Assert.True(DalrilinPrefs.Bool["Migrated", false]);
			G.AssertSent("Bootup", boot);
		}
		finally
		{
			// Puts sound and music back on, since the migration turned them off for the tests that
			// follow.
			PlayerPrefs.SetInt("Sound", 1);
			DalrilinAudio.Sound = true;
			DalrilinAudio.Music = true;
		}
	}

	[Fact]
	public void G2_MenuButtons_OpenTheirPagesAndAddresses()
	{
		Play.Load("1-Menu");
		var urls = new List<string>();
		var open = Host.OpenURL;
		// Captures the addresses that the four buttons open instead of opening them.
		Host.OpenURL = u => urls.Add(u);
		int rate = G.Sent("Rate"), more = G.Sent("MoreGames");
		try
		{
			foreach (var b in new[] { "Signs/RateButton", "Signs/MoreButton", "LowerLeftAnchor/FacebookButton", "LowerLeftAnchor/TwitterButton" })
			{
				Play.Tap("/Menu/Buttons/" + b);
			}
		}
		finally
		{
			Host.OpenURL = open;
		}
		Assert.Equal(4, urls.Count);
		// Addresses arrive in tap order: the store page, the developer page, the Facebook share
		// and the Twitter status.
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", urls[0]);
		Assert.Equal("https://play.google.com/store/apps/developer?id=Dalrilin+Software", urls[1]);
		Assert.StartsWith("http://www.facebook.com/sharer/sharer.php?", urls[2]);
		Assert.StartsWith("http://twitter.com/home?status=", urls[3]);
		G.AssertSent("Rate", rate);
		G.AssertSent("MoreGames", more);

		Play.Load("1-Menu");
		var banner = Play.Find<AdMobBanner>("/Dalrilin/AdMobBanner");
		Play.Until(() => banner.enabled);
		// Exactly one background music source exists, and it is playing.
		Assert.Single(G.Sounds("BackgroundMusic"));
		Assert.True(G.Sounds("BackgroundMusic")[0].isPlaying);
		// ModeSelect is cleared first, so the assert after the tap shows that the Play button sets
		// it, before the banner is turned off and the level select loads.
		Game.ModeSelect = false;
		Play.Tap("/Menu/Buttons/Signs/PlayButton");
		Assert.True(Game.ModeSelect);
		Assert.False(banner.enabled);
		Play.Until(() => GameObject.Find("/LevelSelect") != null);
	}

	[Fact]
	public void G3_Help_SlidesInScrollsAndCloses()
	{
		Play.Load("1-Menu");
		Play.Tap("/Menu/Buttons/LowerRightAnchor/HelpButton");
		Play.Run(0.8f);
		var help = GameObject.Find("/Menu/Help").transform;
		var left = GameObject.Find("/Menu/Help/Board/LeftSide").transform;
		var content = GameObject.Find("/Menu/Help/Description/Content").transform;
		var dots = Play.Find<tk2dTextMesh>("/Menu/Help/Dots");
		// After 0.8 s the page and both board sides sit at x 0, the info text is white and the
		// help overlay is at half alpha.
		Assert.Equal(0f, help.localPosition.x);
		Assert.Equal(0f, left.localPosition.x);
		Assert.Equal(0f, GameObject.Find("/Menu/Help/Board/RightSide").transform.localPosition.x);
		Assert.True(Play.Find<tk2dTextMesh>("/Menu/Help/Info").color == Color.white);
		Assert.Equal(0.5f, Play.Find<SpriteRenderer>("/Dalrilin/OverlayHelp").color.a, 3);
		Assert.Equal(0f, content.localPosition.y);
		// After 2.2 s the content has started scrolling with the dots visible. By y 1670 the dots
		// are hidden, and the scroll stops between 1700 and 1702.
		Play.Run(2.2f);
		Assert.True(content.localPosition.y > 0f);
		Assert.Equal(1f, dots.color.a);
		Play.Until(() => content.localPosition.y >= 1670f);
		Assert.Equal(0f, dots.color.a);
		Play.Run(1f);
		Assert.InRange(content.localPosition.y, 1700f, 1702f);
		// Back slides the page to 1280 and the left side to -400, makes the back button's collider
		// a trigger and removes the help overlay.
		Play.Tap("/Menu/Help/Board/LeftSide/BackButton");
		Play.Run(1f);
		Assert.Equal(1280f, help.localPosition.x);
		Assert.Equal(-400f, left.localPosition.x);
		Assert.Equal(0f, dots.color.a);
		Assert.True(left.Find("BackButton").collider.isTrigger);
		Assert.Null(GameObject.Find("/Dalrilin/OverlayHelp"));
	}

	[Fact]
	public void G4_ScorePage_ShowsAndHides()
	{
		Play.Load("1-Menu");
		Play.Tap("/Menu/Buttons/Signs/ScoreButton");
		Play.Run(0.8f);
		var page = GameObject.Find("/Menu/Score").transform;
		var left = page.Find("LeftBoard");
		var title = left.Find("Title").GetComponent<tk2dTextMesh>();
		Assert.Equal(0f, page.localPosition.x);
		Assert.True(left.localPosition == Vector3.zero && page.Find("RightBoard").localPosition == Vector3.zero);
		Assert.True(title.color == Color.white);
		Assert.Equal(0.5f, Play.Find<SpriteRenderer>("/Dalrilin/OverlayScore").color.a, 3);
		// Back fades the title out, moves the two boards out to -400 and 400, the page to -1280,
		// and removes the score overlay.
		Play.Tap("/Menu/Score/LeftBoard/BackButton");
		Play.Run(1f);
		Assert.Equal(0f, title.color.a);
		Assert.Equal(-400f, left.localPosition.x);
		Assert.Equal(400f, page.Find("RightBoard").localPosition.x);
		Assert.Equal(-1280f, page.localPosition.x);
		Assert.Null(GameObject.Find("/Dalrilin/OverlayScore"));
	}

	[Fact]
	public void G5_Highscores_FillRowsFromTheSampleRow()
	{
		G.Ready();
		// Submits one point above the player's classic score, then waits until a refresh shows
		// that score as the top entry.
		int score = DalrilinHighscore.Mode["classic"].Player.Score + 1;
		DalrilinHighscore.Mode["classic"].Submit(score);
		Play.Until(() => DalrilinHighscore.IsReady && DalrilinHighscore.Mode["classic"].Ranking.Count > 0
			&& DalrilinHighscore.Mode["classic"].Ranking[0].Score == score);
		Play.Load("1-Menu");
		var classic = Play.Find<tk2dUIItem>(G.Highscores + "ClassicTab");
		var endless = Play.Find<tk2dUIItem>(G.Highscores + "EndlessTab");
		// The active tab is white with its collider off, and the other tab is gray with its
		// collider on. Tapping the endless tab swaps the two.
		Assert.True(classic.GetComponent<tk2dSprite>().color == Color.white && !classic.collider.enabled);
		Assert.True(endless.GetComponent<tk2dSprite>().color == Color.gray && endless.collider.enabled);
		Play.Until(() => GameObject.Find(G.Highscores + "Ranking/Content/Row1") != null);
		var mode = DalrilinHighscore.Mode["classic"];
		Assert.Equal("1.", Play.Find<tk2dTextMesh>(G.Highscores + "Ranking/Content/Row1/Place").text);
		Assert.Equal(mode.Ranking[0].Username, Play.Find<tk2dTextMesh>(G.Highscores + "Ranking/Content/Row1/Name").text);
		Assert.Equal(score.ToString(), Play.Find<tk2dTextMesh>(G.Highscores + "Ranking/Content/Row1/Score").text);
		string player = Play.Find<tk2dTextMesh>(G.Highscores + "Player").text;
		// The player line must contain the player's place and the score written as "FF", then the
		// number, then "^C".
		Assert.Contains(mode.Player.Place, player);
		Assert.Contains("FF" + score + "^C", player);
		Assert.Equal("", Play.Find<tk2dTextMesh>(G.Highscores + "Status").text);
		Play.Tap(G.Highscores + "EndlessTab");
		Assert.True(endless.GetComponent<tk2dSprite>().color == Color.white && !endless.collider.enabled);
		Assert.True(classic.GetComponent<tk2dSprite>().color == Color.gray && classic.collider.enabled);
	}

	[Fact]
	public void G6_ChangeName_CutsTo16AndSendsIt()
	{
		G.Ready();
		Play.Tap("/Menu/Score/RightBoard/Name/ChangeNameButton");
		// Typing 20 letters keeps the first 16 in both Dalrilin.Name and the shown username, and
		// the server then receives that shortened name.
		Host.Type("Abcdefghijklmnopqrst");
		Host.Frame(Play.Frame);
		Assert.Equal("Abcdefghijklmnop", Dalrilin.Name);
		Assert.Equal("Abcdefghijklmnop", Play.Find<tk2dTextMesh>("/Menu/Score/RightBoard/Name/Username").text);
		Play.Until(() => G.Server().Contains("name=\"Abcdefghijklmnop\""));
	}

	[Fact]
	public void G7_PlayGames_SignsInNamesReportsAndToggles()
	{
		G.Ready();
		var logs = new List<string>();
		var log = Host.Log;
		// Collects every message while the test runs, so the client's report and leaderboard logs
		// can be checked.
		Host.Log = (type, message) => logs.Add(message);
		try
		{
			G.SignIn("Ann Lee", "Guest", false);
			Assert.True(PlayGames.LoggedIn);
			Assert.Equal("PlayGamesButton", Play.Find<tk2dSprite>(G.PlayGamesPath + "PlayGamesButton").CurrentSprite.name);
			Assert.NotNull(GameObject.Find(G.PlayGamesPath + "Background"));
			// "Ann Lee" over Guest becomes "Ann L.", and the flag is set so that later sign-ins
			// keep it.
			Assert.Equal("Ann L.", Dalrilin.Name);
			Assert.True(DalrilinPrefs.Bool["PlayGamesNameChanged", false]);
			// Sign-in reports each mode's current player score to its leaderboard, as the client
			// logs it.
			Assert.Contains("AndroidClient: score " + DalrilinHighscore.Mode["classic"].Player.Score + " reported to YOUR_CLASSIC_LEADERBOARD_ID", logs);
			Assert.Contains("AndroidClient: score " + DalrilinHighscore.Mode["endless"].Player.Score + " reported to YOUR_ENDLESS_LEADERBOARD_ID", logs);
			Play.Tap(G.PlayGamesPath + "LeaderboardsButton");
			Assert.Contains(logs, l => l.StartsWith("AndroidClient: leaderboard YOUR_CLASSIC_LEADERBOARD_ID: Ann Lee "));
			// Tapping the button while signed in signs out, switches the sprite to off and removes
			// the leaderboards button. Tapping again signs back in.
			Play.Tap(G.PlayGamesPath + "PlayGamesButton");
			Assert.False(PlayGames.LoggedIn || PlayGamesPlatform.Instance.IsAuthenticated());
			Assert.Equal("PlayGamesButtonOff", Play.Find<tk2dSprite>(G.PlayGamesPath + "PlayGamesButton").CurrentSprite.name);
			Assert.Null(GameObject.Find(G.PlayGamesPath + "LeaderboardsButton"));
			Play.Tap(G.PlayGamesPath + "PlayGamesButton");
			Assert.True(PlayGames.LoggedIn);
			// After a sign-out at the platform, tapping achievements must log the game out and
			// remove that button.
			PlayGamesPlatform.Instance.SignOut();
			Play.Tap(G.PlayGamesPath + "AchievementsButton");
			Assert.False(PlayGames.LoggedIn);
			Assert.Null(GameObject.Find(G.PlayGamesPath + "AchievementsButton"));
		}
		finally
		{
			Host.Log = log;
		}
	}

	[Fact]
	public void G8_LevelSelect_OpensTheLevelAndGoesBack()
	{
		Play.Load("2-LevelSelect");
		// Level buttons are named from 1 while CurrentLevel counts from 0, so "Level 2" sets 1,
		// and that level has 6 holes.
		var third = GameObject.Find("/LevelSelect/Levels/Level 3");
		Assert.Equal("3", third.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.Equal(0f, third.transform.localPosition.x);
		Play.Tap("/LevelSelect/Levels/Level 2");
		Play.Until(() => GameObject.Find("/Level") != null);
		Assert.Equal(1, Game.CurrentLevel);
		Assert.Equal(6, G.Holes());
		Play.Load("2-LevelSelect");
		// Both the back button and Escape return from the level select to the menu.
		Play.Tap("/LevelSelect/BackButton");
		Play.Until(() => GameObject.Find("/Menu") != null);
		Play.Load("2-LevelSelect");
		Host.KeyUp(KeyCode.Escape);
		Play.Until(() => GameObject.Find("/Menu") != null);
	}

	[Fact]
	public void G9_LevelPlay_SendsTheLevelsCreaturesInGroupsThenEnds()
	{
		Play.Load("1-Menu");
		// Level 2 starts at 0, so the 10 points of one mole hit become its highscore. Level 30 is
		// raised above the classic total so that the total has to change.
		DalrilinPrefs.Int["Level 2 Highscore"] = 0;
		DalrilinPrefs.Int["Level 30 Highscore"] = DalrilinPrefs.Int["DalrilinHighscore:classic", 0] + 1;
		G.Level(2);
		Assert.Equal(3, G.M.Nuts);
		var seen = new HashSet<Animal>();
		var kinds = new Dictionary<string, int> { { "Mole", 0 }, { "Rabbit", 0 }, { "Squirrel", 0 } };
		var groups = new List<int>();
		var times = new List<float>();
		int score = 0;
		Play.Until(() =>
		{
			// Each poll counts creatures not seen before as one group with its time, checks one
			// creature per hole and both HUD texts, and taps only the first mole, so the score
			// ends at 10.
			if (GameObject.Find("/Level") == null)
			{
				return GameObject.Find("/LevelSelect") != null;
			}
			int fresh = 0;
			foreach (var a in GameObject.Find("/Level/Holes").GetComponentsInChildren<Animal>())
			{
				Assert.Single(a.transform.parent.GetComponentsInChildren<Animal>());
				if (seen.Add(a))
				{
					fresh++;
					kinds[a.name.Replace("(Clone)", "")]++;
				}
			}
			if (fresh > 0)
			{
				groups.Add(fresh);
				times.Add(Time.realtimeSinceStartup);
			}
			if (G.M.Score == 0 && G.Up("Mole") != null)
			{
				Play.Tap(G.Up("Mole") + "/Body");
			}
			score = G.M.Score;
			Assert.Equal(score.ToString(), Play.Find<tk2dTextMesh>("/Game/HUD/UpperLeftAnchor/ScoreBoard/ScoreText").text);
			Assert.Equal(G.M.Nuts.ToString(), Play.Find<tk2dTextMesh>("/Game/HUD/UpperRightAnchor/NutsBoard/NutsText").text);
			return false;
		}, 90);
		// Level 2 sends 8 moles, 2 rabbits and 2 squirrels, 12 in all, in seven groups of 1, 1, 1,
		// 1, 2, 2 and 4, with 0.95 to 3.07 s between groups.
		Assert.Equal(8, kinds["Mole"]);
		Assert.Equal(2, kinds["Rabbit"]);
		Assert.Equal(2, kinds["Squirrel"]);
		for (int i = 1; i < times.Count; i++)
		{
			Assert.InRange(times[i] - times[i - 1], 0.95f, 3.07f);
		}
		groups.Sort();
		Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 4 }, groups);
		Assert.Equal(10, score);
		Assert.Equal(score, DalrilinPrefs.Int["Level 2 Highscore", 0]);
		int total = 0;
		for (int i = 1; i <= 30; i++)
		{
			total += DalrilinPrefs.Int["Level " + i + " Highscore", 0];
		}
		Assert.Equal(total, DalrilinPrefs.Int["DalrilinHighscore:classic", 0]);
		// The new classic total must then be synced to the server.
		Play.Until(() => DalrilinPrefs.Bool["DalrilinHighscore:classicSync", false]);
	}

	[Fact]
	public void G10_MoleHit_ScoresAndRaisesMultiplier()
	{
		G.Level(2);
		string mole = null;
		Play.Until(() => (mole = G.Up("Mole")) != null);
		var m = G.M;
		int score = m.Score, hits = m.MolesHit, multiplier = m.Multiplier;
		Play.Tap(mole + "/Body");
		// A hit adds 10 times the multiplier before raising it. For example, at multiplier 2 it
		// adds 20 and shows "+20".
		Assert.Equal(score + 10 * multiplier, m.Score);
		Assert.Equal(hits + 1, m.MolesHit);
		Assert.Equal(multiplier + 1, m.Multiplier);
		Assert.Equal("+" + 10 * multiplier, G.Float(mole));
		Assert.True(G.Sounds("MoleHit").Exists(s => s.isPlaying));
		// The disabled collider marks the mole as hit, so G.Up no longer returns it.
		Assert.False(GameObject.Find(mole + "/Body").collider.enabled);
	}

	[Fact]
	public void G11_RabbitHit_TakesANutAndResetsMultiplier()
	{
		G.Level(3);
		string rabbit = null;
		// Taps moles until the multiplier is above 1 and a rabbit is up, so that the reset to 1
		// can be seen.
		Play.Until(() =>
		{
			string mole = G.Up("Mole");
			if (mole != null)
			{
				Play.Tap(mole + "/Body");
			}
			return G.M.Multiplier > 1 && (rabbit = G.Up("Rabbit")) != null;
		});
		int nuts = G.M.Nuts;
		var r = GameObject.Find(rabbit).GetComponent<Rabbit>();
		Play.Tap(rabbit + "/Body");
		Assert.Equal(nuts - 1, G.M.Nuts);
		Assert.Equal(1, G.M.Multiplier);
		Assert.Equal("OUCH", G.Float(rabbit));
		Assert.False(r.earLeft.renderer.enabled || r.earRight.renderer.enabled);
		Assert.Equal("RabbitHit2", r.body.CurrentSprite.name);
		Assert.True(r.stars.renderer.enabled);
		var stars = new HashSet<string>();
		// Over 20 frames the stars must show each of the three star sprites.
		for (int i = 0; i < 20; i++)
		{
			stars.Add(r.stars.CurrentSprite.name);
			Host.Frame(Play.Frame);
		}
		Assert.Equal(new HashSet<string> { "RabbitHitStars1", "RabbitHitStars2", "RabbitHitStars3" }, stars);
	}

	[Fact]
	public void G12_SquirrelHit_DropsANutThatCanBeCollected()
	{
		G.Level(3);
		string squirrel = null;
		Play.Until(() => (squirrel = G.Up("Squirrel")) != null);
		int score = G.M.Score, bonus = G.M.Bonus;
		Play.Tap(squirrel + "/Body");
		Assert.Equal(bonus + 1, G.M.Bonus);
		Assert.Equal(score + 20, G.M.Score);
		Assert.Equal("+20", G.Float(squirrel));
		var nut = GameObject.Find(G.HoleOf(squirrel) + "/Nut").transform;
		// After 0.6 s the nut lies within 100 of the center in x and on the path y = |x|/5 - 50.
		// For example, x 50 gives y -40.
		Play.Run(0.6f);
		Assert.InRange(nut.localPosition.x, -100f, 100f);
		Assert.Equal(Math.Abs(nut.localPosition.x / 5) - 50, nut.localPosition.y, 3);
		int nuts = G.M.Nuts;
		// Tapping moves the nut under the nuts board, and it reaches (-40, 0, -1) within 1 s. The
		// nut count rises only when the nut object is destroyed.
		Play.Tap(G.HoleOf(squirrel) + "/Nut");
		Assert.Same(GameObject.Find("/Game/HUD/UpperRightAnchor/NutsBoard").transform, nut.parent);
		Play.Run(1f);
		Assert.True(nut.localPosition == new Vector3(-40, 0, -1));
		Assert.Equal(nuts, G.M.Nuts);
		Play.Until(() => nut == null);
		Assert.Equal(nuts + 1, G.M.Nuts);
		Assert.True(G.Sounds("LifeGained").Exists(s => s.isPlaying));
	}

	[Fact]
	public void G13_Tutorial_StopsTimeForEachTipUntilThePlayerActs()
	{
		G.Level(1, true);
		Assert.Equal(4, G.M.Nuts);
		var tips = Play.Find<tk2dTextMesh>("/Level/Tutorial/Tips");
		var shown = new List<string>();
		var age = new Dictionary<GameObject, float>();
		float rabbit = 0;
		Play.Until(() =>
		{
			// Each new tip must disable pausing and freeze time, apart from the collect tip. The
			// rabbit tip must stay up for about 3 s.
			bool tip = tips.renderer.enabled;
			if (tip && !shown.Contains(tips.text))
			{
				shown.Add(tips.text);
				Assert.False(G.M.CanPause);
				Assert.True(Time.timeScale < 0.001f || tips.text.StartsWith("Collect"));
			}
			if (rabbit > 0 && !(tip && tips.text.Contains("rabbits")))
			{
				Assert.InRange(Time.realtimeSinceStartup - rabbit, 2.9f, 3.2f);
				rabbit = -1;
			}
			if (rabbit == 0 && tip && tips.text.Contains("rabbits"))
			{
				rabbit = Time.realtimeSinceStartup;
			}
			// Once the tutorial is marked done, all four tips must have been shown.
			if (DalrilinPrefs.Bool["Level 1 Tutorial", false])
			{
				Assert.Equal(4, shown.Count);
			}
			// A creature is hit when its tip shows, or late if another tip hid it (tips can overlap).
			foreach (var kind in new[] { "Mole", "Squirrel" })
			{
				string path = G.Up(kind);
				if (path == null)
				{
					continue;
				}
				var creature = GameObject.Find(path);
				float a;
				age.TryGetValue(creature, out a);
				// Time.deltaTime is scaled, so a creature's age grows only while time runs. A
				// creature whose tip is not showing is tapped once its age passes 0.8 s.
				age[creature] = a + Time.deltaTime;
				if (age[creature] > 0.8f || tip && tips.text.Contains(kind.ToLower()))
				{
					Play.Tap(path + "/Body");
				}
			}
			return DalrilinPrefs.Bool["Level 1 Tutorial", false] && !tip;
		}, 120);
		shown.Sort();
		Assert.Equal(new[] { "Avoid tapping on the rabbits or you will lose nuts!", "Collect the dropped nuts before they disappear!",
			"Tap on the moles to get points!", "Tap on the squirrels to get more nuts!" }, shown);
		Assert.True(G.M.CanPause);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void G14_GameDirectPlay_LoadsItsLevel()
	{
		Play.Load("1-Menu");
		// Level 3 replaces the menu and is recognized by its 9 holes.
		G.DirectPlay(3);
		Assert.Null(GameObject.Find("/Menu"));
		Assert.Equal(9, G.Holes());
	}

	[Fact]
	public void G15_Config_LoadsOnceAndFollowsTheCurrentLevel()
	{
		var config = Game.Config;
		// The getter returns the same object each time. Index i of allLevelsData serves
		// CurrentLevel i, and the first three levels have 3, 8 and 12 moles.
		Assert.Same(config, Game.Config);
		int current = Game.CurrentLevel;
		try
		{
			for (int i = 0; i < 3; i++)
			{
				Game.CurrentLevel = i;
				Assert.Same(config.allLevelsData[i], config.LevelData);
				Assert.Equal(new[] { 3, 8, 12 }[i], config.LevelData.numberOfMoles);
			}
			Assert.Equal(5, config.MiscData.maxMultiplier);
		}
		finally
		{
			Game.CurrentLevel = current;
		}
	}

	[Fact]
	public void G16_Decorations_SunRaysTurnAndSquirrelWavesOnRealTime()
	{
		G.Level(3);
		var rays = GameObject.Find("/Background/SunRays").transform;
		float z = rays.localRotation.eulerAngles.z;
		for (int i = 0; i < 120; i++)
		{
			Host.Frame(Play.Frame);
		}
		// After 120 frames the rays have turned 10 degrees toward lower z. Adding 360 and taking
		// the remainder keeps the difference positive when the angle wraps past 0.
		Assert.Equal(10f, (z - rays.localRotation.eulerAngles.z + 360f) % 360f, 2);
		string squirrel = null;
		Play.Until(() => (squirrel = G.Up("Squirrel")) != null);
		var paw = GameObject.Find(squirrel + "/Body/Paw").transform;
		var angles = new HashSet<float>();
		// A near-zero timeScale shows the paw follows real time. The gap is compared modulo 360:
		// for example, got 350 and want -10 give (360 + 540) % 360 - 180 = 0.
		Time.timeScale = 0.00001f;
		for (int i = 0; i < 30; i++)
		{
			Host.Frame(Play.Frame);
			float want = -Mathf.PingPong(Time.realtimeSinceStartup * 60f, 20f);
			float got = paw.localRotation.eulerAngles.z;
			Assert.True(Math.Abs((got - want + 540f) % 360f - 180f) < 0.05f);
			angles.Add(got);
		}
		// Restores normal speed for the tests that follow, though this line is skipped if an
		// assert above fails.
		Time.timeScale = 1f;
		Assert.True(angles.Count > 20);
	}

	[Fact]
	public void G17_PlayGamesClient_ThePlayerGetsTheAndroidClient()
	{
		Environment.SetEnvironmentVariable("PLAYGAMES_USER", "Ann Lee");
		// With a user set, the factory returns an AndroidClient, and its callback has already
		// reported success by the time Authenticate returns.
		var client = PlayGamesClientFactory.GetPlatformPlayGamesClient();
		Assert.IsType<AndroidClient>(client);
		bool signedIn = false;
		client.Authenticate(ok => signedIn = ok);
		Assert.True(signedIn && client.IsAuthenticated());
	}
}
