// Stands in for Unity's engine API: Input, fed by the host (Host.KeyUp, Host.MousePosition).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly List<KeyCode> nextFrame = new List<KeyCode>();
		static readonly List<KeyCode> thisFrame = new List<KeyCode>();

		/// <summary>True during the frame after the host released the key.</summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return thisFrame.Contains(key);
		}

		/// <summary>The pointer in screen pixels.</summary>
		public static Vector3 mousePosition
		{
			get { return Host.MousePosition; }
		}

		internal static void Release(KeyCode key)
		{
			nextFrame.Add(key);
		}

		internal static void BeginFrame()
		{
			thisFrame.AddRange(nextFrame);
			nextFrame.Clear();
		}

		internal static void EndFrame()
		{
			thisFrame.Clear();
		}
	}
}
