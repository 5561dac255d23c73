// Stands in for Unity's engine API: GameObject, a named node of the scene with its components, found by
// absolute path and switched on and off.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>Set by DontDestroyOnLoad: LoadLevel keeps the root that has it.</summary>
		internal bool keep;
		readonly Transform ownTransform;

		/// <summary>A new active root object with a Transform.</summary>
		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			Engine.objects.Add(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && ((object)ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Switching the object on or off runs Awake/OnEnable or OnDisable below it and stops the
		/// coroutines of a hierarchy switched off.</summary>
		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
			{
				Engine.Activation(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>On an active object Awake and OnEnable run at once, unless a scene build or an
		/// Instantiate is under way (then after it).</summary>
		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.owner = this;
			components.Add(component);
			Engine.Added(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<Component> found = new List<Component>();
			foreach (Component component in components)
			{
				if (component is T)
				{
					found.Add(component);
				}
			}
			return Cast<T>(found);
		}

		/// <summary>The first on this object or below it, active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>This object's and its descendants' components, depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<Component> found = new List<Component>();
			Collect(ownTransform, typeof(T), includeInactive, found);
			return Cast<T>(found);
		}

		internal static void Collect(Transform transform, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !transform.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in transform.gameObject.components)
			{
				if (type.IsInstanceOfType(component))
				{
					found.Add(component);
				}
			}
			foreach (Transform child in transform.children)
			{
				Collect(child, type, includeInactive, found);
			}
		}

		static T[] Cast<T>(List<Component> found) where T : Component
		{
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		/// <summary>An active object by path: "/A/B" from a root, "A/B" or "B" anywhere; null if none.</summary>
		public static GameObject Find(string name)
		{
			bool absolute = name.StartsWith("/");
			string[] parts = (absolute ? name.Substring(1) : name).Split('/');
			foreach (GameObject gameObject in Engine.objects)
			{
				if (!gameObject.destroyed && gameObject.activeInHierarchy && Matches(gameObject.transform, parts, absolute))
				{
					return gameObject;
				}
			}
			return null;
		}

		static bool Matches(Transform transform, string[] parts, bool absolute)
		{
			for (int i = parts.Length - 1; i >= 0; i--, transform = transform.parent)
			{
				if ((object)transform == null || transform.name != parts[i])
				{
					return false;
				}
			}
			return !absolute || (object)transform == null;
		}
	}
}
