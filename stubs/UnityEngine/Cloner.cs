// Stands in for the Unity engine's Instantiate: clones a hierarchy and copies the serialised fields of its
// components the way Unity's serialiser does, pointing references inside the hierarchy at the clones.
// Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		/// <summary>The clone's root is "X(Clone)", a root at the original's world position; Awake/OnEnable run
		/// once the whole clone is made (not at all while it is inactive).</summary>
		internal static Object Instantiate(Object original)
		{
			Component component = original as Component;
			GameObject source = (object)component != null ? component.gameObject : (GameObject)original;
			Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
			List<Component> parts = new List<Component>();
			Engine.BeginDefer();
			GameObject clone = Build(source, null, clones, parts);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			foreach (Component part in parts)
			{
				CopyFields(part, clones[part], clones);
				Behaviour behaviour = part as Behaviour;
				if ((object)behaviour != null)
				{
					((Behaviour)clones[part]).isEnabled = behaviour.isEnabled;
				}
			}
			Engine.EndDefer();
			return clones[original];
		}

		static GameObject Build(GameObject source, Transform parent, Dictionary<Object, Object> clones, List<Component> parts)
		{
			GameObject clone = new GameObject(source.name);
			clone.active = source.active;
			clone.transform.Attach(parent);
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			clones[source] = clone;
			clones[source.transform] = clone.transform;
			foreach (Component part in source.components)
			{
				if (!(part is Transform))
				{
					clones[part] = clone.AddComponent(part.GetType());
					parts.Add(part);
				}
			}
			foreach (Transform child in source.transform.children)
			{
				Build(child.gameObject, clone.transform, clones, parts);
			}
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> clones)
		{
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialised(field))
					{
						field.SetValue(to, Copy(field.GetValue(from), clones));
					}
				}
			}
		}

		/// <summary>Public or [SerializeField] fields of a type Unity serialises; the engine's own components
		/// (this assembly) keep all their state that way.</summary>
		static bool Serialised(FieldInfo field)
		{
			bool engine = field.DeclaringType.Assembly == typeof(Object).Assembly;
			return !field.IsInitOnly && !field.IsNotSerialized && Serialisable(field.FieldType)
				&& (field.IsPublic || engine || field.IsDefined(typeof(SerializeField), false));
		}

		/// <summary>Primitives, strings, enums, engine objects and structs, [Serializable] classes and structs of
		/// the game, and arrays and lists of those; not delegates, dictionaries and the like.</summary>
		static bool Serialisable(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && Serialisable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serialisable(type.GetGenericArguments()[0]);
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.Assembly == typeof(Object).Assembly)
			{
				return type.IsValueType;
			}
			return type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
		}

		/// <summary>References to objects of the cloned hierarchy become the clones; everything else that is
		/// not a value is copied deeply.</summary>
		static object Copy(object value, Dictionary<Object, Object> clones)
		{
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object clone;
				return clones.TryGetValue(obj, out clone) ? clone : obj;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && type.Assembly == typeof(Object).Assembly))
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					arrayCopy.SetValue(Copy(array.GetValue(i), clones), i);
				}
				return arrayCopy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList listCopy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					listCopy.Add(Copy(item, clones));
				}
				return listCopy;
			}
			object copy = Activator.CreateInstance(type, true);
			CopyFields(value, copy, clones);
			return copy;
		}
	}
}
