/*
 * Converts byte arrays to text: Base64, or GetString, which reads the bytes as raw UTF-16 chars,
 * undoing StringExtension.GetBytes.
 */
using System;

namespace Welrora.Core.Extensions
{
    public static class ByteArrayExtension
    {
        public static string GetBase64(this byte[] array)
        {
            return Convert.ToBase64String(array);
        }

        public static string GetString(this byte[] bytes)
        {
            // An odd trailing byte is dropped.
            var chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, chars.Length * sizeof(char));
            return new string(chars);
        }
    }
}
