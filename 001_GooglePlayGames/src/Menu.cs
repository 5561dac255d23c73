/*
 * Main menu controller. Awake caches scene objects by path, OnEnable and OnDisable attach and
 * detach the handlers, and Start plays music, fades in and starts watching for Escape. Opening
 * help slides two boards together, fades the texts in and then starts an auto-scroll; Back runs
 * these steps in reverse. The back button collider's isTrigger is false only while help is open,
 * so Escape either closes help or quits. Playing and quitting both hide the banner and finish a
 * fade-out before leaving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{
	//Main menu
	private tk2dUIItem playButton;
	private tk2dUIItem scoreButton;
	private tk2dUIItem rateButton;
	private tk2dUIItem moreButton;
	//Corners
	private tk2dUIItem helpButton;
	private tk2dUIItem facebookButton;
	private tk2dUIItem twitterButton;
	//Help page
	private tk2dUIItem backButton;
	private tk2dUIItem scrollUI;
	private Transform leftBoard;
	private Transform rightBoard;
	private GameObject helpBoard;
	private tk2dTextMesh descriptionText;
	private tk2dTextMesh dotsText;
	private tk2dTextMesh infoText;
	private Transform contentContainer;

	private void Awake() 
	{
		// Each path must match the scene hierarchy; if Find returns null, the GetComponent call on
		// the same line throws.
		playButton = GameObject.Find ("/Menu/Buttons/Signs/PlayButton").GetComponent<tk2dUIItem>();
		scoreButton = GameObject.Find ("/Menu/Buttons/Signs/ScoreButton").GetComponent<tk2dUIItem>();
		rateButton = GameObject.Find ("/Menu/Buttons/Signs/RateButton").GetComponent<tk2dUIItem>();
		moreButton = GameObject.Find ("/Menu/Buttons/Signs/MoreButton").GetComponent<tk2dUIItem>();
		helpButton = GameObject.Find ("/Menu/Buttons/LowerRightAnchor/HelpButton").GetComponent<tk2dUIItem>();
		facebookButton = GameObject.Find ("/Menu/Buttons/LowerLeftAnchor/FacebookButton").GetComponent<tk2dUIItem>();
		twitterButton = GameObject.Find ("/Menu/Buttons/LowerLeftAnchor/TwitterButton").GetComponent<tk2dUIItem>();
		
		leftBoard = GameObject.Find ("/Menu/Help/Board/LeftSide").transform;
		rightBoard = GameObject.Find ("/Menu/Help/Board/RightSide").transform;
		backButton = GameObject.Find ("/Menu/Help/Board/LeftSide/BackButton").GetComponent<tk2dUIItem>();
		helpBoard = GameObject.Find ("/Menu/Help");
		contentContainer = GameObject.Find ("/Menu/Help/Description/Content").transform;
		descriptionText = GameObject.Find ("/Menu/Help/Description/Content/Text").GetComponent<tk2dTextMesh>();
		// The help texts start fully transparent so that ShowDescription can fade them in.
		descriptionText.color = new Color(1f,1f,1f,0f);
		dotsText = GameObject.Find ("/Menu/Help/Dots").GetComponent<tk2dTextMesh>();
		dotsText.color = new Color(1f,1f,1f,0f);
		infoText = GameObject.Find ("/Menu/Help/Info").GetComponent<tk2dTextMesh>();
		infoText.color = new Color(1f,1f,1f,0f);
		scrollUI = GameObject.Find ("/Menu/Help/Description").GetComponent<tk2dUIItem>();
	}

	private void OnEnable()
	{
		playButton.OnClick += PlayButtonClick;
		scoreButton.OnClick += ScoreButtonClick;
		rateButton.OnClick += RateButtonClick;
		moreButton.OnClick += MoreButtonClick;
		helpButton.OnClick += HelpButtonClick;
		facebookButton.OnClick += FacebookButtonClick;
		twitterButton.OnClick += TwitterButtonClick;
		backButton.OnClick += BackButtonClick;
		// OnDown rather than OnClick, so dot tracking starts as soon as the content is touched.
		scrollUI.OnDown += OnScrollDown;
	}

	private void OnDisable()
	{
		playButton.OnClick -= PlayButtonClick;
		scoreButton.OnClick -= ScoreButtonClick;
		rateButton.OnClick -= RateButtonClick;
		moreButton.OnClick -= MoreButtonClick;
		helpButton.OnClick -= HelpButtonClick;
		facebookButton.OnClick -= FacebookButtonClick;
		twitterButton.OnClick -= TwitterButtonClick;
		backButton.OnClick -= BackButtonClick;
		scrollUI.OnDown -= OnScrollDown;
	}

	private void Start()
	{
		// Starts the track only if it is not already playing, so a playing track is not restarted.
		if (!DalrilinAudio.IsMusicPlaying("BackgroundMusic"))
		{
			DalrilinAudio.PlayMusic("BackgroundMusic");
		}
		StartCoroutine(FadeIn());
		StartCoroutine(WaitForEscape());
	}

	IEnumerator FadeIn()
	{
		yield return DalrilinOverlay.FadeIn();
		// The banner is shown only after the fade-in completes.
		DalrilinAd.ShowBanner(AdMobBanner.Anchor.Top);
	}

	private IEnumerator WaitForEscape()
	{
		// Polls once per frame and stops only when quitting begins, so it keeps running while help
		// is opened and closed.
		var quit = false;
		while (!quit)
		{
			if (Input.GetKeyUp(KeyCode.Escape)) 
			{
				// A non-trigger back collider means help is open (set in HelpButtonClick), so
				// Escape closes help instead of quitting.
				if (!backButton.collider.isTrigger)
				{
					BackButtonClick();
				}
				else
				{
					quit = true;
					StartCoroutine(QuitApplication());
				}
			}
			yield return null;
		}
	}

	//Main menu
	private void PlayButtonClick()
	{
		Game.ModeSelect = true;
		// Stops the Escape watcher and any running help animation, so neither acts during the
		// fade-out.
		StopAllCoroutines();
		StartCoroutine(LoadLevelSelect());
	}

	private void ScoreButtonClick()
	{
		DalrilinAnalytics.Log("Score");
		Score.Show();
	}

	private void RateButtonClick()
	{
		DalrilinAnalytics.Log("Rate");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorvolia.molehunt");
	}

	private void MoreButtonClick()
	{
		DalrilinAnalytics.Log("MoreGames");
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Dalrilin+Software");
	}

	//Corners button
	private void HelpButtonClick()
	{
		DalrilinAnalytics.Log("Help");
		// Marks help as open for the check in WaitForEscape.
		backButton.collider.isTrigger = false;
		DalrilinOverlay.Dim(helpBoard);
		StartCoroutine(ShowBoards());
	}

	private void FacebookButtonClick()
	{
		Application.OpenURL("http://www.facebook.com/sharer/sharer.php?s=100&p[url]=https://play.google.com/store/apps/details?id=com.dorvolia.molehunt&p[images][0]=http://games.example/files/icons/MoleHunt.png&p[title]=Save%20the%20garden!&p[summary]=I%20just%20played%20this%20game!%20Its%20amazing%20and%20its%20free!%20Mole%20Hunt%20is%20an%20addictive%20classic%20whack-a-mole%20game!%20It%20will%20grab%20your%20attention%20and%20keep%20you%20and%20your%20kids%20entertained%20for%20hours!");
	}
	
	private void TwitterButtonClick()
	{
		Application.OpenURL("http://twitter.com/home?status=I%20just%20played%20this%20game!%20Its%20amazing%20and%20its%20free!%20Try%20it%20out,%20try%20to%20beat%20all%20levels!%20%0Ahttps://play.google.com/store/apps/details?id=com.dorvolia.molehunt");
	}

	//Help page
	private void BackButtonClick()
	{
		// StopCoroutine with a string stops AutoScroll only because ShowDescription started it by
		// name.
		backButton.collider.isTrigger = true;
		StopCoroutine("AutoScroll");
		StartCoroutine(HideBoards());
		DalrilinOverlay.Undim(helpBoard);
	}

	private void OnScrollDown()
	{
		// Pure white info text means the fade-in has finished and AutoScroll may be running, so a
		// touch cancels it; a touch during the fade does not.
		if (infoText.color == Color.white)
		{
			StopCoroutine("AutoScroll");
		}
		// Each press starts a fresh DotsManage.
		StartCoroutine(DotsManage());
	}

	private void DotsCheck()
	{
		// At y 1670 or higher the dots become transparent; below that they are fully white.
		if (contentContainer.localPosition.y >= 1670f) {
			dotsText.color = new Color(1f, 1f, 1f, 0f);	
		} else {
			dotsText.color = Color.white;		
		}
	}

	//Check the dots and manages them according to container scroll.
	private IEnumerator DotsManage()
	{
		// Loops while the content is pressed or still moved since the last frame, so the dots keep
		// updating as the content glides after release; one frame without movement ends the loop.
		var contentIsMoving = false;
		var lastPosition = contentContainer.localPosition.y;
		while (scrollUI.IsPressed || contentIsMoving)
		{
			DotsCheck();
			yield return null;
			contentIsMoving = contentContainer.localPosition.y != lastPosition ? true : false;
			lastPosition = contentContainer.localPosition.y;
		}
	}

	private IEnumerator ShowBoards()
	{
		// Resets the scroll to the top and brings the help root to x 0; HideBoards later moves it
		// to 1280.
		contentContainer.localPosition = Vector3.zero;
		helpBoard.transform.localPosition = new Vector3(0, helpBoard.transform.localPosition.y, helpBoard.transform.localPosition.z);
		
		var duration = 0.5f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			// Squaring eases the motion in: at 0.25 s of 0.5 s the fraction is 0.5, squared to
			// 0.25, so each board is a quarter of the way from ±400 to 0.
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			lerpFrac *= lerpFrac;
						
			leftBoard.localPosition = Vector3.Lerp(new Vector3(-400f, 0f, 0f), Vector3.zero, lerpFrac);
			rightBoard.localPosition = Vector3.Lerp(new Vector3(400f, 0f, 0f), Vector3.zero, lerpFrac);
			yield return null;
		}
		
		// The texts fade in only after the boards have met.
		StartCoroutine(ShowDescription());
	}

	private IEnumerator HideBoards()
	{
		// Waits for the 0.2 s text fade-out to finish before the 0.5 s slide apart.
		yield return StartCoroutine(HideDescription());
		
		var duration = 0.5f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			lerpFrac *= lerpFrac;
			
			leftBoard.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(-400f, 0f, 0f), lerpFrac);
			rightBoard.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(400f, 0f, 0f), lerpFrac);
			yield return null;
		}
		
		// Keeps the help root at x 1280 until ShowBoards moves it back to 0.
		helpBoard.transform.localPosition = new Vector3(1280f, helpBoard.transform.localPosition.y, helpBoard.transform.localPosition.z);
	}

	private IEnumerator ShowDescription()
	{
		var duration = 0.2f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			lerpFrac *= lerpFrac;
			
			descriptionText.color = Color.Lerp(new Color(1f,1f,1f,0f), Color.white, lerpFrac);
			dotsText.color = Color.Lerp(new Color(1f,1f,1f,0f), Color.white, lerpFrac);
			infoText.color = Color.Lerp(new Color(1f,1f,1f,0f), Color.white, lerpFrac);
			yield return null;
		}
		
		// Started by name so that BackButtonClick and OnScrollDown can stop it by name.
		StartCoroutine("AutoScroll");
	}

	private IEnumerator HideDescription()
	{
		// Fades from the dots' current colour, so dots that DotsCheck already hid stay hidden
		// rather than flashing white.
		var dotsColor = dotsText.color;
		var duration = 0.2f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			lerpFrac *= lerpFrac;
			
			descriptionText.color = Color.Lerp(Color.white, new Color(1f,1f,1f,0f), lerpFrac);
			dotsText.color = Color.Lerp(dotsColor, new Color(1f,1f,1f,0f), lerpFrac);
			infoText.color = Color.Lerp(Color.white, new Color(1f,1f,1f,0f), lerpFrac);
			yield return null;
		}
	}

	private IEnumerator AutoScroll()
	{
		// Scrolling begins 2 s after the texts finish fading in, measured in scaled time.
		yield return new WaitForSeconds(2f);

		// Moves up 100 units per scaled second until y reaches 1700; starting from 0, that takes
		// about 17 s.
		while(contentContainer.localPosition.y < 1700)
		{
			contentContainer.Translate(0f, 100f * Time.deltaTime, 0f);
			DotsCheck();
			yield return null;
		}
	}

	IEnumerator LoadLevelSelect()
	{
		DalrilinAd.HideBanner();
		// The scene changes only after the fade-out finishes.
		yield return DalrilinOverlay.FadeOut();
		Application.LoadLevel("2-LevelSelect");
	}
	
	IEnumerator QuitApplication()
	{
		DalrilinAnalytics.Log("Quit");
		DalrilinAd.HideBanner();
		yield return DalrilinOverlay.FadeOut();
		Application.Quit();
	}
}
