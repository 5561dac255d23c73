/*
 * At start, assigns the clipped material when a clipping component is set and enabled, otherwise
 * the original one; later changes to the clipping are not followed.
 */
using UnityEngine;

public class tk2dUIClipped : MonoBehaviour 
{
    public tk2dUIClipping clipping;
    
    public Material materialOriginal;
    public Material materialClipped;
    
    void Start()
    {
        if (clipping == null || ! clipping.enabled)
            renderer.material = materialOriginal;
        else
        	renderer.material = materialClipped;
    }
}
