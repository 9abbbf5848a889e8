namespace Melmedex.UI.Toolkit
{
    using System;
    using System.Collections.Generic;

    using Melmedex.Utilities;
    using Melmedex.Utilities.Sdk;
    using Interfaces;

    /// <summary>
    /// Represents the collection of subitems in a <see cref="ListViewItem"/>.
    /// </summary>
    [Published()]
    public class ListViewSubItemCollection: IEnumerable<ListViewSubItem>
    {
        /// <summary>
        /// Wraps the inner collection, which holds a back-reference to this wrapper through its
        /// Tag.
        /// </summary>
        private IListViewSubItemCollection _subItemCollection;

        internal ListViewSubItemCollection(IListViewSubItemCollection subItemCollection)
        {
            _subItemCollection = subItemCollection;
            // The inner collection's Tag is pointed back at this wrapper, so the inner object can
            // lead back to its wrapper.
            subItemCollection.Tag = this;
        }

        /// <summary>
        /// Gets the number of subitems in the collection.
        /// </summary>
        [Published()]
        public int Count
        {
            get { return _subItemCollection.Count; }
        }

        /// <summary>
        /// Adds a <see cref="ListViewSubItem"/> to the collection.
        /// </summary>
        [Published()]
        public ListViewSubItem Add()
        {
           // Each call wraps a newly added inner subitem, so the returned object is the one that
           // new inner item leads back to.
           return new ListViewSubItem(_subItemCollection.Add());
        }

        /// <summary>
        /// Adds a <see cref="ListViewSubItem"/> to the collection.
        /// </summary>
        /// <param name="text">The text of the <see cref="ListViewSubItem"/>.</param>
        [Published()]
        public ListViewSubItem Add(string text)
        {
            // The text is set after the inner subitem exists, so Add(text) always adds an entry
            // even when the text is null or empty.
            ListViewSubItem subItem = new ListViewSubItem(_subItemCollection.Add());
            subItem.Text = text;
            return subItem;
        }

        /// <summary>
        /// Returns the zero-based index of the specified <see cref="ListViewSubItem"/> in the accessible list of <see cref="ListViewSubItemCollection"/>.
        /// </summary>
        /// <param name="subItem">The <see cref="ListViewSubItem"/> whose index is being retrieved.</param>
        /// <returns>The zero-based index of the <see cref="ListViewSubItem"/> within the collection, if found or -1 if not found.</returns>
        [Published()]
        public int IndexOf(ListViewSubItem subItem)
        {
            // The lookup goes by the wrapped inner object, so a null subitem throws here instead
            // of returning -1.
            return _subItemCollection.IndexOf(subItem.InternalObject);
        }

        /// <summary>
        /// Indexer for retrieving a subitem from the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the subitem to retrieve.</param>
        /// <returns>The <see cref="ListViewSubItem"/> at the specified index.</returns>
        [Published()]
        public ListViewSubItem this[int index]
        {
            // This relies on each inner subitem's Tag being its wrapper; an inner item tagged with
            // anything else comes back as null, not as an exception.
            get { return _subItemCollection[index].Tag as ListViewSubItem; }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="ListViewSubItemCollection"/>
        /// </summary>
        /// <returns>An enumerator that iterates through the <see cref="ListViewSubItemCollection"/>.</returns>
        [Published()]
        public IEnumerator<ListViewSubItem> GetEnumerator()
        {
            // The enumerator yields each inner item's Tag, the same objects the indexer returns.
            return new TagEnumerator<ListViewSubItem>(_subItemCollection.GetEnumerator());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new TagEnumerator<ListViewSubItem>(_subItemCollection.GetEnumerator());
        }
    }
}
