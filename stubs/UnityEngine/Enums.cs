// Stands in for Unity's engine API: the enums KeyCode, TextAnchor, TouchPhase and DeviceType, and Touch.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TextAnchor
	{
		MiddleLeft,
		MiddleCenter,
		MiddleRight
	}

	public enum TouchPhase
	{
		Began
	}

	public enum DeviceType
	{
		Handheld
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}
}
