/*
 * Copies slices of arrays using inclusive index ranges, so SubArray(a, 2, 4) returns 3 elements
 * and a range with to equal to from minus 1 gives none.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace Welrora.Core.Extensions
{
    public static class ArrayExtension
    {
        public static T[] SubArray<T>(this T[] array, int from, int to)
        {
            var result = new T[to - from + 1];
            for (var i = from; i <= to; i++)
            {
                result[i - from] = array[i];
            }

            return result;
        }

        /// <summary>
        /// Returns a new array holding all of array0 followed by array1[from..to].
        /// </summary>
        public static T[] AddArray<T>(this T[] array0, T[] array1, int from, int to)
        {
            var n0 = array0.Length;
            var result = new T[n0 + to - from + 1];
            for (var i = 0; i < n0; i++)
            {
                result[i] = array0[i];
            }
            for (var i = from; i <= to; i++)
            {
                result[i - from + n0] = array1[i];
            }

            return result;
        }
    }
}
