// Stand-in for 2D Toolkit's tk2dSpriteAnimator: advances its clip time every frame by game time.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	private float clipTime;

	/// <summary>Seconds of the clip played so far.</summary>
	public float ClipTimeSeconds
	{
		get { return clipTime; }
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		clipTime += deltaTime;
	}
}
