using UnityEngine;

public class SunRays : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// Scaling by deltaTime gives 5 degrees per second at any frame rate.
		transform.Rotate(Vector3.back, 5 * Time.deltaTime);
	}
}
