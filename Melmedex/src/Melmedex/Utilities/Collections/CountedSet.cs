using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melmedex.Utilities.Collections
{
	/// <summary>
	/// Like a set, but remembers the number of times a value has been added. 
	/// Trying to remove a value that has not been added returns <c>false</c>.
	/// Trying to remove a value that has been added <c>n</c> times 
	/// reduces the count for that element by one, and removes it completely only
	/// when the count is <c>1</c> and it is removed.
	/// </summary>
	/// <typeparam name="T">The type of object to count about.</typeparam>
	public class CountedSet<T> : ICollection<T>
    {
        /// <summary>
        /// Holds the sum of all per-item counts and must stay equal to it. Every method that
        /// changes _items also updates this.
        /// </summary>
        private Int32 _count;
        /// <summary>
        /// Every stored count is at least 1; an item whose count would drop to 0 is removed
        /// instead.
        /// </summary>
        private Dictionary<T, Int32> _items = new Dictionary<T, Int32>();

        /// <summary>
        /// Creates an empty CountedSet.
        /// </summary>
        public CountedSet() { }

        /// <summary>
        /// Creates a new CountedSet from a dictionary, by copying all of its contents into this.
        /// </summary>
        /// <param name="items">The contents to initialize this CountedSet from.</param>
        public CountedSet(IDictionary<T, Int32> items)
        {
            foreach(var valueWithCount in items)
            {
                // All counts are checked before anything is copied, so a bad entry leaves the set
                // with nothing half-built.
                if(valueWithCount.Value < 1)
                {
                    throw new ArgumentException(String.Format("Bad count {0} for item {1}", valueWithCount.Value, valueWithCount.Key), "items");
                }
            }
            // The entries are copied, so later changes to the caller's dictionary are not seen
            // here. The new dictionary uses the default comparer, not the source's.
            _items = new Dictionary<T, Int32>(items);

			foreach (var value in items.Values)
            {
                // Added without overflow checks, so very large counts could wrap around.
                _count += value;
            }
        }

		/// <summary>
		/// Add one instance of an item to this set
		/// </summary>
		/// <param name="item">The item to add</param>
		/// <remarks>This does not replace previously added items. If the item was already in the set, the count for that item will be incremented.</remarks>
        public void Add(T item)
        {
            // A null key throws ArgumentNullException from Dictionary, so null items are not
            // supported.
            if (_items.TryGetValue(item, out var count))
            {
                _items[item] = count + 1;
            }
            else
            {
                _items[item] = 1;
            }

            _count++;
        }

		/// <summary>
		/// Removes all items from the CountedSet.
		/// </summary>
        public void Clear()
        {
            _items.Clear();
            _count = 0;
        }

		/// <summary>
		/// Determines whether the CountedSet contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the CountedSet.</param>
		/// <returns><c>true</c> if <paramref name="item"/> was found. <c>false</c> otherwise.</returns>
        public bool Contains(T item)
        {
            return _items.ContainsKey(item);
        }

		/// <summary>
		/// Not supported.
		/// </summary>
        public void CopyTo(T[] array, Int32 arrayIndex)
        {
            // Not supported, because there is no agreed way to copy an item that was added several
            // times.
            throw new NotSupportedException();
        }

		/// <summary>
		/// Gets the number of elements added to the CountedSet, including multiple 
		/// additions of an item.
		/// </summary>
        public Int32 Count
        {
            get { return _count; }
        }

		/// <summary>
		/// Gets a value indicating whether the CountedSet is read-only. Always <c>false</c>.
		/// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

		/// <summary>
		/// Removes the first occurrence of a specific object from the CountedSet.
		/// </summary>
		/// <param name="item">The object to remove from the CountedSet.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="item"/> was successfully removed from the CountedSet; otherwise, <c>false</c>.  
		/// This method also returns <c>false</c> if <paramref name="item"/> is not found in the original CountedSet.
		/// </returns>
        public bool Remove(T item)
        {
            if (_items.TryGetValue(item, out Int32 count))
            {
                // Dropping the key at count 1, instead of storing 0, keeps Contains and
                // UniqueItems limited to items that are really present.
                if (count == 1)
                {
                    _items.Remove(item);
                }
                else
                {
                    _items[item] = count - 1;
                }
                _count--;
                return true;
            }
            return false;
        }

		/// <summary>
		/// Creates a snapshot of this CountedSet as a read-only dictionary.
		/// </summary>
        /// <remarks>This is not a live object. Changes to this CountedSet will not be reflected in the dictionary afterward.</remarks>
        public ReadOnlyDictionary<T, Int32> ToDictionary()
        {
            // This wraps a copy of the dictionary, so later Add and Remove calls do not show
            // through it.
            return new ReadOnlyDictionary<T, Int32>(new Dictionary<T, Int32>(_items, _items.Comparer));
        }

		/// <summary>
		/// Gets the unique items that were added to this CountedSet, not counting the number of 
		/// times they were added.
		/// </summary>
        public ReadOnlyCollection<T> UniqueItems()
        {
            // ToList copies the keys, so this collection does not change when the set changes.
            return new ReadOnlyCollection<T>(_items.Keys.ToList());
        }

		/// <summary>
		/// Not supported.
		/// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration throws, so foreach and LINQ over this set fail; use UniqueItems or
            // ToDictionary instead.
            throw new NotSupportedException();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotSupportedException();
        }
    }
}
