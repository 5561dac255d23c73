/*
 * Casts a ray from the main camera through the current mouse position and returns either the first
 * hit collider's GameObject or the hit point, or null when nothing is hit.
 */
using UnityEngine;

public static class PhysicsExt
{
    public static GameObject Raycast()
    {
        Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
        RaycastHit hit;
        if ( Physics.Raycast( ray, out hit ) )
            return hit.collider.gameObject;
        return null;
    }

    public static Vector3? RaycastPoint()
    {
        Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
        RaycastHit hit;
        if ( Physics.Raycast( ray, out hit ) )
            return hit.point;
        return null;
    }
}
