/*
 * Reports a combo box selection to handlers as a single read-only index, set once by the
 * constructor.
 */
using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class ComboBoxSelectionChangedEventArgs: EventArgs
    {
        private int _index;
        public ComboBoxSelectionChangedEventArgs(int index)
        {
            _index = index;
        }
        [Published]
        public int Index
        {
            get { return _index; }
        }
    }
}
