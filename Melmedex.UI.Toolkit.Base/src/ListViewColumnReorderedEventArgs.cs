/*
 * Reports a list view column move as two visual positions, old then new, both set at construction
 * and read-only.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ListViewColumnReorderedEventArgs : EventArgs
    {
        /// <summary>
        /// Both indices are stored as given, with no check on range or order.
        /// </summary>
        private int _oldIndex, _newIndex;
        public ListViewColumnReorderedEventArgs(int oldIndex, int newIndex)
        {
            _oldIndex = oldIndex;
            _newIndex = newIndex;
        }
        [Melmedex.Utilities.Sdk.Published]
        public int OldVisualIndex
        {
            get { return _oldIndex; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int NewVisualIndex
        {
            get { return _newIndex; }
        }
    }
}
