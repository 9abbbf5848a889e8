/*
 * Keeps a ListView's managed header objects in the order they were added, each list position
 * matching a native column index. Add registers a new native column and appends its header, and
 * headers find their own index through IndexOf.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.QTC;
using static Melmedex.UI.Toolkit.QTC.ListView;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ListViewColumnHeaderCollection : IListViewColumnHeaderCollection
    {
        #region constructors
        internal ListViewColumnHeaderCollection(ListView owner)
        {
            _owner = owner;
            _columns = new List<ListViewColumnHeader>();
        }
        #endregion
        #region IListViewColumnHeaderCollection Members

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
        /// <summary>
        /// An out-of-range index throws from the underlying list.
        /// </summary>
        public IListViewColumnHeader this[int index]
        {
            get
            {
                return _columns[index];
            }
        }

        /// <summary>
        /// The new column's index is the current count: with two columns the new one is 2. Empty
        /// native text is set at that index before the header is appended.
        /// </summary>
        public IListViewColumnHeader Add()
        {
            int index = _columns.Count;            
            melviren_qt_ListView_setColumnText(_owner.InternalQtControl, index, String.Empty);
            ListViewColumnHeader header = new ListViewColumnHeader(_owner);
            _columns.Add(header);
            return header;
        }

        /// <summary>
        /// Headers from other implementations throw ArgumentException; a header of this type that
        /// is not in the list gives -1.
        /// </summary>
        public int IndexOf(IListViewColumnHeader item)
        {
            ListViewColumnHeader col = item as ListViewColumnHeader;
            if (col == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect ListViewColumnHeader type.");
            }
            return _columns.IndexOf(col);
        }
        #endregion

        private ListView _owner;
        private List<ListViewColumnHeader> _columns;
        private object _tag;
    }
}
