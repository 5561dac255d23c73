using UnityEngine;
using System.Collections;

/// <summary>
/// Level select scene: a button per level of the Config opens that level; back and escape return to
/// the menu.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	public tk2dUIItem levelButton;
	public tk2dUIItem backButton;

	private void Start()
	{
		for (int i = 0; i < Game.Config.allLevelsData.Length; i++)
		{
			// The template stays hidden; each clone shows its level number, five to a row.
			tk2dUIItem button = levelButton.gameObject.Clone("Level " + (i + 1)).GetComponent<tk2dUIItem>();
			button.transform.parent = levelButton.transform.parent;
			button.transform.localPosition = levelButton.transform.localPosition + new Vector3(i % 5 * 200, i / 5 * -200, 0);
			button.gameObject.SetActive(true);
			button.GetComponentInChildren<tk2dTextMesh>().text = (i + 1).ToString();
			int index = i;
			button.OnClick += delegate { Open(index); };
		}
		backButton.OnClick += Back;
		StartCoroutine(WaitForEscape());
		DalrilinOverlay.FadeIn();
	}

	private IEnumerator WaitForEscape()
	{
		while (!Input.GetKeyUp(KeyCode.Escape))
		{
			yield return null;
		}
		Back();
	}

	private void Open(int index)
	{
		Game.CurrentLevel = index;
		// Level scenes are numbered from 1.
		StartCoroutine(Load("Level " + (index + 1)));
	}

	private void Back()
	{
		StartCoroutine(Load("1-Menu"));
	}

	private IEnumerator Load(string scene)
	{
		yield return DalrilinOverlay.FadeOut();
		Application.LoadLevel(scene);
	}
}
