/*
 * Converts a screen anchor into a world position through the main camera's viewport, where (0,0)
 * is the bottom-left and (1,1) the top-right. Each method has its own fixed table of viewport
 * coordinates, one for points on the screen edge and one for points half a screen beyond it.
 */
using System;
using UnityEngine;

public static class DalrilinScreen
{
	// Conversion of the relative screen corners to world points of the MainCamera.
	public static Vector2 ScreenSideToWorldPoint(Side side)
	{
		// Each case passes viewport x and y with z 0, and the Vector3 result is implicitly
		// narrowed to Vector2, which drops its z.
		switch (side)
		{
			case Side.TopLeft:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
			case Side.TopCenter:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.0f, 0.0f));
			case Side.TopRight:
				return Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
			case Side.MiddleLeft:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, 0.0f));
			case Side.MiddleCenter:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
			case Side.MiddleRight:
				return Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 0.5f, 0.0f));
			case Side.BottomLeft:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
			case Side.BottomCenter:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.0f, 0.0f));
			case Side.BottomRight:
				return Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 0.0f));
			// Center has no case in either method and lands here, so it yields the world origin
			// instead of the screen centre.
			default:
				return Vector2.zero;
		}
	}


	// Additional support for positions out of the screen bounds.
	public static Vector2 ScreenSideToOffscreenWorldPoint(Side side)
	{
		// Edge anchors are pushed half a viewport outward, so x or y of 0 becomes -0.5 and 1
		// becomes 1.5, while centre axes stay at 0.5; for example, TopRight maps to viewport (1.5,
		// 1.5).
		switch (side)
		{
			case Side.TopLeft:
				return Camera.main.ViewportToWorldPoint(new Vector3(-0.5f, 1.5f, 0.0f));
			case Side.TopCenter:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.5f, 0.0f));
			case Side.TopRight:
				return Camera.main.ViewportToWorldPoint(new Vector3(1.5f, 1.5f, 0.0f));
			case Side.MiddleLeft:
				return Camera.main.ViewportToWorldPoint(new Vector3(-0.5f, 0.5f, 0.0f));
			// MiddleCenter has no outward direction, so it returns the same point as the on-screen
			// method.
			case Side.MiddleCenter:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
			case Side.MiddleRight:
				return Camera.main.ViewportToWorldPoint(new Vector3(1.5f, 0.5f, 0.0f));
			case Side.BottomLeft:
				return Camera.main.ViewportToWorldPoint(new Vector3(-0.5f, -0.5f, 0.0f));
			case Side.BottomCenter:
				return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, -0.5f, 0.0f));
			case Side.BottomRight:
				return Camera.main.ViewportToWorldPoint(new Vector3(1.5f, -0.5f, 0.0f));
			default:
				return Vector2.zero;
		}
	}


	// Enum for easy access of the screen sides.
	public enum Side
	{
		Center,

		TopLeft,
		TopCenter,
		TopRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
}
