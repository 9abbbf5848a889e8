using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>An object that manages the lifetime of one or more pod and explorer objects assigned to a window. Pod/explorer status is not persisted outside the context of a Melmedex application session.</summary>
    public class PodManager
    {
        #region Member Variables

        private Window                  _parentWindow;
        private PodCollection           _pods;
        private List<Explorer>          _explorersShown;

        /// <summary>
        /// While layout runs, InvalidateLayout only marks it dirty, so re-entrant calls from
        /// resizing pods don't nest.
        /// </summary>
        private bool                    _performingLayout;
        private bool                    _layoutDirty;

        #endregion

        #region Constructors, destructor, and finalizer

        public PodManager(Window parentWindow)
        {
            _parentWindow = parentWindow;
            _parentWindow.SizeChanged += new SizeChangedEventDelegate(_parentWindow_SizeChanged);
            _parentWindow.LocationChanged += new LocationChangedEventDelegate(_parentWindow_LocationChanged);

            _pods = new PodCollection(this);
            _explorersShown = new List<Explorer>();
        }

        #endregion

        #region Public members

        public PodCollection Pods
        {
            get { return _pods; }
        }

        public void ShowAllPods()
        {
            LayoutPods();
            foreach (Pod pod in this.Pods)
            {
                pod.Show();
            }
        }

        public void HideAllPods()
        {
            foreach (Pod pod in this.Pods)
            {
                if (pod.Visible)
                {
                    pod.Hide();
                }
            }
        }

        /// <summary>
        /// Shows the explorer, focuses its main control, and records it. Then it processes pending
        /// events and re-parents every shown explorer under the last pod.
        /// </summary>
        public void ShowExplorer(Explorer explorer)
        {
            explorer.Show(_parentWindow);

            if (explorer.MainControl != null)
                explorer.MainControl.Focus();

            _explorersShown.Add(explorer);
            Application.DoEvents();
            explorer.Closed += new EventDelegate(explorer_Closed);

            SetHierarchy();
        }

        #endregion

        #region Private members

        private bool PerformingLayout
        {
            get { return _performingLayout; }
        }        

        /// <summary>
        /// Deferred requests made during layout run one more pass right after it.
        /// </summary>
        internal void InvalidateLayout()
        {
            if (_performingLayout)
            {
                _layoutDirty = true;
            }
            else
            {
                LayoutPods();

                // This extra call to LayoutPods is here because sometimes when we get down here the first time,
                // the dialog hasn't finished a pending refresh, and it winds up recaclulating its width incorrectly. The second
                // time around solves the problem consistently.
                if (_layoutDirty)
                {
                    _layoutDirty = false;
                    LayoutPods();
                }
            }
        }

        internal void AttachHandlersToPod(Pod pod)
        {
            pod.Closed += new EventDelegate(pod_Closed);
        }

        internal void DetachHandlersToPod(Pod pod)
        {
            pod.Closed -= new EventDelegate(pod_Closed);
        }

        /// <summary>
        /// Stacks pods top to bottom in the working area at one common width, capped at 300.
        /// Collapsed pods keep their collapsed height; expanded ones shrink proportionally with a
        /// 100-pixel floor when space runs short.
        /// </summary>
        private void LayoutPods()
        {
            _performingLayout = true;

            SetHierarchy();

            var workingRect = GetParentWindowWorkingRect();

            // First calculate our suggested sizes
            int[] calcdHeights = new int[Pods.Count];
            int totCalcdHeight = 0;
            int maxWidth = 0;
            for (int i = 0; i < Pods.Count; i++)
            {
                var size = Pods[i].PreferredSize;
                // When a pod is collapsed, it is shown with a minimum height to make room for its title and nothing else.
				// We can add to this a little bit so that there is space between the rounded bottom border of one pod and
				// the title bar of the one below it.
                if (!Pods[i].IsExpanded)
                    size.Height = Pods[i].CollapsedHeight;
                calcdHeights[i] = size.Height;
                totCalcdHeight += size.Height;
                if (size.Width > maxWidth)
                    maxWidth = size.Width;
            }

            // If we don't have enough room, start shrinking the pods that are expanded.
            if (totCalcdHeight > workingRect.Height)
            {
                // For example, 1000 pixels of demand in an 800-pixel area gives factor 0.8, so a
                // 400-pixel expanded pod becomes 320.
                float shrinkFactor = (float)workingRect.Height / (float)totCalcdHeight;
                totCalcdHeight = 0;
                for (int i = 0; i < Pods.Count; i++)
                {
                    if (!Pods[i].IsExpanded)
                    {
                        totCalcdHeight += calcdHeights[i];
                        continue;
                    }
                    int newHeight = (int)(calcdHeights[i] * shrinkFactor);
                    if (newHeight < 100)
                        newHeight = 100;
                    calcdHeights[i] = newHeight;
                    totCalcdHeight += newHeight;
                }

                // The 100-pixel floor and collapsed pods can still overflow. Each pass then takes
                // one pixel from each expanded pod above 100 high, until the excess is gone or
                // no pod can shrink further.
                if (totCalcdHeight > workingRect.Height)   // may have fudged it a bit
                {
                    int extraPixels = totCalcdHeight - workingRect.Height;
                    bool shrunk = true;
                    while (extraPixels > 0 && shrunk)
                    {
                        shrunk = false;
                        for (int i = 0; i < Pods.Count && extraPixels > 0; i++)
                        {
                            if (Pods[i].IsExpanded && calcdHeights[i] > 100)
                            {
                                calcdHeights[i]--;
                                extraPixels--;
                                shrunk = true;
                            }
                        }
                    }
                }
            }

            if (maxWidth > 300)
                maxWidth = 300;

            int topX = workingRect.X;
            int topY = workingRect.Y;

            for (int i = 0; i < Pods.Count; i++)
            {
                Rectangle newBounds = new Rectangle(topX, topY, maxWidth, calcdHeights[i]);
                Pods[i].Bounds = newBounds;
                // Need some space between the pod and the one above/below it so that their shadows don't overlap
                topY += newBounds.Height + 2;
            }
            _performingLayout = false;
        }

        /// <summary>
        /// Chains ownership: the first pod belongs to the window, each later pod to the one before
        /// it, and explorers to the last pod, or to the window when there are no pods.
        /// </summary>
        private void SetHierarchy()
        {
            var numPods = Pods.Count;

            if (numPods > 0)
            {
                Pods[0].Parent = _parentWindow;
                for (int i = 1; i < numPods; i++)
                {
                    Pods[i].Parent = Pods[i - 1];
                }
                foreach (var explorer in _explorersShown)
                {
                    explorer.Parent = Pods[numPods - 1];
                }
            }
            else
            {
                foreach (var explorer in _explorersShown)
                {
                    explorer.Parent = _parentWindow;
                }
            }
        }


        // Get the working area for the pods, derived from the parent window's client area.
        private Rectangle GetParentWindowWorkingRect()
        {
            // Starts from the client area in screen coordinates, taking equal side borders and
            // placing all non-client height above the client area.
            Rectangle result = _parentWindow.Bounds;

            Size viewSize = _parentWindow.ClientSize;
            result.X = result.X + (result.Width - viewSize.Width) / 2;
            result.Y = result.Y + (result.Height - viewSize.Height);
            result.Size = _parentWindow.ClientSize;

// If there are any menubars or toolbars in the window then we want the part of the work area that comes below them.
// We'll have to move our UI to make room for them.
            if (_parentWindow.MenuBars.Count != 0)
            {
                foreach (MenuBar menuBar in _parentWindow.MenuBars)
                {
                    if (menuBar.Visible)
                    {
                        var bottom = menuBar.PointToGlobal(menuBar.Bounds.BottomRightPoint).Y;
                        if (bottom > result.Y)
                        {
                            // Trims the top edge down to the bottom of each visible menubar that
                            // reaches below the current top.
                            result.Height -= (bottom - result.Y);
                            result.Y = bottom;
                        }
                    }
                }
            }

            if (_parentWindow.ToolBars.Count != 0)
            {
                foreach (Toolkit.ToolBar toolBar in _parentWindow.ToolBars)
                {
                    if (toolBar.Visible)
                    {
                        var bottom = toolBar.PointToGlobal(toolBar.Bounds.BottomRightPoint).Y;
                        if (!Application.IsUsingQt)
                        {
                            // Outside Qt, the toolbar's own Y offset is subtracted from the bottom
                            // it reports.
                            bottom -= toolBar.Bounds.Y;
                        }
                        if (bottom > result.Y)
                        {
                            result.Height -= (bottom - result.Y);
                            result.Y = bottom;
                        }
                    }
                }
            }

            // Tweak down some to account for the status bar
            if (_parentWindow.StatusBar != null && _parentWindow.StatusBar.Visible)
                result.Height -= _parentWindow.StatusBar.Height;

            // And just a tad more so that there's a little space around the top of the pods.
            // Need some space between the pod and the one above it so that their shadows don't overlap
            result.X += 2;
            result.Y += 2;
            // The top moves down by 2 and the height drops by 12, leaving margin above and below
            // the stack.
            result.Height -= 12;

            return result;
        }

        #endregion

        #region Event handler methods

        /// <summary>
        /// Pods follow the window on both moves and resizes.
        /// </summary>
        private void _parentWindow_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            LayoutPods();
        }

        private void _parentWindow_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            LayoutPods();
        }

        private void pod_Closed(object sender, EventArgs args)
        {
            // A closed pod leaves the collection, which unhooks it and re-lays out the rest.
            Pods.Remove((Pod)sender);
        }

        private void explorer_Closed(object sender, EventArgs args)
        {
            _explorersShown.Remove((Explorer)sender);
        }

        #endregion
    }
}
