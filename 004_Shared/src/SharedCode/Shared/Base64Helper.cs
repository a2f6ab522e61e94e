/*
 * Thin wrappers over Convert's Base64 routines, for text carried as UTF-8 bytes and for raw byte
 * arrays.
 */
using System;
using System.Text;

namespace SharedCode.Shared
{

    public static class Base64Helper
    {

        /// <summary>
        /// Use <c>UTF8</c> for bytes encoding.
        /// </summary>
        public static string Base64EncodeString(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Throws FormatException when the input is not valid Base64; bytes that are not valid
        /// UTF-8 come back as replacement characters.
        /// </summary>
        public static string Base64DecodeString(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public static string encode(byte[] data) { 
            return System.Convert.ToBase64String(data);
        }
        public static byte[] decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return base64EncodedBytes; 
        }
    }
}
