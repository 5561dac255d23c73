// Stands in for Unity's engine API: Transform, the place of a game object in the hierarchy; the world
// position, rotation and scale are composed through the parents (scale, then rotation, then translation).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		internal Transform()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; }

		public Vector3 localScale { get; set; }

		/// <summary>Changing the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if ((object)value == parentTransform)
				{
					return;
				}
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				Attach(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = (object)value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				if (wasActive != gameObject.activeInHierarchy)
				{
					Engine.Activation(gameObject);
				}
			}
		}

		/// <summary>Moves this transform under another (or to the roots) keeping its local values.</summary>
		internal void Attach(Transform newParent)
		{
			if ((object)parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if ((object)newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return (object)parentTransform == null ? localPosition : parentTransform.ToWorld(localPosition); }
			set { localPosition = (object)parentTransform == null ? value : parentTransform.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return (object)parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		/// <summary>A point of this transform's space in world space.</summary>
		Vector3 ToWorld(Vector3 point)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
			return (object)parentTransform == null ? inParent : parentTransform.ToWorld(inParent);
		}

		/// <summary>A world point in this transform's space.</summary>
		Vector3 ToLocal(Vector3 point)
		{
			Vector3 inParent = (object)parentTransform == null ? point : parentTransform.ToLocal(point);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
		}

		/// <summary>A zero scale leaves the value as it is rather than making it infinite.</summary>
		static float Divide(float value, float scale)
		{
			return scale == 0f ? value : value / scale;
		}

		public Transform root
		{
			get { return (object)parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>A descendant by relative path ("A/B"), inactive ones included; null if none.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		/// <summary>Moves along this transform's own axes.</summary>
		public void Translate(float x, float y, float z)
		{
			position += rotation * new Vector3(x, y, z);
		}

		/// <summary>Turns about an axis of this transform's own space.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}
}
