/*
 * Immutable record of one touch sample that is either built from explicit values or copied from a
 * Unity Touch, so touch and pointer input can share one type; a fixed finger id constant is also
 * provided.
 */
using UnityEngine;

public struct tk2dUITouch 
{
	public const int MOUSE_POINTER_FINGER_ID = 9999;
	
	/// <summary>
	/// Chaining to this() is needed because a struct must have every field, including the hidden
	/// fields behind the auto-properties, assigned before its property setters can be called.
	/// </summary>
	public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) : this()
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
	}
		
 	public tk2dUITouch(Touch touch) : this()
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
	}
	
	public TouchPhase phase { get; private set; }
	public int fingerId { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }
	
	public override string ToString()
	{
		// Fields are joined with commas in declaration order, which suits logging.
		return phase.ToString()+","+fingerId+","+position+","+deltaPosition+","+deltaTime;
	}	
}
