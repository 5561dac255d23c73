// Stands in for Unity's engine API: Rect, Bounds, Ray, RaycastHit and Physics.Raycast against box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 center
		{
			get { return new Vector2(x + width / 2f, y + height / 2f); }
		}

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public override bool Equals(object other) { return other is Rect && this == (Rect)other; }

		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	/// <summary>
	/// Unlike Unity's RaycastHit, which also gives the surface normal, transform and rigidbody,
	/// this one keeps only point, distance and collider.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	/// <summary>
	/// Unlike Unity's Physics, which also takes a maximum distance and a layer mask and tests
	/// spheres, capsules and meshes, this stub offers only Raycast(Ray, out RaycastHit) and tests
	/// only box colliders.
	/// </summary>
	public static class Physics
	{
		internal static readonly List<BoxCollider> boxes = new List<BoxCollider>();

		/// <summary>The nearest enabled box collider on an active object that the ray enters (triggers too).
		/// A box is the collider's world AABB: position, lossy scale, rotation ignored.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			hitInfo.distance = float.PositiveInfinity;
			boxes.RemoveAll(delegate(BoxCollider b) { return b == null; });
			foreach (BoxCollider box in boxes)
			{
				float distance;
				if (box.enabled && box.gameObject.activeInHierarchy && Enter(ray, box, out distance) && distance < hitInfo.distance)
				{
					hitInfo.distance = distance;
					hitInfo.collider = box;
				}
			}
			if (hitInfo.collider == null)
			{
				hitInfo = new RaycastHit();
				return false;
			}
			hitInfo.point = ray.GetPoint(hitInfo.distance);
			return true;
		}

		/// <summary>Slab test: the distance where the ray enters the box; false when it misses or starts inside.</summary>
		static bool Enter(Ray ray, BoxCollider box, out float distance)
		{
			Vector3 scale = box.transform.lossyScale;
			Vector3 center = box.transform.position + Vector3.Scale(box.center, scale);
			Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] h = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < -h[i] || o[i] > h[i])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0f;
		}
	}
}
