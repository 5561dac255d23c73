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
	/// Shows text under parent at local height y; it rises 60 units and fades out, then is destroyed.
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
		DalrilinLerp.Colorize(textMesh, Color.white, new Color(1, 1, 1, 0), DalrilinLerp.Type.Acceleration, 1f, false);
		yield return DalrilinLerp.Move(textMesh.transform, from, from + new Vector3(0, 60, 0), DalrilinLerp.Type.Deceleration, 1f, false, false);
		Destroy(textMesh.gameObject);
	}
}
