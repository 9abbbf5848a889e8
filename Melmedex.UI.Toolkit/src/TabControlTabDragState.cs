using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The state of a TabControl2 while a tab is dragged over it. A drag that started here keeps a
    /// preview of the tabs with the dragged tab moved to the header under the pointer; a drag from
    /// another control only tracks the index it would be dropped at. A drop fills in the drag
    /// info's Result, which the control that started the drag then applies.
    /// </summary>
    internal class TabControlTabDragState : TabControlControlState
    {
        private TabControlTabDragInfo _dragInfo;
        private bool _dragStartedHere;
        private DragPreviewTabCollection _tabs;
        private Tab2 _selectedTab;
        private int _dropIndex;

        internal TabControlTabDragState(TabControl2 parentTabControl, TabControlTabDragInfo dragInfo, bool dragStartedHere)
            : base(parentTabControl)
        {
            _dragInfo = dragInfo;
            _dragStartedHere = dragStartedHere;
            // Read while this state is not yet the control's state, so these are the real tabs.
            _tabs = new DragPreviewTabCollection(parentTabControl, parentTabControl.Tabs);
            _selectedTab = parentTabControl.SelectedTab;
        }

        internal Tab2 SelectedTab
        {
            get { return _selectedTab; }
        }

        internal TabCollection2 Tabs
        {
            get { return _tabs; }
        }

        internal void Initialize()
        {
            if (_dragStartedHere)
            {
                _selectedTab = _dragInfo.Tab;
                _dropIndex = _dragInfo.OriginalIndex;
            }
            else
            {
                _dropIndex = _tabs.Count;
            }
            ParentTabControl.LayoutTabHeaders();
            ParentTabControl.Invalidate();
        }

        internal override void OnDragEnter(DragEventArgs args, TabControlTabDragInfo dragInfo)
        {
            base.OnDragEnter(args, dragInfo);
            OnDragMove(args);
        }

        internal override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);
            args.Effect = DragDropEffects.Move;

            Tab2 tabUnderMouse = ParentTabControl.GetTabAtPoint(ParentTabControl.PointToClient(args.GlobalLocation));
            if (tabUnderMouse == null || tabUnderMouse == _dragInfo.Tab)
            {
                return;
            }
            _dropIndex = _tabs.IndexOf(tabUnderMouse);
            if (_dragStartedHere)
            {
                _tabs.Move(_dragInfo.Tab, _dropIndex);
                ParentTabControl.LayoutTabHeaders();
                ParentTabControl.Invalidate();
            }
        }

        /// <summary>
        /// A drag from another control that leaves again is forgotten; one that started here keeps
        /// its state for when it comes back.
        /// </summary>
        internal override void OnDragLeave(System.EventArgs args)
        {
            base.OnDragLeave(args);
            if (!_dragStartedHere)
            {
                ParentTabControl.RevertToDefaultState();
                ParentTabControl.Invalidate();
            }
        }

        internal override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);
            _dragInfo.Result.Cancelled = false;
            _dragInfo.Result.ControlDroppedOn = ParentTabControl;
            _dragInfo.Result.NewIndex = _dropIndex;
            ParentTabControl.RevertToDefaultState();
            ParentTabControl.Invalidate();
        }

        /// <summary>
        /// A copy of a control's tabs that can be reordered without touching the tabs themselves.
        /// </summary>
        private class DragPreviewTabCollection : TabCollection2
        {
            internal DragPreviewTabCollection(TabControl2 tabControl, TabCollection2 tabs)
                : base(tabControl)
            {
                _tabs.AddRange(tabs);
            }

            internal void Move(Tab2 tab, int index)
            {
                _tabs.Remove(tab);
                _tabs.Insert(index, tab);
            }
        }
    }
}
