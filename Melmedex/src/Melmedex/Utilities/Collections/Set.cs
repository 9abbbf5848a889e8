/*
 * Keeps an unordered collection of distinct items as the keys of a Dictionary whose bool values
 * are never read. Membership therefore follows T's equality and hash code, and a null item throws
 * just as a null dictionary key would. The set operations take IReadOnlySet<T>, so they work
 * against other implementations through Contains, Count and Items. Difference, Intersection and
 * SymmetricDifference build and return a new Set and leave this one unchanged. The static Set
 * class adds a union and a shared-item test over any number of sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Collections
{
    [Published(SupportLevel.MelmedexInternal)]
    public class Set<T> : IReadOnlySet<T>
    {
        [Published(SupportLevel.MelmedexInternal)]
        public Set(IEnumerable<T> items)
        {
            _set = new Dictionary<T, bool>();

            foreach (T item in items)
            {
                // Assigning through the indexer rather than calling Add means duplicates in the
                // input collapse silently instead of throwing. For example, {1, 1, 2} gives a
                // Count of 2.
                _set[item] = false;
            }
        }
        
        [Published(SupportLevel.MelmedexInternal)]
        public Set(Set<T> items)
        {
            // The dictionary is copied, so later changes to either set do not affect the other,
            // although the items themselves are shared.
            _set = new Dictionary<T, bool>(items._set);
        }

        /// <summary>
        /// The cast selects the IEnumerable constructor instead of recursing into this one. Called
        /// with no arguments, it yields an empty set.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public Set(params T[] items) : this((IEnumerable<T>)items) { }

        [Published(SupportLevel.MelmedexInternal)]
        public Set()
        {
            _set = new Dictionary<T, bool>();
        }

        [Published(SupportLevel.MelmedexInternal)]
        public int Count
        {
            get { return _set.Count; }
        }

        [Published(SupportLevel.MelmedexInternal)]
        public IEnumerable<T> Items
        {
            // This returns a live view of the keys, not a copy. Changing the set while enumerating
            // the view throws InvalidOperationException.
            get { return _set.Keys; }
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool Add(T item)
        {
            if (!Contains(item))
            {
                this._set.Add(item, false);
                return true;
            }

            return false;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public void AddMany(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        [Published(SupportLevel.MelmedexInternal)]
        public void Clear()
        {
            _set.Clear();
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool Contains(T item)
        {
            return this._set.ContainsKey(item);
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool IsSubsetOf(IReadOnlySet<T> superSet)
        {
            foreach (T item in _set.Keys)
            {
                // When this set is empty the loop never runs, so an empty set is a subset of every
                // set, including another empty one.
                if (!superSet.Contains(item))
                {
                    return false;
                }
            }

            return true;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool IsSupersetOf(IReadOnlySet<T> subSet)
        {
            // The check is delegated to the other set's IsSubsetOf, so the result depends on that
            // implementation.
            return subSet.IsSubsetOf(this);
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool IsStrictSubsetOf(IReadOnlySet<T> superSet)
        {
            // Counts are compared first. A superset with equal or fewer items cannot be strictly
            // larger, so {1,2} against {1,2} returns false without any membership checks.
            if (superSet.Count <= Count)
            {
                return false;
            }

            return IsSubsetOf(superSet);
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool IsStrictSupersetOf(IReadOnlySet<T> subSet)
        {
            return subSet.IsStrictSubsetOf(this);
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool IsDisjointFrom(IReadOnlySet<T> rhs)
        {
            // The loop walks rhs, so the cost follows rhs's size. If either set is empty, the
            // result is true.
            foreach (var item in rhs.Items)
            {
                if (_set.ContainsKey(item))
                {
                    return false;
                }
            }

            return true;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public Set<T> Difference(IReadOnlySet<T> otherSet)
        {
            var result = new Set<T>();
            foreach (var item in this)
            {
                if (!otherSet.Contains(item))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public Set<T> Difference(IEnumerable<T> otherList)
        {
            // The list is converted to a Set first so that lookups are hashed. Duplicates in the
            // list make no difference to the result.
            Set<T> otherSet = new Set<T>(otherList);
            return Difference(otherSet);
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool IsEqualTo(IReadOnlySet<T> rhs)
        {
            // Once the counts match, checking that every item here is in rhs is enough. For
            // example, {1,2} against {1,3} fails on 2.
            if (Count != rhs.Count)
            {
                return false;
            }

            foreach (var item in this)
            {
                if (!rhs.Contains(item))
                {
                    return false;
                }
            }

            return true;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public Set<T> Intersection(IReadOnlySet<T> with)
        {
            var result = new Set<T>();
            foreach (var item in this)
            {
                if (with.Contains(item))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public Set<T> Intersection(IEnumerable<T> with)
        {
            Set<T> withSet = new Set<T>(with);
            return Intersection(withSet);
        }

        [Published(SupportLevel.MelmedexInternal)]
        public bool Remove(T item)
        {
            if (Contains(item))
            {
                this._set.Remove(item);
                return true;
            }

            return false;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public int RemoveMany(IEnumerable<T> items)
        {
            // Only items that were actually removed are counted. Removing {1, 1, 5} from {1,2}
            // returns 1.
            int result = 0;
            foreach (var item in items)
            {
                if (Remove(item))
                {
                    ++result;
                }
            }

            return result;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public Set<T> SymmetricDifference(IReadOnlySet<T> otherSet)
        {
            // The result is the items only in this set plus the items only in the other. For
            // example, {1,2} and {2,3} give {1}, then {3} is added to make {1,3}.
            Set<T> result = Difference(otherSet);
            result.AddMany(otherSet.Difference(this));
            return result;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public T[] ToArray()
        {
            // The array is sized from Count before the loop, and its order follows the enumeration
            // order.
            T[] result = new T[Count];
            int index = 0;
            foreach (T item in this)
            {
                result[index++] = item;
            }

            return result;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public IEnumerator<T> GetEnumerator()
        {
            return _set.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _set.Keys.GetEnumerator();
        }

        private Dictionary<T, bool> _set;
    }

    [Published(SupportLevel.MelmedexInternal)]
    public static class Set
    {
        [Published(SupportLevel.MelmedexInternal)]
        public static Set<T> UnionOf<T>(params IEnumerable<T>[] sets)
        {
            // Duplicates across the inputs are merged. Called with no sequences, this returns an
            // empty set.
            Set<T> result = new Set<T>();
            foreach (var set in sets)
            {
                result.AddMany(set);
            }

            return result;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public static bool Share<T>(params IEnumerable<T>[] sets)
        {
            // Null marks that no sequence has been seen yet. The first sequence becomes the
            // running intersection, and each later one narrows it.
            Set<T> result = null;
            foreach (var set in sets)
            {
                var newSet = new Set<T>(set);
                if (result == null)
                {
                    result = newSet;
                }
                else
                {
                    result = result.Intersection(newSet);
                }

                // The loop stops as soon as the intersection is empty, because further sequences
                // can only shrink it.
                if (result.Count == 0)
                {
                    break;
                }
            }

            // The result is true when at least one item appears in every sequence. For example,
            // {1,2}, {2,3} and {2} leave {2}, giving true. Called with no sequences, result is
            // still null here and this line throws NullReferenceException.
            return result.Count > 0;
        }
    }

}
