/*
 * Sequence helpers: unordered pairs of unequal elements, a map from each value to its rank in
 * sorted order, and a list copy of a sequence. The pair helper relies on a private comparer that
 * treats (a, b) and (b, a) as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities
{
    public static class EnumerableExtension
    {
        public static IEnumerable<Tuple<T, T>> DistinctPairsOf<T>(this IEnumerable<T> source)
        {
            var sourceArray = source.ToArray();
            // Builds all N×N ordered pairs and drops those whose items are equal by Equals;
            // Distinct then keeps the first of each mirrored pair. For {1, 2, 3} the result is
            // (1,2), (1,3), (2,3).
            return sourceArray.SelectMany(a => sourceArray.Select(b => new Tuple<T, T>(a, b)))
                              .Where(pair => !pair.Item1.Equals(pair.Item2))
                              .Distinct(new PairComparerIgnoringOrder<T>()); // This is N^2 but is what symmetry tells us to do.
        }

        private class PairComparerIgnoringOrder<T> : IEqualityComparer<Tuple<T, T>>
        {
            public bool Equals(Tuple<T, T> x, Tuple<T, T> y)
            {
                return ((x.Item1.Equals(y.Item1) && x.Item2.Equals(y.Item2)) ||
                        (x.Item1.Equals(y.Item2) && x.Item2.Equals(y.Item1)));
            }

            public int GetHashCode(Tuple<T, T> obj)
            {
                int h1 = obj.Item1.GetHashCode();
                int h2 = obj.Item2.GetHashCode();

                // Putting the larger hash first gives (a, b) and (b, a) the same hash, matching
                // Equals.
                return CombineHashCodes.Combine(Math.Max(h1, h2), Math.Min(h1, h2));
            }
        }

        public static Dictionary<T, int> CreateMappingFromValueToOrder<T>(this IEnumerable<T> set)
        {
            return CreateMappingFromValueToOrder(set, Comparer<T>.Default);
        }

        public static Dictionary<T, int> CreateMappingFromValueToOrder<T>(this IEnumerable<T> set, IComparer<T> comparer)
        {
            var result = new Dictionary<T, int>();

            int index = 0;
            foreach (var value in set.OrderBy(x => x, comparer))
            {
                // Ranks start at 0 in sorted order. A value equal, by the dictionary's default
                // equality, to one already added makes Add throw.
                result.Add(value, index);
                index += 1;
            }

            return result;
        }

        /// <summary>
        /// A copy of the sequence as it is now, so it can be enumerated while the source changes.
        /// </summary>
        public static List<T> Capture<T>(this IEnumerable<T> source)
        {
            return new List<T>(source);
        }
    }
}
