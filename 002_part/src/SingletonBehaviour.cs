/*
 * Gives T a lazily found shared instance. The first read of Instance searches the scene with
 * FindObjectOfType; if none exists, it creates a GameObject named after T with a new T and logs a
 * warning.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if ( instance == null )
            {
                instance = FindObjectOfType<T>();
                if ( instance == null )
                {
                    Debug.LogWarning( "Instance of " + typeof( T ).Name + " wasn't found, creating new one..." );
                    GameObject go = new GameObject( typeof( T ).Name );
                    instance = go.AddComponent<T>();
                }
            }

            return instance;
        }
    }
}
