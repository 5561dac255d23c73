using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ear-clipping triangulation of the mesh vertices treated as a polygon in the XY plane.
/// </summary>
public static class MeshExt
{
    /// <summary>
    /// Forms a convex mesh from a specified set of vertices/points on a plane.
    /// </summary>
    public static void Triangulate( this Mesh self )
    {
        // Create a working list of vertices
        List<Vector3> workingVertices = new List<Vector3>( self.vertices );
        // Maps working positions to original vertex indices, so output triangles still point into
        // the unchanged vertex array.
        List<int> workingTriangles = new List<int>();
        List<int> outputTriangles = new List<int>();

        for ( int i = 0; i < workingVertices.Count; i++ )
        {
            workingTriangles.Add( i );
        }

        // While there are still at least 3 vertices left
        int safety = 0;
        int index = 0;
        for ( ; workingVertices.Count >= 3; index++ )
        {
            // Check for an infinite loop and exit if found
            safety++;
            // Stops after 10000 steps for inputs with no ear left, such as wrongly wound or
            // self-intersecting outlines, leaving the triangulation partial.
            if ( safety > 10000 )
            {
                Debug.LogError( "Infinite loop detected." );
                break;
            }

            // Wrap around the end of the list if necessary
            if ( index >= workingVertices.Count )
            {
                index = 0;
            }

            // Get the indicies of 3 consecutive vertices
            int i1 = index;
            int i2 = ( index + 1 ) % workingVertices.Count;
            int i3 = ( index + 2 ) % workingVertices.Count;

            // Calculate angle between the 2 lines formed by the 3 points
            // Only accept convex angles (interior angles of a triangle)
            float angle1 = Mathf.Atan2( workingVertices[i2].y - workingVertices[i1].y,
                                        workingVertices[i2].x - workingVertices[i1].x );
            float angle2 = Mathf.Atan2( workingVertices[i3].y - workingVertices[i2].y,
                                        workingVertices[i3].x - workingVertices[i2].x );
            // A positive turn from edge i1→i2 to i2→i3 marks a reflex corner in this winding, so
            // it cannot be clipped.
            if ( MathExt.WrapPI( angle2 - angle1 ) > 0f )
            {
                // Invalid angle
                continue;
            }

            bool pointInside = false;
            // An ear is valid only when no other remaining vertex lies inside it.
            for ( int j = 0; j < workingVertices.Count; j++ )
            {
                // Ignore the indicies of the 3 vertices we are working with
                if ( j == i1 || j == i2 || j == i3 )
                {
                    continue;
                }

                // Check if a point lies within a triangle
                if ( MathExt.IsPointInsideTriangle( workingVertices[j], workingVertices[i1], workingVertices[i2],
                                                    workingVertices[i3] ) )
                {
                    pointInside = true;
                    break;
                }
            }

            if ( pointInside )
            {
                continue;
            }

            // Add triangle to the list of triangles
            outputTriangles.Add( workingTriangles[i1] );
            outputTriangles.Add( workingTriangles[i2] );
            outputTriangles.Add( workingTriangles[i3] );

            // Remove the middle vertice from the working list of vertices
            workingVertices.RemoveAt( i2 );
            workingTriangles.RemoveAt( i2 );

            // Compensates for the loop increment so the same position is tried again with the new
            // neighbour.
            index--;
        }

        self.triangles = outputTriangles.ToArray();
    }
}
