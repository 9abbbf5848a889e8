using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Holds a tab with its old and new index in the collection.
    /// </summary>
    public class TabControlTabReorderEventArgs : EventArgs
    {
        private Tab2 _tab;
        private int _oldIndex;
        private int _newIndex;

        public TabControlTabReorderEventArgs(Tab2 tab, int oldIndex, int newIndex)
        {
            _tab = tab;
            _oldIndex = oldIndex;
            _newIndex = newIndex;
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
    }
}
