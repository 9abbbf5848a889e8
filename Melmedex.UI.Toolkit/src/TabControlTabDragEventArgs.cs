using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Sent before and after a drag completes; Result tells whether the tab was reordered, moved to
    /// another strip, dropped outside, or cancelled.
    /// </summary>
    public class TabControlTabDragEventArgs : EventArgs
    {
        public enum TabDragResult
        {
            Cancelled,
            TabReordered,
            TabMovedToNewTabControl,
            TabDroppedOustideOfBounds,
            MovedToAnotherTabControl = TabMovedToNewTabControl,
        }

        private TabDragResult _result;
        private Tab2 _tab;
        private int _oldIndex;
        private int _newIndex;
        private TabControl2 _newTabControl;
        private bool _cancel;

        /// <summary>
        /// The constructor never sets Cancel, so it starts false.
        /// </summary>
        public TabControlTabDragEventArgs(TabDragResult result, Tab2 tab,
            int oldIndex, int newIndex, TabControl2 newTabControl)
        {
            _result = result;
            _tab = tab;
            _oldIndex = oldIndex;
            _newIndex = newIndex;
            _newTabControl = newTabControl;
        }

        /// <summary>
        /// the tab.
        /// </summary>
        public Tab2 Tab { get { return _tab; } }

        /// <summary>
        /// the original index of the tab in the original tab control.
        /// </summary>
        public int OldIndex
        {
            get
            {
                return _oldIndex;
            }
        }

        /// <summary>
        /// if tab control is dropped in this control, this will be the index in this control's tab collection.
        /// </summary>
        public int NewIndex
        {
            get
            {
                return _newIndex;
            }
        }

        public TabControl2 NewTabControl
        {
            get
            {
                return _newTabControl;
            }
        }

        /// <summary>
        /// Set by a handler during the before event; what it does is up to the code that raises the
        /// event.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public TabDragResult Result { get { return _result; } }
    }
}
