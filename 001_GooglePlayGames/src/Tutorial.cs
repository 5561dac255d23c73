/*
 * Level-one tutorial that destroys itself if it was completed before. Three coroutines watch holes
 * 1 and 2 for a mole, a rabbit and a squirrel. When one appears, the step blocks pausing, places
 * the overlay over that hole, shows a tip and nearly freezes time until the player responds. Each
 * finished step increments progress, and the completion flag is saved once all three are done.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
	private GameObject hole1;
	private GameObject hole2;
	private GameObject tutorialOverlay;
	private tk2dTextMesh tipsText;
	/// <summary>
	/// While true, KeepHolesBusy marks both holes busy every frame.
	/// </summary>
	private bool keepBusy;
	/// <summary>
	/// Counts finished steps; CheckAndSaveTutorialProgress saves the flag when it reaches 3.
	/// </summary>
	private int progress;

	private void Awake()
	{
		if (DalrilinPrefs.Bool["Level 1 Tutorial", false])
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		// Raises Nuts by one before any step takes a snapshot of it.
		LevelManager.Instance.Nuts++;
		hole1 = GameObject.Find("/Level/Holes/Hole 1");
		hole2 = GameObject.Find("/Level/Holes/Hole 2");
		tutorialOverlay = GameObject.Find("/Level/Tutorial/OverlayWithHole");
		tipsText = GameObject.Find("/Level/Tutorial/Tips").GetComponent<tk2dTextMesh>();

		StartCoroutine(WaitForMole());
		StartCoroutine(WaitForRabbit());
		StartCoroutine(WaitForSquirrel());
	}

	private IEnumerator WaitForMole()
	{
		GameObject hole;
		while (true)
		{
			// Both checks must pass: the hole's child count is not 4, and it has a direct child
			// named Mole(Clone). If both holes qualify in the same frame, hole 1 is chosen.
			if (hole1.transform.childCount != 4 && hole1.transform.Find("Mole(Clone)") != null)
			{
				hole = hole1;
				break;
			}
			if (hole2.transform.childCount != 4 && hole2.transform.Find("Mole(Clone)") != null)
			{
				hole = hole2;
				break;
			}
			yield return null;
		}
		LevelManager.Instance.CanPause = false;
		// Snapshot taken before the tip is shown; the step ends once MolesHit differs from it.
		var curMoles = LevelManager.Instance.MolesHit;
		
		tutorialOverlay.transform.localPosition = new Vector3(0, 0, -80f);
		// A non-trigger overlay collider is set before the 0.7 s wait, and the overlay is then
		// placed 110 units above the chosen hole.
		tutorialOverlay.collider.isTrigger = false;

		yield return new WaitForSeconds(0.7f);

		tutorialOverlay.transform.position = new Vector3(hole.transform.position.x, hole.transform.position.y+110f, -80f);

		tipsText.color = new Color(0.2f, 1f, 0.2f, 1f);
		tipsText.text = "Tap on the moles to get points!";
		tipsText.renderer.enabled = true;
		tutorialOverlay.renderer.enabled = true;
		
		// At this scale one real second advances game time by only 0.00001 s, yet the loop below
		// still checks once per frame.
		Time.timeScale = 0.00001f;
		
		while (LevelManager.Instance.MolesHit == curMoles) 
		{ 
			yield return null;
		}
		
		Time.timeScale = 1f;
		tipsText.renderer.enabled = false;
		tutorialOverlay.renderer.enabled = false;
		tutorialOverlay.collider.isTrigger = true;
		LevelManager.Instance.CanPause = true;
		progress++;
		CheckAndSaveTutorialProgress();
	}

	private IEnumerator WaitForRabbit()
	{
		// Lets the rabbit step end after 3 s even if no nut is lost.
		var timeout = 0f;
		GameObject hole;
		while (true)
		{
			if (hole1.transform.childCount != 4 && hole1.transform.Find("Rabbit(Clone)") != null)
			{
				hole = hole1;
				break;
			}
			if (hole2.transform.childCount != 4 && hole2.transform.Find("Rabbit(Clone)") != null)
			{
				hole = hole2;
				break;
			}
			yield return null;
		}
		LevelManager.Instance.CanPause = false;
		var curNuts = LevelManager.Instance.Nuts;

		tutorialOverlay.transform.position = new Vector3(0, 0, -80f);
		tutorialOverlay.collider.isTrigger = false;

		yield return new WaitForSeconds(0.7f);

		tutorialOverlay.transform.position = new Vector3(hole.transform.position.x, hole.transform.position.y+110f, -80f);

		tutorialOverlay.transform.Find("X").renderer.enabled = true;
		tipsText.color = new Color(1f, 0.2f, 0.2f, 1f);
		tipsText.text = "Avoid tapping on the rabbits or you will lose nuts!";
		tipsText.renderer.enabled = true;
		tutorialOverlay.renderer.enabled = true;

		Time.timeScale = 0.00001f;

		while (LevelManager.Instance.Nuts == curNuts && timeout < 3f) 
		{ 
			// Counts tk2dUITime.deltaTime, because the scaled Time.deltaTime would barely advance
			// at this timeScale.
			timeout += tk2dUITime.deltaTime;
			yield return null;
		}

		Time.timeScale = 1f;
		tutorialOverlay.transform.Find("X").renderer.enabled = false;
		tipsText.renderer.enabled = false;
		tutorialOverlay.renderer.enabled = false;
		tutorialOverlay.collider.isTrigger = true;
		LevelManager.Instance.CanPause = true;
		progress++;
		CheckAndSaveTutorialProgress();
	}

	private IEnumerator WaitForSquirrel()
	{
		Transform nut;
		GameObject hole;
		while (true)
		{
			if (hole1.transform.childCount != 4 && hole1.transform.Find("Squirrel(Clone)") != null)
			{
				// The nut is found while the squirrel sits in the hole, and its position is read
				// later for the second tip.
				nut = hole1.transform.Find("Squirrel(Clone)/Body/Nut");
				hole = hole1;
				break;
			}
			if (hole2.transform.childCount != 4 && hole2.transform.Find("Squirrel(Clone)") != null)
			{
				nut = hole2.transform.Find("Squirrel(Clone)/Body/Nut");
				hole = hole2;
				break;
			}
			yield return null;
		}
		LevelManager.Instance.CanPause = false;
		// Holes 0 and 1 stay marked busy from here until keepBusy is cleared at the end of this
		// step.
		keepBusy = true;
		StartCoroutine(KeepHolesBusy());
		// The step advances once Bonus changes from this snapshot.
		var curBonus = LevelManager.Instance.Bonus;

		tutorialOverlay.transform.position = new Vector3(0, 0, -80f);
		tutorialOverlay.collider.isTrigger = false;

		yield return new WaitForSeconds(0.7f);

		tutorialOverlay.transform.position = new Vector3(hole.transform.position.x, hole.transform.position.y+110f, -80f);

		tipsText.color = new Color(0.2f, 1f, 0.2f, 1f);
		tipsText.text = "Tap on the squirrels to get more nuts!";
		tipsText.renderer.enabled = true;
		tutorialOverlay.renderer.enabled = true;

		Time.timeScale = 0.00001f;

		while (LevelManager.Instance.Bonus == curBonus)
		{
			yield return null;
		}

		Time.timeScale = 1f;
		tipsText.renderer.enabled = false;
		tutorialOverlay.renderer.enabled = false;
		tutorialOverlay.collider.isTrigger = true;

		// This 0.5 s wait and the 3 s wait below use the normal time scale restored above.
		yield return new WaitForSeconds(0.5f);
		tipsText.text = "Collect the dropped nuts before they disappear!";
		// Placed at the nut's current position rather than above the hole.
		tutorialOverlay.transform.position = new Vector3(nut.position.x, nut.position.y, -80f);
		tipsText.renderer.enabled = true;
		tutorialOverlay.renderer.enabled = true;
		tutorialOverlay.collider.isTrigger = false;

		yield return new WaitForSeconds(3f);

		tipsText.renderer.enabled = false;
		tutorialOverlay.renderer.enabled = false;
		tutorialOverlay.collider.isTrigger = true;
		keepBusy = false;
		LevelManager.Instance.CanPause = true;
		progress++;
		CheckAndSaveTutorialProgress();
	}

	IEnumerator KeepHolesBusy()
	{
		while (keepBusy)
		{
			// Set again every frame, so a flag cleared elsewhere is restored by the next frame.
			LevelManager.Instance.BusyHoles[0] = true;
			LevelManager.Instance.BusyHoles[1] = true;
			yield return null;
		}
		
		// Both flags are cleared at the end, whatever they were before the squirrel step began.
		LevelManager.Instance.BusyHoles[0] = false;
		LevelManager.Instance.BusyHoles[1] = false;
	}

	private void CheckAndSaveTutorialProgress()
	{
		// Steps can finish in any order; progress reaches 3 only after all three finish, and Awake
		// reads the saved flag on the next load.
		if (progress == 3) {
			DalrilinPrefs.Bool["Level 1 Tutorial", false] = true;
		}
	}
}
