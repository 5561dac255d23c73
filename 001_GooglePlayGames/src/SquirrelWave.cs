/*
 * Rocks the object between 0 and -20 degrees on Z every 2/3 s using real time, so changes to
 * timeScale do not affect it.
 */
using UnityEngine;

public class SquirrelWave : MonoBehaviour
{
	private void Update()
	{
		var angle = 20f;
		transform.localRotation = Quaternion.Euler(0f, 0f, -Mathf.PingPong(Time.realtimeSinceStartup * angle * 3f, angle));
	}
}
