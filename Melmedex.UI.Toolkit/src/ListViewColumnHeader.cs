/*
 * Wraps native column headers and their collection so callers work with toolkit objects. Each
 * header wrapper stores itself in its native header's Tag, and the collection indexer returns that
 * Tag. The header returned by Add is therefore the same object that this[index] later returns for
 * that column.
 */
using Melmedex.Utilities.Sdk;
using IListViewColumnHeader = Melmedex.UI.Toolkit.Interfaces.IListViewColumnHeader;
using IListViewColumnHeaderCollection = Melmedex.UI.Toolkit.Interfaces.IListViewColumnHeaderCollection;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class ListViewColumnHeader
    {
        IListViewColumnHeader _columnHeader;

        /// <summary>
        /// Links wrapper and native header in both directions: the field points down, and the Tag
        /// points back up.
        /// </summary>
        internal ListViewColumnHeader(IListViewColumnHeader columnHeader)
        {
            _columnHeader = columnHeader;
            _columnHeader.Tag = this;
        }

        [Published]
        public string Text
        {
            get { return _columnHeader.Text; }
            set { _columnHeader.Text = value; }
        }

        [Published]
        public HorizontalAlignment TextAlign
        {
            get { return _columnHeader.TextAlign; }
            set { _columnHeader.TextAlign = value; }
        }

        /// <summary>
        /// To set the width of the column
        /// </summary>
        [Published]
        public int Width
        {
            get { return _columnHeader.Width; }
            set { _columnHeader.Width = value; }
        }

        [Published]
        public int VisibleIndex
        {
            // No setter; the value comes from the native header.
            get { return _columnHeader.VisibleIndex; }
        }


        public bool Visible
        {
            get { return _columnHeader.Visible; }
            set { _columnHeader.Visible = value; }
        }
    }

    [Published]
    public class ListViewColumnHeaderCollection
    {
        IListViewColumnHeaderCollection _columnCollection;

        internal ListViewColumnHeaderCollection(IListViewColumnHeaderCollection columnCollection)
        {
            _columnCollection = columnCollection;
            // ListView builds one of these from its native Columns list and keeps it for its whole
            // lifetime.
            _columnCollection.Tag = this;
        }

        [Published]
        public ListViewColumnHeader Add()
        {
            return new ListViewColumnHeader(_columnCollection.Add());
        }

        [Published]
        public ListViewColumnHeader Add(string text)
        {
            // Same steps as Add(), then Text is set through the new wrapper.
            ListViewColumnHeader header = new ListViewColumnHeader(_columnCollection.Add());
            header.Text = text;
            return header;
        }
        [Published]
        public ListViewColumnHeader this[int index]
        {
            // Returns null when the native header at index does not carry a ListViewColumnHeader
            // in its Tag.
            get { return _columnCollection[index].Tag as ListViewColumnHeader; }

        }
    }
}
