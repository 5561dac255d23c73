/*
 * Boot scene. Start first runs a one-time migration of old PlayerPrefs keys, then logs a boot
 * event and starts the loading sequence. The sequence shows dots over random delays, fades out and
 * loads the menu scene. Awake caches the dots sprite so that Load can use it.
 */
using System;
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
	private tk2dSprite dots;
	
	private void Awake()
	{
		dots = GameObject.Find ("/Loading/LowerCenterAnchor/LoadingBoard/Dots").GetComponent<tk2dSprite>();
	}
	
	private void Start()
	{
		PrefsMigration();
		DalrilinAnalytics.Log("Bootup");
		StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		// The dots start hidden. The three random waits together last between 1.5 and 4.5 seconds
		// before the fade.
		dots.SetSprite("1Dots");
		dots.renderer.enabled = false;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.75f, 2f));
		dots.renderer.enabled = true;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));
		dots.SetSprite("2Dots");
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.25f, 1f));
		dots.SetSprite("3Dots");
		yield return DalrilinOverlay.FadeOut();
		Application.LoadLevel("1-Menu");
	}

	private void PrefsMigration()
	{
		//Migrate score
		if (!DalrilinPrefs.Bool["Migrated", false])
		{
			// Runs only while the Migrated flag is false, and the flag is set last.
			var total = 0;
			// Copies the highscore and stars for levels 1 to 30 to the new keys and sums the
			// highscores, so scores of 100 and 250 submit 350 as the classic total.
			for (int i = 1; i <= 30; i++)
			{
				var data = PlayerPrefs.GetInt("Highscore Level " + i, 0);
				DalrilinPrefs.Int["Level " + i + " Highscore", 0] = data;
				total += data;
				DalrilinPrefs.Int["Level " + i + " Stars", 0] = PlayerPrefs.GetInt("Stars Level " + i, 0);
			}
			DalrilinHighscore.Mode["classic"].Submit(total);
			DalrilinHighscore.Mode["endless"].Submit(PlayerPrefs.GetInt("Highscore Endless", 0));
			DalrilinAudio.Sound = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;
			DalrilinAudio.Music = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;
			DalrilinPrefs.Bool["Level 1 Tutorial", false] = PlayerPrefs.GetInt("Tutorial", 0) == 1 ? true : false;
			DalrilinPrefs.Bool["Migrated", false] = true;
		}
	}
}
