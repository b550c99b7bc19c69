/*
 * Copies a string's UTF-16 code units straight into bytes, two per char, so "ab" becomes 4 bytes.
 */
using System;

namespace Welrora.Core.Extensions
{
    public static class StringExtension
    {
        public static byte[] GetBytes(this string str)
        {
            var result = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, result, 0, result.Length);
            return result;
        }
    }
}
