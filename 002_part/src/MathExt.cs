using UnityEngine;

public static class MathExt
{
    /// <summary>
    /// Interpolates between v1 and v2 at the point t, using v0 and v3 as neighbouring values.
    /// </summary>
    public static Vector3 CubicInterpolate( Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3, float t )
    {
        // Catmull-Rom form: t = 0 gives v1 and t = 1 gives v2.
        return v1 + 0.5f * t *
               ( v2 - v0 + t *
                 ( 2f * v0 - 5f * v1 + 4f * v2 - v3 + t *
                   ( 3f * ( v1 - v2 ) + v3 - v0 ) ) );
    }

    /// <summary>
    /// Determines whether or not two line segments intersects at one point.
    /// Returns a vector of NaN or point of intersection.
    /// </summary>
    public static Vector2 Line2LineIntersect( Vector2 s1, Vector2 e1, Vector2 s2, Vector2 e2 )
    {
        // A vertical segment divides by zero and gives an infinite slope.
        float m1 = ( e1.y - s1.y ) / ( e1.x - s1.x );
        float m2 = ( e2.y - s2.y ) / ( e2.x - s2.x );

        // Equal slopes, including collinear segments, count as no single intersection.
        if ( m1 == m2 ) // parallel
            return new Vector2( float.NaN, float.NaN );

        float yInt1 = s1.y - m1 * s1.x;
        float yInt2 = s2.y - m2 * s2.x;

        Vector2 result;
        result.x = ( yInt2 - yInt1 ) / ( m1 - m2 );

        // Checks only x ranges, in either direction, since both points lie on the lines.
        if ( s1.x > e1.x )
        {
            if ( result.x < e1.x || result.x > s1.x )
                return new Vector2( float.NaN, float.NaN );
        }
        else
        {
            if ( result.x < s1.x || result.x > e1.x )
                return new Vector2( float.NaN, float.NaN );
        }

        if ( s2.x > e2.x )
        {
            if ( result.x < e2.x || result.x > s2.x )
                return new Vector2( float.NaN, float.NaN );
        }
        else
        {
            if ( result.x < s2.x || result.x > e2.x )
                return new Vector2( float.NaN, float.NaN );
        }

        result.y = m1 * result.x + yInt1;

        return result;
    }

    /// <summary>
    /// Determines whether or not aine segment with two points will intersect a circle of the given radius and center.
    /// </summary>
    public static bool Line2CircleIntersect( Vector2 p1, Vector2 p2, Vector2 circle, float radius )
    {
        // A vertical segment is nudged one unit in x to avoid dividing by zero.
        if ( p1.x == p2.x )
        {
            p2.x++;
        }

        float m = ( p2.y - p1.y ) / ( p2.x - p1.x );
        float b = p1.y - m * p1.x;
        float b1 = b - circle.y;
        // Substituting y = m·x + b into the circle equation gives the quadratic m2·x² + b2·x + c2
        // = 0.
        float m2 = m * m + 1f;
        float b2 = 2f * ( m * b1 - circle.x );
        float c2 = b1 * b1 - radius * radius + circle.x * circle.x;
        // A negative discriminant means the line misses the circle.
        float res = b2 * b2 - 4f * m2 * c2;
        if ( res < 0f ) // none
            return false;

        float max, min;
        if ( p1.x > p2.x )
        {
            max = p1.x;
            min = p2.x;
        }
        else
        {
            max = p2.x;
            min = p1.x;
        }

        float root1 = ( -b2 + Mathf.Sqrt( res ) ) / ( 2f * m2 );
        // Strict bounds mean a hit exactly at an endpoint's x does not count.
        if ( root1 > min && root1 < max )
            return true;

        float root2 = ( -b2 - Mathf.Sqrt( res ) ) / ( 2f * m2 );
        if ( root2 > min && root2 < max )
            return true;

        return false;
    }

    /// <summary>
    /// Wrap angle between -PI and PI (in radians).
    /// </summary>
    public static float WrapPI( float angle )
    {
        // Loops one full turn at a time, so very large angles take many steps.
        while ( angle > Mathf.PI )
            angle -= 2f * Mathf.PI;
        while ( angle < -Mathf.PI )
            angle += 2f * Mathf.PI;

        return angle;
    }

    /// <summary>
    /// Wrap angle between -180 and 180 (in degrees).
    /// </summary>
    public static float Wrap180( float angle )
    {
        while ( angle > 180f )
            angle -= 360f;
        while ( angle < -180f )
            angle += 360f;

        return angle;
    }

    /// <summary>
    /// Returns the sign of the vector.
    /// </summary>
    public static float Sign( Vector3 p1, Vector3 p2, Vector3 p3 )
    {
        // Twice the signed area of the triangle; its sign tells which side of p2→p3 the point p1
        // is on.
        return ( p1.x - p3.x ) * ( p2.y - p3.y ) - ( p2.x - p3.x ) * ( p1.y - p3.y );
    }

    /// <summary>
    /// Returns true if the point is inside the triangle.
    /// </summary>
    public static bool IsPointInsideTriangle( Vector3 pt, Vector3 v1, Vector3 v2, Vector3 v3 )
    {
        bool b1 = Sign( pt, v1, v2 ) < 0f;
        bool b2 = Sign( pt, v2, v3 ) < 0f;
        bool b3 = Sign( pt, v3, v1 ) < 0f;
        // The point is inside when it lies on the same side of all three edges; points on an edge
        // depend on the sign test at zero.
        return ( ( b1 == b2 ) && ( b2 == b3 ) );
    }
}
