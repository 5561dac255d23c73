/*
 * Extension helpers for GameObject that clone with an optional name and world position, build a
 * slash-separated hierarchy path, and get or add a component. All Clone overloads route to the
 * four-argument version, which keeps the source's name when none is given instead of Unity's
 * "(Clone)" suffix.
 */
using UnityEngine;

public static class GameObjectExt
{
    public static GameObject Clone( this GameObject self )
    {
        return self.Clone( null, null );
    }

    public static GameObject Clone( this GameObject self, string name )
    {
        return self.Clone( name, null );
    }

    public static GameObject Clone( this GameObject self, Vector3 position )
    {
        return self.Clone( null, position );
    }

    public static GameObject Clone( this GameObject self, string name, Vector3? position )
    {
        GameObject go = (GameObject)Object.Instantiate( self );
        if ( string.IsNullOrEmpty( name ) )
            go.name = self.name;
        else
            go.name = name;
        if ( position.HasValue )
            go.transform.position = position.Value;
        return go;
    }

    public static string GetPath( this GameObject self )
    {
        if ( self == null )
            return null;
        // Walks up to the root, prefixing each ancestor, so a child B under root A yields "/A/B".
        string path = "/" + self.name;
        while ( self.transform.parent != null )
        {
            self = self.transform.parent.gameObject;
            path = "/" + self.name + path;
        }
        return path;
    }

    public static T UseComponent<T>( this GameObject self ) where T : Component
    {
        T component = self.GetComponent<T>();
        if ( component == null )
            component = self.AddComponent<T>();
        return component;
    }
}
