// Stand-in for 2D Toolkit's tk2dUIManager: keeps tk2dUITime running (input comes from the host, which
// presses and releases tk2dUIItems itself).
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	void Awake()
	{
		tk2dUITime.Init();
	}

	void Update()
	{
		tk2dUITime.Update();
	}
}
