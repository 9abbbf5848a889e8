/*
 * Keeps one floating explorer window per view. Two static maps hold the links: one from each view
 * to its explorer, and one from each explorer to its pod toolbar. All instances and static members
 * share these maps. CreateExplorer registers the view, hooks its events and fills the toolbar, and
 * ShowExplorer then places the window beside the clicked grid cell or diagram item and keeps it
 * inside the screen's working area. When an explorer closes, explorer_Closed unhooks the handlers,
 * closes child table views whose Parent is the closed view, removes the map entry and disposes the
 * view.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Workspaces;
using Melmedex.UI.Toolkit.PodsAndExplorers;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Handle the creation of UIExplorer
    /// </summary>
    internal class UIExplorerManager
    {
        #region public properties
        /// <summary>
        /// Created once at type initialization, but its instance methods read and write the static
        /// maps, so there is a single shared registry.
        /// </summary>
        public static UIExplorerManager Instance { get { return _instance; } }
        /// <summary>
        /// Current application views.
        /// </summary>
        public static IEnumerable<Melmedex.UI.Views.View> Views
        {
            get
            {
                // The keys are copied into a new list, so opening or closing explorers later does
                // not change or invalidate what the caller enumerates.
                List<Melmedex.UI.Views.View> views = new List<Melmedex.UI.Views.View>(_views.Count);

                foreach (Melmedex.UI.Views.View view in _views.Keys)
                {
                    views.Add(view);
                }
                return views;
            }
        }

        /// <summary>
        /// Matches by reference equality on Workspace, so passing null returns the views that have
        /// no workspace.
        /// </summary>
        public static IEnumerable<Melmedex.UI.Views.View> GetViewsForWorkspace(Melmedex.UI.Workspaces.Workspace workspace)
        {
            List<Melmedex.UI.Views.View> views = new List<Melmedex.UI.Views.View>(_views.Count);
            foreach (Melmedex.UI.Views.View view in _views.Keys)
            {
                if (view.Workspace == workspace)
                    views.Add(view);
            }
            return views;
        }


        /// <summary>
        /// Returns the number of views shown in explorers.
        /// </summary>
        public static int Count
        {
            get
            {
                // Each view is the key of exactly one explorer, so this is also the number of
                // registered explorers.
                return _views.Count;
            }
        }

        /// <summary>
        /// A list of the currently VisibleExplorers
        /// </summary>
        public static IEnumerable<Explorer> VisibleExplorers
        {
            get
            {
                // Returns a snapshot of every registered explorer; the Visible flag is not checked
                // here.
                return new List<Explorer>(_views.Values);
            }
        }

        #endregion

        /// <summary>
        /// Creates an explorer for the given view.
        /// </summary>
        /// <param name="view">The view on which the explorer is visible.</param>
        /// <returns>An explorer for viewing entity.</returns>
        public Explorer CreateExplorer(View view, object tag)
        {
            // Runs before the new view is registered, so unpinned table views that share this
            // view's Parent close first and the new explorer takes their place instead of adding
            // to them.
            CloseUntouchedExplorers(view);

            view.Control.BackColor = Palette.White;
            view.TabTextChanged += new EventDelegate(view_TabTextChanged);

            view.Control.Focus();
            // The first title is the raw TabText; uniqueness against other explorers is only
            // enforced in view_TabTextChanged, after TabText changes.
            Explorer explorer = new Explorer(view.TabText);
            if (view.Workspace != null)
            {
                explorer.Parent = view.Workspace.FrameWindow.Window;
            }
            // Dictionary.Add throws ArgumentException if this view already has an explorer, so a
            // view can be shown in only one explorer at a time.
            _views.Add(view, explorer);

            view.Refresh();
            explorer.MainControl = view.Control;


            // explorer_Closed removes these same handler methods again; both places must name the
            // same methods for the removal to match.
            explorer.BeforeClose += new WindowCloseEventDelegate(explorer_BeforeClose);
            explorer.Closed += new Melmedex.UI.Toolkit.EventDelegate(explorer_Closed);

            PopulateGuiOperations(explorer, view);
            return explorer;

        }

        private void PopulateGuiOperations(Explorer explorer, View view)
        {
            GuiEntity_PodToolbar podToolbar = new GuiEntity_PodToolbar(view, explorer.ToolBar);
            // Toolbar operations come from the view itself if it implements
            // IAssociatedGuiOperations, otherwise from its Model, and never from both.
            IAssociatedGuiOperations operationOwner = null;

            //check for associated operations
            if (view is IAssociatedGuiOperations)
            {
                operationOwner = view as IAssociatedGuiOperations;
            }
            else if (view.Model is IAssociatedGuiOperations)
            {
                operationOwner = view.Model as IAssociatedGuiOperations;
            }

            if (operationOwner != null)
            {
                // Null types, and types that have no registered metadata, are skipped without
                // error.
                foreach (Type operationType in operationOwner.OperationsOnToolbar)
                {
                    if (operationType != null)
                    {
                        GuiOperationMetaData operationData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(operationType);
                        if (operationData != null)
                        {
                            podToolbar.AddItem(operationData);
                        }
                    }
                }
            }

            // After the owner-specific items, every registered operation flagged
            // DisplayOnPodToolBar is added to every explorer's toolbar; those using a callback
            // start hidden.
            foreach (GuiOperationMetaData metaData in UIManager.Instance.GuiOperationRegistry.RegisteredOperations)
            {
                if (metaData.DisplayOnPodToolBar)
                {
                    podToolbar.AddItem(metaData);
                    if (metaData.UseCallback)
                        podToolbar.GetEntity(metaData.Name).Visible = false;
                }
            }


            // The indexer replaces any toolbar already stored for this explorer rather than
            // throwing.
            _toolbars[explorer] = podToolbar;
        }

        private void UnpopulateGuiOperations(Explorer explorer)
        {
            // Only drops the map entry, which stops Refresh from touching this toolbar.
            _toolbars.Remove(explorer);
        }

        #region private members

        private static UIExplorerManager _instance = new UIExplorerManager();

        /// <summary>
        /// Central registry: a view is in here exactly while CreateExplorer has registered it and
        /// explorer_Closed has not yet removed it.
        /// </summary>
        protected static Dictionary<View, Explorer> _views = new Dictionary<View, Explorer>();
        protected static Dictionary<Explorer, GuiEntity_PodToolbar> _toolbars = new Dictionary<Explorer, GuiEntity_PodToolbar>();
        #endregion

        #region public methods

        /// <summary>
        /// Linear search by Name that returns the first match found, or null if no registered view
        /// has that name.
        /// </summary>
        public static View GetView(string viewName)
        {
            foreach (View view in _views.Keys)
            {
                if (view.Name == viewName)
                    return view;
            }
            return null;
        }

        /// <summary>
        /// Returns the explorer for the given view. Returns null if the view is not an explorer view.
        /// </summary>
        /// <param name="view">The view to use.</param>
        /// <returns>The view's explorer.</returns>
        public static Explorer GetExplorer(View view)
        {
            // Checking first avoids KeyNotFoundException, so an unregistered view yields null.
            if (_views.ContainsKey(view))
                return _views[view];

            return null;
        }

        /// <summary>
        /// Returns the explorer and view for the given entity. Returns null if the entity is not being displayed in an explorer view.
        /// </summary>
        /// <param name="entity">The entity to look for.</param>
        /// <returns>The view's explorer.</returns>
        public static Explorer GetExplorer(Melmedex.Core.DataModel.DataReference entity, out View view)
        {
            // Only CommitableTableViews backed by a DataReferenceTableModel can match, and the
            // first one whose model HasProperties(entity) wins.
            foreach (View v in _views.Keys)
            {
                if (v is CommitableTableView && v.Model is DataReferenceTableModel && (v.Model as DataReferenceTableModel).HasProperties(entity))
                {
                    view = v;
                    return _views[view];
                }
            }

            view = null;
            return null;
        }

        /// <summary>
        /// Reverse lookup by scanning the keys; null if the explorer is not registered.
        /// </summary>
        private static View GetView(Explorer explorer)
        {
            foreach (View view in _views.Keys)
            {
                if (_views[view] == explorer)
                    return view;
            }

            return null;
        }


        private void explorer_Closed(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            // The view is looked up while its entry is still in _views, because GetView reads that
            // map.
            View view = GetView(sender as Explorer);
            view.AboutToShutDown();

            // Removing the handlers keeps the closed explorer and the disposed view from calling
            // back into this manager.
            view.TabTextChanged -= new EventDelegate(view_TabTextChanged);
            (sender as Explorer).BeforeClose -= new WindowCloseEventDelegate(explorer_BeforeClose);
            (sender as Explorer).Closed -= new EventDelegate(explorer_Closed);

            UnpopulateGuiOperations(sender as Explorer);
            // Must run before _views.Remove, because CloseSubExplorer returns early for a view
            // that is no longer registered (unless it is the TargetView).
            CloseSubExplorer(view);
            _views.Remove(view);
            view.Dirty = false;
            view.Dispose();
        }

        private void explorer_BeforeClose(object sender, WindowCloseEventArgs args)
        {
        }

        /// <summary>
        /// When using the "show parameters" functionality, we often cause multiple explorers to pop-up. When one closes, we check whether the others are pinned or not.
        /// If they are not pinned, we close them.
        /// </summary>
        /// <param name="invokingView"></param>
        protected void CloseUntouchedExplorers(View invokingView)
        {
            // Explorers are collected first and closed afterwards, because closing one can raise
            // Closed, which removes it from _views; changing the dictionary while enumerating it
            // would throw InvalidOperationException.
            List<Explorer> explorersToClose = new List<Explorer>();

            if (invokingView is CommitableTableView)
            {
                View parentView = (invokingView as CommitableTableView).Parent;
                foreach (View view in _views.Keys)
                {
                    // A sibling is another CommitableTableView with the same Parent whose explorer
                    // is not pinned; the invoking view itself is excluded.
                    if (view != invokingView && view is CommitableTableView && (view as CommitableTableView).Parent == parentView && !_views[view].Pinned)
                    {
                        explorersToClose.Add(_views[view]);
                    }
                }
            }

            foreach (Explorer ex in explorersToClose)
            {
                ex.Close();
                if (!ex.Visible)
                {
                    //explorer refuses to close... no choice but to dispose
                    ex.Dispose();
                }
            }

        }
        /// <summary>
        /// Closes explorers associated with the DataModelElement of the clicked widget
        /// </summary>
        /// <param name="view"></param>
        internal void CloseSubExplorer(View view)
        {
            CloseSubExplorer(view, null);
        }

        internal void CloseSubExplorer(View view, Melmedex.Core.DataModel.DataReference entity)
        {
            // Returns for null or for a view with no explorer, except DataReferenceTableModel's
            // TargetView, whose children are still closed.
            if (view == null || (!_views.ContainsKey(view) && view != DataReferenceTableModel.Instance.TargetView))
                return;

            // Same collect-then-close pattern as CloseUntouchedExplorers, since closing a child
            // can remove it from _views.
            List<View> viewsToClose = new List<View>();
            foreach (View v in _views.Keys)
            {
                if (v is CommitableTableView && view == (v as CommitableTableView).Parent)
                {
                    // With entity null, every child closes. With an entity, children whose model
                    // is not a DataReferenceTableModel still close, and only
                    // DataReferenceTableModel children without the entity's properties stay open.
                    if (entity == null || !(v.Model is DataReferenceTableModel) || (v.Model as DataReferenceTableModel).HasProperties(entity))
                        viewsToClose.Add(v);
                }
            }

            foreach (View childView in viewsToClose)
            {
                // Recursing first closes grandchildren before their parent, so the whole subtree
                // under the view goes depth-first.
                CloseSubExplorer(childView);
                (childView as CommitableTableView).Close();
            }
        }

        internal void CloseExplorer(Explorer explorer)
        {
            // Cleanup (unhooking, toolbar removal, disposal) is done in explorer_Closed, not here.
            explorer.Close();
        }

        private void SetInitialSize(View view, Explorer explorer)
        {
            if (view is TableView)
            {
                GridView gridView = (view as TableView).GridView;
                bool firstFit = false;
                // Grows the explorer by 25 on each pass while a scrollbar shows, and stops once
                // width reaches 800 or height 600. For example, at 700x500 with only the
                // horizontal bar visible, the width goes 725, 750, 775, 800 and then the loop
                // stops.
                while (!firstFit)
                {
                    firstFit = true;
                    if (gridView.IsHorizontalScrollBarVisible)
                    {
                        firstFit = false;
                        explorer.Width += 25;
                    }
                    if (gridView.IsVerticalScrollBarVisible)
                    {
                        firstFit = false;
                        explorer.Height += 25;
                    }

                    if (explorer.Width >= 800 || explorer.Height >= 600)
                    {
                        firstFit = true;
                    }
                }
            }
        }

        void view_TabTextChanged(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (_views.ContainsKey(sender as View))
            {
                Explorer explorer = _views[sender as View];
                // Counts the suffix number; it only increases, so each retry tries the next
                // number.
                int tail = 0;
                string tabText = (sender as View).TabText;

                bool conflict = false;
                // Repeats until no other explorer has the title. For example, with two explorers
                // already titled "Orders" and "Orders - [1]", a third "Orders" becomes "Orders -
                // [1]", collides again and ends as "Orders - [2]". The suffix is always built from
                // the raw TabText, so suffixes never stack.
                do
                {
                    conflict = false;

                    // The explorer being renamed is skipped, so its own current title is not
                    // counted as a conflict.
                    foreach (Explorer checkExplorer in _views.Values)
                    {
                        if (explorer != checkExplorer && checkExplorer.Text == tabText)
                        {
                            conflict = true;
                            tabText = string.Format("{0} - [{1}]", (sender as View).TabText, ++tail);
                            break;
                        }
                    }




                } while (conflict);

                explorer.Text = tabText;
            }
        }

       

        internal void ShowExplorer(Explorer explorer, View invokingView, PointF invokingPt)
        {
            // An explorer that is already visible only gets focus; its position is left as it is.
            if (explorer.Visible)
            {
                explorer.Focus();
                return;
            }

            // Falls back to the invoking point, truncated to whole pixels, when nothing under it
            // is found.
            Melmedex.UI.Toolkit.Drawing.Point desiredPt = Melmedex.UI.Toolkit.Drawing.Point.Truncate(invokingPt);

            // The grid is either the view's control itself or the GridView of a TableView.
            GridView gv = invokingView.Control as GridView;
            if (gv == null)
            {
                TableView tv = invokingView as TableView;
                if (tv != null)
                    gv = tv.GridView;
            }
            if (gv != null)
            {
                // invokingPt is global: it is converted to client coordinates for the hit test,
                // the anchor moves to the cell's top-right corner, and it is converted back. A
                // cell at (40,10) with width 100 gives client anchor (140,10).
                GridViewCell cell = gv.GetCellAtPoint(gv.PointToClient(Melmedex.UI.Toolkit.Drawing.Point.Truncate(invokingPt)));
                if (cell != null)
                {
                    PointF cellPt = cell.Bounds.Location;
                    cellPt.X += cell.Bounds.Width;

                    desiredPt = gv.PointToGlobal(Melmedex.UI.Toolkit.Drawing.Point.Truncate(cellPt));
                }
            }
            else
            {
                // Diagrams are only checked when no grid was found, and only items inside a
                // DiagramGridBlock move the anchor; other blocks keep the cursor point.
                Diagram dg = invokingView.Control as Diagram;
                if (dg != null)
                {
                    DiagramBlock dgb = dg.GetBlockAtPoint(dg.PointToClient(Melmedex.UI.Toolkit.Drawing.Point.Truncate(invokingPt)), false);
                    if (dgb != null)
                    {
                        DiagramGridBlock blk = dgb as DiagramGridBlock;
                        if (blk != null)
                        {
                            IDiagramItem item = blk.GetChildDiagramItemAtPoint(dg.PointToClient(Melmedex.UI.Toolkit.Drawing.Point.Truncate(invokingPt)));
                            if (item != null)
                            {
                                PointF itemPt = item.Bounds.Location;
                                itemPt.X += item.Bounds.Width;

                                desiredPt = dg.PointToGlobal(Melmedex.UI.Toolkit.Drawing.Point.Truncate(itemPt));
                            }
                        }
                    }
                }
            }

            //ensure that there is enough space; otherwise, readjust the position
            Size explorerSize = explorer.PreferredSize;
            // The screen is chosen from the anchor point, so the window is clamped to the monitor
            // it will open on.
            Screen screen = Screen.FindScreenFromPoint(desiredPt);
            Rectangle workingArea = screen.WorkingArea;

            // Clamps horizontally. With a working area from 0 to 1920 and a width of 400, an X of
            // 1700 becomes 1520. Because of the else-if, an explorer wider than the area is
            // aligned to the right edge and can extend past the left edge.
            if (desiredPt.X + explorerSize.Width > workingArea.Right)
            {
                desiredPt.X = workingArea.Right - explorerSize.Width;
            }
            else if (desiredPt.X < workingArea.Left)
            {
                desiredPt.X = workingArea.Left;
            }

            // Same clamping vertically; an explorer taller than the area is aligned to the bottom
            // edge.
            if (desiredPt.Y + explorerSize.Height > workingArea.Bottom)
            {
                desiredPt.Y = workingArea.Bottom - explorerSize.Height;
            }
            else if (desiredPt.Y < workingArea.Top)
            {
                desiredPt.Y = workingArea.Top;
            }

            explorer.Location = desiredPt;
            explorer.Show(explorer.Parent as Window);

            if (explorer.MainControl != null)
            {
                explorer.MainControl.Focus();
            }
            // The size is set to PreferredSize after showing, which is the same size the clamping
            // above used.
            explorer.Size = explorer.PreferredSize;
        }

        internal void Refresh()
        {

            // Every registered toolbar is refreshed against its explorer's MainControl and its own
            // View, so operation states are updated in all open explorers.
            foreach (Explorer explorer in _toolbars.Keys)
            {
                GuiEntity_PodToolbar toolbar = _toolbars[explorer];
                toolbar.RefreshEntity(explorer, explorer.MainControl, toolbar.View, null);

            }
        }

        

        #endregion
    }
}
