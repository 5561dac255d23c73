// Stands in for Unity's engine API: Screen and an orthographic Camera (unrotated, looking along +z).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>In pixels; the host may change them.</summary>
		public static int width = 1280;
		public static int height = 800;
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public bool orthographic = true;
		/// <summary>Half the view's height in world units.</summary>
		public float orthographicSize = 5f;

		public Camera()
		{
			cameras.Add(this);
		}

		/// <summary>The first enabled camera on an active object, in creation order.</summary>
		public static Camera main
		{
			get
			{
				cameras.RemoveAll(delegate(Camera c) { return c == null; });
				foreach (Camera camera in cameras)
				{
					if (camera.enabled && camera.gameObject.activeInHierarchy)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>Viewport (0,0)-(1,1) to world; z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
				eye.y + (position.y - 0.5f) * 2f * orthographicSize, eye.z + position.z);
		}

		/// <summary>World to pixels; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(((position.x - eye.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((position.y - eye.y) / (2f * orthographicSize) + 0.5f) * Screen.height, position.z - eye.z);
		}

		/// <summary>The ray from the world point under the pixel, at the camera's z, along +z.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
			return new Ray(origin, Vector3.forward);
		}
	}
}
