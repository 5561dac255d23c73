/*
 * Turns elapsed time over a duration into a progress fraction clamped to 0..1, then shapes it; at
 * half time Linear gives 0.5, Acceleration 0.25, Deceleration 0.75, Smooth 0.5.
 */
using UnityEngine;

public static class DalrilinFrac
{
	public static float Linear(float time, float duration)
	{
		return Mathf.Clamp(time / duration, 0, 1);
	}
	
	public static float Acceleration(float time, float duration)
	{
		float t = Mathf.Clamp(time / duration, 0, 1);
		t *= t;
		return t;
	}
	
	public static float Deceleration(float time, float duration)
	{
		float t = Mathf.Clamp(time / duration, 0, 1);
		t *= (2 - t);
		return t;
	}
	
	public static float Smooth(float time, float duration)
	{
		float t = Mathf.Clamp(time / duration, 0, 1);
		t *= t * (3 - 2 * t);
		return t;
	}
}
