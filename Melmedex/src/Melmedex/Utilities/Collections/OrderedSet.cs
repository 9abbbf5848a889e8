using System.Collections;
using System.Collections.Generic;

namespace Melmedex.Utilities.Collections
{
    // A set that preserves the order of insertion, kind of like a LinkedHashSet in Java.
    // https://docs.oracle.com/javase/8/docs/api/java/util/LinkedHashSet.html

    // Supports contains and other set functions backed by Set.
    // Also supports accessing the n'th item. Use this class where you would have used List originally.
    // Also supports a faster search via Set.
    public class OrderedSet<T> : IReadOnlySet<T>
    {
        /// <summary>
        /// _set and _list always hold the same items. Every mutation goes through both, so the list
        /// never holds duplicates.
        /// </summary>
        private Set<T> _set = new Set<T>();
        private List<T> _list = new List<T>();

        /// <summary>
        /// Repeated items keep their first position, because later copies are skipped by Add.
        /// </summary>
        public OrderedSet(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        /// <summary>
        /// The cast routes to the IEnumerable overload. Passing the array unchanged would pick this
        /// constructor again.
        /// </summary>
        public OrderedSet(params T[] items) : this(items as IEnumerable<T>)
        {
        }

        public OrderedSet()
        {
        }

        public T this[int index] => _list[index];

        public int Count => _set.Count;

        public IEnumerable<T> Items => _list;

        public bool Add(T item)
        {
            bool added = _set.Add(item);
            // The list only grows when the set accepts the item, so re-adding an item keeps its
            // original position.
            if (added)
                _list.Add(item);
            return added;
        }

        public void AddMany(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        public void Clear()
        {
            _set.Clear();
            _list.Clear();
        }

        public bool Contains(T item)
        {
            return _set.Contains(item);
        }

        public bool IsSubsetOf(IReadOnlySet<T> superSet)
        {
            return _set.IsSubsetOf(superSet);
        }

        public bool IsSupersetOf(IReadOnlySet<T> subSet)
        {
            // The roles are swapped: this is a superset exactly when subSet is a subset of this.
            return subSet.IsSubsetOf(this);
        }

        public bool IsStrictSubsetOf(IReadOnlySet<T> superSet)
        {
            return _set.IsStrictSubsetOf(superSet);
        }

        public bool IsStrictSupersetOf(IReadOnlySet<T> subSet)
        {
            return subSet.IsStrictSubsetOf(this);
        }

        public bool IsDisjointFrom(IReadOnlySet<T> rhs)
        {
            return _set.IsDisjointFrom(rhs);
        }

        #region Set operations

        //
        // Summary:
        //     Calculates the difference of this set and otherSet.
        public Set<T> Difference(IReadOnlySet<T> otherSet)
        {
            return _set.Difference(otherSet);
        }

        //
        // Summary:
        //     Checks set equality with another Set.
        public bool IsEqualTo(IReadOnlySet<T> rhs)
        {
            return _set.IsEqualTo(rhs);
        }

        // Watch out! The result doesn't preserve the order of items.
        public Set<T> Intersection(IReadOnlySet<T> with)
        {
            return _set.Intersection(with);
        }

        public bool Remove(T item)
        {
            bool removed = _set.Remove(item);
            // List.Remove scans linearly, so removal costs O(n) in the item count.
            if (removed)
                _list.Remove(item);
            return removed;
        }

        public int RemoveMany(IEnumerable<T> items)
        {
            int count = 0;
            foreach (T item in items)
            {
                if (Remove(item))
                    count++;
            }

            return count;
        }

        //
        // Summary:
        //     Calculates the symmetric difference between the current set and the given set.
        public Set<T> SymmetricDifference(IReadOnlySet<T> otherSet)
        {
            // Items only in this set, then items only in otherSet. For example, {1,2,3} and
            // {2,3,4} give {1} plus {4}, so {1,4}.
            Set<T> union = this.Difference(otherSet);
            union.AddMany(otherSet.Difference(this));
            return union;
        }

        #endregion

        public T[] ToArray()
        {
            return _list.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
