using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Allows Dalrilin to control the UI pop-up.
/// </summary>
public class DalrilinPopup : MonoBehaviour
{
	private static Dictionary<string, DalrilinPopup> popups = new Dictionary<string, DalrilinPopup>();
	
	/// <summary>
	/// UI pop-ups that appears from somewhere in the screen.
	/// </summary>
	public DalrilinScreen.Side appearFrom;

	/// <summary>
	/// UI pop-ups that disappears to somewhere in the screen.
	/// </summary>
	public DalrilinScreen.Side dissapearTo;

	/// <summary>
	/// Default duration of pop-up show and hide animations.
	/// </summary>
	public float defaultDuration = 0.5f;

	/// <summary>
	/// Determines whether a pop-up with <c>name</c> already exist.
	/// </summary>
	/// <returns> <c>true</c> if a pop-up with the specified name exists; otherwise, <c>false</c>.</returns>
	/// <param name="name">Pop-up name.</param>
	public static bool IsPopup(string name)
	{
		return popups.ContainsKey(name);
	}

	/// <summary>
	/// Show specified pop-up using its default duration.
	/// </summary>
	public static void Show(string popup)
	{
		Show(popup, popups[popup].defaultDuration);
	}

	/// <summary>
	/// Show specified pop-up using a custom duration.
	/// </summary>
	public static void Show(string popup, float duration)
	{
		popups[popup].gameObject.SetActive(true);
		popups[popup].StartCoroutine(popups[popup].ShowCoroutine(duration));
	}

	/// <summary>
	/// Hide specified pop-up using its default duration.
	/// </summary>
	public static void Hide(string popup)
	{
		Hide(popup, popups[popup].defaultDuration);
	}

	/// <summary>
	/// Hide specified pop-up using a custom duration.
	/// </summary>
	public static void Hide(string popup, float duration)
	{
		popups[popup].StartCoroutine(popups[popup].HideCoroutine(duration));
	}

	private void Awake()
	{
		// A reloaded scene's pop-up takes the place of the destroyed one.
		popups[name] = this;
	}

	private IEnumerator ShowCoroutine(float duration)
	{
		gameObject.SetActive(true);
		yield return DalrilinLerp.Move(transform,
		                             DalrilinScreen.ScreenSideToOffscreenWorldPoint(appearFrom),
		                             Vector3.zero,
		                             DalrilinLerp.Type.Deceleration,
		                             duration,
		                             true,
		                             true);
	}

	private IEnumerator HideCoroutine(float duration)
	{
		yield return DalrilinLerp.Move(transform,
		                             Vector3.zero,
		                             DalrilinScreen.ScreenSideToOffscreenWorldPoint(dissapearTo),
		                             DalrilinLerp.Type.Acceleration,
		                             duration,
		                             true,
		                             true);
		
		gameObject.SetActive(false);
	}
}
