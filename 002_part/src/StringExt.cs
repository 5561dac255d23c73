/*
 * Encodes a string's ASCII bytes as Base64, or hashes them with SHA-1 into 40 lowercase hex
 * characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class StringExt
{
    public static string ToBase64( this string self )
    {
        // Encoding.ASCII replaces characters outside ASCII with "?", so such strings encode and
        // hash as if they held question marks.
        byte[] bytes = Encoding.ASCII.GetBytes( self );
        return Convert.ToBase64String( bytes );
    }

    public static string ToSHA1( this string self )
    {
        SHA1Managed sha1 = new SHA1Managed();
        byte[] bytes = Encoding.ASCII.GetBytes( self );
        byte[] hash = sha1.ComputeHash( bytes );
        string result = String.Empty;
        for ( int i = 0; i < hash.Length; i++ )
        {
            result += String.Format( "{0:x2}", hash[i] );
        }
        return result;
    }
}
