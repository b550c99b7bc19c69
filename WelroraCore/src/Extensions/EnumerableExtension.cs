/*
 * Adds a non-generic Count and an Equals that checks two sequences match one to one under a
 * caller-given comparison, regardless of order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welrora.Core.Extensions
{
    public static class EnumerableExtension
    {
        public static int Count(this IEnumerable source)
        {
            // Collections report their count directly; other sequences are walked once in full.
            var c = source as ICollection;
            if (c != null)
            {
                return c.Count;
            }

            var result = 0;
            var e = source.GetEnumerator();
            while (e.MoveNext())
            {
                result++;
            }

            return result;
        }

        public static bool Equals<T0, T1>(this IEnumerable<T0> first, IEnumerable<T1> second, System.Func<T0, T1, bool> compareFunc)
        {
            if (first == null)
            {
                return second == null;
            }
            if (second == null)
            {
                return false;
            }
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            var f = first as ICollection<T0>;
            var s = second as ICollection<T1>;
            // When both sides know their counts, a mismatch or two empty collections settles the
            // result without calling compareFunc.
            if (f != null && s != null)
            {
                if (f.Count != s.Count)
                {
                    return false;
                }

                if (f.Count == 0)
                {
                    return true;
                }
            }

            foreach (var firstElement in first)
            {
                // This resolves to LINQ's Count with a predicate, so every element is compared,
                // making the check quadratic. Duplicates fail it: with equality, {1, 1} against
                // {1, 1} gives 2 matches for the first 1 and returns false.
                if (second.Count(x => compareFunc.Invoke(firstElement, x)) != 1)
                {
                    return false;
                }
            }

            // Each element of the second must match exactly one of the first as well, so the
            // matches pair off one to one and lengths of any sequence are compared.
            foreach (var secondElement in second)
            {
                if (first.Count(x => compareFunc.Invoke(x, secondElement)) != 1)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
