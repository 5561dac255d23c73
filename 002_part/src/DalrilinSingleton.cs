/*
 * Gives lazy static access to a T component on the object behind Dalrilin.Instance. It searches that
 * object's own components first, then its children, and caches the result.
 */
using UnityEngine;

public class DalrilinSingleton<T> : MonoBehaviour where T : Component
{
	private static bool initialized;


	private static T instance;


	static internal T Instance
	{
		get
		{
			// Each T has its own static fields, and a failed lookup throws before initialized is
			// set, so the next access searches again.
			if (!initialized)
			{
				instance = Dalrilin.Instance.GetComponent<T>();
				if (instance == null)
				{
					// Retry but now with iterating the entire hierarchy.
					instance = Dalrilin.Instance.GetComponentInChildren<T>();
					if (instance == null)
					{
						throw new UnityException("No " + typeof(T).Name + " component is attached to the Dalrilin prefab.");
					}
				}

				initialized = true;
			}

			return instance;
		}
	}
}
