/*
 * Keeps references in insertion order in a list and rejects any equal to one already held. Two
 * references to the same container, type and name therefore count once.
 */
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.Core.DataModel
{
    /// <summary>An ordered set of data references, each at most once.</summary>
    public class DataReferenceSet : IDataReferenceSet
    {
        private readonly List<DataReference> _items = new List<DataReference>();

        public DataReferenceSet() { }

        public DataReferenceSet(IEnumerable<DataReference> items)
        {
            foreach (DataReference item in items)
                Add(item);
        }

        public int Count => _items.Count;
        public DataReference this[int index] => _items[index];

        public bool Add(DataReference item)
        {
            // Contains scans the list using DataReference equality, so each Add is linear in Count
            // and building a set of n items is quadratic.
            if (_items.Contains(item))
                return false;
            _items.Add(item);
            return true;
        }

        public bool Contains(DataReference item) => _items.Contains(item);
        /// <summary>
        /// Returns a new list, so changing it leaves the set untouched.
        /// </summary>
        public List<DataReference> ToList() => new List<DataReference>(_items);
        /// <summary>
        /// Enumerates the live list, so an Add during enumeration makes the enumerator throw.
        /// </summary>
        public IEnumerator<DataReference> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
