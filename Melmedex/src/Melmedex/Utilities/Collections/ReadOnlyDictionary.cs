/*
 * Exposes an existing dictionary through the generic and non-generic dictionary interfaces while
 * refusing every change made through them. The constructor keeps a reference to the source rather
 * than a copy, so reads pass straight through and later changes to the source show up here. Every
 * mutating member is an explicit interface implementation that throws NotSupportedException, so it
 * is only reachable after a cast to the interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melmedex.Utilities.Collections
{
    // https://msdn.microsoft.com/en-us/library/ms132474(v=vs.110).aspx
    [Sdk.Published]
    public class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary
    {
        /// <summary>
        /// Used by every member and never reassigned after construction; it is not null-checked, so
        /// a null source fails on first use rather than in the constructor.
        /// </summary>
        private IDictionary<TKey, TValue> _dictionary;

        [Sdk.Published]
        public ReadOnlyDictionary(IDictionary<TKey, TValue> source)
        {
            _dictionary = source;
        }

        [Sdk.Published]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Iterating with yield defers reading the source until enumeration starts, and callers
            // get the wrapper's iterator rather than the source's own enumerator.
            foreach (var kvp in _dictionary)
                yield return kvp;
        }

        [Sdk.Published]
        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        [Sdk.Published]
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        [Sdk.Published]
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return _dictionary.Contains(item);
        }

        [Sdk.Published]
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            _dictionary.CopyTo(array, arrayIndex);
        }

        #region IDictionary<,> members

        [Sdk.Published]
        public TValue this[TKey key] => _dictionary[key];

        /// <summary>
        /// Keys and Values copy into a fresh list on each access, so every call costs time
        /// proportional to Count, and the returned read-only collection is a snapshot that misses
        /// later changes to the source.
        /// </summary>
        [Sdk.Published]
        public ICollection<TKey> Keys => new ReadOnlyCollection<TKey>(new List<TKey>(_dictionary.Keys));

        [Sdk.Published]
        public ICollection<TValue> Values => new ReadOnlyCollection<TValue>(new List<TValue>(_dictionary.Values));

        [Sdk.Published]
        public int Count => _dictionary.Count;

        /// <summary>
        /// Reports true whatever the source reports, since no write is allowed through this
        /// wrapper.
        /// </summary>
        [Sdk.Published]
        public bool IsReadOnly => true;

        TValue IDictionary<TKey, TValue>.this[TKey key]
        {
            get => this[key];
            // The setter exists only to satisfy the interface; the getter reuses the public
            // read-only indexer.
            set => throw new NotSupportedException();
        }

        void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
        {
            throw new NotSupportedException();
        }

        bool IDictionary<TKey, TValue>.Remove(TKey key)
        {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Clear()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable members

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #region IDictionary members

        void IDictionary.Add(object key, object value)
        {
            throw new NotSupportedException();
        }

        void IDictionary.Clear()
        {
            throw new NotSupportedException();
        }

        bool IDictionary.Contains(object key)
        {
            // A key of the wrong type makes the cast throw InvalidCastException instead of
            // returning false.
            return ContainsKey((TKey)key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            // The non-generic members cast the source to IDictionary, which throws
            // InvalidCastException when the source implements only the generic interface.
            return ((IDictionary)_dictionary).GetEnumerator();
        }

        bool IDictionary.IsFixedSize => ((IDictionary)_dictionary).IsFixedSize;

        ICollection IDictionary.Keys
        {
            get { return new ReadOnlyCollection<TKey>(new List<TKey>(_dictionary.Keys)); }
        }

        void IDictionary.Remove(object key)
        {
            throw new NotSupportedException();
        }

        ICollection IDictionary.Values
        {
            get { return new ReadOnlyCollection<TValue>(new List<TValue>(_dictionary.Values)); }
        }

        object IDictionary.this[object key]
        {
            get => this[(TKey)key];
            set => throw new NotSupportedException();
        }

        #endregion

        #region ICollection members

        void ICollection.CopyTo(Array array, int index)
        {
            ((IDictionary)_dictionary).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized => ((IDictionary)_dictionary).IsSynchronized;

        object ICollection.SyncRoot => ((IDictionary)_dictionary).SyncRoot;

        #endregion
    }
}
