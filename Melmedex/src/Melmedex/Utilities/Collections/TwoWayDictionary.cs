using System;
using System.Collections.Generic;

namespace Melmedex.Utilities.Collections
{
    /// <summary>
    /// Maintains a collection of items of first type and second type so that there is a 1:1 mapping between the
    /// elements of the first collection and the second collection.
    /// Lookup by items of either collection is provided.
    /// </summary>
    /// <typeparam name="TFirst"></typeparam>
    /// <typeparam name="TSecond"></typeparam>
    public class TwoWayDictionary<TFirst, TSecond> : IEnumerable<KeyValuePair<TFirst, TSecond>>
    {
        public TwoWayDictionary()
        {
            _data = new Dictionary<TFirst, TSecond>();
            _reverseData = new Dictionary<TSecond, TFirst>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public TwoWayDictionary(TwoWayDictionary<TFirst, TSecond> other)
            : this()
        {
            // New dictionaries replace the empty ones from this(), so adding or removing pairs on
            // either instance leaves the other unaffected.
            _data = new Dictionary<TFirst, TSecond>(other._data);
            _reverseData = new Dictionary<TSecond, TFirst>(other._reverseData);
        }

        /// <summary>
        /// Inserts a pair. Unlike with the dictionary, inserting an existing key does not update the value but instead
        /// throws an exception if either the first or the second exists in the map.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        public void Add(TFirst first, TSecond second)
        {
            try
            {
                // The forward map is filled first. If the reverse insert then fails, the step
                // below undoes this one.
                _data.Add(first, second);
            }
            catch (ArgumentException)
            {
                // The original exception is replaced so the message says which side clashed.
                throw new ArgumentException("An item with the same first key has already been added");
            }

            try
            {
                _reverseData.Add(second, first);
            }
            catch (ArgumentException)
            {
                // Rolls back the forward entry so both maps keep exactly the same pairs.
                _data.Remove(first);
                throw new ArgumentException("An item with the same second key has already been added");
            }
        }

        /// <summary>
        /// Same as <see cref="Add(TFirst, TSecond)"/>, but for a single <see cref="KeyValuePair{TKey,TValue}"/>
        /// </summary>
        /// <param name="entity"></param>
        public void Add(KeyValuePair<TFirst, TSecond> entity)
        {
            Add(entity.Key, entity.Value);
        }

        /// <summary>
        /// Removes a pair by the first type (the item of the second type is removed as well).
        /// </summary>
        /// <param name="first"></param>
        /// <returns>true if the pair existed and has been removed, false otherwise</returns>
        public bool RemoveByFirst(TFirst first)
        {
            TSecond second;
            // The reverse entry is keyed by the second value, so it must be found before the
            // forward entry goes.
            if (_data.TryGetValue(first, out second))
            {
                bool result1 = _data.Remove(first);
                bool result2 = _reverseData.Remove(second);
                // Both maps must always hold the same pairs. A mismatch means that rule was broken
                // earlier.
                if (result1 != result2)
                {
                    throw new InvalidOperationException("Internal cache WAS in an inconsistent state");
                }

                return result1;
            }
            else
            {
                // no element with the key exists, return false
                //
                return false;
            }
        }

        /// <summary>
        /// Sets the second type by first type lookup. If the first type exists in the map, it replaces the
        /// corresponding item value with the given, if not - it inserts the pair. If the second type exists in
        /// the map, but is related to data of the first type other than the given, it throws
        /// <see cref="InvalidOperationException"/>.
        /// Essentially, this is equivalent to inserting a pair for which there are no matches in either collection.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        public void SetByFirst(TFirst first, TSecond second)
        {
            TFirst secondLookupResult;
            // The second value may already be taken. If it maps to this same first value, the pair
            // already exists and nothing changes.
            if (_reverseData.TryGetValue(second, out secondLookupResult))
            {
                if (secondLookupResult.Equals(first))
                {
                    return;
                }

                throw new InvalidOperationException(String.Format(
                    "Invalid operation: this will create a many-to-one relationship between types {0} and {1}, respectively",
                    typeof(TFirst).Name, typeof(TSecond).Name));
            }

            // Drops first's old pair so its previous second value is freed from the reverse map.
            // For example, {a→1} with SetByFirst(a, 2) becomes {a→2}, and 1 is no longer in
            // Seconds.
            RemoveByFirst(first);
            Add(first, second);
        }

        /// <summary>
        /// Gets a second type value based on the first type value
        /// </summary>
        /// <param name="first"></param>
        /// <returns></returns>
        public TSecond GetByFirst(TFirst first)
        {
            // Throws KeyNotFoundException when the key is absent. TryGetByFirst avoids that.
            return _data[first];
        }

        /// <summary>
        /// Tries to get a second type value based on the first type value
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public bool TryGetByFirst(TFirst first, out TSecond second)
        {
            return _data.TryGetValue(first, out second);
        }

        /// <summary>
        /// Gets a first type value based on the second type value
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public TFirst GetBySecond(TSecond second)
        {
            // Throws KeyNotFoundException when the key is absent. TryGetBySecond avoids that.
            return _reverseData[second];
        }

        /// <summary>
        /// Tries to get a first type value based on the second type value
        /// </summary>
        /// <param name="second"></param>
        /// <param name="first"></param>
        /// <returns></returns>
        public bool TryGetBySecond(TSecond second, out TFirst first)
        {
            return _reverseData.TryGetValue(second, out first);
        }

        /// <summary>
        /// Check if the key is present
        /// </summary>
        /// <param name="first"></param>
        /// <returns></returns>
        public bool ContainsFirst(TFirst first)
        {
            return _data.ContainsKey(first);
        }

        /// <summary>
        /// Check if the value is present
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public bool ContainsSecond(TSecond second)
        {
            return _reverseData.ContainsKey(second);
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            _data.Clear();
            _reverseData.Clear();
        }

        /// <summary>
        /// Counts the number of pairs in the collection
        /// </summary>
        public int Count
        {
            get { 
                // Equal counts are the cheap check of the one-to-one rule kept by Add and
                // RemoveByFirst.
                if (_reverseData.Count != _data.Count)
                {
                    throw new InvalidOperationException("Internal cache is in an inconsistent state");
                }

                return _data.Count; 
            }
        }

        /// <summary>
        /// Live key views: they reflect later changes, and changing the dictionary while
        /// enumerating them throws.
        /// </summary>
        public Dictionary<TFirst, TSecond>.KeyCollection Firsts
        {
            get { return _data.Keys; }
        }

        public Dictionary<TSecond, TFirst>.KeyCollection Seconds
        {
            get { return _reverseData.Keys; }
        }

        /// <summary>
        /// Gets the dictionary from the firsts to the corresponding items of the second type.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyDictionary<TFirst, TSecond> AsFirstToSecondDictionary()
        {
            return new ReadOnlyDictionary<TFirst, TSecond>(_data);
        }

        /// <summary>
        /// Gets the dictionary from the seconds to the corresponding items of the first type.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyDictionary<TSecond, TFirst> AsSecondToFirstDictionary()
        {
            return new ReadOnlyDictionary<TSecond, TFirst>(_reverseData);
        }
        
        /// <summary>
        /// Creates a deep copy. <seealso cref="TwoWayDictionary{TFirst,TSecond}(TwoWayDictionary{TFirst,TSecond})"/>
        /// </summary>
        /// <returns></returns>
        public TwoWayDictionary<TFirst, TSecond> Clone()
        {
            return new TwoWayDictionary<TFirst, TSecond>(this);
        }

        /// <summary>
        /// Pairs are enumerated in the forward map's order.
        /// </summary>
        public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        private Dictionary<TFirst, TSecond> _data;
        private Dictionary<TSecond, TFirst> _reverseData;
    }
}
