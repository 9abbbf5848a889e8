using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melmedex.Utilities.Collections
{
	/// <summary>
	/// A dictionary that allows for multiple entries for each key.
	/// </summary>
	/// <typeparam name="TKey">The type of the keys.</typeparam>
	/// <typeparam name="TValue">The type of the values.</typeparam>
	/// <remarks>
	/// Duplicate entries of the same key-value pair are ignored.
	/// <para/>
	/// Implements IDictionary to allow use with code that expects an IDictionary.
	/// Several members of IDictionary are not supported and throw <c>NotSupportedException</c>.
	/// </remarks>
	public class MultiValueDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		/// <summary>
		/// A key is present only while its set is non-empty; Remove(key, value) drops the key when
		/// the last value goes.
		/// </summary>
		Dictionary<TKey, Set<TValue>> _storage = new Dictionary<TKey, Set<TValue>>();

		/// <summary>
		/// Add a new value for the corresponding key to this dictionary. 
		/// </summary>
		/// <remarks>If the key does not exist in the dictionary at the time it is
		/// added, then it is created, and another value for it can be added later.</remarks>
		public void Add(TKey key, TValue value)
		{
            if (!_storage.TryGetValue(key, out var set))
			{
				set = new Set<TValue>();
				_storage.Add(key, set);
			}

			// Adding a pair that is already present changes nothing, because Set ignores
			// duplicates.
			set.Add(value);
		}

		/// <summary>
		/// Determines whether the dictionary contain any items with the specified key.
		/// </summary>
		/// <param name="key">The key to use for determination.</param>
		/// <returns>
		/// <c>true</c> if the dictionary contains any item with the specific key; otherwise <c>false</c>.
		/// </returns>
		public bool ContainsKey(TKey key)
		{
			return _storage.ContainsKey(key);
		}

		/// <summary>
		/// Attempts to remove all items with this key from the dictionary.
		/// </summary>
		/// <param name="key">the key to locate for removal.</param>
		/// <returns><c>true</c> if any item was removed; otherwise <c>false</c></returns>
		public bool Remove(TKey key)
		{
			return _storage.Remove(key);
		}

		/// <summary>
		/// Attempts to remove a specific value with this key from the dictionary.
		/// </summary>
		/// <param name="key">the key to locate for removal.</param>
		/// <param name="value">the value to locate for removal</param>
		/// <returns><c>true</c> if the item was removed; otherwise <c>false</c></returns>
		public bool Remove(TKey key, TValue value)
		{
            if (_storage.TryGetValue(key, out var set))
			{
				if (set.Remove(value))
				{
					if (set.Count == 0)
					{
						_storage.Remove(key);
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets an <c>ISet</c> of values from this key if there are any values.
		/// </summary>
		/// <param name="key">the key for locating the values</param>
		/// <param name="values">the output value</param>
		/// <returns><c>true</c> if the dictionary has entries for the key, <c>false</c> otherwise.
		/// If <c>false</c>, the output ISet will be null.</returns>
		public bool TryGetValue(TKey key, out IReadOnlySet<TValue> values)
		{
			values = null;
            if (_storage.TryGetValue(key, out var set))
			{
				// This hands out the stored set itself, so its contents change later as values are
				// added or removed.
				values = set;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Get an IEnumerable of all the values.
		/// </summary>
		/// <param name="key">The key to use for locating the values.</param>
		public IEnumerable<TValue> GetValuesOrEmpty(TKey key)
		{
			if (_storage.TryGetValue(key, out var set))
			{
				return set;
			}

            // Returns a fresh empty array for a missing key; the key is not created.
            return new TValue[0];
		}

		/// <summary>
		/// Keys, the single-value TryGetValue, the indexer, Add(pair), Clear and IsReadOnly all
		/// throw NotSupportedException. Code using this only as an IDictionary must avoid them.
		/// </summary>
		ICollection<TKey> IDictionary<TKey, TValue>.Keys
		{
			get { throw new NotSupportedException(); }
		}


		bool IDictionary<TKey, TValue>.TryGetValue(TKey key, out TValue value)
		{
			throw new NotSupportedException();
		}


		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			throw new NotSupportedException();
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
		{
			get { throw new NotSupportedException(); }
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes only this one pair, leaving other values under the same key in place.
			return Remove(item.Key, item.Value);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets the total number of values stored under all keys.
		/// </summary>
		public int Count
		{
			get
			{
				// Walks every key each time it is read, so it costs time in proportion to the
				// number of keys.
				int count = 0;
                foreach (var entry in _storage)
				{
					count += entry.Value.Count;
				}

				return count;
			}
		}

		/// <summary>
		/// Contatenates all the values from this dictionary and copies them to an array.
		/// For example, <c>{"k1"={"v1v2"}, "k2"={"v3"}</c> would be copied to the array
		/// as if it were <c>{"k1v1", "k1v2", "k2v3"}</c>.
		/// </summary>
		/// <param name="array">The array to copy the items to.</param>
		/// <param name="arrayIndex">The offset to place the first item into the array.</param>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			// Follows GetEnumerator order and does no bounds check; a too-small array throws
			// IndexOutOfRangeException after some items have already been written.
			foreach (var pair in this)
			{
				array[arrayIndex++] = pair;
			}
		}

		/// <summary>
		/// Gets a read-only <c>ICollection</c> of just the values in this dictionary,
		/// not the keys.
		/// </summary>
		public ICollection<TValue> Values
		{
			get
			{
				// Count is read first to size the list, so building the copy walks the keys twice.
				var list = new List<TValue>(Count);
				foreach (var value in _storage.Values)
				{
					list.AddRange(value);
				}

				return new ReadOnlyCollection<TValue>(list);
			}
		}

		/// <summary>
		/// Get an IEnumerable of each unique key-value pair in this dictionary.
		/// Each unique value will create a pair, so values with the same key will
		/// set up pairs multiple times, but with different values.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
            foreach (var keyAndValues in _storage)
			{
                foreach (TValue value in keyAndValues.Value)
				{
					yield return new KeyValuePair<TKey, TValue>(keyAndValues.Key, value);
				}
			}
		}

		TValue IDictionary<TKey, TValue>.this[TKey key]
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Calls <see cref="Contains(TKey, TValue)"/> with the details in the <c>KeyValuePair</c>.
		/// </summary>
		/// <param name="item">The item to search the dictionary for.</param>
		/// <returns><c>true</c> if a matching <c>KeyValuePair</c> is present</returns>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return Contains(item.Key, item.Value);
		}

		/// <summary>
		/// Checks if a key is associated in this dictionary with a value.
		/// </summary>
		/// <param name="key">the key to use for checking.</param>
		/// <param name="value">the value to look for.</param>
		/// <returns>as <c>TryGetValue</c>, but does not output a list if found.</returns>
		public bool Contains(TKey key, TValue value)
		{            
            if (!_storage.TryGetValue(key, out var set))
			{
				return false;
			}

			return set.Contains(value);
		}

		/// <summary>
		/// Gets an indexer that returns the values stored under a key.
		/// </summary>
		/// <param name="key">The key to look up.</param>
		/// <exception cref="KeyNotFoundException">if the key is not found.</exception>
		/// <returns>the values stored under the key</returns>
		public IEnumerable<TValue> this[TKey key]
		{
			get
			{
				// Throws KeyNotFoundException for a missing key, unlike GetValuesOrEmpty. It
				// returns the live set itself, not a copy.
				return _storage[key];
			}
		}
	}
}
