/*
 * Keeps a toolkit list of ListViewColumnHeader wrappers parallel to the owning WinForms list's
 * Columns. Add creates both the WinForms header and its wrapper and appends each to the end of its
 * own list. As long as columns are added only here, the indexer's positions match the WinForms
 * column indices.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    public class ListViewColumnHeaderCollection : IListViewColumnHeaderCollection
    {
        private ListView _owner;
        private System.Windows.Forms.ListView _internalOwner;
        private List<ListViewColumnHeader> _columns;
        private object _tag;

        internal ListViewColumnHeaderCollection(ListView owner)
        {
            _owner = owner;
            _internalOwner = owner.InternalSWFControl as System.Windows.Forms.ListView;

            // The owner has to expose a WinForms ListView, which ListView's constructor creates
            // before building this collection.
            if (_internalOwner == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListView type.");
            }

            _columns = new List<ListViewColumnHeader>();
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public IListViewColumnHeader this[int index]
        {
            get { return _columns[index]; }
        }

        public IListViewColumnHeader Add()
        {
            // New columns start with empty text; the caller sets Text on the returned header.
            System.Windows.Forms.ColumnHeader colHeader = _internalOwner.Columns.Add(string.Empty);

            ListViewColumnHeader lvcHeader =
                new ListViewColumnHeader(_owner, colHeader);

            _columns.Add(lvcHeader);

            return lvcHeader;
        }

        public int IndexOf(IListViewColumnHeader item)
        {
            ListViewColumnHeader lvColHeader = item as ListViewColumnHeader;

            if (lvColHeader == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect ListViewColumnHeader type.");
            }

            // A header of the right type that belongs to another collection gives -1, while other
            // IListViewColumnHeader implementations throw above.
            return _columns.IndexOf(lvColHeader);
        }
    }
}
