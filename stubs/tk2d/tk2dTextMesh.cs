// Stand-in for 2D Toolkit's tk2dTextMesh: keeps its text, colours, anchor and scale (nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;
	public TextAnchor anchor;
	public Vector3 scale = Vector3.one;
}
