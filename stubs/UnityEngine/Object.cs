// Stands in for Unity's engine API: UnityEngine.Object, the base of everything the engine owns, with Unity's
// null rules (a destroyed object equals null), Destroy, Instantiate and the object searches.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		/// <summary>A component's name is its game object's.</summary>
		public string name
		{
			get
			{
				Component component = this as Component;
				return component != null ? component.gameObject.name : objectName;
			}
			set
			{
				Component component = this as Component;
				if (component != null)
				{
					component.gameObject.name = value;
				}
				else
				{
					objectName = value;
				}
			}
		}

		/// <summary>Removes the object at the end of the frame: a game object with its children, or just the
		/// component. Null is ignored.</summary>
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		/// <summary>Clones the game object (or the component's game object) with its whole hierarchy and returns
		/// the clone of the argument.</summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original);
		}

		/// <summary>The object's root survives Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			Component component = target as Component;
			GameObject gameObject = component != null ? component.gameObject : (GameObject)target;
			gameObject.keep = true;
		}

		/// <summary>The first component of the type on an active object, in creation order.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject gameObject in Engine.objects)
			{
				if (!gameObject.destroyed && gameObject.activeInHierarchy)
				{
					Component found = gameObject.GetComponent(type);
					if ((object)found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		static bool IsNull(Object obj)
		{
			return (object)obj == null || obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null)
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
