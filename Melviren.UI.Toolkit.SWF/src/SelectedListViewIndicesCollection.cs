using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents the collection of the indexes of selected <see cref="ListViewItem"/> in a <see cref="ListView"/> control.
    /// </summary>
    public class SelectedListViewIndicesCollection : ISelectedListViewIndicesCollection
    {
        private ListView _owner;
        /// <summary>
        /// This is the live selected-indices view of the native control, so Count and the indexer
        /// always reflect the current selection without any copying.
        /// </summary>
        private System.Windows.Forms.ListView.SelectedIndexCollection _internalSelectedIndexCollection; // Internal
        private object _tag;

        internal SelectedListViewIndicesCollection(ListView owner)
        {
            _owner = owner;
            // Throws InvalidCastException if the owner's native control is not a Windows Forms
            // ListView.
            _internalSelectedIndexCollection = ((System.Windows.Forms.ListView)owner.InternalSWFControl).SelectedIndices;
        }

        /// <summary>
        /// Gets or sets the user information about the collection.
        /// </summary>
        /// <returns>
        /// A reference to data defined by a developer. This information is not
        /// used or modified by the system.
        /// </returns>
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// Gets the number of selected items in the <see cref="ListView"/> control.
        /// </summary>
        /// <returns>
        /// The number of items in the collection.
        /// </returns>
        public int Count
        {
            get { return _internalSelectedIndexCollection.Count; }
        }

        public void Clear()
        {
            // Clearing the selection deselects the items in the native control; it does not remove
            // them from the list.
            _internalSelectedIndexCollection.Clear();
        }

        /// <summary>
        /// Gets an item in the collection.
        /// </summary>
        /// <returns>
        /// The item in the specified indexed location.
        /// </returns>
        public int this[int index]
        {
            get { return _internalSelectedIndexCollection[index]; }
        }
    }
}
