/*
 * Describes a scroll bar scroll with its old value, new value and scroll kind.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    public class ScrollBarScrollEventArgs : EventArgs
    {
        private int _oldValue;
        private int _newValue;
        private ScrollBarScrollEventType _type;

        public ScrollBarScrollEventArgs(int oldValue, int newValue, ScrollBarScrollEventType type)
        {
            _oldValue = oldValue;
            _newValue = newValue;
            _type = type;
        }

        public int OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// This is the only member with a setter, so a handler can replace the new value while the
        /// old value and the type stay as constructed.
        /// </summary>
        public int NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        public ScrollBarScrollEventType Type
        {
            get { return _type; }
        }
    }
}
