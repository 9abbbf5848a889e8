using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event parameter arguments for collection modification
    /// </summary>
    public class ListBoxItemCollectionModifiedEventArgs : EventArgs
    {
        #region Fields (2)

        private int _index;
        private ListBoxItem _item;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the ListBoxItemCollectionModifiedEventArgs class
        /// </summary>
        /// <param name="index">Index of modified item</param>
        /// <param name="item">New value of modified item</param>
        public ListBoxItemCollectionModifiedEventArgs(int index, ListBoxItem item)
        {
            // Index is the item's position when the change happened; after a removal it no longer
            // points to this item.
            this._index = index;
            this._item = item;
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>
        /// Gets index of modified item
        /// </summary>
        public int Index
        {
            get
            {
                return this._index;
            }
        }

        /// <summary>
        /// Gets modified item
        /// </summary>
        public ListBoxItem Item
        {
            get
            {
                return this._item;
            }
        }

        /// <summary>
        /// Gets the text of the modified item
        /// </summary>
        public string Text
        {
            get
            {
                // Throws if the args were built with a null item.
                return this._item.Text;
            }
        }

        #endregion Properties
    }
}
