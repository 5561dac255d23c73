/*
 * Tints a sprite, and optionally its child text meshes, between an up colour and a down colour in
 * response to a UI item's press events. OnEnable hooks ButtonDown and, for buttons that can be
 * held, ButtonUp on either OnUp or OnRelease, and OnDisable removes the same handlers. With a
 * positive duration the Colorize coroutine animates the tint in the direction both handlers set;
 * with zero or less the colour changes at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/tk2dUIColorItem*")]
public class tk2dUIColorItem : tk2dUIBaseItemControl
{
	public tk2dBaseSprite sprite;
	
	public Color onUpColor = Color.white;
	public Color onDownColor = Color.gray;
	public float coloringDuration = 0.1f;
	public bool colorizeChildTextMeshes = true;
	public bool canButtonBeHeldDown = true;
	
	[SerializeField]
	private bool useOnReleaseInsteadOfOnUp = false;
	
	private bool coloringInProgress = false;
	private float direction = 1.0f;

	public bool UseOnReleaseInsteadOfOnUp { get { return useOnReleaseInsteadOfOnUp; } }
	
	void OnEnable() 
    {
		if (uiItem != null)
        {
			uiItem.OnDown += ButtonDown;

			// A button that cannot be held gets no up handler, so the coroutine must fade back by
			// itself, which needs a positive duration.
			if (canButtonBeHeldDown == true)
            {
                if (useOnReleaseInsteadOfOnUp)
                    uiItem.OnRelease += ButtonUp;
                else
    				uiItem.OnUp += ButtonUp;
            }
            else
            {
            	if (coloringDuration <= 0f)
            		coloringDuration = 0.1f;
            }
		}
        // Each enable starts from the up colour with no fade marked as running; child text meshes
        // are not reset here.
        coloringInProgress = false;
        sprite.color = onUpColor;
	}
	
	void OnDisable() 
    {
		if (uiItem != null)
        {
			uiItem.OnDown -= ButtonDown;

            // Mirrors the branch in OnEnable, so these flags should not change while the component
            // is enabled or a handler stays attached.
            if (canButtonBeHeldDown == true)
            {
                if (useOnReleaseInsteadOfOnUp)
                    uiItem.OnRelease -= ButtonUp;
                else
    				uiItem.OnUp -= ButtonUp;
            }
		}
	}
	
	void ButtonDown()
    {
		if (coloringDuration <= 0f)
        {
			sprite.color = onDownColor;
			
			if (colorizeChildTextMeshes == true)
            {
				foreach (tk2dTextMesh tm in GetComponentsInChildren<tk2dTextMesh>(true))
					tm.color = onDownColor;
			}
		}
        else
        {
			direction = 1.0f;
			// Only one fade runs at a time; if one is in progress, the new direction reverses it
			// from its current point.
			if (coloringInProgress == false)
				StartCoroutine(Colorize());
		}
	}
	
	void ButtonUp()
    {
		if (coloringDuration <= 0f)
        {
			sprite.color = onUpColor;
			
			if (colorizeChildTextMeshes == true)
            {
				foreach (tk2dTextMesh tm in GetComponentsInChildren<tk2dTextMesh>(true))
					tm.color = onUpColor;
				
			}
		}
        else
        {
			direction = -1.0f;
			if (coloringInProgress == false)
				StartCoroutine(Colorize());
		}
	}
	
	private IEnumerator Colorize()
    {
		coloringInProgress = true;
		
		float elapsed = 0f;
        // Fading back up starts from the full down colour; e.g. with duration 0.1, elapsed starts
        // at 0.1 and steps toward 0.
        if (direction < 0.0f)
			elapsed = coloringDuration;
		
		while (true)
        {
			elapsed += direction * tk2dUITime.deltaTime;
			
			// Color.Lerp clamps t to 0..1, so an elapsed value that overshoots on the last frame
			// still gives exactly an end colour.
			sprite.color = Color.Lerp(onUpColor, onDownColor, elapsed / coloringDuration);
			if (colorizeChildTextMeshes == true)
            {
				foreach (tk2dTextMesh tm in GetComponentsInChildren<tk2dTextMesh>(true))
					tm.color = Color.Lerp(onUpColor, onDownColor, elapsed / coloringDuration);
			}
					
			if (elapsed <= 0f || elapsed >= coloringDuration)
            {
				break;
			}
            else
            {
				yield return null;
			}
		}
		
		// For a button that cannot be held, reaching the down colour is followed by a fade back to
		// the up colour over the same duration.
		if (canButtonBeHeldDown == false)
        {
			elapsed = 0f;
			
			while (true)
            {
				elapsed += tk2dUITime.deltaTime;
				
				sprite.color = Color.Lerp(onDownColor, onUpColor, elapsed / coloringDuration);
				if (colorizeChildTextMeshes == true)
                {
					foreach (tk2dTextMesh tm in GetComponentsInChildren<tk2dTextMesh>(true))
						tm.color = Color.Lerp(onDownColor, onUpColor, elapsed / coloringDuration);
				}
						
				if (elapsed >= coloringDuration)
                {
					break;
				}
                else
                {
					yield return null;
				}
			}
		}
		
		coloringInProgress = false;
	}

    /// <summary>
    /// While enabled, the handlers are hooked again for the new choice, so OnDisable removes the
    /// ones that are attached.
    /// </summary>
    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
    {
        bool hooked = enabled && gameObject.activeInHierarchy;
        if (hooked)
            OnDisable();
        this.useOnReleaseInsteadOfOnUp = state;
        if (hooked)
            OnEnable();
    }
}
