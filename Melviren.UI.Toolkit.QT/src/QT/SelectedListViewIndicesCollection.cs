using System;
using Melmedex.UI.Toolkit.Interfaces;
using ListViewAPI = Melmedex.UI.Toolkit.QTC.ListView;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// This represents a collection of selected <see cref="T:Melmedex.UI.Toolkit.QT.ListViewItem">ListViewItem</see> objects
    /// that are in an Melmedex.UI.Toolkit.QT.ListView.
    /// </summary>
    public class SelectedListViewIndicesCollection : ISelectedListViewIndicesCollection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal SelectedListViewIndicesCollection(ListView owner)
        {
            _owner = owner;
        }

        object _tag;
        /// <summary>
        /// Gets or sets the Tag associated with this SelectedListViewIndicesCollection.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Every read queries the native list view and builds a new array, so Count and the indexer
        /// each cost a native round trip and may see different selections.
        /// </summary>
        int[] SelectedIndices
        {
            get
            {
                IntPtr pIndexArray = ListViewAPI.melviren_qt_ListView_getSelectedIndices(_owner.InternalQtControl);
                int[] indices = CustomMarshalers.IntegerArray.MarshalNativeToManaged(pIndexArray) as int[];
                // The native buffer is released once the indices are copied into the managed
                // array.
                CustomMarshalers.IntegerArray.CleanUpNativeData(pIndexArray);
                return indices;
            }
        }

        /// <summary>
        /// Gets then number of selected items in a list-view control.
        /// </summary>
        public int Count
        {
            get
            {
                return SelectedIndices.Length;
            }
        }

        /// <summary>
        /// Clears the selection of the list-view control.
        /// </summary>
        public void Clear()
        {
            ListViewAPI.melviren_qt_ListView_clearSelection(this._owner.InternalQtControl);
        }

        /// <summary>
        /// Gets the index of the selected item at the specified position.
        /// </summary>
        public int this[int index]
        {
            get
            {
                return SelectedIndices[index];
            }
        }

        private ListView _owner;
    }
}
