using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the level's score and nuts, and floating texts over the holes.
/// </summary>
public class HUD : SingletonBehaviour<HUD>
{
	public tk2dTextMesh scoreText;
	public tk2dTextMesh nutsText;

	private void Update()
	{
		scoreText.text = LevelManager.Instance.Score.ToString();
		nutsText.text = LevelManager.Instance.Nuts.ToString();
	}

	/// <summary>
	/// Shows text under parent at local height y; it rises and fades out, then is destroyed.
	/// </summary>
	public void FloatText(string text, Transform parent, float y)
	{
		GameObject go = new GameObject("FloatText");
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(0, y, -5);
		tk2dTextMesh textMesh = go.AddComponent<tk2dTextMesh>();
		textMesh.text = text;
		StartCoroutine(Float(textMesh));
	}

	private IEnumerator Float(tk2dTextMesh textMesh)
	{
		Vector3 from = textMesh.transform.localPosition;
		float duration = 1f;
		float lerpTime = 0;
		while (lerpTime < duration)
		{
			lerpTime += Time.deltaTime;
			float lerpFrac = Mathf.Clamp(lerpTime / duration, 0f, 1f);
			// Rises 60 units and fades during the second half.
			textMesh.transform.localPosition = from + new Vector3(0, 60 * lerpFrac, 0);
			textMesh.color = new Color(1, 1, 1, Mathf.Min(1, 2 - 2 * lerpFrac));
			yield return null;
		}
		Destroy(textMesh.gameObject);
	}
}
