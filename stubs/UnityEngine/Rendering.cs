// Stands in for Unity's engine API: renderers, colliders, TextMesh, Material, Texture2D, Mesh and Gizmos.
// Nothing is drawn: they only keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>Physics.Raycast hits triggers too; tk2dUIItem takes no press through one.</summary>
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public BoxCollider()
		{
			Physics.boxes.Add(this);
		}
	}

	public class TextMesh : Component
	{
		public Color color = Color.white;
	}

	/// <summary>Keeps the shader constants set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float value; floats.TryGetValue(name, out value); return value; }
		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { Vector4 value; vectors.TryGetValue(name, out value); return value; }
	}

	public class Texture2D : Object
	{
		public readonly int width;
		public readonly int height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
