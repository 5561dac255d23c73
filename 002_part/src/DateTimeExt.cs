/*
 * Converts between DateTime and whole int seconds since the Unix epoch. The epoch is expressed in
 * local time so it can be subtracted from DateTime.Now, and fractions of a second are dropped.
 */
using System;

public static class DateTimeExt
{
    public static DateTime Epoch
    {
        get { return new DateTime( 1970, 1, 1, 0, 0, 0, 0 ).ToLocalTime(); }
    }

    public static int Timestamp
    {
        get { return ToUnixTime( DateTime.Now ); }
    }

    public static DateTime FromUnixTime( int time )
    {
        return Epoch.AddSeconds( time );
    }

    public static int ToUnixTime( this DateTime self )
    {
        return (int)( self - Epoch ).TotalSeconds;
    }
}
