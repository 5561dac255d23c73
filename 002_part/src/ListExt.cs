using System.Collections.Generic;
using UnityEngine;

public static class ListExt
{
    /// <summary>
    /// Returns random item.
    /// </summary>
    public static T GetRandom<T>( this List<T> self )
    {
        // Empty lists throw instead of returning a default value.
        if ( self.Count <= 0 )
            throw new UnityException( "List is empty." );
        // The int overload of Random.Range excludes the upper bound, so every index from 0 to
        // Count - 1 is possible.
        return self[Random.Range( 0, self.Count )];
    }

    /// <summary>
    /// Returns last item.
    /// </summary>
    public static T Last<T>( this List<T> self )
    {
        if ( self.Count <= 0 )
            throw new UnityException( "List is empty." );
        return self[self.Count - 1];
    }

    /// <summary>
    /// Removes last item.
    /// </summary>
    public static void RemoveLast<T>( this List<T> self )
    {
        if ( self.Count <= 0 )
            throw new UnityException( "List is empty." );
        self.RemoveAt( self.Count - 1 );
    }

    /// <summary>
    /// Returns index of the first instance of the item with specified name or -1 if wasn't found.
    /// </summary>
    public static int IndexOf<T>( this List<T> self, string name ) where T : Object
    {
        for ( int i = 0; i < self.Count; i++ )
        {
            // Compares by exact object name; the first match wins.
            if ( self[i].name == name )
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Inserts a range of unique items.
    /// </summary>
    public static void AddUniqueRange<T>( this List<T> self, IEnumerable<T> range )
    {
        foreach ( T item in range )
        {
            // Contains scans the whole list for each item, so the cost grows with both sizes;
            // duplicates within the range are also skipped.
            if ( !self.Contains( item ) )
                self.Add( item );
        }
    }
}
