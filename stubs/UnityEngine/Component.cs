// Stands in for Unity's engine API: Component, Behaviour and MonoBehaviour, the parts of a game object;
// scripts get their messages (Awake, Start, Update...) from the frame loop in Engine.cs.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		/// <summary>Awake/OnEnable wait for the end of the scene build or Instantiate that made it.</summary>
		internal bool deferred;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public Renderer renderer
		{
			get { return owner.renderer; }
		}

		public Collider collider
		{
			get { return owner.collider; }
		}

		public Camera camera
		{
			get { return owner.camera; }
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		/// <summary>OnEnable has run and OnDisable has not since: enabled on an active object.</summary>
		internal bool live;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					Engine.Refresh(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		/// <summary>Starts the method of that name (private ones too); StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}
	}
}
