/*
 * Drives edge cases of the game's scenes through the Play and Host harness. Each test loads a
 * scene or uses G.Ready or G.Level to reach a known state, then sets prefs, swaps a Host hook or
 * changes a static, advances frames with Run or Until, and asserts on scene objects, prefs and the
 * analytics counts that G reads from the server file. Any test that replaces Host.Log,
 * Host.SceneLoaded, net.apiURL or Game.CurrentLevel puts the old value back in finally, so later
 * tests start from the values this one found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameFaultTests
{
	[Fact]
	public void G1_Migration_RunsOnlyOnce()
	{
		Play.Load("1-Menu");
		// With Migrated already true, booting from 0-Loading must leave the new-style level 5
		// highscore at 1. The old PlayerPrefs key holds 12345, so a second migration would show up
		// as that value being copied over.
		DalrilinPrefs.Bool["Migrated"] = true;
		DalrilinPrefs.Int["Level 5 Highscore"] = 1;
		PlayerPrefs.SetInt("Highscore Level 5", 12345);
		Play.Load("0-Loading");
		Play.Run(0.1f);
		Assert.Equal(1, DalrilinPrefs.Int["Level 5 Highscore", 0]);
	}

	[Fact]
	public void G2_Escape_ClosesOpenHelpElseLogsQuitAndFadesOut()
	{
		Play.Load("1-Menu");
		var banner = Play.Find<AdMobBanner>("/Dalrilin/AdMobBanner");
		// The banner must be enabled first, so that seeing it disabled later can only come from
		// the second Escape.
		Play.Until(() => banner.enabled);
		Play.Tap("/Menu/Buttons/LowerRightAnchor/HelpButton");
		Play.Run(0.8f);
		// The first Escape only closes the open help page. It is back at x 1280, which G3_Help
		// also checks as the closed position, and the banner stays on.
		Host.KeyUp(KeyCode.Escape);
		Play.Run(1f);
		Assert.Equal(1280f, GameObject.Find("/Menu/Help").transform.localPosition.x);
		Assert.True(banner.enabled);
		// Counts the Quit events already stored, so AssertSent can wait for one more than this.
		int quit = G.Sent("Quit");
		Host.KeyUp(KeyCode.Escape);
		Play.Run(0.3f);
		// With no help open, the second Escape disables the banner and starts the overlay fade. An
		// alpha between 0.3 and 0.99 after 0.3 s shows that the fade has begun but is not done.
		Assert.False(banner.enabled);
		Assert.InRange(Play.Find<SpriteRenderer>("/Dalrilin/Overlay").color.a, 0.3f, 0.99f);
		// Leaves before Application.Quit, which would end the engine shared by every test of the process.
		Play.Load("2-LevelSelect");
		// AssertSent flushes analytics first, so the Quit event raised before the scene change is
		// still counted.
		G.AssertSent("Quit", quit);
	}

	[Fact]
	public void G3_HelpDescriptionPress_StopsAutoScrollOnceTextsAreShown()
	{
		Play.Load("1-Menu");
		Play.Tap("/Menu/Buttons/LowerRightAnchor/HelpButton");
		Play.Run(0.8f);
		// The tap comes after the 0.8 s slide-in. Without the tap, G3_Help sees the content above
		// y 0 after 2.2 s. Here it must still be at 0 after 3 s.
		Play.Tap("/Menu/Help/Description");
		Play.Run(3f);
		Assert.Equal(0f, GameObject.Find("/Menu/Help/Description/Content").transform.localPosition.y);
	}

	[Fact]
	public void G5_Highscores_ShowConnectingDotsThenCantConnectUntilReady()
	{
		G.Ready();
		var net = Play.Find<DalrilinNet>("/Dalrilin");
		string url = net.apiURL;
		var log = Host.Log;
		bool failed = false;
		// Wraps the log hook so the endless request's failure message raises the flag, while every
		// message still goes on to the previous hook.
		Host.Log = (type, message) =>
		{
			failed |= message.StartsWith("DalrilinHighscore: Failed to request endless");
			log(type, message);
		};
		try
		{
			// A path under the real API URL makes the refresh fail. The test waits for the endless
			// failure log and then checks that IsReady stayed false.
			net.apiURL = url + "down/";
			DalrilinHighscore.Refresh();
			Play.Until(() => failed);
			Assert.False(DalrilinHighscore.IsReady);
			Play.Load("1-Menu");
			var status = Play.Find<tk2dTextMesh>(G.Highscores + "Status");
			// While highscores are not ready, the status animates. It shows "Connecting" at once,
			// one dot after 1.05 s, and the can't-connect message about 4 s in, with the player
			// line left empty.
			Assert.Equal("Connecting", status.text);
			Play.Run(1.05f);
			Assert.Equal("Connecting.", status.text);
			Play.Run(3f);
			Assert.Equal("Can't connect.\r\nCheck your internet connection.", status.text);
			Assert.Equal("", Play.Find<tk2dTextMesh>(G.Highscores + "Player").text);
			// Restoring the URL and refreshing must clear the status and fill the player line in
			// the menu already open, without reloading it.
			net.apiURL = url;
			DalrilinHighscore.Refresh();
			Play.Until(() => status.text == "");
			Play.Until(() => Play.Find<tk2dTextMesh>(G.Highscores + "Player").text != "");
		}
		finally
		{
			net.apiURL = url;
			Host.Log = log;
		}
	}

	[Fact]
	public void G5_Highscores_ShorterRankingDropsTheLongerOnesRows()
	{
		G.Ready();
		// Two seeded classic entries give classic at least two rows and more rows than endless,
		// which the next assert needs.
		FrameworkFaultTests.Seed("g5-first", "&classic=0");
		FrameworkFaultTests.Seed("g5-second", "&classic=0");
		DalrilinHighscore.Refresh();
		Play.Until(() => DalrilinHighscore.IsReady && DalrilinHighscore.Mode["classic"].Ranking.Count >= 2);
		int classic = DalrilinHighscore.Mode["classic"].Ranking.Count, endless = DalrilinHighscore.Mode["endless"].Ranking.Count;
		Assert.True(endless < classic);
		Play.Load("1-Menu");
		// Rows are named from Row1. With, say, 5 classic and 3 endless entries, Row5 must first
		// appear, then Row4 must be gone after the endless tab is tapped.
		Play.Until(() => GameObject.Find(G.Highscores + "Ranking/Content/Row" + classic) != null);
		Play.Tap(G.Highscores + "EndlessTab");
		Play.Until(() => GameObject.Find(G.Highscores + "Ranking/Content/Row" + (endless + 1)) == null);
	}

	/// <summary>
	/// Each expected name keeps the words before the last and shortens the last word to its initial
	/// plus a dot. A one-word or one-letter name becomes just its initial.
	/// </summary>
	[Theory]
	[InlineData("Mary Ann Lee", "Mary Ann L.")]
	[InlineData("Ann", "A.")]
	[InlineData("A", "A.")]
	public void G7_PlayGamesName_KeepsTextUpToTheLastInitial(string user, string name)
	{
		G.Ready();
		// A stored name of Guest with PlayGamesNameChanged false lets the sign-in replace the name
		// with one built from the user.
		G.SignIn(user, "Guest", false);
		Assert.Equal(name, Dalrilin.Name);
	}

	[Fact]
	public void G7_PlayGamesName_TakenOnceAndOnlyOverGuest()
	{
		G.Ready();
		// With the flag already true, the sign-in leaves Guest in place. The second sign-in clears
		// the flag beforehand, but the name Bob is not Guest, so Bob stays, and the flag is found
		// true again afterwards.
		G.SignIn("Zed Quill", "Guest", true);
		Assert.True(PlayGames.LoggedIn);
		Assert.Equal("Guest", Dalrilin.Name);
		G.SignIn("Zed Quill", "Bob", false);
		Assert.Equal("Bob", Dalrilin.Name);
		Assert.True(DalrilinPrefs.Bool["PlayGamesNameChanged", false]);
	}

	[Fact]
	public void G7_FailedSignIn_StoresPlayGamesAuthFalse()
	{
		G.Ready();
		// An empty user gives a failed sign-in. That must store PlayGamesAuth false although it
		// was set true, leave the game logged out and hide the leaderboards button.
		G.SignIn("", "Guest", true);
		Assert.False(DalrilinPrefs.Bool["PlayGamesAuth", true]);
		Assert.False(PlayGames.LoggedIn);
		Assert.Null(GameObject.Find(G.PlayGamesPath + "LeaderboardsButton"));
		Environment.SetEnvironmentVariable("PLAYGAMES_USER", "Zed Quill");
		// With a user now set, tapping the button signs in and stores PlayGamesAuth true again.
		Play.Tap(G.PlayGamesPath + "PlayGamesButton");
		Assert.True(DalrilinPrefs.Bool["PlayGamesAuth", false]);
		Assert.True(PlayGames.LoggedIn);
	}

	[Fact]
	public void G9_LevelEnd_KeepsTheHigherHighscoreAndSubmitsTheClassicTotal()
	{
		Play.Load("1-Menu");
		// Level 1 already holds 100000, far above the 10 points of one mole hit, so the stored
		// highscore must not drop to the new score.
		DalrilinPrefs.Int["Level 1 Highscore"] = 100000;
		// Level 30 gets one more than the current classic total. The sum of all 30 levels then
		// differs from the old total, so the final assert can only pass if the total was
		// recomputed.
		DalrilinPrefs.Int["Level 30 Highscore"] = DalrilinPrefs.Int["DalrilinHighscore:classic", 0] + 1;
		G.Level(1);
		G.Hit("Mole");
		Assert.Equal(10, G.M.Score);
		Play.Until(() => GameObject.Find("/LevelSelect") != null);
		Assert.Equal(100000, DalrilinPrefs.Int["Level 1 Highscore", 0]);
		int total = 0;
		for (int i = 1; i <= 30; i++)
		{
			total += DalrilinPrefs.Int["Level " + i + " Highscore", 0];
		}
		Assert.Equal(total, DalrilinPrefs.Int["DalrilinHighscore:classic", 0]);
	}

	[Fact]
	public void G10_Multiplier_CapsAtMaxMultiplier()
	{
		G.Level(3);
		var gains = new List<int>();
		// Records the gain from six mole hits in a row. At 10 points times the multiplier, the
		// gains climb from 10 to 50 and then stay at 50 once the multiplier reaches its cap of 5.
		while (gains.Count < 6)
		{
			string mole = null;
			Play.Until(() => (mole = G.Up("Mole")) != null);
			int score = G.M.Score;
			Play.Tap(mole + "/Body");
			gains.Add(G.M.Score - score);
		}
		Assert.Equal(new[] { 10, 20, 30, 40, 50, 50 }, gains);
		Assert.Equal(5, G.M.Multiplier);
	}

	[Fact]
	public void G10_MissedMoles_ResetMultiplierAndPlayComboLostAtMostEveryHalfSecond()
	{
		G.Level(3);
		G.Hit("Mole");
		Assert.Equal(2, G.M.Multiplier);
		// Sources already carrying ComboLost before the watch are excluded. Each source that
		// appears later counts as one play at the poll where it is first seen.
		var known = new HashSet<AudioSource>(G.Sounds("ComboLost"));
		var moles = new List<Mole>();
		var born = new List<float>();
		var misses = new List<float>();
		var plays = new List<float>();
		bool started = false;
		Play.Until(() =>
		{
			float now = Time.realtimeSinceStartup;
			foreach (var s in G.Sounds("ComboLost"))
			{
				if (known.Add(s))
				{
					plays.Add(now);
				}
			}
			// A tracked mole that turned null has been destroyed after a miss. A mole born after
			// the first poll must have lived 1.38 to 1.46 s, and by the first miss the multiplier
			// must already be back at 1.
			for (int i = moles.Count - 1; i >= 0; i--)
			{
				if (moles[i] == null)
				{
					Assert.True(born[i] < 0 || now - born[i] > 1.38f && now - born[i] < 1.46f);
					if (misses.Count == 0)
					{
						Assert.Equal(1, G.M.Multiplier);
					}
					misses.Add(now);
					moles.RemoveAt(i);
					born.RemoveAt(i);
				}
				else if (born[i] > 0 && now - born[i] > 0.3f && now - born[i] < 1.1f)
				{
					Assert.Equal(99f, moles[i].body.transform.localPosition.y, 3);
				}
			}
			// Once the level object is gone, the watch ends when the level select appears.
			if (GameObject.Find("/Level") == null)
			{
				return GameObject.Find("/LevelSelect") != null;
			}
			foreach (var m in GameObject.Find("/Level/Holes").GetComponentsInChildren<Mole>())
			{
				// An enabled body collider marks a mole that is up. Moles already up at the first
				// poll get a birth time of -1, because their start is unknown, and so they skip
				// the lifetime and height checks.
				if (m.body.collider.enabled && !moles.Contains(m))
				{
					moles.Add(m);
					born.Add(started ? now : -1f);
				}
			}
			started = true;
			return false;
		}, 90);
		// Rebuilds the expected plays from the misses. A miss plays ComboLost only if more than
		// 0.5 s passed since the last miss that played. For example, misses at 0, 0.3, 0.7 and 1.4
		// s give plays at 0, 0.7 and 1.4 s.
		Assert.Equal(11, misses.Count);
		var expected = new List<float>();
		foreach (float t in misses)
		{
			if (expected.Count == 0 || t - expected[expected.Count - 1] > 0.5f)
			{
				expected.Add(t);
			}
		}
		Assert.Equal(expected, plays);
		// At least one miss must have been silenced, or the half-second limit would go untested.
		Assert.True(plays.Count < misses.Count);
	}

	[Fact]
	public void G12_UntappedNut_FadesOutAfterNutTimeout()
	{
		G.Level(3);
		string squirrel = G.Hit("Squirrel");
		var nut = GameObject.Find(G.HoleOf(squirrel) + "/Nut").GetComponent<Nut>();
		int nuts = G.M.Nuts;
		float start = Time.realtimeSinceStartup;
		// The untouched nut is fully opaque at 2.4 s and partly faded at 3.5 s. It must be
		// destroyed about 4.5 s after the hit without adding a nut.
		Play.Run(2.4f);
		Assert.Equal(1f, nut.nutSprite.color.a);
		Play.Run(1.1f);
		Assert.InRange(nut.nutSprite.color.a, 0.5f, 0.9f);
		Play.Until(() => nut == null);
		Assert.InRange(Time.realtimeSinceStartup - start, 4.4f, 4.6f);
		Assert.Equal(nuts, G.M.Nuts);
	}

	[Fact]
	public void G13_Tutorial_NotShownOnceDone()
	{
		// G.Level marks the tutorial done, so there is no tutorial object and the player has 3
		// nuts rather than the tutorial's 4. Once a mole is up, time runs at normal speed and
		// pausing is allowed.
		G.Level(1);
		Assert.Null(GameObject.Find("/Level/Tutorial"));
		Assert.Equal(3, G.M.Nuts);
		Play.Until(() => G.Up("Mole") != null);
		Play.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(G.M.CanPause);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(4)]
	public void G14_GameDirectPlay_OutOfRangeLoadsLevel1(int level)
	{
		Play.Load("1-Menu");
		// Levels 0 and 4 both fall back to level 1, which the test identifies by its 2 holes.
		G.DirectPlay(level);
		Assert.Equal(2, G.Holes());
	}

	[Fact]
	public void G14_GameDirectPlay_StaysWhenTheLevelIsThere()
	{
		Play.Load("2-LevelSelect");
		DalrilinPrefs.Bool["Level 1 Tutorial"] = true;
		var loads = new List<string>();
		var loaded = Host.SceneLoaded;
		// Records every scene load while the level select opens Level 2. The one load it expects
		// shows that a level scene whose /Level is present starts no second load.
		Host.SceneLoaded = s => loads.Add(s);
		try
		{
			Play.Tap("/LevelSelect/Levels/Level 2");
			Play.Until(() => GameObject.Find("/Level") != null);
			Play.Run(0.5f);
		}
		finally
		{
			Host.SceneLoaded = loaded;
		}
		Assert.Equal(new[] { "Level 2" }, loads);
	}

	[Fact]
	public void G15_Config_999IsEndlessOtherNumbersIndexTheLevels()
	{
		var config = Game.Config;
		int current = Game.CurrentLevel;
		try
		{
			// CurrentLevel 999 makes LevelData return EndlessData itself. Level 3 lies past the
			// end of the level array, so the getter throws when indexing it.
			Game.CurrentLevel = 999;
			Assert.Same(config.EndlessData, config.LevelData);
			Assert.Equal(0.8f, config.EndlessData.spawnIntervalEnd);
			Assert.Equal(3, config.EndlessData.nutsEndless);
			Game.CurrentLevel = 3;
			Assert.Throws<IndexOutOfRangeException>(() => config.LevelData);
		}
		finally
		{
			// Restores the shared current level even when an assert above failed.
			Game.CurrentLevel = current;
		}
	}
}
