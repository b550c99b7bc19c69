/*
 * Checks two Welrora.Core helpers: Metrics.DamerauLevenshteinDistance on single words and on
 * multi-word strings, and the Equals extension, which matches two sequences member for member in
 * any order through a compare function.
 */
using System.Linq;
using Welrora.Core.Extensions;
using Welrora.Core.Utils;
using Xunit;

namespace Welrora.Tests
{
    public class CoreUtilsTests
    {
        [Fact]
        public void DamerauLevenshteinCountsATranspositionAsOne()
        {
            // JHON to JOHN swaps the adjacent H and O, so the distance is 1, where plain
            // Levenshtein would count 2 substitutions.
            Assert.Equal(1, Metrics.DamerauLevenshteinDistance("JHON", "JOHN"));
            Assert.Equal(0, Metrics.DamerauLevenshteinDistance("JOHN", "JOHN"));
        }

        [Fact]
        public void DamerauLevenshteinSumsEachWordByItsNearestTarget()
        {
            // "SMTIH" is one transposition from "SMITH", "JON" one deletion from "JOHN".
            Assert.Equal(2, Metrics.DamerauLevenshteinDistance("SMTIH JON", "JOHN SMITH"));
            // With no target words each source word counts its whole length.
            Assert.Equal(4, Metrics.DamerauLevenshteinDistance("JOHN", " "));
        }

        [Fact]
        public void EqualsWithCompareFunctionMatchesMembersInAnyOrder()
        {
            var ids = new[] { 1, 2, 3 };

            Assert.True(ids.Equals(new[] { "3", "1", "2" }, (x, y) => x.ToString() == y));
            Assert.False(ids.Equals(new[] { "3", "1" }, (x, y) => x.ToString() == y));
            // Having every member matched somewhere is not enough: each value must occur as often
            // on both sides, so 1,1,2 against 1,2,2 is false.
            Assert.False(new[] { 1, 1, 2 }.Equals(new[] { "1", "2", "2" }, (x, y) => x.ToString() == y));
            Assert.False(new[] { 1, 1 }.Equals(new[] { "1", "2" }, (x, y) => x.ToString() == y));
            Assert.False(ids.Equals(new[] { "3", "1", "2", "4" }.Select(y => y), (x, y) => x.ToString() == y));
        }
    }
}
