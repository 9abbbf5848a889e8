/*
 * Reports a rich text box scroll bar move as an old value and a new value, both set at
 * construction and read-only to handlers.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class RichTextBoxScrollBarScrollEventArgs : EventArgs
    {
        private int _oldValue;
        private int _newValue;
        /// <summary>
        /// No relation between the two values is enforced, so equal or reversed values pass through
        /// as given.
        /// </summary>
        public RichTextBoxScrollBarScrollEventArgs(int oldValue, int newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }
        [Melmedex.Utilities.Sdk.Published]
        public int OldValue
        {
            get { return _oldValue; }
        }
        [Melmedex.Utilities.Sdk.Published]
        public int NewValue
        {
            get { return _newValue; }
        }
    }
}
