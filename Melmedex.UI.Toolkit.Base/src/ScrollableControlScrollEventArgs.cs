/*
 * Describes a scroll on one of a scrollable control's two scroll bars: which bar it is, its old
 * and new values and the scroll kind. The nested enum picks the bar, and every member except
 * NewValue is fixed at construction.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    [Melmedex.Utilities.Sdk.Published]
    public class ScrollableControlScrollEventArgs : EventArgs
    {
        /// <summary>
        /// Nested in the event args, so outside code names it
        /// ScrollableControlScrollEventArgs.ScrollBar; by declaration order Horizontal is 0 and
        /// Vertical is 1.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public enum ScrollBar
        {
            [Melmedex.Utilities.Sdk.Published]
            Horizontal,
            [Melmedex.Utilities.Sdk.Published]
            Vertical
        }

        private ScrollBar _scrollBar;
        private int _oldValue;
        private int _newValue;
        private ScrollBarScrollEventType _type;

        public ScrollableControlScrollEventArgs(ScrollBar scrollBar, int oldValue, int newValue,
            ScrollBarScrollEventType type)
        {
            _scrollBar = scrollBar;
            _oldValue = oldValue;
            _newValue = newValue;
            _type = type;
        }

        [Melmedex.Utilities.Sdk.Published]
        public ScrollBar WhichScrollBar
        {
            get { return _scrollBar; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public int OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// The only settable member, so a handler can replace the new value while OldValue keeps
        /// its constructed value.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        [Melmedex.Utilities.Sdk.Published]
        public ScrollBarScrollEventType Type
        {
            get { return _type; }
        }
    }
}
