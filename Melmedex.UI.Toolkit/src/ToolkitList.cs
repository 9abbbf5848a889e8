/*
 * Adapts a toolkit list of tagged interface items into a list of wrapper items, exposing both
 * IToolkitList<TYPE> and the non-generic IList. Derived classes supply the wrapper-to-interface
 * conversion through ConvertItemToIItem, while the reverse direction reads each interface item's
 * Tag and casts it to TYPE. Every typed operation converts its argument and delegates to the
 * wrapped collection. The IList members first cast the object argument to TYPE and then call the
 * typed members, so both views share one path and one underlying store.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Convenient Helper class. This must wrap IToolkitList types.
    /// </summary>
    /// <typeparam name="TYPE">The type that attempts to implement an early version of the ICollection&lt;TYPE&gt; interface. Since the class derives from IList(non-generic), it's the resposibilty of the derived class to convert TYPEs into objects and vice versa. It also should take care of downcasting objects to TYPE during add, remove etc.</typeparam>
    /// <typeparam name="INTERFACE_TYPE"> The interface type that is used internally by toolkit. This must wrap either a IToolkitList&lt;T&gt; or IList(non-generic).This class wraps the differences between the two implementations</typeparam>

    internal abstract class ToolkitList<TYPE, INTERFACE_TYPE> : IToolkitList<TYPE>, ICollection, IList, IEnumerable, System.Collections.Generic.IEnumerable<TYPE>
        where TYPE : class
        where INTERFACE_TYPE : class, ITag
    {
        /// <summary>
        /// Holds the actual items; this class keeps no copy, so Count, order and contents always
        /// come from here.
        /// </summary>
        private IToolkitList<INTERFACE_TYPE> _itemCollection;

        /// <summary>
        /// Maps a wrapper to its interface item; Remove, IndexOf and Contains find a match only if
        /// this yields the item the collection already holds.
        /// </summary>
        protected abstract INTERFACE_TYPE ConvertItemToIItem(TYPE item);

        protected ToolkitList(IToolkitList<INTERFACE_TYPE> itemCollection)
        {
            _itemCollection = itemCollection;
        }

        #region IToolkitList<TYPE> Members

        public void Add(TYPE item)
        {
            _itemCollection.Add(ConvertItemToIItem(item));
        }

        public void AddRange(System.Collections.Generic.IEnumerable<TYPE> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");

            // Converting every item before the single AddRange call means a conversion failure
            // partway through leaves the collection unchanged.
            List<INTERFACE_TYPE> temp = new List<INTERFACE_TYPE>();
            foreach (TYPE item in items)
                temp.Add(ConvertItemToIItem(item));

            _itemCollection.AddRange(temp);
        }

        public void Insert(int index, TYPE item)
        {
            _itemCollection.Insert(index, ConvertItemToIItem(item));
        }

        public void Remove(TYPE item)
        {
            _itemCollection.Remove(ConvertItemToIItem(item));
        }

        public void RemoveAt(int index)
        {
            _itemCollection.RemoveAt(index);
        }

        public void Clear()
        {
            _itemCollection.Clear();
        }

        public int IndexOf(TYPE item)
        {
            return _itemCollection.IndexOf(ConvertItemToIItem(item));
        }

        public bool Contains(TYPE item)
        {
            return _itemCollection.Contains(ConvertItemToIItem(item));
        }

        public int Count
        {
            get { return _itemCollection.Count; }
        }

        public System.Collections.Generic.IEnumerator<TYPE> GetEnumerator()
        {
            return new TagEnumerator<TYPE>(_itemCollection.GetEnumerator());
        }

        #endregion

        #region IList Members

        int IList.Add(object obj)
        {
            TYPE item = ConvertObjectToItem(obj);
            Add(item);
            // Returns the position that IndexOf reports after adding, as IList.Add requires,
            // rather than tracking where the item was placed.
            return IndexOf(item);
        }

        bool IList.Contains(object obj)
        {
            TYPE item = ConvertObjectToItem(obj);
            return Contains(item);
        }

        int IList.IndexOf(object obj)
        {
            TYPE item = ConvertObjectToItem(obj);
            return IndexOf(item);
        }

        void IList.Insert(int index, object obj)
        {
            TYPE item = ConvertObjectToItem(obj);
            Insert(index, item);
        }

        bool IList.IsFixedSize
        {
            get { return _itemCollection.IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return _itemCollection.IsReadOnly; }
        }

        void IList.Remove(object obj)
        {
            TYPE item = ConvertObjectToItem(obj);
            Remove(item);
        }

        object IList.this[int index]
        {
            // A null slot reads back as null; a slot whose Tag is not a TYPE throws
            // ArgumentException.
            get { return ConvertIItemToItem((INTERFACE_TYPE)_itemCollection[index]); }

            set
            {
                TYPE item = ConvertObjectToItem(value);
                SetItem(index, item);
            }
        }
        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            // Writes Count items from index onward: with index 2 and three items, slots 2, 3 and 4
            // are filled.
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(ConvertIItemToItem((INTERFACE_TYPE)_itemCollection[i]), index);
                ++index;
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return _itemCollection.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return _itemCollection.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion


        /// <summary>
        /// Virtual so derived classes can change how the IList indexer setter stores an item; by
        /// default it converts the item and overwrites the slot.
        /// </summary>
        protected virtual void SetItem(int index, TYPE item)
        {
            _itemCollection[index] = ConvertItemToIItem(item);
        }

        private static TYPE ConvertIItemToItem(INTERFACE_TYPE iItem)
        {
            // Null maps to null so empty slots pass through, unlike ConvertObjectToItem, which
            // rejects null.
            if (iItem == null) return null;
            TYPE item = iItem.Tag as TYPE;
            if (item == null)
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            return item;
        }

        private static TYPE ConvertObjectToItem(object obj)
        {
            // Null and wrong-typed arguments are rejected before any IList member reaches the
            // wrapped collection.
            if (obj == null)
                throw new ArgumentNullException("obj");
            TYPE item = obj as TYPE;
            if (item == null)
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            return item;
        }
    }
}
