/*
 * Animates a Transform's local position, or a sprite's or text mesh's color, from one value to
 * another over a duration, shaped by one of the DalrilinFrac curves. Move and Colorize add a new
 * DalrilinLerp component to the target's GameObject and start the animation on it, so each
 * animation owns its own component. BeginMove and BeginColorize pick one of eight coroutines by
 * curve and by clock. Each coroutine writes an interpolated value once per frame, then writes the
 * exact end value and destroys its component. Stop ends an animation early.
 */
using UnityEngine;
using System.Collections;

public class DalrilinLerp : MonoBehaviour
{
	/// <summary>
	/// Selects the DalrilinFrac curve. In the Begin methods, a value outside these four members
	/// matches no case, so the component is destroyed and null is returned.
	/// </summary>
	public enum Type
	{
		Linear,
		Acceleration,
		Deceleration,
		Smooth,
	}
	
	/// <summary>
	/// BeginMove reads transform from the newly added component, which sits on target's own
	/// GameObject, so the ignoreZ depth comes from target itself. The returned Coroutine can be
	/// yielded on by a caller to wait for the move to finish.
	/// </summary>
	public static Coroutine Move(Transform target, Vector3 from, Vector3 to, Type type, float duration, bool ignoreZ, bool timeIndependant)
	{
		DalrilinLerp lerp = target.gameObject.AddComponent<DalrilinLerp>();
		return lerp.BeginMove(target, from, to, type, duration, ignoreZ, timeIndependant);
	}
	
	public static Coroutine Colorize(object target, Color from, Color to, Type type, float duration, bool timeIndependant)
	{
		// target must be a Component, because its GameObject receives the new DalrilinLerp and
		// runs the coroutine.
		DalrilinLerp lerp = (target as Component).gameObject.AddComponent<DalrilinLerp>();
		return lerp.BeginColorize(target, from, to, type, duration, timeIndependant);
	}
	
	/// <summary>
	/// When called directly on an existing instance, transform here is this component's transform,
	/// which is not necessarily target.
	/// </summary>
	public Coroutine BeginMove(Transform target, Vector3 from, Vector3 to, Type type, float duration, bool ignoreZ, bool timeIndependant)
	{
		// Both endpoints take the current z, so the interpolated z never changes. For example,
		// from (0,0,5) and to (4,0,9) with a current z of -10 move only along x, and z stays at
		// -10.
		if (ignoreZ)
		{
			from.z = transform.localPosition.z;
			to.z = transform.localPosition.z;
		}
		
		// When timeIndependant is set, coroutines advance with DalrilinTime.DeltaTime. Otherwise
		// they use Unity's Time.deltaTime.
		if (timeIndependant)
		{
			switch (type)
			{
				case Type.Linear:
					return StartCoroutine(MoveLinearCoroutine(target, from, to, duration));
				case Type.Acceleration:
					return StartCoroutine(MoveAccelerationCoroutine(target, from, to, duration));
				case Type.Deceleration:
					return StartCoroutine(MoveDecelerationCoroutine(target, from, to, duration));
				case Type.Smooth:
					return StartCoroutine(MoveSmoothCoroutine(target, from, to, duration));
			}
		}
		else
		{
			switch (type)
			{
				case Type.Linear:
					return StartCoroutine(MoveLinearTimeCoroutine(target, from, to, duration));
				case Type.Acceleration:
					return StartCoroutine(MoveAccelerationTimeCoroutine(target, from, to, duration));
				case Type.Deceleration:
					return StartCoroutine(MoveDecelerationTimeCoroutine(target, from, to, duration));
				case Type.Smooth:
					return StartCoroutine(MoveSmoothTimeCoroutine(target, from, to, duration));
			}
		}
		
		// Reached only when type matches no case; the component is removed so it does not stay on
		// the object, and null tells the caller that nothing started.
		Destroy(this);
		return null;
	}
	
	/// <summary>
	/// Dispatches like BeginMove but does not check the target's type. StartCoroutine runs each
	/// coroutine up to its first yield, so the type test happens during this call.
	/// </summary>
	public Coroutine BeginColorize(object target, Color from, Color to, Type type, float duration, bool timeIndependant)
	{
		if (timeIndependant)
		{
			switch (type)
			{
				case Type.Linear:
					return StartCoroutine(ColorLinearCoroutine(target, from, to, duration));
				case Type.Acceleration:
					return StartCoroutine(ColorAccelerationCoroutine(target, from, to, duration));
				case Type.Deceleration:
					return StartCoroutine(ColorDecelerationCoroutine(target, from, to, duration));
				case Type.Smooth:
					return StartCoroutine(ColorSmoothCoroutine(target, from, to, duration));
			}
		}
		else
		{
			switch (type)
			{
				case Type.Linear:
					return StartCoroutine(ColorLinearTimeCoroutine(target, from, to, duration));
				case Type.Acceleration:
					return StartCoroutine(ColorAccelerationTimeCoroutine(target, from, to, duration));
				case Type.Deceleration:
					return StartCoroutine(ColorDecelerationTimeCoroutine(target, from, to, duration));
				case Type.Smooth:
					return StartCoroutine(ColorSmoothTimeCoroutine(target, from, to, duration));
			}
		}
		
		Destroy(this);
		return null;
	}
	
