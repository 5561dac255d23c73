/*
 * Forwards AddComponent and UseComponent from a MonoBehaviour to its own GameObject; UseComponent
 * returns an existing component or adds one.
 */
using UnityEngine;

public static class MonoBehaviourExt
{
    private static T AddComponent<T>( this MonoBehaviour self ) where T : Component
    {
        return self.gameObject.AddComponent<T>();
    }

    private static T UseComponent<T>( this MonoBehaviour self ) where T : Component
    {
        return self.gameObject.UseComponent<T>();
    }
}
