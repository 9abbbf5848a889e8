/*
 * Small helpers over sequences; GetReadOnlyCollection and GetArray copy the source before
 * returning it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Helpers over sequences. The collections returned are copies, so later changes to the source do not show.
    /// </summary>
    public static class ListOperations
    {
        public static ReadOnlyCollection<T> GetReadOnlyCollection<T>(this IEnumerable<T> items)
        {
            return new ReadOnlyCollection<T>(new List<T>(items));
        }

        public static T[] GetArray<T>(this IEnumerable<T> items)
        {
            return new List<T>(items).ToArray();
        }

        public static bool IsEmpty<T>(IEnumerable<T> items)
        {
            return !items.Any();
        }

        public static bool Contains<T>(T item, IEnumerable<T> items)
        {
            return items.Contains(item);
        }

        public static T First<T>(this IEnumerable<T> items)
        {
            // Enumerable.First is called by name, because a plain First call here would resolve to
            // this method itself. It throws on an empty sequence.
            return Enumerable.First(items);
        }

        public static T TryFirst<T>(this IEnumerable<T> items)
        {
            // On an empty sequence this gives default(T), null or zero, which cannot be told apart
            // from a stored default value.
            return items.FirstOrDefault();
        }

        /// <summary>
        /// Cast&lt;object&gt; lets LINQ count a non-generic sequence, walking every element.
        /// </summary>
        public static int Count(IEnumerable items)
        {
            return items.Cast<object>().Count();
        }
    }
}
