/*
 * Lets the pointer drag a transform, keeps its motion after release as decaying inertia and pulls
 * it back elastically inside min/max bounds. OnDown records the grab offset and starts dragging,
 * OnRelease stops it; each Update then follows the pointer or slides on the last frame's velocity,
 * and always applies the bounds. Once a drag moves far enough from its start, other pressed child
 * items are made to exit.
 */
using UnityEngine;

public class tk2dUIDragExItem : MonoBehaviour 
{
    public tk2dUIItem item;

    public Transform transformDragged;
    public bool lockX;
    public bool lockY;
    public Vector3 min = new Vector3( 0.0f, -500.0f, 0.0f);
    public Vector3 max = new Vector3( 500.0f, 0.0f, 0.0f);
    public bool lockZ = true;

    /// <summary>
    /// Fraction of velocity lost each frame while sliding; 0.1 keeps 90% per frame.
    /// </summary>
    public float friction = 0.1f;
    /// <summary>
    /// Fraction of the out-of-bounds distance recovered each frame; e.g. x = -20 with min.x 0 and
    /// rigidity 0.9 moves to -2.
    /// </summary>
    public float rigidity = 0.9f;

    public float distanceOvertake = 50.0f;

    #region Unity

    private void OnEnable()
    {
        item.OnDown += item_OnDown;
        item.OnRelease += item_OnRelease;
    }

    private void OnDisable()
    {
        item.OnDown -= item_OnDown;
        item.OnRelease -= item_OnRelease;
    }

    private void Update()
    {
        if (drag)
            Drag();
        else
            Slide();
        KeepInBounds();
    }

    #endregion

    #region Callbacks

    private void item_OnDown()
    {
        var rayPoint = PhysicsExt.RaycastPoint();
        // Without a ray hit no drag starts, and the panel keeps sliding.
        if (!rayPoint.HasValue)
            return;

        origin = transformDragged.localPosition;
        // The offset between hit point and panel is subtracted in Drag, so the grabbed point stays
        // under the pointer.
        delta = rayPoint.Value - transformDragged.localPosition;

        drag = true;
    }

    private void item_OnRelease()
    {
        drag = false;
        // Cleared so that the next drag can again make pressed children exit.
        overtaken = false;
    }

    #endregion

    #region Logic

    private Vector3 origin;
    private Vector3 delta;
    private Vector3 velocity;

    private Vector3 positionDrag;

    private bool drag;

    private void Drag()
    {
        var rayHit = PhysicsExt.RaycastPoint();
        if (!rayHit.HasValue)
            return;

        positionDrag = rayHit.Value - delta;

        if (lockX)
            positionDrag.x = transformDragged.localPosition.x;
        if (lockY)
            positionDrag.y = transformDragged.localPosition.y;
        if (lockZ)
            positionDrag.z = transformDragged.localPosition.z;

        // Velocity is displacement per frame, not per second, so the slide after release depends
        // on frame rate.
        velocity = positionDrag - transformDragged.localPosition;
        transformDragged.localPosition = positionDrag;

        OvertakeCheck();
    }

    private bool overtaken;

    private void OvertakeCheck()
    {
        if (overtaken)
            return;

        // Distance from where this drag started; below distanceOvertake nothing happens.
        if ((transformDragged.localPosition - origin).magnitude < distanceOvertake)
            return;

        overtaken = true;

        var hoveredItems = item.GetComponentsInChildren<tk2dUIItem>();
        for (int i = 0; i < hoveredItems.Length; i++)
        {
            if (hoveredItems[i] != item && hoveredItems[i].IsPressed)
                hoveredItems[i].Exit();
        }
    }

    private void Slide()
    {
        transformDragged.localPosition += velocity;
        velocity *= (1.0f - friction);
    }

    private void KeepInBounds()
    {
        // Only x and y are bounded; z is left as it is.
        Vector3 positionDragged = transformDragged.localPosition;
        
        if (positionDragged.x < min.x)
            positionDragged.x += (min.x - positionDragged.x) * rigidity;
        else if (positionDragged.x > max.x)
            positionDragged.x += (max.x - positionDragged.x) * rigidity;

        if (positionDragged.y < min.y)
            positionDragged.y += (min.y - positionDragged.y) * rigidity;
        else if (positionDragged.y > max.y)
            positionDragged.y += (max.y - positionDragged.y) * rigidity;
        
        transformDragged.localPosition = positionDragged;
    }

    #endregion
}