	/// <summary>
	/// Stopping the coroutines leaves the target at whatever value the last frame wrote; it does
	/// not snap to the end value. Unity carries out Destroy at the end of the frame.
	/// </summary>
	public void Stop()
	{
		StopAllCoroutines();
		Destroy(this);
	}
	
	/// <summary>
	/// The first write uses fraction 0, so the target starts at from even if it was elsewhere. With
	/// duration 1 and a frame delta of 0.25, it writes fractions 0, 0.25, 0.5 and 0.75; time then
	/// reaches 1 and the loop exits. A duration of 0 or less skips the loop entirely, so the target
	/// jumps straight to the end.
	/// </summary>
	IEnumerator MoveLinearCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Linear(time, duration));
			
			yield return null;
			// The time is added after the yield, so each frame's write uses the time accumulated
			// up to the previous frame.
			time += DalrilinTime.DeltaTime;
		}
		
		// The loop never writes fraction 1, so this assignment guarantees the exact end position.
		target.localPosition = to;
		
		// Every coroutine ends this way, so a finished DalrilinLerp never stays on the GameObject.
		Destroy(this);
	}
	
	/// <summary>
	/// The fraction is squared. With duration 1 and steps of 0.25, the positions are 0, 6.25%, 25%
	/// and 56.25% of the way, then the end.
	/// </summary>
	IEnumerator MoveAccelerationCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
			
			yield return null;
			time += DalrilinTime.DeltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Uses t(2-t). With steps of 0.25 over a duration of 1, the positions are 0, 43.75%, 75% and
	/// 93.75% of the way, then the end.
	/// </summary>
	IEnumerator MoveDecelerationCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
			
			yield return null;
			time += DalrilinTime.DeltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Uses t²(3-2t). With steps of 0.25 over a duration of 1, the positions are 0, 15.625%, 50%
	/// and 84.375% of the way, then the end.
	/// </summary>
	IEnumerator MoveSmoothCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
			
			yield return null;
			time += DalrilinTime.DeltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Advances by Time.deltaTime, which Unity scales by Time.timeScale. With a timeScale of 0,
	/// time stops accumulating and the move waits.
	/// </summary>
	IEnumerator MoveLinearTimeCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Linear(time, duration));
			
			yield return null;
			time += Time.deltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Same as the acceleration move, but driven by the scaled Unity clock.
	/// </summary>
	IEnumerator MoveAccelerationTimeCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
			
			yield return null;
			time += Time.deltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Same as the deceleration move, but driven by the scaled Unity clock.
	/// </summary>
	IEnumerator MoveDecelerationTimeCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
			
			yield return null;
			time += Time.deltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Same as the smooth move, but driven by the scaled Unity clock.
	/// </summary>
	IEnumerator MoveSmoothTimeCoroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float time = 0;
		
		while (time < duration)
		{
			target.localPosition = Vector3.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
			
			yield return null;
			time += Time.deltaTime;
		}
		
		target.localPosition = to;
		
		Destroy(this);
	}
	
	/// <summary>
	/// Tests target against four types in order and animates only the first that matches. If none
	/// matches, every branch is skipped, so the coroutine finishes on its first step and removes
	/// the component without touching any color.
	/// </summary>
	IEnumerator ColorLinearCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				// Color.Lerp blends all four channels, alpha included, so a fade is simply a from
				// and to that differ in alpha.
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			// The loop never reaches fraction 1, so each branch ends by writing the exact target
			// color.
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		
		// Runs after whichever branch finished, and also immediately when no branch matched.
		Destroy(this);
	}
	
	/// <summary>
	/// Same type dispatch as the linear color coroutine, with the squared curve on the DalrilinTime
	/// clock.
	/// </summary>
	IEnumerator ColorAccelerationCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Same type dispatch, using the t(2-t) curve on the DalrilinTime clock.
	/// </summary>
	IEnumerator ColorDecelerationCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Same type dispatch, using the t²(3-2t) curve on the DalrilinTime clock.
	/// </summary>
	IEnumerator ColorSmoothCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += DalrilinTime.DeltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Same type dispatch, with linear blending on the scaled Time.deltaTime clock, so it pauses
	/// while timeScale is 0.
	/// </summary>
	IEnumerator ColorLinearTimeCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Linear(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Scaled-clock version of the accelerating color blend.
	/// </summary>
	IEnumerator ColorAccelerationTimeCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Acceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Scaled-clock version of the decelerating color blend.
	/// </summary>
	IEnumerator ColorDecelerationTimeCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Deceleration(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
	
	/// <summary>
	/// Scaled-clock version of the smooth color blend.
	/// </summary>
	IEnumerator ColorSmoothTimeCoroutine(object target, Color from, Color to, float duration)
	{
		if (target is tk2dBaseSprite)
		{
			tk2dBaseSprite sprite = target as tk2dBaseSprite;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is tk2dTextMesh)
		{
			tk2dTextMesh text = target as tk2dTextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		else if (target is SpriteRenderer)
		{
			SpriteRenderer sprite = target as SpriteRenderer;
			float time = 0;
			
			while (time < duration)
			{
				sprite.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			sprite.color = to;
		}
		else if (target is TextMesh)
		{
			TextMesh text = target as TextMesh;
			float time = 0;
			
			while (time < duration)
			{
				text.color = Color.Lerp(from, to, DalrilinFrac.Smooth(time, duration));
				
				yield return null;
				time += Time.deltaTime;
			}
			
			text.color = to;
		}
		
		Destroy(this);
	}
}
