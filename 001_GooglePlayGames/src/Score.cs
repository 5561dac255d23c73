/*
 * Scoreboard panel reached through its singleton Instance. Show dims the scene behind the panel,
 * slides two boards in from ±400 and then fades every child text from transparent to white. Hide
 * reverses this: the texts fade out, the boards slide apart and the panel moves to x -1280. The
 * back button is wired to Hide only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Score : SingletonBehaviour<Score>
{
	public Transform leftBoard;
	public Transform rightBoard;
	public tk2dUIItem BackButton;

	private void OnEnable()
	{
		BackButton.OnClick += Hide;
	}

	private void OnDisable()
	{
		BackButton.OnClick -= Hide;
	}

	public static void Show()
	{
		// The dim starts together with the slide, and the texts appear only after the boards meet.
		DalrilinOverlay.Dim(Instance.gameObject);
		Instance.StartCoroutine(Instance.ShowBoards());
	}

	public static void Hide()
	{
		Instance.StartCoroutine(Instance.HideBoards());
		// Undim runs at once, not after the 0.2 s text fade and 0.5 s slide that HideBoards goes
		// on to perform.
		DalrilinOverlay.Undim(Instance.gameObject);
	}

	private IEnumerator ShowBoards()
	{
		// All texts are cleared before the panel moves in, so nothing shows until ShowTexts fades
		// them in.
		foreach (var tm in GetComponentsInChildren<tk2dTextMesh>())
		{
			tm.color = Color.clear;
		}
		// Brings the panel back to x 0 from the -1280 that HideBoards sets.
		transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
		
		var duration = 0.5f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			// Squared fraction: halfway through the time, the boards have covered a quarter of the
			// distance.
			lerpFrac *= lerpFrac;
			
			leftBoard.localPosition = Vector3.Lerp(new Vector3(-400f, 0f, 0f), Vector3.zero, lerpFrac);
			rightBoard.localPosition = Vector3.Lerp(new Vector3(400f, 0f, 0f), Vector3.zero, lerpFrac);
			yield return null;
		}
		
		StartCoroutine(ShowTexts());
	}

	private IEnumerator HideBoards()
	{
		yield return StartCoroutine(HideTexts());
		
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
		
		// Moves the panel to x -1280 until the next Show.
		transform.localPosition = new Vector3(-1280f, transform.localPosition.y, transform.localPosition.z);
	}

	private IEnumerator ShowTexts()
	{
		var duration = 0.2f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			lerpFrac *= lerpFrac;

			// The child text meshes are fetched again every frame, so any text added during the
			// fade is included.
			foreach (var tm in GetComponentsInChildren<tk2dTextMesh>())
			{
				tm.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, lerpFrac);
			}
			yield return null;
		}
	}

	private IEnumerator HideTexts()
	{
		var duration = 0.2f;
		var lerpTime = 0f;
		
		while (lerpTime < duration)
		{
			lerpTime += tk2dUITime.deltaTime;
			var lerpFrac = Mathf.Clamp(lerpTime / duration, 0.0f, 1.0f);
			lerpFrac *= lerpFrac;
			
			foreach (var tm in GetComponentsInChildren<tk2dTextMesh>())
			{
				tm.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), lerpFrac);
			}
			yield return null;
		}
	}
}
