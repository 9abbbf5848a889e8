/*
 * Carries the position and check state of a checked-list-box item to event handlers; both values
 * are fixed by the constructor and exposed read-only.
 */
using System;


namespace Melmedex.UI.Toolkit
{
    public class CheckedListBoxItemCheckedEventArgs : EventArgs
    {
        private int _indexOfItemChecked;
        private CheckState _currentValue;
        /// <summary>
        /// Stores the arguments as given: no range check is made on the index.
        /// </summary>
        public CheckedListBoxItemCheckedEventArgs(int indexOfItemChecked, CheckState currentValue)
        {
            _indexOfItemChecked = indexOfItemChecked;
            _currentValue = currentValue;
        }
        public int Index
        {
            get { return _indexOfItemChecked; }
        }
        public CheckState CurrentValue
        {
            get { return _currentValue; }
        }
    }
}
