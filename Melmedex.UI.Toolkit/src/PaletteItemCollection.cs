using System;
using System.Collections.Generic;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using System.Collections;

namespace Melmedex.UI.Toolkit
{    
    /// <summary>
    /// Represents a collection of <see cref="PaletteItem"/> items.
    /// </summary>
    public class PaletteItemCollection : IDisposable, IEnumerable<PaletteItem>
    {
        #region Private Data Members

        private PaletteTab _owner;
        private List<PaletteItem> _items;

        #endregion

        #region Constructors

        private PaletteItemCollection() 
        {
            _items = new List<PaletteItem>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteItemCollection"/> class.
        /// </summary>
        /// <param name="owner">The parent <see cref="PaletteTab"/> that owns this collection.</param>
        public PaletteItemCollection(PaletteTab owner)
            : this()
        {
            _owner = owner;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of PaletteItems in the collection.
        /// </summary>
        public int Count { get { return _items.Count; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the specified PaletteItem to the collection.
        /// </summary>
        /// <param name="item">The <see cref="PaletteItem"/> to add.</param>
        public void Add(PaletteItem item)
        {
            _items.Add(item);
            // Items are not checked for duplicates or nulls; a null item throws here after it has
            // already been added to the list.
            item.ParentTab = this._owner;
            // Adding always forces locations to be recalculated because later items shift.
            _owner.MarkTabDirty(true);
        }

        /// <summary>
        /// Inserts the specified <see cref="PaletteItem"/> into the collection at the specified location.
        /// </summary>
        /// <param name="index">The location to insert the PaletteItem into.</param>
        /// <param name="item">The <see cref="PaletteItem"/> that is to be inserted.</param>
        public void Insert(int index, PaletteItem item)
        {
            _items.Insert(index, item);
            item.ParentTab = this._owner;
            _owner.MarkTabDirty(true);
        }

        /// <summary>
        /// Removes the passed in PaletteItem from the collection.
        /// </summary>
        /// <param name="item">The <see cref="PaletteItem"/> to remove.</param>
        public void Remove(PaletteItem item)
        {
            // The parent link is cleared before removal, so the item no longer refers to this tab
            // even if it was not in the list.
            item.ParentTab = null;
            _items.Remove(item);
            _owner.MarkTabDirty(true);
        }

        /// <summary>
        /// Returns the index of the passed in PaletteItem in this collection.
        /// </summary>
        /// <param name="item">The <see cref="PaletteItem"/> to get the index for.</param>
        /// <returns>The index of the item in this collection.</returns>
        public int IndexOf(PaletteItem item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// Indexer to get the PaletteItem at the location specified.
        /// </summary>
        /// <param name="index">The location in the collection.</param>
        /// <returns>The <see cref="PaletteItem"/> at the specified index.</returns>
        /// <seealso cref="IndexOf"/>
        public PaletteItem this[int index]
        {
            get { return _items[index]; }
        }
        #endregion

        #region Internal Members

        /// <summary>
        /// Gets or sets the value of the owner for this collection.
        /// </summary>
        internal PaletteTab Owner
        {
            get { return _owner; }
            set
            {
                if (value != Owner)
                {
                    _owner = value;
                    // Every item is repointed to the new owner so ParentTab stays consistent with
                    // the collection that holds it.
                    foreach (PaletteItem item in _items)
                    {
                        item.ParentTab = value;
                    }
                }
            }
        }

        internal PaletteItem GetItemAtPoint(PointF pt)
        {
           // Items are tested in list order, so where bounds overlap the earlier item wins; null
           // means no visible item was hit.
           foreach (PaletteItem item in _items)
            {
                if (item.HitDetect(pt))
                {
                    return item;
                }
            }
            return null;
        }
        #endregion

        #region IDisposable and IEnumerable Members

        /// <summary>
        /// Disposes all items in the collection and releases the item list.
        /// </summary>
        public void Dispose()
        {
            foreach (PaletteItem item in _items)
                item.Dispose();

            // After disposal the list is null, so any later use of the collection throws.
            _items = null;
        }

        public IEnumerator<PaletteItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
