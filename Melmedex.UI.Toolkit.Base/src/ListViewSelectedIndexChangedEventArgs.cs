/*
 * Passes the list view's current selected indices to handlers as a read-only view.
 */
using System;
using System.Collections.ObjectModel;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ListViewSelectedIndexChangedEventArgs : EventArgs
    {
        private int[] _selectedIndices;
        public ListViewSelectedIndexChangedEventArgs(int[] selectedIndices)
        {
            _selectedIndices = selectedIndices;
        }
        [Melmedex.Utilities.Sdk.Published]
        public ReadOnlyCollection<int> SelectedIndices
        {
            // Each read wraps the same stored array in a new ReadOnlyCollection without copying
            // it, so later changes to that array show through, and a null array makes the wrapper
            // throw.
            get { return new ReadOnlyCollection<int>(_selectedIndices); }
        }
    }
}
