using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrora.Core.Utils
{
    public static class Metrics
    {
        /// <summary>
        ///     Scan Damerau-Levenshtein distance between source and target.
        /// </summary>
        /// <param name="source">Source text.</param>
        /// <param name="target">Target text.</param>
        /// <returns>
        ///     Sum of the smallest distances of each source word to the target words.
        /// </returns>
        public static int DamerauLevenshteinDistance(string source, string target)
        {
            // Only spaces split words, so tabs and newlines stay inside words.
            var arrayS = source.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var arrayT = target.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return DamerauLevenshteinDistance(arrayS, arrayT);
        }


        /// <summary>
        ///     Scan Damerau-Levenshtein distance between source and target.
        /// </summary>
        /// <param name="source">Source words.</param>
        /// <param name="target">Target words.</param>
        /// <returns>
        ///     Sum of the smallest distances of each source word to the target words.
        /// </returns>
        public static int DamerauLevenshteinDistance(string[] source, string[] target)
        {
            var result = 0;
            // Not symmetric: swapping source and target sums over the other side's words. An empty
            // source gives 0.
            foreach (var sourceWord in source)
            {
                // With no target words, a source word's distance is its length, as against "".
                var currentMin = target.DefaultIfEmpty(string.Empty).Min(x => GetDistance(sourceWord, x));
                result += currentMin;
            }

            return result;
        }

        /// <summary>
        ///     Scan Damerau-Levenshtein distance between source and target.
        /// </summary>
        /// <param name="source">Source word.</param>
        /// <param name="target">Target word.</param>
        /// <returns>
        ///     Distance between the two words.
        /// </returns>
        static int GetDistance(string source, string target)
        {
            if (String.IsNullOrEmpty(source))
            {
                if (String.IsNullOrEmpty(target))
                {
                    return 0;
                }
                return target.Length;
            }

            if (String.IsNullOrEmpty(target))
            {
                return source.Length;
            }

            // Identical words cost nothing, which skips building the matrix.
            if (String.Compare(source, target, StringComparison.Ordinal) == 0)
            {
                return 0;
            }

            var length1 = source.Length;
            var length2 = target.Length;

            // Two extra rows and columns. Row and column 0 hold a sentinel for transpositions, and
            // row and column 1 hold the distance from the empty prefix.
            var d = new int[length1 + 2, length2 + 2];
            // No real distance can exceed length1 + length2, so a sentinel cell never wins a Min.
            var maxDist = length1 + length2;

            d[0, 0] = maxDist; // fill the top left of the matrix
            for (var i = 0; i <= length1; i++)
            {
                d[i + 1, 1] = i;
                d[i + 1, 0] = maxDist;
            }

            for (var j = 0; j <= length2; j++)
            {
                d[1, j + 1] = j;
                d[0, j + 1] = maxDist;
            }

            // For each character, the last source row where it appeared. 0 means not seen yet and
            // points at the sentinel row.
            var charMap = new SortedDictionary<char, int>();
            var longestWord = source + target;

            foreach (var c in longestWord)
            {
                if (!charMap.ContainsKey(c))
                {
                    charMap.Add(c, 0);
                }
            }

            for (var i = 1; i <= length1; i++)
            {
                var matchedColumn = 0;
                for (var j = 1; j <= length2; j++)
                {
                    // Last earlier row whose source char equals this target char, and last earlier
                    // column in this row whose target char equals this source char.
                    var maxMatchedRow = charMap[target[j - 1]];
                    var maxMatchedColumn = matchedColumn;

                    if (source[i - 1] == target[j - 1])
                    {
                        d[i + 1, j + 1] = d[i, j];
                        matchedColumn = j;
                    }
                    else
                    {
                        d[i + 1, j + 1] = Math.Min(d[i, j], Math.Min(d[i + 1, j], d[i, j + 1])) + 1;
                    }

                    // Transposition cost: the prefix before the pair, deletions between, one swap,
                    // and insertions between. For example, "ab" to "ba" gives 1.
                    d[i + 1, j + 1] = Math.Min(d[i + 1, j + 1],
                                                     d[maxMatchedRow, maxMatchedColumn] + (i - maxMatchedRow - 1) +
                                                     1 + (j - maxMatchedColumn - 1));
                }

                // Updated only after the row is done, so the row sees only earlier occurrences.
                charMap[source[i - 1]] = i;
            }

            return d[length1 + 1, length2 + 1];
        }
    }
}
