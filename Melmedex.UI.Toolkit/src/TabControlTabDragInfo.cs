/*
 * Carries the state of one tab drag between tab controls: TabControl2.OnDragEnter pulls it out of
 * the drag data by its type and, when this control did not start the drag and external drops are
 * allowed, hands it to a new TabControlTabDragState. The tab, its source control, its starting
 * index and the press point inside the header are fixed at construction. Only the nested result
 * object can change, so whichever side handles the drop can record the outcome on the shared
 * instance.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    internal class TabControlTabDragInfo
    {
        private Tab2 _tab;
        private TabControl2 _originalParentTabControl;
        private int _originalIndex;
        private Point _ptInTabHeaderMouseWentDownAt;


        private TabControlDragDropResult _result;
        /// <summary>
        /// Mutable outcome record, kept apart from the read-only facts about where the drag began.
        /// </summary>
        internal class TabControlDragDropResult
        {
            private bool _cancelled;
            private TabControl2 _controlDroppedOn;
            private int _newIndex;

            public bool Cancelled
            {
                get { return _cancelled; }
                set { _cancelled = value; }
            }

            public TabControl2 ControlDroppedOn
            {
                get { return _controlDroppedOn; }
                set { _controlDroppedOn = value; }
            }

            public int NewIndex
            {
                get { return _newIndex; }
                set { _newIndex = value; }
            }
        }

        public TabControlTabDragInfo(Tab2 tab, TabControl2 originalParentTabControl, int originalIndex, Point ptInTabHeaderMouseWentDownAt)
        {
            _tab = tab;
            _originalParentTabControl = originalParentTabControl;
            _originalIndex = originalIndex;
            _ptInTabHeaderMouseWentDownAt = ptInTabHeaderMouseWentDownAt;
            // Created here, so Result is never null; until someone sets it, it reads as not
            // cancelled, no control dropped on and index 0.
            _result = new TabControlDragDropResult();
        }

        public Tab2 Tab
        {
            get
            {
                return _tab;
            }
        }

        public TabControl2 OriginalParentTabControl
        {
            get
            {
                return _originalParentTabControl;
            }
        }

        public int OriginalIndex
        {
            get
            {
                return _originalIndex;
            }
        }

        public Point PointInTabHeaderMouseWentDownAt
        {
            get
            {
                return _ptInTabHeaderMouseWentDownAt;
            }
        }

        public TabControlDragDropResult Result
        {
            get
            {
                return _result;
            }
        }
    }
}
