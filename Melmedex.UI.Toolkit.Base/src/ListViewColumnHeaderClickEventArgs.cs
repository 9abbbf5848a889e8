/*
 * Carries the index of a clicked list view column header to handlers; the value is set at
 * construction and is read-only afterwards.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ListViewColumnHeaderClickEventArgs : EventArgs
    {
        private int _colIndex;
        public ListViewColumnHeaderClickEventArgs(int colIndex)
        {
            _colIndex = colIndex;
        }
        [Melmedex.Utilities.Sdk.Published]
        public int ColumnIndex
        {
            get { return _colIndex; }
        }
    }
}
