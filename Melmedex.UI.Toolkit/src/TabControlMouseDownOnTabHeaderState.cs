/*
 * Decides whether a press on a tab header becomes a click or a drag. Mouse up selects the tab
 * under the pointer and reverts. A left-button move farther than the threshold, with reordering
 * allowed, builds drag info holding the grab offset, enters a drag state and calls DoDragDrop.
 * After the call it reverts and acts on dragInfo.Result: a drop on the same control reorders, a
 * drop on another control moves the tab, and no target restores the tab in place. Each path raises
 * the before-completed processing, which can cancel the first two, and then the after-completed
 * processing.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Drawing.Imaging;
using Image = Melmedex.UI.Toolkit.Image;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents the state of the TabControl when the mouse is pressed down
    /// on a tab header.
    /// </summary>
    internal class TabControlMouseDownOnTabHeaderState : TabControlControlState
    {
        #region Fields

        private Melmedex.UI.Toolkit.Drawing.Point _pointMouseWentDownAt;
        private Tab2 _tabHeaderBelongsTo;

        #endregion

        /// <summary>
        /// Compared with Manhattan distance: a press at (10,10) and a move to (13,13) give 6, which
        /// starts a drag; (12,13) gives 5, which does not.
        /// </summary>
        private const Int32 _tabDragThreshold = 5;

        internal TabControlMouseDownOnTabHeaderState( TabControl2 parentTabControl, Melmedex.UI.Toolkit.Drawing.Point pointMouseWentDownAt, Tab2 tabHeaderBelongsTo ) : base( parentTabControl )
        {
            _pointMouseWentDownAt = pointMouseWentDownAt;
            _tabHeaderBelongsTo = tabHeaderBelongsTo;
        }

        internal override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            #region Start Tab drag

            if ((args.Button == MouseButton.Left) && ParentTabControl.AllowTabReorder && (PointF.CalculateManhattanDistance(args.Location, _pointMouseWentDownAt) > _tabDragThreshold))
            {
                DataObject dataObject = new DataObject();
                // Captured before the drag so the reported index is the position the tab started
                // at.
                Int32 initialTabIndex = _tabHeaderBelongsTo.Index;
                Melmedex.UI.Toolkit.Drawing.Point pointTabStartedAt = _tabHeaderBelongsTo.HeaderBounds.Location;

                // Offset of the press inside the header: a header at (100,0) pressed at (112,8)
                // gives (12,8).
                TabControlTabDragInfo dragInfo = new TabControlTabDragInfo( _tabHeaderBelongsTo, ParentTabControl, initialTabIndex, new Melmedex.UI.Toolkit.Drawing.Point( _pointMouseWentDownAt.X - pointTabStartedAt.X, _pointMouseWentDownAt.Y - pointTabStartedAt.Y ) );
                dataObject.SetData( dragInfo );

                TabControlTabDragState dragState = new TabControlTabDragState( ParentTabControl, dragInfo, true );
                // The drag state is initialized before it becomes current and before DoDragDrop is
                // called.
                dragState.Initialize();
                ParentTabControl.CurrentControlState = dragState;
                ParentTabControl.DoDragDrop(dataObject, DragDropEffects.Move);

                dataObject.Dispose();
                // Reverting here replaces the drag state set above before the result is handled.
                ParentTabControl.RevertToDefaultState();

                //
                // Drag is over
                //

                if (dragInfo.Result.ControlDroppedOn == ParentTabControl)
                {
                    //
                    // Moved around within the same TabControl
                    //

                    Int32 newIndex = dragInfo.Result.NewIndex;
                    TabControlTabDragEventArgs eventArgs = new TabControlTabDragEventArgs(TabControlTabDragEventArgs.TabDragResult.TabReordered, _tabHeaderBelongsTo, initialTabIndex, newIndex, null);
                    ParentTabControl.ProcessTabDragBeforeCompleted(eventArgs);

                    // A cancelled reorder keeps the original index, but the tab is still
                    // reattached, selected and laid out.
                    if (eventArgs.Cancel)
                    {
                        newIndex = initialTabIndex;
                    }

                    _tabHeaderBelongsTo.SetParentTabControl(ParentTabControl);
                    ParentTabControl.SelectedTab = _tabHeaderBelongsTo;

                    // ChangeTabIndex is skipped when the index is unchanged.
                    if (initialTabIndex != newIndex)
                    {
                        ParentTabControl.Tabs.ChangeTabIndex(_tabHeaderBelongsTo, newIndex);
                    }

                    ParentTabControl.LayoutTabHeaders();
                    ParentTabControl.Invalidate();
                    // Fresh event arguments carry the final index, which is the original one after
                    // a cancel.
                    eventArgs = new TabControlTabDragEventArgs(TabControlTabDragEventArgs.TabDragResult.TabReordered, _tabHeaderBelongsTo, initialTabIndex, newIndex, null);
                    ParentTabControl.ProcessTabDragAfterCompleted(eventArgs);
                }
                else if (dragInfo.Result.ControlDroppedOn != null)
                {
                    //
                    // Moved to a new tabcontrol
                    //

                    TabControl2 newParentTabControl = dragInfo.Result.ControlDroppedOn;
                    Int32 newIndex = dragInfo.Result.NewIndex;
                    TabControlTabDragEventArgs eventArgs = new TabControlTabDragEventArgs(TabControlTabDragEventArgs.TabDragResult.TabMovedToNewTabControl, _tabHeaderBelongsTo, initialTabIndex, newIndex, newParentTabControl);
                    ParentTabControl.ProcessTabDragBeforeCompleted(eventArgs);

                    // Cancelling redirects the move back into this control at the original index.
                    if (eventArgs.Cancel)
                    {
                        newIndex = initialTabIndex;
                        newParentTabControl = ParentTabControl;
                    }

                    // Removing first keeps the tab in only one collection; after a cancel,
                    // inserting at initialTabIndex into the same control returns it to its
                    // original slot.
                    ParentTabControl.Tabs.Remove(_tabHeaderBelongsTo);

                    newParentTabControl.Tabs.Insert(newIndex, _tabHeaderBelongsTo);
                    newParentTabControl.SelectedTab = _tabHeaderBelongsTo;

                    eventArgs = new TabControlTabDragEventArgs(TabControlTabDragEventArgs.TabDragResult.TabMovedToNewTabControl, _tabHeaderBelongsTo, initialTabIndex, newIndex, newParentTabControl);
                    ParentTabControl.ProcessTabDragAfterCompleted(eventArgs);
                    // Both the source and the target raise the after-event; when the move was
                    // cancelled they are the same control, which then gets it once.
                    if (newParentTabControl != ParentTabControl)
                    {
                        newParentTabControl.ProcessTabDragAfterCompleted( eventArgs );
                    }
                }
                else
                {
                    //
                    // might have not moved over any control at all
                    //

                    TabControlTabDragEventArgs eventArgs;

                    // Both outcomes keep the tab at its initial index; only the reported result
                    // differs.
                    if (dragInfo.Result.Cancelled)
                    {
                        eventArgs = new TabControlTabDragEventArgs(TabControlTabDragEventArgs.TabDragResult.Cancelled, _tabHeaderBelongsTo, initialTabIndex, initialTabIndex, null);
                    }
                    else
                    {
                        eventArgs = new TabControlTabDragEventArgs(TabControlTabDragEventArgs.TabDragResult.TabDroppedOustideOfBounds, _tabHeaderBelongsTo, initialTabIndex, initialTabIndex, null);
                    }

                    ParentTabControl.ProcessTabDragBeforeCompleted(eventArgs);
                    // The tab is reattached and reselected in its original control and position.
                    _tabHeaderBelongsTo.SetParentTabControl(ParentTabControl);
                    ParentTabControl.SelectedTab = _tabHeaderBelongsTo;
                    ParentTabControl.LayoutTabHeaders();
                    ParentTabControl.Invalidate();
                    ParentTabControl.ProcessTabDragAfterCompleted(eventArgs);
                }
            }

            #endregion
        }

        internal override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);
            // Selects the tab under the release point, which can differ from the pressed tab; when
            // there is no tab there, the selection stays unchanged.
            Tab2 tabMouseIsOver = ParentTabControl.GetTabAtPoint(args.Location);
            if (tabMouseIsOver != null)
            {
                ParentTabControl.SelectedTab = tabMouseIsOver;
            }
            ParentTabControl.RevertToDefaultState();
        }
    }
}
