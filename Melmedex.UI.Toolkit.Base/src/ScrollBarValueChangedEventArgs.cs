/*
 * Carries a scroll bar's value after a change as one integer, set at construction and read-only to
 * handlers.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ScrollBarValueChangedEventArgs : EventArgs
    {
        private int _newValue;
        public ScrollBarValueChangedEventArgs(int newValue)
        {
            _newValue = newValue;
        }
        [Melmedex.Utilities.Sdk.Published]
        public int NewValue
        {
            get { return _newValue; }
        }
    }
}
