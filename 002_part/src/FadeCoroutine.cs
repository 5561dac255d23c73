/*
 * Fades the tk2d sprites and text meshes on a game object and its children at a constant alpha
 * rate, in a coroutine run by a helper component that each Fade call replaces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeCoroutine : MonoBehaviour
{
	public static Coroutine Fade(GameObject gameObject, float from, float to, float time)
	{
		// Don't stack Coroutines, kill the old one
		Destroy(gameObject.GetComponent<FadeCoroutine>());
		
		// Create Fade Coroutine
		FadeCoroutine wrapper = gameObject.AddComponent<FadeCoroutine>();
		
		// Calc Change in alpha
		float speed = (to - from) / time;
		
		// Start Coroutine to changer transparency
		return wrapper.StartCoroutine(CoroutineFade(gameObject, speed));

	}

	/// <summary>
	/// speed is the alpha change per second: fading from 1 to 0 over 0.5 seconds gives -2, so each
	/// frame adds -2 times deltaTime.
	/// </summary>
	static IEnumerator CoroutineFade(GameObject gameObject, float speed)
	{
		// Exit Early if speed is zero
		if (speed == 0)
		{
			yield break;
		}
		
		List<tk2dSprite> sprites = new List<tk2dSprite>();
	
		List<tk2dTextMesh> textmeshes = new List<tk2dTextMesh>();

		// Grab Sprites and Text (GetComponentsInChildren includes the object itself)
		sprites.AddRange(gameObject.GetComponentsInChildren<tk2dSprite>());
		textmeshes.AddRange(gameObject.GetComponentsInChildren<tk2dTextMesh>());
		
		while (sprites.Count > 0 || textmeshes.Count > 0)
		{
			// Modify sprite alphas
			for (int i = 0; i < sprites.Count; i++)
			{
				Color color = sprites[i].color;
				// Alpha is not clamped, so the last step may pass slightly beyond 0 or 1 before
				// the sprite is dropped.
				color.a += speed * Time.deltaTime;
				sprites[i].color = color;
			
				// Kill transparent Sprites
				if ((speed < 0 && color.a <= 0) || (speed > 0 && color.a >= 1))
				{
					sprites.RemoveAt(i);
					i--;
				}
			}
			
			// Modify TextMesh Alphas
			for (int i = 0; i < textmeshes.Count; i++)
			{
				Color color = textmeshes[i].color;
				color.a += speed * Time.deltaTime;
				textmeshes[i].color = color;
				
				// The check below reads color2's alpha, so a text mesh is dropped when its second
				// color reaches the limit.
				color = textmeshes[i].color2;
				color.a += speed * Time.deltaTime;
				textmeshes[i].color2 = color;
				
				// Kill transparent TextMeshes
				if ((speed < 0 && color.a <= 0) || (speed > 0 && color.a >= 1))
				{
					textmeshes.RemoveAt(i);
					i--;
				}
			}
			
			// Waits one frame, and the loop ends once every sprite and text mesh has been dropped.
			yield return null;
		}
	}
}
