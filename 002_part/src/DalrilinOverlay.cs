using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Allows Dalrilin to control the screen overlay.
/// </summary>
public class DalrilinOverlay : DalrilinSingleton<DalrilinOverlay>
{
	private static Dictionary<string, DalrilinOverlay> overlays = new Dictionary<string, DalrilinOverlay>();
	private static Color dimmed = new Color(0.0f, 0.0f, 0.0f, 0.5f);
	private SpriteRenderer sprite;

	private bool busy;

	/// <summary>
	/// Default duration of dim and undim animations.
	/// </summary>
	public float defaultDuration = 0.5f;

	private void Awake()
	{
		sprite = GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		if(this == DalrilinOverlay.Instance)
		{
			this.StartCoroutine(FadeInCoroutine(DalrilinOverlay.Instance.gameObject, 1.0f));
		}
	}

	/// <summary>
	/// Dims the specified game object using its default duration.
	/// </summary>
	public static Coroutine Dim(GameObject behind)
	{
		return Dim(behind, Overlay(behind).defaultDuration);
	}

	/// <summary>
	/// Dims the specified game object using a custom duration.
	/// </summary>
	public static Coroutine Dim(GameObject behind, float duration)
	{
		DalrilinOverlay overlay = Overlay(behind);
		overlay.gameObject.SetActive(true);

		return overlay.StartCoroutine(overlay.DimCoroutine(duration));
	}

	/// <summary>
	/// Instantly dims the specified game object.
	/// </summary>
	public static void DimImmediate(GameObject behind)
	{
		DalrilinOverlay overlay = Overlay(behind);
		overlay.gameObject.SetActive(true);
		overlay.sprite.color = dimmed;
	}

	/// <summary>
	/// Undims the specified game object using its default duration.
	/// </summary>
	public static Coroutine Undim(GameObject behind)
	{
		return Undim(behind, Overlay(behind).defaultDuration);
	}

	/// <summary>
	/// Undims the specified game object using a custom duration.
	/// </summary>
	public static Coroutine Undim(GameObject behind, float duration)
	{
		DalrilinOverlay overlay = Overlay(behind);
		overlay.gameObject.SetActive(true);

		return overlay.StartCoroutine(overlay.UndimCoroutine(duration));
	}

	/// <summary>
	/// Fades in using default duration.
	/// </summary>
	public static Coroutine FadeIn()
	{
		return FadeIn(null, DalrilinOverlay.Instance.defaultDuration);
	}
	
	/// <summary>
	/// Fades in using custom duration.
	/// </summary>
	public static Coroutine FadeIn(float duration)
	{
		DalrilinOverlay.Instance.gameObject.SetActive(true);

		return DalrilinOverlay.Instance.StartCoroutine(DalrilinOverlay.Instance.FadeInCoroutine(null, duration));
	}

	/// <summary>
	/// Fades in using default duration and activates specified game object on start.
	/// </summary>
	internal static Coroutine FadeIn(GameObject go)
	{
		return FadeIn(go, DalrilinOverlay.Instance.defaultDuration);
	}
	
	/// <summary>
	/// Fades in using custom duration and activates specified game object on start.
	/// </summary>
	internal static Coroutine FadeIn(GameObject go, float duration)
	{
		DalrilinOverlay.Instance.gameObject.SetActive(true);

		return DalrilinOverlay.Instance.StartCoroutine(DalrilinOverlay.Instance.FadeInCoroutine(go, duration));
	}

	/// <summary>
	/// Fades out using default duration.
	/// </summary>
	public static Coroutine FadeOut()
	{
		return FadeOut(null, DalrilinOverlay.Instance.defaultDuration);
	}

	/// <summary>
	/// Fades out using custom duration.
	/// </summary>
	public static Coroutine FadeOut(float duration)
	{
		DalrilinOverlay.Instance.gameObject.SetActive(true);

		return DalrilinOverlay.Instance.StartCoroutine(DalrilinOverlay.Instance.FadeOutCoroutine(null, duration));
	}

	/// <summary>
	/// Fades out using default duration and deactivates specified game object on complete.
	/// </summary>
	internal static Coroutine FadeOut(GameObject go)
	{
		return FadeOut(go, DalrilinOverlay.Instance.defaultDuration);
	}
	
	/// <summary>
	/// Fades out using custom duration and deactivates specified game object on complete.
	/// </summary>
	internal static Coroutine FadeOut(GameObject go, float duration)
	{
		DalrilinOverlay.Instance.gameObject.SetActive(true);

		return DalrilinOverlay.Instance.StartCoroutine(DalrilinOverlay.Instance.FadeOutCoroutine(go, duration));
	}

	#region Auxiliar functions
	private static DalrilinOverlay Overlay(GameObject behind)
	{
		if(overlays.ContainsKey(behind.name))
		{
			return overlays[behind.name];
		}
		else
		{
			DalrilinOverlay newOverlay = Instantiate(DalrilinOverlay.Instance) as DalrilinOverlay;
			newOverlay.transform.parent = DalrilinOverlay.Instance.transform.parent;
			newOverlay.name = "Overlay" + behind.name;
			newOverlay.transform.position = new Vector3(0.0f, 0.0f, behind.transform.position.z + 0.3f);
			newOverlay.sprite = newOverlay.GetComponent<SpriteRenderer>();
			overlays.Add(behind.name, newOverlay);

			return newOverlay;
		}
	}
	
	private IEnumerator DimCoroutine(float duration)
	{
		yield return DalrilinLerp.Colorize(sprite, Color.clear, dimmed, DalrilinLerp.Type.Deceleration, duration, true);
	}

	private IEnumerator UndimCoroutine(float duration)
	{
		yield return DalrilinLerp.Colorize(sprite, dimmed, Color.clear, DalrilinLerp.Type.Acceleration, duration, true);
		gameObject.SetActive(false);
	}
	
	private IEnumerator FadeInCoroutine(GameObject go, float duration)
	{
		while(busy)
		{
			yield return null;
		}
		busy = true;
		
		if(go != null)
		{
			go.SetActive(true);
		}

		yield return DalrilinLerp.Colorize(sprite, Color.black, Color.clear, DalrilinLerp.Type.Acceleration, duration, true);
		gameObject.SetActive(false);
		
		busy = false;
	}

	private IEnumerator FadeOutCoroutine(GameObject go, float duration)
	{
		while(busy)
		{
			yield return null;
		}
		busy = true;

		yield return DalrilinLerp.Colorize(sprite, Color.clear, Color.black, DalrilinLerp.Type.Deceleration, duration, true);

		if(go != null)
		{
			go.SetActive(false);
		}
		
		busy = false;
	}
	#endregion
}
