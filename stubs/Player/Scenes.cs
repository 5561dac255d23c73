// Part of the stand-in for the Unity player: the scenes and prefabs as the Unity editor would have saved
// them (objects, components, field values), with blank placeholder art (tk2d sprites with a name and a
// size) and blank audio clips. No game logic: the builders only create objects and set their fields.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static string apiURL;
	static string secretKey;

	/// <summary>
	/// Registers 0-Loading, 1-Menu, 2-LevelSelect and Level 1 ... Level N (N = the Config's levels) with
	/// the engine stand-in. DalrilinNet of the Dalrilin prefab gets apiURL, applicationId "1" and secretKey.
	/// </summary>
	public static void Register(string apiURL, string secretKey)
	{
		Scenes.apiURL = apiURL;
		Scenes.secretKey = secretKey;
		Host.RegisterScene("0-Loading", BuildLoading);
		Host.RegisterScene("1-Menu", BuildMenu);
		Host.RegisterScene("2-LevelSelect", BuildLevelSelect);
		for (int i = 1; i <= Game.Config.allLevelsData.Length; i++)
		{
			int level = i;
			Host.RegisterScene("Level " + level, delegate { BuildLevel(level); });
		}
	}

	/// <summary>
	/// The Dalrilin prefab; it is part of the first scene loaded and keeps itself across later loads.
	/// </summary>
	static void BuildDalrilin()
	{
		if (GameObject.Find("/Dalrilin") != null)
		{
			return;
		}
		var root = new GameObject("Dalrilin");
		var cam = Obj("Camera", root, 0, 0, -100).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 400;
		cam.gameObject.AddComponent<DalrilinCamera>();
		var overlay = Obj("Overlay", root, 0, 0, -90);
		overlay.AddComponent<SpriteRenderer>().color = Color.black;
		overlay.AddComponent<DalrilinOverlay>();

		root.AddComponent<Dalrilin>();
		root.AddComponent<DalrilinPrefs>();
		var net = root.AddComponent<DalrilinNet>();
		net.apiURL = apiURL;
		net.applicationId = "1";
		net.secretKey = secretKey;
		root.AddComponent<DalrilinHighscore>().gameModes = new List<string> { "classic", "endless" };
		root.AddComponent<DalrilinAnalytics>();
		var audio = root.AddComponent<DalrilinAudio>();
		// Silent clips of fixed sizes, not recorded sound: the music is 44100 × 60 samples at
		// 44100 Hz, one minute of stereo, and each sound below is 22050 samples, half a second of
		// mono.
		audio.musicList.Add(AudioClip.Create("BackgroundMusic", 44100 * 60, 2, 44100, false));
		foreach (var name in new string[] { "MoleHit", "RabbitHit", "SquirrelHit", "ComboLost", "NutCollected", "LifeGained" })
		{
			audio.soundList.Add(AudioClip.Create(name, 22050, 1, 44100, false));
		}
		var ad = root.AddComponent<DalrilinAd>();
		ad.adMobBanner = Banner(root, "AdMobBanner", "ca-app-pub-0000000000000000/1000000001", AdMobBanner.Size.SmartBanner);
		ad.adMobPopup = Banner(root, "AdMobPopup", "ca-app-pub-0000000000000000/1000000002", AdMobBanner.Size.MediumRectangle);
		ad.adMobPopupAppearFrom = DalrilinScreen.Side.BottomCenter;
		ad.adMobPopupPosition = new Vector2(0, -150);
		ad.adMobAndroidInterstitialAdUnitId = "ca-app-pub-0000000000000000/1000000003";
		ad.chartboostAndroidAppId = "cb-app-id";
		ad.chartboostAndroidAppSignature = "cb-app-signature";
		ad.tapJoyAndroidAppId = "tapjoy-app-id";
		ad.tapJoyAndroidSecretKey = "tapjoy-secret-key";
		ad.tapForTapApiKey = "tapfortap-api-key";
		root.AddComponent<tk2dUIManager>();
	}

	/// <summary>
	/// An ad view, hidden until the game shows it.
	/// </summary>
	static AdMobBanner Banner(GameObject root, string name, string id, AdMobBanner.Size size)
	{
		var banner = Obj(name, root, 0, 0, 0).AddComponent<AdMobBanner>();
		banner.androidAdUnitID = id;
		banner.adSize = size;
		banner.closeButton = size == AdMobBanner.Size.MediumRectangle;
		banner.enabled = false;
		return banner;
	}

	static void BuildLoading()
	{
		BuildDalrilin();
		var loading = Obj("Loading", null, 0, 0, 0);
		loading.AddComponent<Loading>();
		Sprite<tk2dSprite>(Obj("Background", loading, 0, 0, 10), "LoadingBackground", 1280, 800);
		var board = Obj("LoadingBoard", Obj("LowerCenterAnchor", loading, 0, -400, 0), 0, 120, 0);
		Sprite<tk2dSprite>(board, "LoadingBoard", 400, 120);
		Sprite<tk2dSprite>(Obj("Dots", board, 0, -20, -1), "1Dots", 120, 30);
	}

	static void BuildMenu()
	{
		BuildDalrilin();
		var menu = Obj("Menu", null, 0, 0, 0);
		menu.AddComponent<Menu>();
		Sprite<tk2dSprite>(Obj("Background", menu, 0, 0, 10), "MenuBackground", 1280, 800);
		var buttons = Obj("Buttons", menu, 0, 0, 0);
		var signs = Obj("Signs", buttons, 0, 50, -1);
		Button(Obj("PlayButton", signs, 0, 150, 0), "PlayButton", 320, 110);
		Button(Obj("ScoreButton", signs, 0, 20, 0), "ScoreButton", 320, 110);
		Button(Obj("RateButton", signs, 0, -110, 0), "RateButton", 320, 110);
		Button(Obj("MoreButton", signs, 0, -240, 0), "MoreButton", 320, 110);
		Button(Obj("HelpButton", Obj("LowerRightAnchor", buttons, 640, -400, -1), -70, 70, 0), "HelpButton", 110, 110);
		var lowerLeft = Obj("LowerLeftAnchor", buttons, -640, -400, -1);
		Button(Obj("FacebookButton", lowerLeft, 70, 70, 0), "FacebookButton", 110, 110);
		Button(Obj("TwitterButton", lowerLeft, 190, 70, 0), "TwitterButton", 110, 110);
		var playGames = Obj("PlayGames", Obj("UpperRightAnchor", buttons, 640, 400, -1), -200, -70, 0).AddComponent<PlayGames>();
		playGames.background = Sprite<tk2dSprite>(Obj("Background", playGames.gameObject, 0, 0, 1), "PlayGamesBackground", 380, 120);
		playGames.playGames = Button(Obj("PlayGamesButton", playGames.gameObject, 130, 0, 0), "PlayGamesButtonOff", 100, 100);
		playGames.leaderboards = Button(Obj("LeaderboardsButton", playGames.gameObject, 10, 0, 0), "LeaderboardsButton", 100, 100);
		playGames.achievements = Button(Obj("AchievementsButton", playGames.gameObject, -110, 0, 0), "AchievementsButton", 100, 100);

		var help = Obj("Help", menu, 1280, 0, -20);
		var board = Obj("Board", help, 0, 0, 0);
		var left = Obj("LeftSide", board, -400, 0, 0);
		Sprite<tk2dSprite>(left, "HelpBoardLeft", 640, 760);
		Button(Obj("BackButton", left, -240, 300, -1), "BackButton", 110, 110).GetComponent<BoxCollider>().isTrigger = true;
		Sprite<tk2dSprite>(Obj("RightSide", board, 400, 0, 0), "HelpBoardRight", 640, 760);
		var description = Obj("Description", help, 0, 0, -2);
		description.AddComponent<BoxCollider>().size = new Vector3(1000, 560, 1);
		description.AddComponent<tk2dUIItem>();
		Text(Obj("Text", Obj("Content", description, 0, 0, 0), 0, 250, 0), "Tap the moles as they come out of their holes to score points.\n"
			+ "Every mole hit in a row raises your multiplier; a mole that gets away resets it.\n"
			+ "Do not tap the rabbits: each one you hit takes one of your nuts.\n"
			+ "Tap the squirrels for bonus points and collect the nuts they drop before they disappear.");
		Text(Obj("Dots", help, 0, -300, -2), "...");
		Text(Obj("Info", help, 0, -360, -2), "Scroll the text to read more");

		var score = Obj("Score", menu, -1280, 0, -20).AddComponent<Score>();
		score.leftBoard = Obj("LeftBoard", score.gameObject, -400, 0, 0).transform;
		Sprite<tk2dSprite>(score.leftBoard.gameObject, "ScoreBoardLeft", 640, 760);
		score.rightBoard = Obj("RightBoard", score.gameObject, 400, 0, 0).transform;
		Sprite<tk2dSprite>(score.rightBoard.gameObject, "ScoreBoardRight", 640, 760);
		score.BackButton = Button(Obj("BackButton", score.leftBoard.gameObject, -240, 300, -1), "BackButton", 110, 110);
		Text(Obj("Title", score.leftBoard.gameObject, 40, 300, -1), "Highscores");

		var highscores = Obj("Highscores", score.leftBoard.gameObject, 0, 0, -1).AddComponent<DalrilinHighscoreHelper>();
		highscores.modeTabs = new List<tk2dUIItem>
		{
			Button(Obj("ClassicTab", highscores.gameObject, -120, 220, 0), "Tab", 220, 70),
			Button(Obj("EndlessTab", highscores.gameObject, 120, 220, 0), "Tab", 220, 70)
		};
		Text(Obj("Text", highscores.modeTabs[0].gameObject, 0, 0, -1), "Classic");
		Text(Obj("Text", highscores.modeTabs[1].gameObject, 0, 0, -1), "Endless");
		highscores.ranking = Obj("Ranking", highscores.gameObject, 0, 170, 0).AddComponent<tk2dUIScrollableArea>();
		var content = Obj("Content", highscores.ranking.gameObject, 0, 0, 0).AddComponent<tk2dUILayoutContainer>();
		highscores.ranking.ContentLayoutContainer = content;
		highscores.sampleRow = Obj("SampleRow", highscores.ranking.gameObject, 0, 0, 0).AddComponent<tk2dUILayout>();
		highscores.sampleRow.bMin = new Vector3(-260, -25, 0);
		highscores.sampleRow.bMax = new Vector3(260, 25, 0);
		Text(Obj("Place", highscores.sampleRow.gameObject, -230, 0, 0), "1.").anchor = TextAnchor.MiddleLeft;
		Text(Obj("Name", highscores.sampleRow.gameObject, -150, 0, 0), "Name").anchor = TextAnchor.MiddleLeft;
		Text(Obj("Score", highscores.sampleRow.gameObject, 230, 0, 0), "0").anchor = TextAnchor.MiddleRight;
		var item = tk2dUILayoutItem.FixedSizeLayoutItem();
		item.layout = highscores.sampleRow;
		content.layoutItems.Add(item);
		highscores.player = Text(Obj("Player", highscores.gameObject, 0, -355, 0), "");
		highscores.status = Text(Obj("Status", highscores.gameObject, 0, 0, 0), "");

		var name = Obj("Name", score.rightBoard.gameObject, 0, 200, -1).AddComponent<DalrilinNameHelper>();
		Text(Obj("Label", name.gameObject, 0, 60, 0), "Your name");
		name.username = Text(Obj("Username", name.gameObject, -60, 0, 0), "Guest");
		name.changeNameButton = Button(Obj("ChangeNameButton", name.gameObject, 200, 0, 0), "ChangeNameButton", 160, 70);
	}

	static void BuildLevelSelect()
	{
		BuildDalrilin();
		var select = Obj("LevelSelect", null, 0, 0, 0).AddComponent<LevelSelect>();
		Sprite<tk2dSprite>(Obj("Background", select.gameObject, 0, 0, 10), "LevelSelectBackground", 1280, 800);
		var template = Obj("LevelButton", Obj("Levels", select.gameObject, 0, 0, -1), -400, 250, 0);
		select.levelButton = Button(template, "LevelButton", 160, 160);
		Text(Obj("Text", template, 0, 0, -1), "1");
		template.SetActive(false);
		select.backButton = Button(Obj("BackButton", select.gameObject, -570, -330, -1), "BackButton", 110, 110);
	}

	static void BuildLevel(int level)
	{
		BuildDalrilin();
		var background = Obj("Background", null, 0, 0, 50);
		Sprite<tk2dSprite>(background, "Garden", 1280, 800);
		Sprite<tk2dSprite>(Obj("SunRays", background, -520, 320, -1), "SunRays", 600, 600).gameObject.AddComponent<SunRays>();

		var manager = Obj("Level", null, 0, 0, 0).AddComponent<LevelManager>();
		manager.molePrefab = BuildMole();
		manager.rabbitPrefab = BuildRabbit();
		manager.squirrelPrefab = BuildSquirrel();
		var holes = Obj("Holes", manager.gameObject, 0, 0, 0);
		float[] xs = level == 1 ? new float[] { -250, 250 } : new float[] { -400, 0, 400 };
		float[] ys = level == 1 ? new float[] { -150 } : level == 2 ? new float[] { 0, -230 } : new float[] { 60, -100, -260 };
		float[] zs = level == 1 ? new float[] { -40 } : level == 2 ? new float[] { -20, -60 } : new float[] { 0, -30, -60 };
		int n = 0;
		for (int row = 0; row < ys.Length; row++)
		{
			for (int column = 0; column < xs.Length; column++)
			{
				var hole = Obj("Hole " + ++n, holes, xs[column], ys[row], zs[row]);
				Sprite<tk2dSprite>(Obj("Back", hole, 0, 0, 2), "HoleBack", 220, 80);
				Sprite<tk2dSprite>(Obj("Dirt", hole, 0, -10, 1), "HoleDirt", 240, 60);
				Sprite<tk2dSprite>(Obj("Front", hole, 0, -30, -1), "HoleFront", 260, 70);
				Sprite<tk2dSprite>(Obj("Grass", hole, 0, -50, -2), "HoleGrass", 280, 50);
			}
		}
		if (level == 1)
		{
			var tutorial = Obj("Tutorial", manager.gameObject, 0, 0, 0);
			tutorial.AddComponent<Tutorial>();
			var overlay = Obj("OverlayWithHole", tutorial, 0, 0, -80);
			Sprite<tk2dSprite>(overlay, "OverlayWithHole", 2560, 1600).renderer.enabled = false;
			var box = overlay.AddComponent<BoxCollider>();
			box.size = new Vector3(2560, 1600, 1);
			box.isTrigger = true;
			Sprite<tk2dSprite>(Obj("X", overlay, 0, 0, -1), "X", 120, 120).renderer.enabled = false;
			var tips = Text(Obj("Tips", tutorial, 0, 300, -85), "");
			tips.renderer.enabled = false;
		}

		var game = Obj("Game", null, 0, 0, -70);
		var hud = game.AddComponent<HUD>();
		game.AddComponent<GameDirectPlay>().level = level;
		var hudObject = Obj("HUD", game, 0, 0, 0);
		var scoreBoard = Obj("ScoreBoard", Obj("UpperLeftAnchor", hudObject, -640, 400, 0), 140, -60, 0);
		Sprite<tk2dSprite>(scoreBoard, "ScoreBoard", 240, 80);
		hud.scoreText = Text(Obj("ScoreText", scoreBoard, 0, 0, -1), "0");
		var nutsBoard = Obj("NutsBoard", Obj("UpperRightAnchor", hudObject, 640, 400, 0), -140, -60, 0);
		Sprite<tk2dSprite>(nutsBoard, "NutsBoard", 240, 80);
		hud.nutsText = Text(Obj("NutsText", nutsBoard, 30, 0, -1), "0");
	}

	/// <summary>
	/// Creature prefabs are kept inactive, so a clone gets its hole as parent before its OnEnable runs.
	/// </summary>
	static GameObject BuildMole()
	{
		var mole = Creature<Mole>("Mole", "MoleBody", 200, 250);
		mole.leftArm = Sprite<tk2dClippedSprite>(Obj("ArmLeft", mole.body.gameObject, 100, 100, -0.1f), "MoleArmLeft", 80, 90);
		mole.rightArm = Sprite<tk2dClippedSprite>(Obj("ArmRight", mole.body.gameObject, -130, 90, -0.1f), "MoleArmRight", 80, 90);
		return mole.gameObject;
	}

	static GameObject BuildRabbit()
	{
		var rabbit = Creature<Rabbit>("Rabbit", "Rabbit", 200, 260);
		rabbit.earLeft = Sprite<tk2dClippedSprite>(Obj("EarLeft", rabbit.body.gameObject, 45, 150, 0.1f), "RabbitEarLeft", 60, 150);
		rabbit.earRight = Sprite<tk2dClippedSprite>(Obj("EarRight", rabbit.body.gameObject, -45, 150, 0.1f), "RabbitEarRight", 60, 150);
		rabbit.stars = Sprite<tk2dClippedSprite>(Obj("Stars", rabbit.body.gameObject, 0, 120, -0.2f), "RabbitHitStars1", 180, 80);
		rabbit.stars.renderer.enabled = false;
		return rabbit.gameObject;
	}

	static GameObject BuildSquirrel()
	{
		var squirrel = Creature<Squirrel>("Squirrel", "Squirrel", 200, 250);
		var nut = Obj("Nut", squirrel.body.gameObject, 40, 40, -0.2f);
		squirrel.nut = nut.AddComponent<Nut>();
		squirrel.nut.nutSprite = Sprite<tk2dSprite>(nut, "Nut", 50, 60);
		nut.AddComponent<BoxCollider>().size = new Vector3(50, 60, 1);
		squirrel.nut.UI = nut.AddComponent<tk2dUIItem>();
		squirrel.nut.enabled = false;
		Sprite<tk2dClippedSprite>(Obj("Paw", squirrel.body.gameObject, -70, 60, -0.1f), "SquirrelPaw", 60, 80).gameObject.AddComponent<SquirrelWave>();
		return squirrel.gameObject;
	}

	/// <summary>
	/// Root with the creature's component, and its "Body": a clipped sprite with a box collider and a UI item.
	/// </summary>
	static T Creature<T>(string name, string sprite, float width, float height) where T : Animal
	{
		var root = new GameObject(name);
		root.SetActive(false);
		var animal = root.AddComponent<T>();
		var body = Obj("Body", root, 0, 0, 0);
		animal.body = Sprite<tk2dClippedSprite>(body, sprite, width, height);
		body.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		animal.UI = body.AddComponent<tk2dUIItem>();
		return animal;
	}

	static GameObject Obj(string name, GameObject parent, float x, float y, float z)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A sprite of blank placeholder art: its name and size only.
	/// </summary>
	static T Sprite<T>(GameObject go, string name, float width, float height) where T : tk2dBaseSprite
	{
		var sprite = go.AddComponent<T>();
		sprite.CurrentSprite.name = name;
		sprite.CurrentSprite.size = new Vector2(width, height);
		go.UseComponent<MeshRenderer>();
		return sprite;
	}

	static tk2dTextMesh Text(GameObject go, string text)
	{
		var mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = text;
		go.UseComponent<MeshRenderer>();
		return mesh;
	}

	/// <summary>
	/// A button: a sprite, a box collider of its size and a UI item.
	/// </summary>
	static tk2dUIItem Button(GameObject go, string sprite, float width, float height)
	{
		Sprite<tk2dSprite>(go, sprite, width, height);
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return go.AddComponent<tk2dUIItem>();
	}
}
