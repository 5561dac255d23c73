/*
 * Advances sprite animation in LateUpdate by tk2dUITime.deltaTime instead of game time, so
 * animations keep running while the game's time scale is paused.
 */
using UnityEngine;

// A subclass of tk2dSpriteAnimator that uses tk2dUITime

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")] 
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
    public override void LateUpdate()
    {
        UpdateAnimation(tk2dUITime.deltaTime);
    }
}
