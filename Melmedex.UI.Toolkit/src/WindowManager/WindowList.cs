/*
 * Lays out docked panes as a tree: each WindowList arranges its children, which are leaf Windows
 * wrapping a Pane or nested WindowLists, one after another along a single axis set by its docking
 * value, with _splitList[i] sitting between children i and i + 1. Add locates the target pane
 * through the recursive Find and either splits its window in place or wraps it in a new nested
 * list whose axis runs the other way. Hide and Show keep each hidden child's size in
 * _hiddenWindowSize and move space between neighbours through FindSpaceSplitFactor,
 * RecyleSpaceForWindow, AllocateSpaceForWindow and AdjustWindowSize, handing off to the parent
 * when a list's last child hides or when a child of a fully hidden list returns. UpdateAll reflows
 * children and splitters end to end. CaptureStateObject writes '$'-separated records depth first,
 * and RestoreFromState reads them back in that same order in two passes, visibility first and then
 * sizes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using System.Diagnostics;
using System.Globalization;

namespace Melmedex.UI.Toolkit.WindowManager
{
    using Math = System.Math;
    // The layout consists of a hierarchical set of WindowLists, and leaves consists of Windows.
    internal class WindowList : IWindow
    {
        /// <summary>
        /// Children in axis order, with index 0 at the list's X origin (horizontal) or Y origin
        /// (vertical). Each entry is either a Window or a nested WindowList; Find, Configure and
        /// the state code test for exactly these two types.
        /// </summary>
        internal List<IWindow> _winList;
        /// <summary>
        /// _splitList[i] is the bar between _winList[i] and _winList[i + 1]: UpdateAll places it
        /// right after child i, and SplitWindow inserts it at the split window's index so the
        /// pairing stays aligned. Through Add, the first child comes without a splitter and each
        /// later split adds one window and one splitter.
        /// </summary>
        internal List<Splitter> _splitList;
        /// <summary>
        /// The list's own bounds in layout coordinates. X, Y, Width and Height read straight from
        /// it, and every fraction in this class (hidden sizes, split factors, stored shares) is
        /// relative to its Width or Height.
        /// </summary>
        internal Rectangle _rect;

        /// <summary>
        /// Shared by every WindowList in the process. While it is true, setRectangle accepts a zero
        /// width or height instead of ignoring the call.
        /// </summary>
        internal static bool IsMovingSplitter = false;

        // We keep track of a config string for each WindowList.  This configuration
        // string can be used to track if the layout has changed.  We set _winConfig 
        // to null whenever the structure changes.  But it's only recomputed if
        // someone tries to grab the configstring later by accessing Configure.
        private string _winConfig = null;

        /// <summary>
        /// Set only by the root constructor; nested lists leave it null and resolve Layout through
        /// _parent.
        /// </summary>
        private Layout _layout;
        /// <summary>
        /// Null for the root list. The hand-off to the parent in Hide and Show, the trim against
        /// the parent in setRectangle and the stored share in CaptureStateObject all depend on it.
        /// </summary>
        private WindowList _parent;
        /// <summary>
        /// Holds the size of the only child still visible, captured by Hide when the second-to-last
        /// child hides. When that last child hides too, it is stored with this size rather than the
        /// one it reached after being stretched to fill the list.
        /// </summary>
        private float _lastVisibleWidnowSize;
        /// <summary>
        /// True only while Hide or Show is handing the visibility change to the parent list; the
        /// DEBUG sanity checks return early while it is set.
        /// </summary>
        private bool _duringVisibleChange = false;

        private bool _isActive = false;

        /// <summary>
        /// For now windows are stretched vertically if they're left or right docked, and they are
        /// stretched horizontally is they are top or bottom docked.  By default, they use up the
        /// entire space.
        /// </summary>
        private WindowDockLocation _docking = WindowDockLocation.Fill;
        /// <summary>
        /// Determines the list's axis. Left or Right lays children side by side (IsHorizontal), Top
        /// or Bottom stacks them (IsVertical), and Fill is neither. It changes only when Add runs
        /// on a list holding exactly one child and when InitFromRegistryV1 reads it back.
        /// </summary>
        public WindowDockLocation Docking
        {
            get { return _docking; }
        }

        /// <summary>
        /// If any of their client windows are visible, then the list is visible.
        /// </summary>
        private bool _visible = true;

        /// <summary>
        /// A key here means this list hid that child, and Show ignores children that have no entry.
        /// The value is a fraction of this list's extent (0 to 1) for a child that scales along the
        /// axis, and a pixel length for one that does not, as GetSizeToHide picks.
        /// GetPercentSize(float) tells the two apart by treating anything above 1 as pixels.
        /// Parents also keep entries here for their hidden nested lists.
        /// </summary>
        private Dictionary<IWindow, float> _hiddenWindowSize = new Dictionary<IWindow, float>();
        /// <summary>
        /// FloatPane fills this with whether the pane's window was visible at that moment, and
        /// RestoreFloatingPane shows the window again only when the entry is true. Entries live on
        /// the list whose FloatPane was called, which need not be the list that holds the window.
        /// </summary>
        private Dictionary<Pane, bool> _visibilityBeforeFloating = new Dictionary<Pane, bool>();

        /// <summary>
        /// Constructor.  List starts out empty.  Client must add the first window.
        /// </summary>
        /// <param name="parent"></param>
        internal WindowList( WindowList parent )
        {
            _winList = new List<IWindow>();
            _splitList = new List<Splitter>();
            _parent = parent;
            // Starts with the parent's bounds, which InsertWindowList replaces straight away
            // through setRectangle. _layout stays null here, so Layout walks up to the root.
            _rect = _parent._rect;
        }

        /// <summary>
        /// Root constructor. It is the only one that sets _layout, and _parent stays null, so
        /// setRectangle skips the trim against a parent.
        /// </summary>
        internal WindowList( Layout layout, Rectangle rect )
        {
            _layout = layout;
            _rect = rect;
            _winList = new List<IWindow>();
            _splitList = new List<Splitter>();
        }

        /// <summary>
        /// Recurses up the _parent chain, so every list in the tree reports the root's Layout.
        /// </summary>
        internal Layout Layout
        {
            get
            {
                if ( _parent != null )
                {
                    return _parent.Layout;
                }
                else
                {
                    return _layout;
                }
            }
        }

        /// <summary>
        /// Builds a signature of the tree's structure, not its sizes. It writes '[' and the child
        /// count, then each Window's pane name followed by ';' or a nested list's own signature,
        /// then ']'. Two panes A and B under one list give [2A;B;]; with B and C in a nested list
        /// it reads [2A;[2B;C;]]. The result is cached until Add, InsertWindowList or SplitWindow
        /// clears _winConfig on the list they run on.
        /// </summary>
        internal string Configure
        {
            get
            {
                if ( _winConfig == null )
                {
                    StringBuilder outStr = new StringBuilder();

                    outStr.Append( '[' ).Append( _winList.Count.ToString() );

                    foreach ( IWindow win in _winList )
                    {
                        if ( win is Window )
                        {
                            outStr.Append( ( win as Window ).Pane.Name ).Append( ';' );
                        }
                        else
                        {
                            outStr.Append( ( win as WindowList ).Configure );
                        }
                    }

                    outStr.Append( ']' );
                    _winConfig = outStr.ToString();
                }

                return _winConfig;
            }
        }

        /// <summary>
        /// Splitter i follows child i, so the search starts at child i and walks toward index 0,
        /// stepping over hidden children. A splitter that is not in this list gives index -1 and
        /// therefore null.
        /// </summary>
        internal IWindow FindLHSVisibleWindow( Splitter splitter )
        {
            int currWindowIndex = _splitList.IndexOf( splitter );
            for ( int i = currWindowIndex; i >= 0; --i )
            {
                if ( _winList[i].Visible )
                {
                    return _winList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Starts at child i + 1, the first child after splitter i, and walks toward the end past
        /// hidden children. It returns null when every later child is hidden.
        /// </summary>
        internal IWindow FindRHSVisibleWindow( Splitter splitter )
        {
            int currSplitIndex = _splitList.IndexOf( splitter );
            for ( int i = currSplitIndex + 1; i < _winList.Count; ++i )
            {
                if ( _winList[i].Visible )
                {
                    return _winList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Looks before the given child and skips hidden ones. A null window means past the end:
        /// the search then starts at the last child, which is how the whole-list resizes in
        /// setRectangle pick the last visible child as their only neighbour.
        /// </summary>
        internal IWindow FindLHSVisibleWindow(IWindow window)
        {
            int index = ( window == null ) ? ( _winList.Count - 1 ) : ( _winList.IndexOf( window ) - 1 );
            for ( int i = index ; i >= 0; --i )
            {
                if ( _winList[i].Visible )
                {
                    return _winList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the left-hand search, a null window yields null here, so whole-list resizes (null
        /// window) leave the right-hand side alone.
        /// </summary>
        internal IWindow FindRHSVisibleWindow(IWindow window)
        {
            if ( window == null )
            {
                return null;
            }

            int index = _winList.IndexOf( window ) + 1;
            for ( int i = index; i < _winList.Count; ++i )
            {
                if ( _winList[i].Visible )
                {
                    return _winList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Left or Right docking puts children side by side along X, each spanning the full height.
        /// Fill makes both this and IsVertical false, which sends UpdateAll and the minimum-size
        /// helpers into their single-child branches.
        /// </summary>
        internal bool IsHorizontal
        {
            get
            {
                return _docking == WindowDockLocation.Left || _docking == WindowDockLocation.Right;
            }
        }

        /// <summary>
        /// Top or Bottom docking stacks children along Y, each spanning the list's full width.
        /// </summary>
        internal bool IsVertical
        {
            get
            {
                return _docking == WindowDockLocation.Bottom || _docking == WindowDockLocation.Top;
            }
        }

        /// <summary>
        /// Moves the splitter to the leading coordinate pos and resizes the nearest visible child
        /// on each side; any hidden children between them are left alone. Each side is clamped to
        /// its minimum, the right side last, so when both minimums cannot fit the right-hand child
        /// keeps its minimum. Nothing happens unless a visible child exists on both sides. Example:
        /// with the left child at X 0 and MinWidth 50, a pos of 30 becomes 50; a right child
        /// spanning 104 to 304 with a 4-pixel splitter then gets X 54 and width 250.
        /// </summary>
        internal void requestNewSplitterLocation(Splitter splitter, int pos)
        {
            IWindow lhsVisible = FindLHSVisibleWindow( splitter );
            IWindow rhsVisible = FindRHSVisibleWindow( splitter );

            if ( lhsVisible == null || rhsVisible == null )
            {
                return;
            }

            if ( IsHorizontal )
            {
                int newLHSSize = pos - lhsVisible.X;
                if ( newLHSSize <= lhsVisible.MinWidth )
                {
                    newLHSSize = lhsVisible.MinWidth;
                    pos = lhsVisible.X + lhsVisible.MinWidth;
                }

                // The right child's far edge stays fixed; only its near edge follows the splitter.
                int rhsRightEdge = rhsVisible.X + rhsVisible.Width;
                int newRHSSize = rhsRightEdge - ( pos + splitter.Thickness );
                if ( newRHSSize <= rhsVisible.MinWidth )
                {
                    newRHSSize = rhsVisible.MinWidth;
                    pos = rhsRightEdge - rhsVisible.MinWidth - splitter.Thickness;
                    // pos was pulled back, so the left size is derived from it again.
                    newLHSSize = pos - lhsVisible.X;
                }

                // The cross-axis extent comes from the list, so both children and the splitter
                // span the list's full height.
                lhsVisible.setRectangle( lhsVisible.X, _rect.Y, newLHSSize, _rect.Height );
                rhsVisible.setRectangle( pos + splitter.Thickness, _rect.Y, newRHSSize, _rect.Height );
                splitter.setRectangle( pos, _rect.Y, splitter.Thickness, _rect.Height );

            }
            else if ( IsVertical )
            {
                // Vertical lists apply the same clamping along Y, using heights and MinHeight.
                int newLHSSize = pos - lhsVisible.Y;
                if ( newLHSSize <= lhsVisible.MinHeight )
                {
                    newLHSSize = lhsVisible.MinHeight;
                    pos = lhsVisible.Y + lhsVisible.MinHeight;
                }

                int rhsBottomEdge = rhsVisible.Y + rhsVisible.Height;
                int newRHSSize = rhsBottomEdge - ( pos + splitter.Thickness );
                if ( newRHSSize <= rhsVisible.MinHeight )
                {
                    newRHSSize = rhsVisible.MinHeight;
                    pos = rhsBottomEdge - rhsVisible.MinHeight - splitter.Thickness;
                    newLHSSize = pos - lhsVisible.Y;
                }

                lhsVisible.setRectangle( _rect.X, lhsVisible.Y, _rect.Width, newLHSSize );
                rhsVisible.setRectangle( _rect.X, pos + splitter.Thickness, _rect.Width, newRHSSize );
                splitter.setRectangle( _rect.X, pos, _rect.Width, splitter.Thickness );
            }

        }

        /// <summary>
        /// Re-derives the splitter's position from its neighbours instead of from a requested
        /// coordinate. It sits at the left child's trailing edge, or at the left child's X if that
        /// width is zero or less. It is pulled back to end exactly at the right child's far edge
        /// when it would otherwise leave the right child no room. Example: left child 0 to 200,
        /// right far edge 202 and thickness 4 give 202 - 204, which is negative, so the splitter
        /// goes to 198.
        /// </summary>
        internal void updateSplitterBasedOnAdjacentRectangles(Splitter splitter)
        {
            IWindow lhsVisible = FindLHSVisibleWindow( splitter );
            IWindow rhsVisible = FindRHSVisibleWindow( splitter );

            if ( lhsVisible == null || rhsVisible == null )
            {
                return;
            }

            if ( IsHorizontal )
            {
                int leftPos = lhsVisible.X + lhsVisible.Width;
                if ( leftPos - lhsVisible.X <= 0 )
                {
                    leftPos = lhsVisible.X;
                }

                int rhsRightEdge = rhsVisible.X + rhsVisible.Width;

                if ( rhsRightEdge - ( leftPos + splitter.Thickness ) <= 0 )
                {
                    leftPos = rhsRightEdge - splitter.Thickness;
                }

                splitter.setRectangle( leftPos, _rect.Y, splitter.Thickness, _rect.Height );
            }
            else if ( IsVertical )
            {
                int topPos = lhsVisible.Y + lhsVisible.Height;
                if ( topPos - lhsVisible.Y <= 0 )
                {
                    topPos = lhsVisible.Y;
                }

                int rhsBottomEdge = rhsVisible.Y + rhsVisible.Height;

                if ( rhsBottomEdge - ( topPos + splitter.Thickness ) <= 0 )
                {
                    topPos = rhsBottomEdge - splitter.Thickness;
                }

                splitter.setRectangle( _rect.X, topPos, _rect.Width, splitter.Thickness );
            }
        }

        /// <summary>
        /// True when any direct child scales horizontally. A nested list child answers through this
        /// same rule over its own children.
        /// </summary>
        public bool HorizontalScaleOnResize
        {
            get
            {
                foreach ( IWindow iwin in _winList )
                {
                    if ( iwin.HorizontalScaleOnResize )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool VerticalScaleOnResize
        {
            get
            {
                foreach ( IWindow iwin in _winList )
                {
                    if ( iwin.VerticalScaleOnResize )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Applies new bounds, then redistributes the change so the children keep filling the list.
        /// A zero width or height is ignored unless IsMovingSplitter is set. The size is raised to
        /// the list's minimum and trimmed against the parent. The change in length along the axis
        /// is fed to RecyleSpaceForWindow when growing or AllocateSpaceForWindow when shrinking,
        /// both with a null window. Every child then gets the list's cross-axis span, and UpdateAll
        /// reflows positions.
        /// </summary>
        public void setRectangle(int x, int y, int width, int height)
        {
            // Occasionally we'll get a 0 width or 0 height.  That is not valid.
            // Most commonly this happens when we're shutting down or hiding a splitter.

            if ( ( width == 0 || height == 0 ) && !IsMovingSplitter )
            {
                // So ignore it.
                return;
            }
 
            // Store our original size for reference.
            int origWidth = _rect.Width;
            int origHeight = _rect.Height;

            // Compute our scaled size
            int scaledWidth = 0;
            int scaledHeight = 0;
            for (int i = 0; i< _winList.Count; ++i)
            {
                IWindow win = _winList[i];
                if ( IsHorizontal && !win.HorizontalScaleOnResize )
                {
                    scaledWidth += win.Width;
                }
                if ( IsVertical && !win.VerticalScaleOnResize )
                {
                    scaledHeight += win.Height;
                }
            }

            // From here on _rect holds the new bounds, so Width and Height in the calls below
            // already give the new extent.
            _rect = new Rectangle( x, y, width, height);

            // MinWidth and MinHeight add up visible children and splitters along the axis and take
            // the largest minimum across it, so a request below the children's combined minimum is
            // raised to that minimum.
            if ( _rect.Width < MinWidth )
            {
                _rect.Width = MinWidth;
            }

            if ( _rect.Height < MinHeight )
            {
                _rect.Height = MinHeight;
            }

            // For a nested list, the bounds are trimmed so they do not run past the parent's far
            // edge, and a visible list with no visible sibling after it is stretched or shrunk to
            // end exactly at that edge. Example: with the parent at Y 0 and Height 600, this list
            // at Y 400 asking for 150 is set to 200 when it is the last visible child.
            if ( _parent != null )
            {
                IWindow win = _parent.FindRHSVisibleWindow( this );

                // Make sure that wht we do doesn't overflow our parent.
                if ( _rect.Y + _rect.Height > _parent.Y + _parent.Height ||
                     ( Visible && win == null ) )
                {
                    _rect.Height = _parent.Y + _parent.Height - _rect.Y;
                }

                if ( _rect.X + _rect.Width > _parent.X + _parent.Width ||
                     ( Visible && win == null) )
                {
                    _rect.Width = _parent.X + _parent.Width - _rect.X;
                }
            }

            if ( IsHorizontal )
            {
                // If we made the window larger, then we need to adjust the window size
                if ( origWidth < _rect.Width )
                {
                    // The change is passed as a fraction of the new length, which the recycle and
                    // allocate code multiply back by Width. Growing 400 to 500 gives 100/500 =
                    // 0.2, and round(0.2 * 500) = 100 pixels are added. With a null window
                    // FindSpaceSplitFactor counts every child as left-hand, so all 100 go to the
                    // children up to the last visible one.
                    RecyleSpaceForWindow( null, (float)( _rect.Width - origWidth ) / (float)_rect.Width, false );
                }
                else if ( origWidth > _rect.Width )
                {
                    // If we have less room than we thought, take it from the windows.
                    AllocateSpaceForWindow( null, (float)( origWidth - _rect.Width ) / (float)_rect.Width, false );
                }

                // The height must match the list
                foreach ( IWindow win in _winList )
                {
                    // Children keep their own X and width here; only the cross axis is forced to
                    // match, and UpdateAll then closes any gaps along the axis.
                    win.setRectangle( win.X, _rect.Y, win.Width, _rect.Height );
                }
            }
            else if ( IsVertical )
            {
                // If we made the window larger, then we need to adjust the window size
                if ( origHeight < _rect.Height )
                {
                    RecyleSpaceForWindow( null, (float)( _rect.Height - origHeight ) / (float)_rect.Height, false );
                }
                else if ( origHeight > _rect.Height )
                {
                    // If we have less room than we thought, take it from the windows.
                    AllocateSpaceForWindow( null, (float)( origHeight - _rect.Height ) / (float)_rect.Height, false );
                }

                // The width must match the list
                foreach ( IWindow win in _winList )
                {
                    win.setRectangle( _rect.X, win.Y, _rect.Width, win.Height );
                }
            }

            // The reflow runs last so positions reflect the sizes set above, and it updates nested
            // lists recursively.
            UpdateAll();
        }

        /// <summary>
        /// Minimum height of the children after index. In a horizontal list children share the full
        /// height, so the result is the largest MinHeight of any visible child, whatever the index.
        /// In a vertical list it sums the MinHeight of each visible child after index plus every
        /// visible splitter from index + 1 on. A Fill list reports its child's minimum only when it
        /// has exactly one child and that child is visible, and 0 otherwise. Example, vertical with
        /// index -1: three visible children with MinHeight 20 and two visible 4-pixel splitters
        /// give 68.
        /// </summary>
        private int GetMinHeightAfterWindow(int index)
        {
            int minHeight = 0;
            if ( IsHorizontal )
            {
                for (int i=0; i<_winList.Count; ++i)
                {
                    IWindow win = _winList[i];
                    if ( win.Visible )
                    {
                        minHeight = Math.Max( minHeight, win.MinHeight );
                    }
                }
            }
            else if ( IsVertical )
            {
                for (int i=index+1; i<_winList.Count; ++i)
                {
                    IWindow win = _winList[i];
                    if ( win.Visible )
                    {
                        minHeight += win.MinHeight;
                    }

                    if ( i < _splitList.Count && _splitList[i].Visible )
                    {
                        minHeight += _splitList[i].Thickness;
                    }
                }
            }
            else if ( _winList.Count == 1 && _winList[0].Visible )
            {
                minHeight = _winList[0].MinHeight;
            }
            return minHeight;
        }

        /// <summary>
        /// Width counterpart of GetMinHeightAfterWindow. It sums from index + 1 along a horizontal
        /// axis and takes the largest visible MinWidth across a vertical one; a Fill list uses its
        /// only child's minimum.
        /// </summary>
        private int GetMinWidthAfterWindow(int index)
        {
            int minWidth = 0;
            if ( IsHorizontal )
            {
                for (int i=index+1; i<_winList.Count; ++i)
                {
                    IWindow win = _winList[i];
                    if ( win.Visible )
                    {
                        minWidth += win.MinWidth;
                    }

                    if ( i < _splitList.Count && _splitList[i].Visible )
                    {
                        minWidth += _splitList[i].Thickness;
                    }
                }
            }
            else if ( IsVertical )
            {
                for ( int i = 0; i < _winList.Count; ++i )
                {
                    IWindow win = _winList[i];
                    if ( win.Visible )
                    {
                        minWidth = Math.Max( minWidth, win.MinWidth );
                    }
                }
            }
            else if ( _winList.Count == 1 && _winList[0].Visible )
            {
                minWidth = _winList[0].MinWidth;
            }
            return minWidth;
        }

        /// <summary>
        /// Docks paneToAdd against the window holding paneToSplit, wherever that window sits in the
        /// tree, and returns false only when paneToSplit is not found. The first pane added to an
        /// empty list takes the whole rectangle, and the remaining arguments are ignored. With
        /// exactly one child, the requested side also sets this list's axis before the split.
        /// </summary>
        public bool Add( Pane paneToAdd, Pane paneToSplit, WindowDockLocation docLoc, float splitPercent)
        {
            // Wipe out the config for reconfiguring later.
            _winConfig = null;

            // When we have no windows, this is easy, just add the window.
            if ( _winList.Count == 0 )
            {
                Window win = new Window( paneToAdd );
                win.Parent = this;

                _winList.Add( win );
                win.setRectangle( _rect.X, _rect.Y, _rect.Width, _rect.Height );
                return true;
            }
            else if ( _winList.Count == 1 )
            {
                // With one child, the requested side becomes this list's docking, so Left or Right
                // makes it horizontal and Top or Bottom vertical. A list just created by
                // InsertWindowList gets its axis this way.
                _docking = docLoc;
            }

            // foundWinList is the list that directly holds the target window, possibly several
            // levels below this one, and the work below is done on it. A side that runs across its
            // axis (Top or Bottom in a horizontal list, Left or Right in a vertical one) wraps the
            // window in a new nested list. Fill goes to AddToExistingWindow, and any other side
            // splits the window within the same list.
            Window foundWin = null;
            WindowList foundWinList = null;

            // But if we already have a pane, we need to find it.
            // If we can't find it, then we can't dock to it.
            if ( !Find( paneToSplit, out foundWin, out foundWinList ) )
            {
                // Returning here still leaves _winConfig cleared and, for a one-child list, the
                // new docking in place.
                return false;
            }

            // If we're on the same orientation 
            if ( ( foundWinList.IsHorizontal && ( docLoc == WindowDockLocation.Top || docLoc == WindowDockLocation.Bottom ) ) ||
                 ( foundWinList.IsVertical && ( docLoc == WindowDockLocation.Right || docLoc == WindowDockLocation.Left ) ) )
            {
                // Then we add a new window in the middle, of the same orientation as the current window list.
                foundWinList.InsertWindowList( paneToAdd, paneToSplit, docLoc, splitPercent, foundWin );
            }
            else if ( docLoc == WindowDockLocation.Fill )
            {
                // If we have one, we add new buttons to the window pane, splitting the old
                foundWinList.AddToExistingWindow( paneToAdd, foundWin );
            }
            else
            {
                // Splitting the window and adding the window pane.
                foundWinList.SplitWindow( paneToAdd, docLoc, splitPercent, foundWin );
            }

            return true;
        }

        /// <summary>
        /// Computes the value stored when a child is hidden: its share of the list as a fraction
        /// when it scales along the axis, and its length in pixels when it does not. In an 800-wide
        /// horizontal list, a 200-wide child gives 0.25 if it scales and 200 if it does not. Fill
        /// lists give 0.
        /// </summary>
        private float GetSizeToHide(IWindow window)
        {
            // We will store the percent occupied or the size depending on whether it will be
            // scaling or not.
            if ( IsHorizontal )
            {
                if ( window.HorizontalScaleOnResize )
                {
                    return ( (float)window.Width / (float)Width );
                }
                else
                {
                    return window.Width;
                }
            }
            else if ( IsVertical )
            {
                if ( window.VerticalScaleOnResize )
                {
                    return ( (float)window.Height / (float)Height );
                }
                else
                {
                    return window.Height;
                }
            }

            return 0;
        }

        /// <summary>
        /// Turns a stored size back into a fraction of the current extent. Values above 1 are
        /// pixels, so they are divided by Width or Height and capped at 1. Values of 1 or less are
        /// already fractions and pass through unchanged. In an 800-wide horizontal list, 200 gives
        /// 0.25 and 1000 gives 1.
        /// </summary>
        private float GetPercentSize(float size)
        {
            // If the size is greater than 1, then its is not a percent size
            if ( size > 1 )
            {
                if ( IsHorizontal )
                {
                    size /= Width;
                }
                else if ( IsVertical )
                {
                    size /= Height;
                }

                if ( size > 1 )
                {
                    size = 1;
                }
            }
            return size;
        }

        /// <summary>
        /// Current share of the list taken by a child along the axis, or 0 for Fill lists. Hidden
        /// children keep their last rectangle, so this still reports their old share.
        /// </summary>
        private float GetPercentSize(IWindow window)
        {
            if ( IsHorizontal )
            {
                return (float)window.Width / (float)Width;
            }
            else if ( IsVertical )
            {
                return (float)window.Height / (float)Height;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the splitter in front of a child, found as the splitter after its nearest
        /// visible predecessor (_splitList[j] for visible child j), so hidden children in between
        /// are skipped. It returns null for a null window or the first child.
        /// </summary>
        private Splitter FindLeftSplitter(IWindow window)
        {
            // Return null if either input is null.
            if ( window == null )
            {
                return null;
            }

            // Find the position of th original window in this list
            int pos = _winList.IndexOf( window );

            // If the window is first, there is no left splitter.
            if ( pos == 0 )
            {
                return null;
            }

            // We know that strictly speaking, the one at pos-1 is our left splitter, but
            // as we remove/add them we should adjust, and so it's eaier to just find it.

            for ( int i = pos - 1; i >= 0; --i )
            {
                if ( _winList[i].Visible )
                {
                    return _splitList[i];
                }
            }

            // This should never happen
            Debug.Assert( false, "Missing a left splitter" );
            return null;
        }

        /// <summary>
        /// Returns the splitter behind a child, taken as the splitter just before its nearest
        /// visible successor (_splitList[j - 1] for visible child j). It returns null for a null
        /// window or when the child's index is at or past the splitter count.
        /// </summary>
        private Splitter FindRightSplitter(IWindow window)
        {
            // Return null if either input is null.
            if ( window == null )
            {
                return null;
            }

            // Find the position of th original window in this list
            int pos = _winList.IndexOf( window );

            // If there is no splitter at the position, there is no right splitter
            if ( pos >= _splitList.Count )
            {
                return null;
            }

            // We know that strictly speaking, the one at pos is our right splitter, but
            // as we remove/add them we should adjust, and so it's eaier to just find it.

            for ( int i = pos + 1; i < _winList.Count; ++i )
            {
                if ( _winList[i].Visible )
                {
                    return _splitList[i - 1];
                }
            }

            // This should never happen
            Debug.Assert( false, "Missing a right splitter" );
            return null;
        }

        /// <summary>
        /// Splits a change of affectedSpace, a fraction of the extent, between the visible children
        /// before index and those after it; the child at index itself is excluded. Only children
        /// that scale along the axis and sit above their minimum count as scaleable. If neither
        /// side has any, the change is split by the sides' total sizes. If only one side has some,
        /// that side takes all of it. Otherwise it is split by scaleable size. Example: 300
        /// scaleable on the left and 100 on the right sharing 0.2 give 0.15 and 0.05. An index
        /// equal to the child count puts every child on the left.
        /// </summary>
        private void FindSpaceSplitFactor( 
            int index, float affectedSpace, bool visibleChange, out float lhsFactor, out float rhsFactor )
        {
            int lhsSize = 0;
            int rhsSize = 0;

            int lhsScaleableSize = 0;
            int rhsScaleableSize = 0;
            for (int i=0; i<_winList.Count; ++i)
            {
                IWindow window = _winList[i];
                if ( window.Visible && i != index )
                {
                    if ( IsHorizontal )
                    {
                        if ( i < index )
                        {
                            lhsSize += window.Width;
                            if ( window.HorizontalScaleOnResize && window.Width > window.MinWidth )
                            {
                                lhsScaleableSize += window.Width;
                            }
                        }
                        else
                        {
                            rhsSize += window.Width;
                            if ( window.HorizontalScaleOnResize && window.Width > window.MinWidth )
                            {
                                rhsScaleableSize += window.Width;
                            }
                        }
                    }
                    else if ( IsVertical )
                    {
                        if ( i < index )
                        {
                            lhsSize += window.Height;
                            if ( window.VerticalScaleOnResize && window.Height > window.MinHeight )
                            {
                                lhsScaleableSize += window.Height;
                            }
                        }
                        else
                        {
                            rhsSize += window.Height;
                            if ( window.VerticalScaleOnResize && window.Height > window.MinHeight )
                            {
                                rhsScaleableSize += window.Height;
                            }
                        }
                    }
                }
            }

            // If we're making a visibility change, and one window is hiding, we want to make the windows
            // adjust for it's splitter's size, not only for its size.  We don't want to resize when given
            // 0 size, which we will get when making an invisible window visible, because we don't know
            // if it's going to be the LHS or RHS window in the adjusting.
            //
            // Note that once it's visible, the call to AdjustWindowSize will make sure the sizes are
            // all accounted for correctly.
            //
            if ( visibleChange )
            {
                // The splitter that appears or disappears with the child is the one behind it, or
                // the one in front when there is none behind. Its thickness is added as a
                // fraction, so a 4-pixel splitter in an 800-wide list adds 0.005.
                Splitter splitter = FindRightSplitter( _winList[index] ) ?? FindLeftSplitter( _winList[index] );
                if ( splitter != null )
                {
                    if ( IsHorizontal )
                    {
                        affectedSpace += (float)splitter.Thickness / (float)Width;
                    }
                    else if ( IsVertical )
                    {
                        affectedSpace += (float)splitter.Thickness / (float)Height;
                    }
                }
            }

            if ( lhsScaleableSize == 0 && rhsScaleableSize == 0 )
            {
                // We want to divid based on the percentage of the total space which each side takes.
                lhsFactor = (float)lhsSize / (float)( lhsSize + rhsSize ) * affectedSpace;
                rhsFactor = affectedSpace - lhsFactor;
            }
            else if ( lhsScaleableSize == 0 )
            {
                // We want to divid based on the percentage of the total space which each side takes.
                lhsFactor = 0f;
                rhsFactor = affectedSpace;
            }
            else if ( rhsScaleableSize == 0 )
            {
                // We want to divid based on the percentage of the total space which each side takes.
                lhsFactor = affectedSpace;
                rhsFactor = 0f;
            }
            else
            {
                // We want to divid based on the percentage of the total space which each side takes.
                lhsFactor = (float)lhsScaleableSize / (float)( lhsScaleableSize + rhsScaleableSize ) * affectedSpace;
                rhsFactor = affectedSpace - lhsFactor;
            }
        }

        private void AddToExistingWindow(Pane paneToAdd, Window foundWin)
        {
            throw new NotImplementedException( "Not implemented yet" );
        }

        /// <summary>
        /// Replaces foundWin with a new nested list at the same index and hands the Add on to that
        /// list. The nested list takes over foundWin's rectangle and holds foundWin as its only
        /// child. In its own Add it then adopts docLoc as its axis and splits foundWin inside it.
        /// _splitList here needs no change, because the number of children is unchanged and the new
        /// list takes foundWin's slot.
        /// </summary>
        private void InsertWindowList(Pane paneToAdd, Pane paneToSplit, WindowDockLocation docLoc, float splitPercent, Window foundWin)
        {
            // We're about to change the structure fo the layout, so we need to wipe out the current layout string.
            _winConfig = null;

            // Find the index of the Window
            int winIndex = _winList.IndexOf( foundWin );

            // Remove the Window
            _winList.RemoveAt( winIndex );
            foundWin.Parent = null;

            // Create a new list
            WindowList newList = new WindowList( this );

            // Give it the size of the finWindow origially
            newList.setRectangle( foundWin.X, foundWin.Y, foundWin.Width, foundWin.Height );

            // Add the found window
            newList._winList.Add( foundWin );
            foundWin.Parent = newList;

            // The child was put straight into _winList rather than through Add, so UpdateAll is
            // called here to place it inside the new list's bounds before the list is inserted
            // into this one.
            newList.UpdateAll();

            // Add the new list at the position
            _winList.Insert( winIndex, newList );

            // Add to the new list
            newList.Add( paneToAdd, paneToSplit, docLoc, splitPercent );
        }

        /// <summary>
        /// Splits foundWin into two children of this list along its axis, separated by a new
        /// visible splitter. The new pane goes before foundWin for Left or Top and after it
        /// otherwise. Either way it receives splitPercent of foundWin's length minus half a
        /// splitter, and foundWin keeps the rest. Example: 800 wide, 0.25 and a 4-pixel splitter
        /// give the new pane 200 - 2 = 198, the splitter 4 and foundWin 598, which add up to the
        /// original 800.
        /// </summary>
        private void SplitWindow(Pane paneToAdd, WindowDockLocation docLoc, float splitPercent, Window foundWin)
        {
            // We're about to change the structure fo the layout, so we need to wipe out the current layout string.
            _winConfig = null;

            // First we need to compute the size of the windows after splitting.
            // The first window(s) will have size splitPercent, with thickness amount missing to account for the splitter.

            // Find the index of the Window
            int winIndex = _winList.IndexOf( foundWin );

            Window win = new Window( paneToAdd );
            win.Parent = this;

            // Create and add the splitter
            Splitter splitter = new Splitter(this, IsHorizontal);
            splitter.Visible = true;

            // Add the new window
            if ( docLoc == WindowDockLocation.Left || docLoc == WindowDockLocation.Top )
            {
                _winList.Insert( winIndex, win );
            }
            else
            {
                _winList.Insert( winIndex + 1, win );
            }

            // Inserting at winIndex works for both sides. The pair now occupies winIndex and
            // winIndex + 1, so the splitter lands between them, and the splitters after it shift
            // by one just as the later children did.
            _splitList.Insert( winIndex, splitter );

            int winSize, windowOffset, leftOverSize;
            if ( IsHorizontal )
            {
                // Integer division halves the thickness, so with an odd thickness foundWin's
                // leftOverSize gives up the extra pixel.
                winSize = (int)( (float)foundWin.Width * splitPercent ) - splitter.Thickness / 2;
                leftOverSize = foundWin.Width - winSize - splitter.Thickness;
                windowOffset = foundWin.X;
            }
            else
            {
                winSize = (int)( (float)foundWin.Height * splitPercent ) - splitter.Thickness / 2;
                leftOverSize = foundWin.Height - winSize - splitter.Thickness;
                windowOffset = foundWin.Y;
            }

            // The pieces are laid from foundWin's original leading edge in visual order, each
            // starting where the previous one ended, with the cross axis taken from the list.
            if ( IsHorizontal )
            {
                // Adjust the size/position of the sub-windows
                if ( docLoc == WindowDockLocation.Left )
                {
                    win.setRectangle( windowOffset, _rect.Y, winSize, _rect.Height );
                    windowOffset = win.X + win.Width;

                    splitter.setRectangle( windowOffset, _rect.Y, splitter.Thickness, _rect.Height );
                    windowOffset = splitter.X + splitter.Width;

                    foundWin.setRectangle( windowOffset, _rect.Y, leftOverSize, _rect.Height );
                }
                else
                {
                    foundWin.setRectangle( windowOffset, _rect.Y, leftOverSize, _rect.Height );
                    windowOffset = foundWin.X + foundWin.Width;

                    splitter.setRectangle( windowOffset, _rect.Y, splitter.Thickness, _rect.Height );
                    windowOffset = splitter.X + splitter.Width;

                    win.setRectangle( windowOffset, _rect.Y, winSize, _rect.Height );
                }
            }
            else
            {
                // Adjust the size/position of the sub-windows
                if ( docLoc == WindowDockLocation.Top )
                {
                    win.setRectangle( _rect.X, windowOffset, _rect.Width, winSize );
                    windowOffset = win.Y + win.Height;

                    splitter.setRectangle( _rect.X, windowOffset, _rect.Width, splitter.Thickness );
                    windowOffset = splitter.Y + splitter.Height;

                    foundWin.setRectangle( _rect.X, windowOffset, _rect.Width, leftOverSize );
                }
                else
                {
                    foundWin.setRectangle( _rect.X, windowOffset, _rect.Width, leftOverSize );
                    windowOffset = foundWin.Y + foundWin.Height;

                    splitter.setRectangle( _rect.X, windowOffset, _rect.Width, splitter.Thickness );
                    windowOffset = splitter.Y + splitter.Height;

                    win.setRectangle( _rect.X, windowOffset, _rect.Width, winSize );
                }
            }
        }

        /// <summary>
        /// Search the layout to find the window associated with our pane.
        /// </summary>
        /// <param name="pane">A pane to find in the layout.</param>
        /// <param name="foundWindow">The window containing the pane is returned in this parameter.</param>
        /// <param name="containingWindowList">The WindowList containing the found window is returned in this parameter.</param>
        /// <returns></returns>
        internal bool Find( Pane pane, out Window foundWindow, out WindowList containingWindowList )
        {
            // Find the pane
            for ( int i = 0; i < _winList.Count; ++i )
            {
                // Searches depth first in child order, and the first Window whose Pane matches
                // wins. containingWindowList is the list that holds that Window directly, which is
                // this list only for a direct child.
                Window win = _winList[i] as Window;
                if ( win != null )
                {
                    if ( win.Pane == pane )
                    {
                        foundWindow = win;
                        containingWindowList = this;
                        return true;
                    }
                }
                else
                {
                    WindowList winList = _winList[i] as WindowList;
                    if ( winList != null && winList.Find( pane, out foundWindow, out containingWindowList ) )
                    {
                        return true;
                    }
                }
            }

            // Return null for the found window and containing window if we don't find it.
            foundWindow = null;
            containingWindowList = null;
            return false;
        }

        /// <summary>
        /// Search the layout to find the window list containing the given window list.
        /// </summary>
        /// <param name="windowListToFind">A window list to find in the layout.</param>
        /// <param name="containingWindowList">The WindowList containing the found window list is returned in this parameter.</param>
        /// <returns></returns>
        internal bool Find(WindowList windowListToFind, out WindowList containingWindowList)
        {
            // Find the pane
            for ( int i = 0; i < _winList.Count; ++i )
            {
                // Returns the direct parent of windowListToFind, searching only nested lists,
                // depth first. Hide and Show call it on their own _parent to get the list that
                // holds them.
                WindowList winList = _winList[i] as WindowList;
                if ( winList != null )
                {
                    if ( winList == windowListToFind )
                    {
                        containingWindowList = this;
                        return true;
                    }
                    else if ( winList.Find( windowListToFind, out containingWindowList ) )
                    {
                        return true;
                    }
                }
            }

            // Return null for the found window and containing window if we don't find it.
            containingWindowList = null;
            return false;
        }

        /// <summary>
        /// Search the layout to find if the window has any visible RHS children.
        /// </summary>
        /// <param name="window">A window to test in the layout.</param>
        /// <returns>True or false.</returns>
        internal bool HasAnyVisibleRHSChildren(IWindow window)
        {
            // Only Window arguments are examined. Once the given window is found, the answer is
            // true as soon as a later sibling is a visible WindowList; later Windows and hidden
            // lists are skipped. Non-Window arguments give false.
            bool foundWindow = false;

            // Find the window
            if ( window is Window )
            {
                for ( int i = 0; i < _winList.Count; ++i )
                {
                    if ( foundWindow )
                    {
                        WindowList winList = _winList[i] as WindowList;
                        if ( winList == null || !winList.Visible )
                        {
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    if ( _winList[i] == window )
                    {
                        foundWindow = true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hides a child of this list, records the size it should come back with, and gives its
        /// space to the visible neighbours; when no visible child is left, the whole list is hidden
        /// in its parent instead. Children already hidden or invisible are ignored. Example with
        /// scaling children A 0.5, B 0.3 and C 0.2: hiding A stores 0.5. Hiding B stores 0.3 and
        /// notes C's current 0.2. C then grows to fill the list, and hiding C stores the noted 0.2
        /// rather than its stretched size.
        /// </summary>
        internal void Hide(IWindow window)
        {
            // If the window is already hidden, we don't need to do a thing.
            if ( _hiddenWindowSize.ContainsKey( window ) )
            {
                return;
            }

            // If the window is not visble, there is nothing to hide.
            if ( !window.Visible )
            {
                return;
            }

            // Hide the window.
            window.Visible = false;

            // When we hide ALL windows, we want to keep track of the size we were before
            // hiding the last window.  As the windows are hiding, at each point we need to
            // keep track of the last one to hide so we can use it as the value to store in
            // _hiddenWindowSize, because we only want the last window's WindowSize
            // to be within it's _hiddenWindowVize.
            if ( _winList.Count == _hiddenWindowSize.Count + 2 )
            {
                // If this is the second-to-last window, then add the last visible one.
                _hiddenWindowSize.Add( window, GetSizeToHide( window ) );

                // Find the last visible window.
                for (int i = 0; i < _winList.Count; ++i )
                {
                    // The child being hidden is already marked invisible here, so the first
                    // visible child found is the one that will be left.
                    if ( _winList[i].Visible )
                    {
                        // The new size it takes up is the one to remember for the last
                        // window being hidden, which is this one.
                        // So store it
                        _lastVisibleWidnowSize = GetSizeToHide( _winList[i] );
                        break;
                    }
                }
            }
            else if ( _winList.Count == _hiddenWindowSize.Count + 1 )
            {
                // If we're hiding the last one, then use the last visible one we recorded.
                _hiddenWindowSize.Add( window, _lastVisibleWidnowSize );
            }
            else
            {
                // I the above cases don't apply, just keep going the way we are.
                _hiddenWindowSize.Add( window, GetSizeToHide( window ) );
            }

            // Every child is now hidden. The parent is looked up with Find from _parent and told
            // to hide this list, which also puts this list's size into the parent's
            // _hiddenWindowSize; the flag holds off the DEBUG checks meanwhile. A root list just
            // keeps its hidden children.
            if ( _winList.Count == _hiddenWindowSize.Count )
            {
                WindowList foundWinList;
                if ( _parent != null &&
                     _parent.Find( this, out foundWinList ) )
                {
                    // Only hide it if we're the last window.
                    _duringVisibleChange = true;
                    foundWinList.Hide( this );
                    _duringVisibleChange = false;
                }
            }
            else
            {
                // We're removing a window, so the remaining ones need to adjust to make room.
                float windowSize = GetPercentSize( window );

                // The child's rectangle is left as it was and its current share is handed out.
                // Passing hidingWindow as true makes FindSpaceSplitFactor also count the splitter
                // that disappears with it.
                RecyleSpaceForWindow( window, windowSize, true );
            }
        }

        /// <summary>
        /// Grows children to absorb affectedSize, a fraction of the extent freed by window.
        /// FindSpaceSplitFactor decides each side's part. On each side the pixels go to visible
        /// children that scale or sit below their minimum, in proportion to their current length.
        /// With a null window only the left side, up to the last visible child, is grown. When not
        /// hiding, AdjustWindowSize then fits window into the gap left between its neighbours.
        /// </summary>
        private void RecyleSpaceForWindow(IWindow window, float affectedSize, bool hidingWindow)
        {
            IWindow lhsWin = FindLHSVisibleWindow( window );
            IWindow rhsWin = FindRHSVisibleWindow( window );

            float lhsSplit, rhsSplit;
            // For a null window the index passed is the child count, so every child counts as
            // left-hand. The splitter thickness is added only when hiding and a visible neighbour
            // exists.
            FindSpaceSplitFactor(
                ( window == null ) ? _winList.Count : _winList.IndexOf( window ),
                affectedSize,
                hidingWindow && ( lhsWin != null || rhsWin != null ), 
                out lhsSplit, out rhsSplit );

            if ( lhsWin != null && lhsSplit > 0 )
            {
                if ( IsHorizontal )
                {
                    int widthToAdd = (int)Math.Round( (double)( lhsSplit * Width ) );
                    int windowWidthToAdd = 0;
                    int addedWidth = 0;

                    int lhsLimit = _winList.IndexOf( lhsWin );

                    // Find the total amount free to use to add from the left.
                    int scalableUnderarea = 0;
                    // Non-scaling children below their minimum also take part, so a squeezed child
                    // gets some space back.
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible && ( iwin.HorizontalScaleOnResize || iwin.Width < iwin.MinWidth ) )
                        {
                            scalableUnderarea += iwin.Width;
                        }
                    }

                    // Left-side children grow in order from index 0, and each shifts right by what
                    // the children before it gained. Example: 60 pixels over scaleable widths 100
                    // and 200 (300 in total) add 20 and 40, and the second child moves 20 to the
                    // right.
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.HorizontalScaleOnResize || iwin.Width < iwin.MinWidth )
                            {
                                windowWidthToAdd = (int)Math.Round( (double)( (float)( iwin.Width * widthToAdd ) / (float)scalableUnderarea ) );
                                int origWidth = iwin.Width;
                                iwin.setRectangle( iwin.X + addedWidth, Y, iwin.Width + windowWidthToAdd, Height );
                                // Measured from the width the child actually ended up with rather
                                // than the amount requested, so later children move by what was
                                // really added.
                                addedWidth += iwin.Width - origWidth;
                            }
                            else
                            {
                                iwin.setRectangle( iwin.X + addedWidth, Y, iwin.Width, Height );
                            }
                        }
                        else
                        {
                            // Hidden children keep their position and length and only take the
                            // list's cross-axis span.
                            iwin.setRectangle( iwin.X, Y, iwin.Width, Height );
                        }
                    }
                }
                else if ( IsVertical )
                {
                    // Vertical mirror of the left-side block above, using Y and heights.
                    int heightToAdd = (int)Math.Round( (double)( lhsSplit * Height ) );
                    int windowHeightToAdd = 0;
                    int addedHeight = 0;

                    int lhsLimit = _winList.IndexOf( lhsWin );

                    // Find the total amount free to use to add from the left.
                    int scalableUnderarea = 0;
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize || iwin.Height < iwin.MinHeight )
                            {
                                scalableUnderarea += iwin.Height;
                            }
                        }
                    }

                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize || iwin.Height < iwin.MinHeight )
                            {
                                windowHeightToAdd = (int)Math.Round( (double)( (float)( iwin.Height * heightToAdd ) / (float)scalableUnderarea ) );
                                int origHeight = iwin.Height;
                                iwin.setRectangle( X, iwin.Y + addedHeight, Width, iwin.Height + windowHeightToAdd );
                                addedHeight += iwin.Height - origHeight;
                            }
                            else
                            {
                                iwin.setRectangle( X, iwin.Y + addedHeight, Width, iwin.Height );
                            }
                        }
                        else
                        {
                            iwin.setRectangle( X, iwin.Y, Width, iwin.Height );
                        }
                    }
                }
            }

            // Right-side children grow while the far edge stays put. The first one moves back by
            // the whole amount into the freed space, and each later one moves back by what is
            // still unabsorbed. Example: 60 pixels over widths 100 and 200 move the first child
            // back 60 and grow it by 20, then move the second back 40 and grow it by 40, leaving
            // its far edge where it was.
            if ( rhsWin != null )
            {
                if ( IsHorizontal )
                {
                    int widthToAdd = (int)Math.Round( (double)( rhsSplit * Width ) );
                    int windowWidthToAdd = 0;
                    int subtractedWidth = widthToAdd;

                    int rhsLimit = _winList.IndexOf( rhsWin );

                    // Find the total amount free to use to add from the right.
                    int scalableUnderarea = 0;
                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.HorizontalScaleOnResize || iwin.Width < iwin.MinWidth )
                            {
                                scalableUnderarea += iwin.Width;
                            }
                        }
                    }

                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.HorizontalScaleOnResize || iwin.Width < iwin.MinWidth )
                            {
                                windowWidthToAdd = (int)Math.Round( (double)( (float)( iwin.Width * widthToAdd ) / (float)scalableUnderarea ) );
                                int origWidth = iwin.Width; 
                                iwin.setRectangle( iwin.X - subtractedWidth, Y, iwin.Width + windowWidthToAdd, Height );
                                subtractedWidth -= iwin.Width - origWidth;
                            }
                            else
                            {
                                iwin.setRectangle( iwin.X - subtractedWidth, Y, iwin.Width, Height );
                            }
                        }
                        else
                        {
                            iwin.setRectangle( iwin.X, Y, iwin.Width, Height );
                        }
                    }
                }
                else if ( IsVertical )
                {
                    // Vertical mirror of the right-side block above, using Y and heights.
                    int heightToAdd = (int)Math.Round( (double)( rhsSplit * Height ) );
                    int windowHeightToAdd = 0;
                    int subtractedHeight = heightToAdd;

                    int rhsLimit = _winList.IndexOf( rhsWin );

                    // Find the total amount free to use to add from the right.
                    int scalableUnderarea = 0;
                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize || iwin.Height < iwin.MinHeight )
                            {
                                scalableUnderarea += iwin.Height;
                            }
                        }
                    }

                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize || iwin.Height < iwin.MinHeight )
                            {
                                windowHeightToAdd = (int)Math.Round( (double)( (float)( iwin.Height * heightToAdd ) / (float)scalableUnderarea ) );
                                int origHeight = iwin.Height; 
                                iwin.setRectangle( X, iwin.Y - subtractedHeight, Width, iwin.Height + windowHeightToAdd );
                                subtractedHeight -= iwin.Height - origHeight;
                            }
                            else
                            {
                                iwin.setRectangle( X, iwin.Y - subtractedHeight, Width, iwin.Height );
                            }
                        }
                        else
                        {
                            iwin.setRectangle( X, iwin.Y, Width, iwin.Height );
                        }
                    }
                }
            }


            // While hiding, the hidden child keeps its old rectangle; otherwise its length is
            // derived again from the neighbours' new edges.
            if ( !hidingWindow && window != null )
            {
                AdjustWindowSize( window, lhsWin, rhsWin );
            }
        }

        /// <summary>
        /// Makes a hidden child visible again and takes space for it from its visible neighbours.
        /// If every child was hidden, the parent is first asked to show this list. The child asks
        /// for its stored share minus the part of the list that is already unused, capped so the
        /// other children keep their minimum.
        /// </summary>
        internal void Show(IWindow window)
        {
            // Don't show windows unless they were hidden previously.
            if ( !_hiddenWindowSize.ContainsKey( window ) )
            {
                return;
            }

            // Don't show windows that are already visibile
            if ( window.Visible )
            {
                return;
            }

            // When a window pane appears, we need to divide the remaining space among all the
            // windows, and far as:  the left and right side are concerned, the one that just pops
            // appears will be given a portion of the space based on the amount of space in each
            // of windows to the left and right of it in this layout.  So if the space is currently
            // divided among 5 window panes, with pane 3 appearing, space will be evenly divided
            // among panes 1 and 2 for the left side, which are less constrained than the right
            // side, which includes panes 3, 4, and 5.  If pane 3 is scalable, 50% of the space
            // will be added to it, and the remaining 50% will be divided among panes 4 and 5.
            if ( _hiddenWindowSize.Count == _winList.Count )
            {
                WindowList foundWinList;
                if ( _parent != null &&
                     _parent.Find( this, out foundWinList ) )
                {
                    // Only show it if all our windows were hidden.
                    _duringVisibleChange = true;
                    foundWinList.Show( this );
                    _duringVisibleChange = false;
                }
            }

            // We don't need the desired size as a percent, because we don't need to make that layout larger,
            // meaning it will use all the space available.
            float windowSize = GetPercentSize( _hiddenWindowSize[window] ) - UnusedSpace;

            // Example: a stored share of 0.3 with 0.05 of the list unused leaves 0.25 to take from
            // the neighbours. MinWidth is read while the child is still hidden, so it covers only
            // the others: in a 1000-wide list whose visible children and splitters need 800, the
            // request is capped at 0.2.
            if ( IsHorizontal )
            {
                windowSize = Math.Min( windowSize, 1 - (float)MinWidth / (float)Width );
            }
            else if ( IsVertical )
            {
                windowSize = Math.Min( windowSize, 1 - (float)MinHeight / (float)Height );
            }

            // Mark the pane as visible again.
            window.Visible = true;

            // Remove ourselves from the hidden windows list.
            _hiddenWindowSize.Remove( window );

            // Show the window and make necessary adjustments.
            AllocateSpaceForWindow( window, windowSize, true );
        }

        /// <summary>
        /// Fraction of the extent covered by neither a visible child nor a visible splitter. Lists
        /// that are not horizontal, Fill included, measure heights. The value goes negative when
        /// the children overrun the list.
        /// </summary>
        private float UnusedSpace
        {
            get
            {
                int actuallyTakenSpace = 0;
                foreach ( IWindow window in _winList )
                {
                    if ( window.Visible )
                    {
                        actuallyTakenSpace += ( IsHorizontal ) ? window.Width : window.Height;
                    }
                }
                foreach ( Splitter splitter in _splitList )
                {
                    if ( splitter.Visible )
                    {
                        actuallyTakenSpace += splitter.Thickness;
                    }
                }
                if ( !IsHorizontal )
                {
                    return (float)( Height - actuallyTakenSpace ) / (float)Height;
                }
                else
                {
                    return (float)( Width - actuallyTakenSpace ) / (float)Width;
                }
            }
        }

        /// <summary>
        /// Shrinks children to free newSpaceNeeded, a fraction of the extent, for window, or at the
        /// list's end when window is null, as setRectangle uses it when the list gets smaller.
        /// FindSpaceSplitFactor splits the amount between the sides. Each side first takes from
        /// children that scale and stand above their minimum, in proportion to their excess over
        /// that minimum. When the excess is smaller than the amount (allExtraed), the other
        /// children also give up pixels in proportion to their length. AdjustWindowSize then fits
        /// window into the gap.
        /// </summary>
        private void AllocateSpaceForWindow(IWindow window, float newSpaceNeeded, bool showingWindow)
        {
            IWindow lhsWin = FindLHSVisibleWindow( window );
            IWindow rhsWin = FindRHSVisibleWindow( window );


            float lhsSplit, rhsSplit;
            FindSpaceSplitFactor(
                ( window == null ) ? _winList.Count : _winList.IndexOf( window ),
                newSpaceNeeded,
                showingWindow && ( lhsWin != null || rhsWin != null ), 
                out lhsSplit, out rhsSplit );

            if ( lhsWin != null && lhsSplit > 0 )
            {
                if ( IsHorizontal )
                {
                    int widthToRemove = (int)Math.Round( (double)( lhsSplit * Width ) );
                    int windowWidthToRemove = 0;
                    int removedWidth = 0;

                    int lhsLimit = _winList.IndexOf( lhsWin );

                    // Find the total amount free to remove from the left.
                    int scalablePortion = 0;
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.HorizontalScaleOnResize && iwin.Width > iwin.MinWidth )
                            {
                                scalablePortion += iwin.Width - iwin.MinWidth;
                            }
                        }
                    }
                    // This should NEVER happen
                    if ( scalablePortion < 0 )
                    {
                        scalablePortion = 0;
                    }

                    // Example: removing 30 pixels from excesses of 40 and 20 (60 in total) takes
                    // 20 and 10, and allExtraed stays false.
                    bool allExtraed = scalablePortion < widthToRemove;
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.HorizontalScaleOnResize && iwin.Width > iwin.MinWidth )
                            {
                                windowWidthToRemove = (int)Math.Round( (double)( (float)( ( iwin.Width - iwin.MinWidth ) * widthToRemove ) / (float)scalablePortion ) );
                                int origWidth = iwin.Width;
                                // Left-side children pack toward the list's start: each moves back
                                // by what the children before it lost, which opens the gap next to
                                // window.
                                iwin.setRectangle( iwin.X - removedWidth, Y, iwin.Width - windowWidthToRemove, Height );
                                removedWidth += origWidth - iwin.Width;
                            }
                            else if ( allExtraed )
                            {
                                // Non-scaling children share the shortfall beyond the scaleable
                                // excess, in proportion to their length relative to the part of
                                // the list that is not scaleable excess.
                                windowWidthToRemove = (int)Math.Round( (double)( (float)( iwin.Width * ( widthToRemove - scalablePortion ) ) / (float)( Width - scalablePortion ) ) );
                                int origWidth = iwin.Width;
                                iwin.setRectangle( iwin.X - removedWidth, Y, iwin.Width - windowWidthToRemove, Height );
                                removedWidth += origWidth - iwin.Width;
                            }
                            else
                            {
                                if ( i == lhsLimit )
                                {
                                    // When the nearest left neighbour does not scale, it takes
                                    // whatever rounding left unremoved, so the side gives up the
                                    // full widthToRemove.
                                    iwin.setRectangle( iwin.X - removedWidth, Y, iwin.Width - ( widthToRemove - removedWidth ), Height );
                                }
                                else
                                {
                                    iwin.setRectangle( iwin.X - removedWidth, Y, iwin.Width, Height );
                                }
                            }
                        }
                        else
                        {
                            iwin.setRectangle( iwin.X, Y, iwin.Width, Height );
                        }
                    }
                }
                else if ( IsVertical )
                {
                    // Vertical mirror of the left-side removal above, using Y, heights and
                    // MinHeight.
                    int heightToRemove = (int)Math.Round( (double)( lhsSplit * Height ) );
                    int windowHeightToRemove = 0;
                    int removedHeight = 0;

                    int lhsLimit = _winList.IndexOf( lhsWin );

                    // Find the total amount free to remove from the left.
                    int scalablePortion = 0;
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize && iwin.Height > iwin.MinHeight )
                            {
                                scalablePortion += iwin.Height - iwin.MinHeight;
                            }
                        }
                    }
                    // This should NEVER happen
                    if ( scalablePortion < 0 )
                    {
                        scalablePortion = 0;
                    }

                    bool allExtraed = scalablePortion < heightToRemove;
                    for ( int i = 0; i <= lhsLimit; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize && iwin.Height > iwin.MinHeight )
                            {
                                windowHeightToRemove = (int)Math.Round( (double)( (float)( ( iwin.Height - iwin.MinHeight ) * heightToRemove ) / (float)scalablePortion ) );
                                int origHeight = iwin.Height;
                                iwin.setRectangle( X, iwin.Y - removedHeight, Width, iwin.Height - windowHeightToRemove );
                                removedHeight += origHeight - iwin.Height;
                            }
                            else if ( allExtraed )
                            {
                                windowHeightToRemove = (int)Math.Round( (double)( (float)( iwin.Height * ( heightToRemove - scalablePortion ) ) / (float)( Height - scalablePortion ) ) );
                                int origHeight = iwin.Height;
                                iwin.setRectangle( X, iwin.Y - removedHeight, Width, iwin.Height - windowHeightToRemove );
                                removedHeight += origHeight - iwin.Height;
                            }
                            else
                            {
                                if ( i == lhsLimit )
                                {
                                    iwin.setRectangle( X, iwin.Y - removedHeight, Width, iwin.Height - ( heightToRemove - removedHeight ) );
                                }
                                else
                                {
                                    iwin.setRectangle( X, iwin.Y - removedHeight, Width, iwin.Height );
                                }
                            }
                        }
                        else
                        {
                            iwin.setRectangle( X, iwin.Y, Width, iwin.Height );
                        }
                    }
                }
            }

            // For right-side children, removedWidth starts at the full amount. The first child's
            // near edge moves forward by all of it, and later children move by what the earlier
            // ones have not yet covered, which keeps the far edge where it was.
            if ( rhsWin != null && rhsSplit > 0 )
            {
                if ( IsHorizontal )
                {
                    int widthToRemove = (int)Math.Round( (double)( rhsSplit * Width ) );
                    int windowWidthToRemove = 0;
                    int removedWidth = widthToRemove;

                    int rhsLimit = _winList.IndexOf( rhsWin );

                    // Find the total amount free to remove from the right.
                    int scalablePortion = 0;

                    // We compute zeroLengthAfterRHSLimit so that we can tell when on the last iteration of the 
                    // loop below.  When there are no visible windows after the rhsLimit, the rhsLimit window
                    // will end up having 0 length, and the remaining space won't be corrected for.
                    int zeroLengthAfterRHSLimit = rhsLimit;
                    // zeroLengthAfterRHSLimit ends as rhsLimit plus the number of visible children
                    // from rhsLimit on. The loop below compares it with i to pick the non-scaling
                    // child that takes the rounding remainder.
                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            zeroLengthAfterRHSLimit++;

                            if ( iwin.HorizontalScaleOnResize && iwin.Width > iwin.MinWidth )
                            {
                                scalablePortion += iwin.Width - iwin.MinWidth;
                            }
                        }
                    }
                    // This should NEVER happen
                    if ( scalablePortion < 0 )
                    {
                        scalablePortion = 0;
                    }

                    bool allExtraed = scalablePortion < widthToRemove;
                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.HorizontalScaleOnResize && iwin.Width > iwin.MinWidth )
                            {
                                windowWidthToRemove = (int)Math.Round( (double)( (float)( ( iwin.Width - iwin.MinWidth ) * widthToRemove ) / (float)scalablePortion ) );
                                int origWidth = iwin.Width;
                                iwin.setRectangle( iwin.X + removedWidth, Y, iwin.Width - windowWidthToRemove, Height );
                                removedWidth -= origWidth - iwin.Width;
                            }
                            else if ( allExtraed )
                            {
                                windowWidthToRemove = (int)Math.Round( (double)( (float)( iwin.Width * ( widthToRemove - scalablePortion ) ) / (float)( Width - scalablePortion ) ) );
                                int origWidth = iwin.Width;
                                iwin.setRectangle( iwin.X + removedWidth, Y, iwin.Width - windowWidthToRemove, Height );
                                removedWidth -= origWidth - iwin.Width;
                            }
                            else
                            {
                                if ( i == zeroLengthAfterRHSLimit )
                                {
                                    iwin.setRectangle( iwin.X + removedWidth, Y, iwin.Width - ( widthToRemove - removedWidth ), Height );
                                }
                                else
                                {
                                    iwin.setRectangle( iwin.X + removedWidth, Y, iwin.Width, Height );
                                }
                            }
                        }
                        else
                        {
                            iwin.setRectangle( iwin.X, Y, iwin.Width, Height );
                        }
                    }
                }
                else if ( IsVertical )
                {
                    int heightToRemove = (int)Math.Round( (double)( rhsSplit * Height ) );
                    int windowHeightToRemove = 0;
                    int removedHeight = heightToRemove;

                    int rhsLimit = _winList.IndexOf( rhsWin );

                    // Find the total amount free to remove from the right.
                    int scalablePortion = 0;

                    // We compute zeroLengthAfterRHSLimit so that we can tell when on the last iteration of the 
                    // loop below.  When there are no visible windows after the rhsLimit, the rhsLimit window
                    // will end up having 0 length, and the remaining space won't be corrected for.
                    int zeroLengthAfterRHSLimit = rhsLimit;
                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            zeroLengthAfterRHSLimit++;

                            if ( iwin.VerticalScaleOnResize && iwin.Height > iwin.MinHeight )
                            {
                                scalablePortion += iwin.Height - iwin.MinHeight;
                            }
                        }
                    }
                    // This should NEVER happen
                    if ( scalablePortion < 0 )
                    {
                        scalablePortion = 0;
                    }

                    bool allExtraed = scalablePortion < heightToRemove;
                    for ( int i = rhsLimit; i < _winList.Count; ++i )
                    {
                        IWindow iwin = _winList[i];
                        if ( iwin.Visible )
                        {
                            if ( iwin.VerticalScaleOnResize && iwin.Height > iwin.MinHeight )
                            {
                                windowHeightToRemove = (int)Math.Round( (double)( (float)( ( iwin.Height - iwin.MinHeight ) * heightToRemove ) / (float)scalablePortion ) );
                                int origHeight = iwin.Height;
                                iwin.setRectangle( X, iwin.Y + removedHeight, Width, iwin.Height - windowHeightToRemove );
                                removedHeight -= origHeight - iwin.Height;
                            }
                            else if ( allExtraed )
                            {
                                windowHeightToRemove = (int)Math.Round( (double)( (float)( iwin.Height * ( heightToRemove - scalablePortion ) ) / (float)( Height - scalablePortion ) ) );
                                int origHeight = iwin.Height;
                                iwin.setRectangle( X, iwin.Y + removedHeight, Width, iwin.Height - windowHeightToRemove );
                                removedHeight -= origHeight - iwin.Height;
                            }
                            else
                            {
                                if ( i == zeroLengthAfterRHSLimit )
                                {
                                    iwin.setRectangle( X, iwin.Y + removedHeight, Width, iwin.Height - ( heightToRemove - removedHeight ) );
                                }
                                else
                                {
                                    iwin.setRectangle( X, iwin.Y + removedHeight, Width, iwin.Height );
                                }
                            }
                        }
                        else
                        {
                            iwin.setRectangle( X, iwin.Y, Width, iwin.Height );
                        }
                    }
                }
            }

            // Show marks the child visible before calling here, so FindRightSplitter(lhsWin) in
            // AdjustWindowSize returns the splitter just in front of it.
            if ( window != null )
            {
                AdjustWindowSize( window, lhsWin, rhsWin );
            }
        }

        /// <summary>
        /// Sets window's rectangle to the gap between its visible neighbours. It starts one
        /// splitter past the left neighbour's trailing edge and ends one splitter before the right
        /// neighbour, or at the list's edge where there is no neighbour. Example: a left neighbour
        /// at 0 with width 300, a right neighbour at 604 and 4-pixel splitters give X 304 and width
        /// 296. With no neighbours, or in a Fill list, the window takes the list's whole rectangle.
        /// The cross axis is copied from a neighbour.
        /// </summary>
        private void AdjustWindowSize(IWindow window, IWindow lhsWin, IWindow rhsWin)
        {
            // Determine where the window should fit on the lhs and rhs window sides
            int newX = X;
            int newY = Y;
            int newWidth = Width;
            int newHeight = Height;

            // The splitter after the left neighbour is the one in front of window; the splitter
            // after window is the one in front of the right neighbour.
            Splitter lhsSplitter = FindRightSplitter( lhsWin );
            Splitter rhsSplitter = FindRightSplitter( window );

            if ( IsHorizontal )
            {
                if ( lhsWin != null && rhsWin != null )
                {
                    newX = lhsWin.X + lhsWin.Width + lhsSplitter.Thickness;
                    newY = lhsWin.Y;
                    newWidth = rhsWin.X - rhsSplitter.Thickness - newX;
                    newHeight = lhsWin.Height;
                }
                else if ( lhsWin != null )
                {
                    newX = lhsWin.X + lhsWin.Width + lhsSplitter.Thickness;
                    newY = lhsWin.Y;
                    // Without a right neighbour the window runs to the list's far edge, measured
                    // from the list's origin.
                    newWidth = X + Width - newX;
                    newHeight = lhsWin.Height;
                }
                else if ( rhsWin != null )
                {
                    newX = X;
                    newY = rhsWin.Y;
                    newWidth = rhsWin.X - rhsSplitter.Thickness - newX;
                    newHeight = rhsWin.Height;
                }
            }
            else if ( IsVertical )
            {
                if ( lhsWin != null && rhsWin != null )
                {
                    newX = lhsWin.X;
                    newY = lhsWin.Y + lhsWin.Height + lhsSplitter.Thickness;
                    newWidth = lhsWin.Width;
                    newHeight = rhsWin.Y - rhsSplitter.Thickness - newY;
                }
                else if ( lhsWin != null )
                {
                    newX = lhsWin.X;
                    newY = lhsWin.Y + lhsWin.Height + lhsSplitter.Thickness;
                    newWidth = lhsWin.Width;
                    newHeight = Y + Height - newY;
                }
                else if ( rhsWin != null )
                {
                    newX = rhsWin.X;
                    newY = Y;
                    newWidth = rhsWin.Width;
                    newHeight = rhsWin.Y - rhsSplitter.Thickness - newY;
                }
            }

            window.setRectangle( newX, newY, newWidth, newHeight );
        }

        /// <summary>
        /// Reflows the tree: nested lists first, then this list's splitter visibilities, then each
        /// visible child placed end to end from the list's origin with its splitter after it.
        /// Example, horizontal at X 0 with A 200 wide, B hidden, C 300 wide and 4-pixel splitters:
        /// A goes at 0, splitter 0 at 200 and C at 204. B and splitter 1 stay where they were, and
        /// splitter 1 is hidden. Fill lists give each visible child the whole rectangle.
        /// </summary>
        internal void UpdateAll()
        {
            // Process the children first so that they compute their own sizes
            foreach ( IWindow win in _winList )
            {
                WindowList winList = win as WindowList;
                if ( winList != null )
                {
                    winList.UpdateAll();
                }
            }

            // Update our splitters first
            UpdateSplitterVisibilities();

            // Repositione the client windows
            int newPos = IsHorizontal ? X : Y;

            for ( int i = 0; i < _winList.Count; ++i )
            {
                IWindow win = _winList[i];
                if ( win.Visible )
                {
                    if ( IsHorizontal )
                    {
                        // setRectangle is called only when the position or cross-axis span
                        // differs, so children already in place are not resized again and nested
                        // lists do not re-run their own redistribution.
                        if ( win.X != newPos || win.Height != Height )
                        {
                            win.setRectangle( newPos, Y, win.Width, Height );
                        }

                        newPos += win.Width;

                        if ( i < _splitList.Count )
                        {
                            _splitList[i].setRectangle( newPos, Y, _splitList[i].Thickness, Height );
                        }
                    }
                    else if ( IsVertical )
                    {
                        if ( win.Y != newPos || win.Width != Width )
                        {
                            win.setRectangle( X, newPos, Width, win.Height );
                        }

                        newPos += win.Height;

                        if ( i < _splitList.Count )
                        {
                            _splitList[i].setRectangle( X, newPos, Width, _splitList[i].Thickness );
                        }
                    }
                    else
                    {
                        win.setRectangle( X, Y, Width, Height );
                    }

                    if ( i < _splitList.Count )
                    {
                        newPos += _splitList[i].Thickness;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the splitter after each visible child that has another visible child somewhere
        /// after it and hides the rest, including those behind hidden children and every splitter
        /// after the last visible child. It returns how many splitters were made visible. Example:
        /// with A visible, B hidden and C visible, splitter 0 is shown, splitter 1 is hidden and
        /// the result is 1.
        /// </summary>
        internal int UpdateSplitterVisibilities()
        {
            int visibleCount = 0;

            for ( int i = 0; i < _winList.Count; ++i )
            {
                if ( _winList[i].Visible )
                {
                    // Now figure out whether this window has any other windows after it that are visible.
                    bool findSplitter = false;
                    int j;
                    for ( j = i + 1; j < _winList.Count; ++j )
                    {
                        if ( _winList[j].Visible )
                        {
                            visibleCount++;
                            findSplitter = true;
                            break;
                        }
                    }
                    // No test for i since it can't be since _winList[i] is visible.

                    if ( i < _splitList.Count )
                    {
                        _splitList[i].Visible = findSplitter;
                    }

                    // Hidden children between i and the next visible child j lose their splitters,
                    // so only one bar separates i and j.
                    for ( int k = i + 1; k < j; ++k )
                    {
                        if ( k < _splitList.Count )
                        {
                            _splitList[k].Visible = false;
                        }
                    }

                    // If this is the last visible one, then we don't need to look at any of the remainders.
                    if ( !findSplitter )
                    {
                        // After the last visible child the inner search ran to the end, so the
                        // loop above has already hidden every remaining splitter and nothing is
                        // left to visit.
                        break;
                    }
                    else
                    {
                        // Otherwise adjust to continue where we left off.
                        i = j - 1;
                    }
                }
                else if ( i < _splitList.Count )
                {
                    // Splitters after leading hidden children are hidden as well.
                    _splitList[i].Visible = false;
                }
            }

            return visibleCount;
        }

        /// <summary>
        /// Pushes the flag to every splitter in this list and, recursively, to those of every
        /// nested list.
        /// </summary>
        internal bool ResizingEnabled
        {
            set
            {
                foreach ( Splitter s in _splitList )
                {
                    s.ParentEnabled = value;
                }
                foreach ( IWindow iwin in _winList )
                {
                    if ( iwin is WindowList )
                    {
                        ( iwin as WindowList ).ResizingEnabled = value;
                    }
                }
            }
        }

        public int X
        {
            get
            {
                return _rect.X;
            }
        }
        public int Y
        {
            get
            {
                return _rect.Y;
            }
        }
        public int Width
        {
            get
            {
                return _rect.Width;
            }
        }
        public int Height
        {
            get
            {
                return _rect.Height;
            }
        }

        /// <summary>
        /// A plain flag that does not touch children. Hide and Show in the parent list set it
        /// through IWindow.Visible, which is how a list whose children have all hidden becomes
        /// hidden.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// Marked Conditional("DEBUG"), so calls to it only run in builds that define DEBUG. It
        /// returns at once while _duringVisibleChange is set.
        /// </summary>
        [Conditional( "DEBUG" )]
        internal void CheckVisibleSanity()
        {
            if ( _duringVisibleChange )
            {
                return;
            }

            bool windowVisible = false;
            foreach ( IWindow win in _winList )
            {
                Window window = win as Window;

                if ( win.Visible )
                {
                    windowVisible = true;
                }
            }

            if ( _winList.Count > 0 )
            {
                int vis = 0;
                foreach ( Splitter sptr in _splitList )
                {
                    if ( sptr.Visible )
                    {
                        vis++;
                    }
                }
            }
        }

        [Conditional( "DEBUG" )]
        internal void CheckSizeSanity()
        {
            if ( _duringVisibleChange )
            {
                return;
            }

            if ( Width <= 0 || Height <= 0 )
            {
                return;
            }

            int total = 0;
            foreach ( IWindow win in _winList )
            {
                if ( IsHorizontal )
                {
                    if ( win.Visible  )
                    {
                        total += win.Width;
                    }
                }
                else
                {
                    if ( win.Visible )
                    {
                        total += win.Height;
                    }
                }
            }
            foreach ( Splitter splitter in _splitList )
            {
                if ( splitter.Visible)
                {
                    total += splitter.Thickness;
                }
            }
        }

        /// <summary>
        /// Looks only at direct Window children; panes inside a nested list do not count.
        /// </summary>
        internal bool SizingPerSubLayout
        {
            get
            {
                foreach ( IWindow win in _winList )
                {
                    if ( win is Window && ( win as Window ).Pane.MaintainSizePerSubLayout )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// When we're getting the controls, some windows might be docked and others not.  We need to
        /// test that identify that pane is actually docked before getting the controls from it.
        /// </summary>
        public Window.WindowVisibility CurrentVisibility
        {
            // Reports only Docked or Closed, following Visible.
            get
            {
                if ( Visible )
                {
                    return Window.WindowVisibility.Docked;
                }
                else
                {
                    return Window.WindowVisibility.Closed;
                }
            }
        }

        /// <summary>
        /// Flattens the tree into the controls to host, depth first in child order. Each docked
        /// pane adds its header, if any, and then its active control; nested lists add their
        /// controls in place; and splitter i follows child i whatever its visibility. Panes in any
        /// other state add nothing, though their splitters still do.
        /// </summary>
        public List<Melmedex.UI.Toolkit.Control> GetControls()
        {
            List<Melmedex.UI.Toolkit.Control> allChildren = new List<Melmedex.UI.Toolkit.Control>();
            for ( int i = 0; i < _winList.Count; ++i )
            {
                Window win = _winList[i] as Window;
                if ( win != null )
                {
                    if ( win.Pane.ActiveState is DockedPaneState )
                    {
                        // Add the header for the window, if there is one.
                        if ( win.Pane.Header != null )
                        {
                            allChildren.Add( win.Pane.Header );
                        }

                        // Add the window's control (if there is one) as well.
                        Control childControl = win.Pane.ActiveControl;
                        if ( childControl != null )
                        {
                            allChildren.Add( childControl );
                        }
                    }
                }
                else
                {
                    WindowList winList = _winList[i] as WindowList;
                    if ( winList != null )
                    {
                        allChildren.AddRange( winList.GetControls() );
                    }
                }

                if ( i < _splitList.Count )
                {
                    allChildren.Add( _splitList[i] );
                }
            }

            return allChildren;
        }

        public void Restore()
        {
            // The whole restore is skipped, and no child is touched, while the root layout has
            // control updates disabled.
            if ( !Layout.EnableControlUpdate )
            {
                return;
            }

            foreach ( IWindow win in _winList )
            {
                // restore the window's visibility
                win.Restore();

                Window rwin = ( win as Window );
                if ( rwin != null && rwin.Pane != null && ( rwin.Pane.ActiveState is DockedPaneState ) )
                {
                    // For docked panes the pane state's visibility is copied from the window's, so
                    // the two agree after restoring.
                    rwin.Pane.ActiveState.Visible = win.Visible;
                }
            }

            UpdateControls();
        }

        /// <summary>
        /// Recursive; children are updated before this list's splitters.
        /// </summary>
        internal void UpdateControls()
        {
            foreach ( IWindow win in _winList )
            {
                if ( win is WindowList )
                    ( win as WindowList ).UpdateControls();
                else
                    ( win as Window ).UpdateControls();
            }

            foreach ( Splitter split in _splitList )
                split.UpdateControl();
        }

        /// <summary>
        /// Index -1 makes the helper cover every child, so this is the minimum for the whole list.
        /// </summary>
        public int MinWidth
        {
            get
            {
                return GetMinWidthAfterWindow( -1 );
            }
        }

        public int MinHeight
        { 
            get
            {
                return GetMinHeightAfterWindow( -1 );
            }
        }

        public bool InActiveLayout
        {
            get
            {
                return _isActive;
            }
            set
            {
                // The flag is stored and pushed down to every child, and nested lists pass it on
                // to theirs.
                _isActive = value;
                foreach ( IWindow win in _winList )
                {
                    win.InActiveLayout = value;
                }
            }
        }

        /// <summary>
        /// True when at least one child is a non-client pane and all children but one are. Example:
        /// a toolbar pane, a main pane and a status pane, with the outer two non-client, give 2 ==
        /// 3 - 1. Such a list writes no record of its own; its size is rebuilt from the client
        /// child plus the non-client panes.
        /// </summary>
        private bool HasSingleClientAreaWindow
        {
            get
            {
                int nonClientFound = 0;
                foreach (IWindow win in _winList)
                {
                    if ( win is Window && ( win as Window).Pane.IsNonClientPane)
                    {
                        ++nonClientFound;
                    }
                }

                if ( nonClientFound == 0 )
                {
                    return false;
                }
                else
                {
                    return nonClientFound == _winList.Count - 1;
                }
            }
        }

        /// <summary>
        /// Returns the last child that is not a non-client Window, which may be a nested list, or
        /// null if every child is non-client.
        /// </summary>
        private IWindow ClientAreaWindow
        {
            get
            {
                int nonClientFound = 0;
                IWindow clientWin = null;
                foreach ( IWindow win in _winList )
                {
                    if ( win is Window && (win as Window).Pane.IsNonClientPane )
                    {
                        ++nonClientFound;
                    }
                    else
                    {
                        clientWin = win;
                    }
                }

                return clientWin;
            }
        }

        /// <summary>
        /// Sum of the preferred widths (horizontal list) or heights (otherwise) of visible
        /// non-client panes that have an active control. The restore code adds it to the client's
        /// size to get the list's size.
        /// </summary>
        private int GetNonClientSize()
        {
            int totalNonClientSize = 0;
            foreach ( IWindow win in _winList )
            {
                if ( win is Window && win.Visible && ( win as Window ).Pane.IsNonClientPane )
                {
                    if ( ( win as Window ).Pane.ActiveControl != null )
                    {
                        totalNonClientSize += IsHorizontal ?
                            ( win as Window ).Pane.ActiveControl.PreferredSize.Width : ( win as Window ).Pane.ActiveControl.PreferredSize.Height;
                    }
                }
            }
            return totalNonClientSize;
        }

        /// <summary>
        /// Serialises this list and its subtree as '$'-prefixed fields, depth first, in the order
        /// RestoreFromState reads them. A list record is written unless the list has a single
        /// client area window. It holds docking, visibility, X, Y, width, height and the share in
        /// the parent: the current share when visible, the stored hidden size when not, and -1 at
        /// the root. Each client pane record holds name, visibility, X, Y, width, height, share or
        /// hidden size, visible controls and active tab. Non-client panes write nothing, and nested
        /// lists are written in place.
        /// </summary>
        internal string CaptureStateObject()
        {
            StringBuilder stateStr = new StringBuilder();

            // If there is more than one window, then we don't want to capture this container
            // window sizes or visibilities, because they are dynamically generated by the
            // layout system to house the docked windows.

            if ( !HasSingleClientAreaWindow )
            {
                stateStr.Append( '$' ).Append( _docking.ToString() );
                stateStr.Append( '$' ).Append( _visible );
                stateStr.Append( '$' ).Append( _rect.X );
                stateStr.Append( '$' ).Append( _rect.Y );
                stateStr.Append( '$' ).Append( _rect.Width );
                stateStr.Append( '$' ).Append( _rect.Height );
                if ( _parent != null )
                {
                    if ( Visible )
                    {
                        // Fractions use the invariant culture, so their '.' decimal separator
                        // matches the InvariantCulture parsing in ParseStateForWindow.
                        stateStr.Append( '$' ).Append( _parent.GetPercentSize( this ).ToString( CultureInfo.InvariantCulture ) );
                    }
                    else
                    {
                        stateStr.Append( '$' ).Append( ( (double)_parent._hiddenWindowSize[this] ).ToString( CultureInfo.InvariantCulture ) );
                    }
                }
                else
                {
                    stateStr.Append( '$' ).Append( -1 );
                }
            }

            for ( int i = 0; i < _winList.Count; i++ )
            {
                IWindow win = _winList[i];
                if ( win is Window )
                {
                    // Non-client panes are left out, because on restore their size comes from
                    // their controls' preferred size.
                    if ( !( win as Window ).Pane.IsNonClientPane )
                    {
                        stateStr.Append( '$' ).Append( ( win as Window ).Pane.Name );
                        stateStr.Append( '$' ).Append( ( win as Window ).PaneVisibility.ToString() );
                        stateStr.Append( '$' ).Append( win.X );
                        stateStr.Append( '$' ).Append( win.Y );
                        // Along the axis a scaling pane writes its share (0 to 1) instead of
                        // pixels. ParseStateForWindow turns any value of 1 or less back into
                        // pixels of the current extent, so 0.25 stored from an 800-wide list
                        // restores as 250 in a 1000-wide one. The cross axis is written in pixels.
                        if ( IsHorizontal && win.HorizontalScaleOnResize )
                        {
                            stateStr.Append( '$' ).Append( GetPercentSize( win ).ToString( CultureInfo.InvariantCulture ) );
                        }
                        else
                        {
                            stateStr.Append( '$' ).Append( win.Width );
                        }

                        if ( IsVertical && win.VerticalScaleOnResize )
                        {
                            stateStr.Append( '$' ).Append( GetPercentSize( win ).ToString( CultureInfo.InvariantCulture ) );
                        }
                        else
                        {
                            stateStr.Append( '$' ).Append( win.Height );
                        }

                        // Hidden panes write the size kept when they were hidden; visible ones
                        // write their current share.
                        if ( !win.Visible )
                        {
                            stateStr.Append( '$' ).Append( _hiddenWindowSize[win].ToString( CultureInfo.InvariantCulture ) );
                        }
                        else
                        {
                            stateStr.Append( '$' ).Append( GetPercentSize( win ).ToString( CultureInfo.InvariantCulture ) );
                        }
                        // Closed panes write an empty control list. On restore, a pane with
                        // several controls then falls back to its current VisibleControls.
                        if ( ( win as Window ).PaneVisibility != Window.WindowVisibility.Closed )
                        {
                            stateStr.Append( '$' ).Append( ( win as Window ).Pane.VisibleControls );
                        }
                        else
                        {
                            stateStr.Append( '$' ).Append( String.Empty );
                        }

                        stateStr.Append( '$' ).Append( ( win as Window ).Pane.ActiveTabIndex );
                    }
                }
                else 
                {
                    WindowList winList = win as WindowList;
                    if ( winList != null )
                    {
                        // Nested records follow inline with nothing but their own leading '$', so
                        // position in the string is all that ties a record to its list.
                        stateStr.Append( winList.CaptureStateObject() );
                    }
                }
            }

            return stateStr.ToString();
        }

        // This is really the main worker function, where ReatoreFromState dispatches, so other
        // components can override without worrying about the dispatching.
        internal bool RestoreFromState( string state, bool fullRestore, bool localPanesOnly )
        {
            // Runs two passes over the same string from position 0: the first restores structure
            // and visibility, and the second restores sizes once every pane is in its final state.
            // A full restore forces localPanesOnly off. Any exception during parsing or applying
            // returns false, and changes made before it stay in place.
            int pos = 0;
            if ( fullRestore )
            {
                localPanesOnly = false;
            }

            try
            {
                RestoreFromState( state, fullRestore, localPanesOnly, ref pos );

                // pos is reset so the size pass reads the records from the start again.
                pos = 0;
                RestoreSizeFromState( state, fullRestore, localPanesOnly, ref pos );
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// First pass. pos sits on the '$' that opens the next record and is advanced by
        /// ParseStateForWindow, so this list, its client panes and its nested lists read their
        /// records in exactly the order CaptureStateObject wrote them.
        /// </summary>
        private void RestoreFromState(string state, bool fullRestore, bool localPanesOnly, ref int pos)
        {
            if ( fullRestore )
            {
                localPanesOnly = false;
            }

            // The first window stuff never appears in the layout, since the
            // sizes are dynamically computed for it, based on what's in it.
            bool priorVisibilityForWindowList = Visible;
            int xForWindow = 0;
            int yForWindow = 0;
            int widthForWindow = 0;
            int heightForWindow = 0;
            float hiddenSize = 0;
            string visibleControls = string.Empty;
            Window.WindowVisibility priorVisibilityForWindow = Window.WindowVisibility.Docked;
            int activeTabIndex = 0;

            // A single-client list wrote no record, so its rectangle is built from the client's
            // record instead. That record is only peeked at: the return value is dropped and pos
            // stays put, so the loop below parses it again for the child itself.
            if ( HasSingleClientAreaWindow )
            {
                ParseStateForWindow(ClientAreaWindow, state, pos, ref priorVisibilityForWindowList, 
                    ref priorVisibilityForWindow, 
                    ref xForWindow, ref yForWindow, 
                    ref widthForWindow, ref heightForWindow, ref hiddenSize, ref visibleControls, ref activeTabIndex);

                // The parsed X and Y belong to the client pane, so they are replaced by the
                // parent's origin (0,0 at the root), and the length along the axis adds the
                // non-client panes' preferred sizes.
                xForWindow = ( _parent == null ) ? 0 : _parent.X;
                yForWindow = ( _parent == null ) ? 0 : _parent.Y;
                if ( IsHorizontal )
                {
                    widthForWindow += GetNonClientSize();
                }
                else
                {
                    heightForWindow += GetNonClientSize();
                }
            }
            else
            {
                pos = ParseStateForWindow( this, state, pos,
                    ref priorVisibilityForWindowList, 
                    ref priorVisibilityForWindow,
                    ref xForWindow, ref yForWindow,
                    ref widthForWindow, ref heightForWindow,
                    ref hiddenSize, ref visibleControls, ref activeTabIndex );
            }

            // A full restore applies the stored rectangle and, for a hidden list, puts its stored
            // size into the parent's hidden-size table.
            if ( fullRestore )
            {
                if ( !Visible && _parent != null )
                {
                    _parent._hiddenWindowSize[this] = hiddenSize;
                }

                // setRectangle runs the whole-list redistribution and UpdateAll, so the children
                // are reflowed before their own records are applied below.
                setRectangle( xForWindow, yForWindow, widthForWindow, heightForWindow );
            }
            else if ( Visible & localPanesOnly && SizingPerSubLayout && _parent != null )
            {
                // Local restore of a visible list holding a pane sized per sub-layout: the list's
                // share in its parent is moved to the stored one by growing or shrinking it
                // through the parent. For example, 0.2 now and 0.3 stored allocates 0.1.
                float settingsSize = _parent.GetPercentSize( this );
                float actualPaneSize = GetPercentSize( hiddenSize );

                if ( actualPaneSize > settingsSize )
                {
                    _parent.AllocateSpaceForWindow( this, actualPaneSize - settingsSize, false );
                }
                else if ( actualPaneSize < settingsSize )
                {
                    _parent.RecyleSpaceForWindow( this, settingsSize - actualPaneSize, false );
                }
            }

            // Non-client panes have no record. Their visible share is added up and subtracted from
            // the desired share passed for each later client pane.
            float percentConsumed = 0.0f;
            for ( int i = 0; i < _winList.Count; ++i )
            {
                IWindow win = _winList[i];
                if ( win is Window )
                {
                    if ( ( win as Window ).Pane.IsNonClientPane )
                    {
                        if ( win.Visible )
                        {
                            percentConsumed += GetPercentSize( win );
                        }
                    }
                    else
                    {
                        pos = ParseStateForWindow( win, state, pos,
                            ref priorVisibilityForWindowList, 
                            ref priorVisibilityForWindow,
                            ref xForWindow, ref yForWindow,
                            ref widthForWindow, ref heightForWindow, ref hiddenSize, 
                            ref visibleControls, ref activeTabIndex );

                        // A pane hidden in a full restore whose stored state was not Docked keeps
                        // the stored size, so a later Show brings it back at that size.
                        if ( !win.Visible && fullRestore && priorVisibilityForWindow != Window.WindowVisibility.Docked )
                        {
                            _hiddenWindowSize[win] = hiddenSize;
                        }
                        float desiredSize = GetPercentSize( hiddenSize );
                        percentConsumed += RestoreSubWindowFromState(
                            win as Window, fullRestore, localPanesOnly, priorVisibilityForWindow, desiredSize - percentConsumed );

                        // For panes with several controls, the stored '|'-separated list is
                        // activated and the active control is chosen by tab index; an out-of-range
                        // index passes an empty name.
                        if ( ( win as Window ).Pane.ControlCount > 1 )
                        {
                            if ( String.IsNullOrEmpty( visibleControls ) )
                            {
                                visibleControls = ( win as Window ).Pane.VisibleControls;
                            }

                            string[] controlNames = visibleControls.Split( new char[] { '|' } );
                            string activeControl = ( controlNames.Length > activeTabIndex ) ? controlNames[activeTabIndex] : String.Empty;

                            ( win as Window ).Pane.ActivateControls( visibleControls, true, activeControl );
                        }

                        // Afterwards hidden panes keep the parsed size in _hiddenWindowSize and
                        // visible ones lose any stale entry, so Show and CaptureStateObject see
                        // the current state.
                        if ( !win.Visible )
                        {
                            _hiddenWindowSize[win] = hiddenSize;
                        }
                        else
                        {
                            if ( _hiddenWindowSize.ContainsKey( win ) )
                            {
                                _hiddenWindowSize.Remove( win );
                            }
                            if ( ( win as Window ).Pane.ActiveControl == null )
                            {
                                // If we have no client windows, then we need to make the pane go away.
                                // This can happen if we're restoring on a visible floating pane.
                                (win as Window).Pane.WindowManager.Hide( (win as Window).Pane );
                            }
                        }
                    }
                }
                else
                {
                    WindowList winList = win as WindowList;
                    if ( winList != null )
                    {
                        // The nested list reads its records from the shared pos, continuing depth
                        // first.
                        winList.RestoreFromState( state, fullRestore, localPanesOnly, ref pos );
                    }
                }
            }

            UpdateSplitterVisibilities();

            UpdateAll();
        }

        /// <summary>
        /// Second pass over the same records. Structure is settled, so it only reapplies rectangles
        /// (on a full restore) and shares. Non-client panes are sized to their active control's
        /// preferred size. Each visible client pane is resized toward its stored share with Docked
        /// passed as the prior state, so a docked pane is only resized.
        /// </summary>
        private void RestoreSizeFromState(string state, bool fullRestore, bool localPanesOnly, ref int pos)
        {
            if ( fullRestore )
            {
                localPanesOnly = false;
            }

            // The first window stuff never appears in the layout, since the
            // sizes are dynamically computed for it, based on what's in it.
            bool priorVisibilityForWindowList = Visible;
            int xForWindow = 0;
            int yForWindow = 0;
            int widthForWindow = 0;
            int heightForWindow = 0;
            float hiddenSize = 0;
            string visibleControls = string.Empty;
            Window.WindowVisibility priorVisibilityForWindow = Window.WindowVisibility.Docked;
            int activeTabIndex = 0;

            if ( HasSingleClientAreaWindow )
            {
                ParseStateForWindow(ClientAreaWindow, state, pos, ref priorVisibilityForWindowList, 
                    ref priorVisibilityForWindow, 
                    ref xForWindow, ref yForWindow, 
                    ref widthForWindow, ref heightForWindow, ref hiddenSize, ref visibleControls, ref activeTabIndex);

                xForWindow = ( _parent == null ) ? 0 : _parent.X;
                yForWindow = ( _parent == null ) ? 0 : _parent.Y;
                if ( IsHorizontal )
                {
                    widthForWindow += GetNonClientSize();
                }
                else
                {
                    heightForWindow += GetNonClientSize();
                }
            }
            else
            {
                pos = ParseStateForWindow( this, state, pos,
                    ref priorVisibilityForWindowList, 
                    ref priorVisibilityForWindow,
                    ref xForWindow, ref yForWindow,
                    ref widthForWindow, ref heightForWindow,
                    ref hiddenSize, ref visibleControls, ref activeTabIndex );
            }

            if ( fullRestore )
            {
                // Only a full restore moves the list; otherwise it keeps its current rectangle and
                // only its panes are resized within it.
                setRectangle( xForWindow, yForWindow, widthForWindow, heightForWindow );
            }

            float percentConsumed = 0.0f;
            for ( int i = 0; i < _winList.Count; ++i )
            {
                IWindow win = _winList[i];
                if ( win is Window )
                {
                    if ( ( win as Window ).Pane.IsNonClientPane )
                    {
                        if ( win.Visible )
                        {
                            // Update the pane size since it doesn't change.
                            if ( ( win as Window ).Pane.ActiveControl != null )
                            {
                                // The cross axis also comes from the preferred size here; the
                                // UpdateAll at the end forces it back to the list's span.
                                win.setRectangle( win.X, win.Y, ( win as Window ).Pane.ActiveControl.PreferredSize.Width, ( win as Window ).Pane.ActiveControl.PreferredSize.Height );
                            }
                        }
                    }
                    else
                    {
                        pos = ParseStateForWindow( win, state, pos,
                            ref priorVisibilityForWindowList, 
                            ref priorVisibilityForWindow,
                            ref xForWindow, ref yForWindow,
                            ref widthForWindow, ref heightForWindow, ref hiddenSize, 
                            ref visibleControls, ref activeTabIndex );

                        // Hidden panes are skipped here; their stored size was recorded in the
                        // first pass.
                        if ( win.Visible )
                        {
                            float desiredSize = GetPercentSize( hiddenSize );
                            percentConsumed += RestoreSubWindowFromState( 
                                win as Window, fullRestore, localPanesOnly, 
                                Window.WindowVisibility.Docked, 
                                desiredSize - percentConsumed );
                        }
                    }
                }
                else
                {
                    WindowList winList = win as WindowList;
                    if ( winList != null )
                    {
                        winList.RestoreSizeFromState( state, fullRestore, localPanesOnly, ref pos );
                    }
                }
            }

            UpdateAll();
        }

        /// <summary>
        /// Reads one record starting at the '$' at pos and returns the position of the '$' that
        /// opens the next record, or the string length at the end. The first field, a pane name or
        /// a docking value, is skipped unchecked, so records match children purely by position. A
        /// parse failure throws to the caller.
        /// </summary>
        private int ParseStateForWindow(IWindow window, string state, int pos, 
            ref bool visibleForWindowList, 
            ref Window.WindowVisibility priorVisibilityForWindow,
            ref int x, ref int y, ref int width, ref int height, 
            ref float hiddenSize, ref string visibleControls, ref int activeTabIndex)
        {
            // Find the next $, which separates the next variable.
            int newPos = state.IndexOf( '$', pos + 1 );
            pos = newPos;
            newPos = state.IndexOf( '$', pos + 1 );

            // The second field is the visibility: a bool for a list record and a WindowVisibility
            // name for a pane record.
            if ( window is WindowList )
            {
                visibleForWindowList = bool.Parse( state.Substring( pos + 1, newPos - pos - 1 ) );
            }
            else
            {
                priorVisibilityForWindow = (Window.WindowVisibility)Enum.Parse( typeof( Window.WindowVisibility ), state.Substring( pos + 1, newPos - pos - 1 ) );
            }
            pos = newPos;

            newPos = state.IndexOf( '$', pos + 1 );
            x = int.Parse( state.Substring( pos + 1, newPos - pos - 1 ) );
            pos = newPos;

            newPos = state.IndexOf( '$', pos + 1 );
            y = int.Parse( state.Substring( pos + 1, newPos - pos - 1 ) );
            pos = newPos;

            newPos = state.IndexOf( '$', pos + 1 );
            float parsedWidth = float.Parse( state.Substring( pos + 1, newPos - pos - 1 ), CultureInfo.InvariantCulture );
            width = (int)parsedWidth;
            // A width of 1 or less is a fraction and is multiplied by this list's current extent,
            // so 0.25 becomes 200 in an 800-wide list while 300 stays 300 pixels; the height below
            // works the same way.
            if ( parsedWidth <= 1 )
            {
                width = (int)( parsedWidth * Width );
            }
            pos = newPos;

            newPos = state.IndexOf( '$', pos + 1 );
            float parsedHeight = float.Parse( state.Substring( pos + 1, newPos - pos - 1 ), CultureInfo.InvariantCulture );
            height = (int)parsedHeight;
            if ( parsedHeight <= 1 )
            {
                height = (int)( parsedHeight * Height );
            }
            pos = newPos;

            // The $ after the hiden size might be missing if this is an entry for the last
            // stored state, which ended up being within a sub list.
            newPos = state.IndexOf( '$', pos + 1 );
            if ( newPos == -1 )
            {
                newPos = state.Length;
            }
            hiddenSize = float.Parse( state.Substring( pos + 1, newPos - pos - 1 ), CultureInfo.InvariantCulture );
            pos = newPos;

            if ( window is Window )
            {
                // The $ after the hiden size might be missing if this is an entry for the last
                // stored state, which ended up being within a sub list.
                newPos = state.IndexOf( '$', pos + 1 );
                if ( newPos == -1 )
                {
                    newPos = state.Length;
                }
                visibleControls = state.Substring( pos + 1, newPos - pos - 1 );
            }
            // For a list record newPos still marks the end of the size field, so the pane-only
            // fields are not consumed.
            pos = newPos;

            if ( window is Window )
            {
                // The $ after the hiden size might be missing if this is an entry for the last
                // stored state, which ended up being within a sub list.
                newPos = state.IndexOf( '$', pos + 1 );
                if ( newPos == -1 )
                {
                    newPos = state.Length;
                }
                activeTabIndex = int.Parse( state.Substring( pos + 1, newPos - pos - 1 ) );
            }
            pos = newPos;

            return pos;
        }

        /// <summary>
        /// Moves a pane from its current state (PaneVisibility) toward the stored priorVisibility
        /// through the WindowManager, then matches the list's cross-axis span. A local restore acts
        /// only on panes sized per sub-layout. Otherwise, panes not kept the same across all
        /// layouts follow the stored state, and a full restore also forces Closed and Docked panes
        /// into it. Docked panes that stay docked are grown or shrunk toward percentSize.
        /// </summary>
        private float RestoreSubWindowFromState(Window window, bool fullRestore, bool localPanesOnly, Window.WindowVisibility priorVisibility, float percentSize)
        {
            float percentConsumed = 0.0f;

            switch ( window.PaneVisibility )
            {
                case Window.WindowVisibility.Closed:
                    {
                        if ( localPanesOnly )
                        {
                            if ( window.Pane.MaintainSizePerSubLayout )
                            {
                                if ( priorVisibility == Window.WindowVisibility.Minimized )
                                {
                                    window.Pane.WindowManager.Dock( window.Pane );
                                }
                                else if ( priorVisibility == Window.WindowVisibility.Floating )
                                {
                                    window.Pane.WindowManager.ShowFloatingPane( window.Pane );
                                    window.Pane.WindowManager.FirePaneEvent( window.Pane, PaneEventArgs.ChangeType.Visibility );
                                }
                                else if ( priorVisibility == Window.WindowVisibility.Docked )
                                {
                                    if ( window.Pane.ActiveState is FloatingPaneState )
                                    {
                                        // If the pane wasn't supposed to be floating, undock it.
                                        window.Pane.WindowManager.Unfloat( window.Pane );
                                    }

                                    // The desired share goes into _hiddenWindowSize before the
                                    // pane is shown, because Show here takes both a child's size
                                    // and its permission to show from that entry; the same order
                                    // is used for full restores below.
                                    _hiddenWindowSize[window] = percentSize;
                                    window.Pane.WindowManager.Show( Layout, window.Pane ); // Show the pane since we're docked.
                                }
                            }
                        }
                        else if ( fullRestore || !window.Pane.MaintainVisibilityForAllLayouts )
                        {
                            if ( priorVisibility == Window.WindowVisibility.Docked )
                            {
                                _hiddenWindowSize[window] = percentSize;
                                window.Pane.WindowManager.Show( Layout, window.Pane ); // Show the pane since we're docked.

                                if ( window.Pane.ActiveState is FloatingPaneState )
                                {
                                    // If the pane wasn't supposed to be floating, undock it.
                                    window.Pane.WindowManager.Unfloat( window.Pane );
                                }
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Minimized )
                            {
                                window.Pane.WindowManager.Dock( window.Pane );
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Floating )
                            {
                                window.Pane.WindowManager.ShowFloatingPane( window.Pane );
                                window.Pane.WindowManager.FirePaneEvent( window.Pane, PaneEventArgs.ChangeType.Visibility );
                            }
                        }
                        break;
                    }
                case Window.WindowVisibility.Docked:
                    {
                        if ( localPanesOnly )
                        {
                            if ( window.Pane.MaintainSizePerSubLayout )
                            {
                                if ( priorVisibility == Window.WindowVisibility.Docked )
                                {
                                    // Make this local size match up, but don't resize the others on the assumption
                                    // that there is room.

                                    float lhs = GetPercentSize( window );
                                    float rhs = percentSize;

                                    // Example: with a current share of 0.2, a stored 0.3 allocates
                                    // 0.1 from the neighbours, while a stored 0.15 returns 0.05 to
                                    // them.
                                    if ( rhs > lhs )
                                    {
                                        AllocateSpaceForWindow( window, rhs - lhs, false );
                                    }
                                    else if ( rhs < lhs )
                                    {
                                        RecyleSpaceForWindow( window, lhs - rhs, false );
                                    }

                                    if ( priorVisibility != Window.WindowVisibility.Docked )
                                    {
                                        percentConsumed = GetPercentSize( window );
                                    }
                                }
                                else
                                {
                                    // Since it's not supposed to be docked, we then show it, moving it  to the docked 
                                    // state that the overall layout might have it set at.
                                    ProcessUnhandledVisibilityRestoreForDockedWindow( window, priorVisibility );
                                }
                            }
                            else if ( !window.Pane.MaintainVisibilityForAllLayouts )
                            {
                                // Since it's not supposed to be docked, we then show it, moving it  to the docked 
                                // state that the overall layout might have it set at.
                                ProcessUnhandledVisibilityRestoreForDockedWindow( window, priorVisibility );
                            }
                        }
                        else
                        {
                            // If we had stored our visibility, we want to adjust our window to what it was
                            // at the time we stored it.
                            if ( fullRestore )
                            {
                                // A full restore of a pane stored as Closed hides it even though
                                // it is docked now.
                                if ( priorVisibility == Window.WindowVisibility.Closed )
                                {
                                    window.Pane.WindowManager.Hide( Layout, window.Pane );
                                }
                            }
                            else if ( !window.Pane.MaintainVisibilityForAllLayouts )
                            {
                                // Since it's not supposed to be docked, we then show it, moving it  to the docked 
                                // state that the overall layout might have it set at.
                                ProcessUnhandledVisibilityRestoreForDockedWindow( window, priorVisibility );
                            }

                            // Update the sizes.
                            if ( window.Visible )
                            {
                                // Sizes are matched only for panes still visible after the state
                                // change above.
                                float lhs = GetPercentSize( window );
                                float rhs = percentSize;

                                if ( rhs > lhs )
                                {
                                    AllocateSpaceForWindow( window, rhs - lhs, false );
                                }
                                else if ( rhs < lhs )
                                {
                                    RecyleSpaceForWindow( window, lhs - rhs, false );
                                }
                            }
                        }
                        break;
                    }
                case Window.WindowVisibility.Minimized:
                    {
                        if ( localPanesOnly )
                        {
                            if ( window.Pane.MaintainSizePerSubLayout )
                            {
                                if ( priorVisibility == Window.WindowVisibility.Closed )
                                {
                                    window.Pane.WindowManager.Hide( Layout, window.Pane );
                                    if ( window.Pane.ActiveState is FloatingPaneState )
                                    {
                                        // If the pane wasn't supposed to be floating, undock it.
                                        window.Pane.WindowManager.Unfloat( window.Pane );
                                    }
                                }
                                else if ( priorVisibility == Window.WindowVisibility.Docked )
                                {
                                    window.Pane.WindowManager.UndockPane( window.Pane );
                                }
                                else if ( priorVisibility == Window.WindowVisibility.Floating )
                                {
                                    window.Pane.WindowManager.ShowFloatingPane( window.Pane );
                                    window.Pane.WindowManager.FirePaneEvent( window.Pane, PaneEventArgs.ChangeType.Visibility );
                                }
                            }
                        }
                        else if ( !window.Pane.MaintainVisibilityForAllLayouts )
                        {
                            // A stored Closed hides the pane and unfloats it if it is floating. A
                            // stored Docked calls UndockPane, a stored Minimized calls Dock, and a
                            // stored Floating shows it floating and raises a visibility event.
                            if ( priorVisibility == Window.WindowVisibility.Closed )
                            {
                                window.Pane.WindowManager.Hide( Layout, window.Pane );
                                if ( window.Pane.ActiveState is FloatingPaneState )
                                {
                                    // If the pane wasn't supposed to be floating, undock it.
                                    window.Pane.WindowManager.Unfloat( window.Pane );
                                }
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Docked )
                            {
                                window.Pane.WindowManager.UndockPane( window.Pane );
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Minimized )
                            {
                                window.Pane.WindowManager.Dock( window.Pane );
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Floating )
                            {
                                window.Pane.WindowManager.ShowFloatingPane( window.Pane );
                                window.Pane.WindowManager.FirePaneEvent( window.Pane, PaneEventArgs.ChangeType.Visibility );
                            }
                        }
                        break;
                    }
                case Window.WindowVisibility.Floating:
                    {
                        if ( localPanesOnly )
                        {
                            if ( window.Pane.MaintainSizePerSubLayout )
                            {
                                if ( priorVisibility == Window.WindowVisibility.Closed )
                                {
                                    window.Pane.WindowManager.Hide( Layout, window.Pane );
                                    window.Pane.WindowManager.Unfloat( window.Pane );
                                    window.Pane.WindowManager.Hide( Layout, window.Pane );
                                }
                                else if ( priorVisibility == Window.WindowVisibility.Docked )
                                {
                                    // Undock the pane
                                    window.Pane.WindowManager.Unfloat( window.Pane );
                                }
                                else if ( priorVisibility == Window.WindowVisibility.Minimized )
                                {
                                    window.Pane.WindowManager.Dock( window.Pane );
                                }
                            }
                        }
                        else if ( !window.Pane.MaintainVisibilityForAllLayouts )
                        {
                            if ( priorVisibility == Window.WindowVisibility.Closed )
                            {
                                window.Pane.WindowManager.Hide( Layout, window.Pane );
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Docked )
                            {
                                // Undock the pane
                                window.Pane.WindowManager.Unfloat( window.Pane );
                            }
                            else if ( priorVisibility == Window.WindowVisibility.Minimized )
                            {
                                window.Pane.WindowManager.Dock( window.Pane );
                            }
                        }
                        break;
                    }
            }

            // Whatever the state change, the pane is given the list's full cross-axis span if it
            // differs.
            if ( IsHorizontal )
            {
                if ( window.Height != Height ) 
                {
                    window.setRectangle( window.X, window.Y, window.Width, Height );
                }
            }
            else if ( IsVertical )
            {
                if ( window.Width != Width )
                {
                    window.setRectangle( window.X, window.Y, Width, window.Height );
                }
            }

            return percentConsumed;
        }

        /// <summary>
        /// Applies a stored non-docked state to a currently docked pane: Floating shows it
        /// floating, Minimized calls Dock, and Closed hides it. A stored Docked needs nothing.
        /// </summary>
        private void ProcessUnhandledVisibilityRestoreForDockedWindow(Window window, Window.WindowVisibility priorVisibility)
        {
            if ( priorVisibility == Window.WindowVisibility.Floating )
            {
                window.Pane.WindowManager.ShowFloatingPane( window.Pane );
            }
            else if ( priorVisibility == Window.WindowVisibility.Minimized )
            {
                window.Pane.WindowManager.Dock( window.Pane );
            }
            else if ( priorVisibility == Window.WindowVisibility.Closed )
            {
                window.Pane.WindowManager.Hide( Layout, window.Pane );
            }
        }

        /// <summary>
        /// The window's visibility is recorded, the holding list refreshes its splitters, and the
        /// window is hidden there so its neighbours take over its space. Unknown panes are ignored.
        /// </summary>
        internal void FloatPane(Pane paneToFloat)
        {
            Window win;
            WindowList winList;
            if ( Find( paneToFloat, out win, out winList ) )
            {
                _visibilityBeforeFloating[paneToFloat] = win.Visible;
                winList.UpdateSplitterVisibilities();
                winList.Hide( win );
            }
        }

        /// <summary>
        /// Brings a floated pane back only if it was visible when FloatPane ran on this same list;
        /// the entry is kept for later calls.
        /// </summary>
        internal void RestoreFloatingPane(Pane paneToRestore)
        {
            Window win;
            WindowList winList;
            if ( Find( paneToRestore, out win, out winList ) && _visibilityBeforeFloating.ContainsKey( paneToRestore ) && _visibilityBeforeFloating[paneToRestore] )
            {
                winList.UpdateSplitterVisibilities();
                winList.Show( win );
            }
        }

        /// <summary>
        /// Writes this list as subkey WindowList plus thisWinId under parentKey, each Window child
        /// as Window: plus its pane name, and each nested list recursively. Nested lists are
        /// numbered by child index, which counts Windows too, so a nested list at index 2 becomes
        /// WindowList2. Hidden sizes are stored as doubles when known; otherwise a message goes to
        /// the console.
        /// </summary>
        [Obsolete]
        internal void SaveToRegistryV1(RegistryKey parentKey, int thisWinId)
        {
            RegistryKey thisKey = parentKey.CreateSubKey( "WindowList" + thisWinId );
            thisKey.SetValue( "Docking", _docking.ToString() );
            thisKey.SetValue( "X", _rect.X );
            thisKey.SetValue( "Y", _rect.Y );
            thisKey.SetValue( "Width", _rect.Width );
            thisKey.SetValue( "Height", _rect.Height );
            thisKey.SetValue( "Visible", _visible );
            if ( _parent != null && !_visible )
            {
                if ( _parent._hiddenWindowSize.ContainsKey( this ) )
                {
                    thisKey.SetValue( "HiddenSize", (double)_parent._hiddenWindowSize[this] );
                }
                else
                {
                    Console.WriteLine( "Window list is not visible, but doesn't have its HiddenWindowSize recorded." );
                }
            }

            // Save all the children
            int winNum = 0;
            foreach ( IWindow iw in _winList )
            {
                Window win = iw as Window;
                if ( win != null )
                {
                    RegistryKey childKey = thisKey.CreateSubKey( "Window:" + win.Pane.Name );
                    childKey.SetValue( "Visible", iw.Visible );
                    childKey.SetValue( "X", iw.X );
                    childKey.SetValue( "Y", iw.Y );
                    childKey.SetValue( "Width", iw.Width );
                    childKey.SetValue( "Height", iw.Height );
                    if ( !iw.Visible )
                    {
                        if ( _hiddenWindowSize.ContainsKey( iw ) )
                        {
                            childKey.SetValue( "HiddenSize", (double)_hiddenWindowSize[iw] );
                        }
                        else
                        {
                            Console.WriteLine( "Window {0} is not visible, but doesn't have its HiddenWindowSize recorded.", win.Pane.Name );
                        }
                    }
                    childKey.Close();
                }
                else
                {
                    WindowList winList = iw as WindowList;
                    if ( winList != null )
                    {
                        winList.SaveToRegistryV1( thisKey, winNum );
                    }
                }

                winNum++;
            }

            thisKey.Close();
        }

        /// <summary>
        /// Reads what SaveToRegistryV1 wrote back into the existing tree without creating or
        /// removing children. Lists are matched by child index and windows by pane name, and
        /// windows with no subkey keep their current values. This list's hidden-size table is
        /// cleared and refilled from its hidden children, while its own hidden size goes into the
        /// parent's table.
        /// </summary>
        [Obsolete]
        internal void InitFromRegistryV1(RegistryKey parentKey, int thisWinId)
        {
            RegistryKey thisKey = parentKey.OpenSubKey( "WindowList" + thisWinId );
            _docking = (WindowDockLocation)Enum.Parse( typeof( WindowDockLocation ), thisKey.GetStringValue( "Docking" ) );
            int x = thisKey.GetInt32Value( "X" );
            int y = thisKey.GetInt32Value( "Y" );
            int width = thisKey.GetInt32Value( "Width" );
            int height = thisKey.GetInt32Value( "Height" );
            _rect = new Rectangle( x, y, width, height );
            _visible = thisKey.GetBoolValue( "Visible" );
            if ( _parent != null && !_visible )
            {
                _parent._hiddenWindowSize[this] = (float)thisKey.GetDoubleValue( "HiddenSize" );
            }
            _hiddenWindowSize.Clear();
            int winNum = 0;
            foreach ( IWindow iw in _winList )
            {
                Window win = iw as Window;
                if ( win != null )
                {
                    RegistryKey childKey = thisKey.TryOpenSubKey( "Window:" + win.Pane.Name );
                    if ( childKey != null )
                    {
                        iw.Visible = childKey.GetBoolValue( "Visible" );
                        x = childKey.GetInt32Value( "X" );
                        y = childKey.GetInt32Value( "Y" );
                        width = childKey.GetInt32Value( "Width" );
                        height = childKey.GetInt32Value( "Height" );
                        win.Parent = null;
                        iw.setRectangle( x, y, width, height );
                        win.Parent = this;
                        if ( !iw.Visible )
                        {
                            _hiddenWindowSize[iw] = (float)childKey.GetDoubleValue( "HiddenSize" );
                        }
                        childKey.Close();
                    }
                }
                else
                {
                    WindowList winList = iw as WindowList;
                    if ( winList != null )
                    {
                        winList.InitFromRegistryV1( thisKey, winNum );
                    }
                }

                winNum++;
            }
            thisKey.Close();
        }

        #region Obsolete
        
        /// <summary>
        /// Converts a position and a length given as fractions of the extent into a rectangle
        /// spanning the full cross axis. Example: a horizontal list at X 100 that is 800 wide turns
        /// 0.25 and 0.5 into X 300 and width 400. Fill lists return their own rectangle.
        /// </summary>
        [Obsolete]
        public Rectangle GetRectangleFromPercentPosAndSize(float percentPos, float percentSize)
        {
            int visibleCount = 0;
            foreach ( Splitter splitter in _splitList )
            {
                if ( splitter.Visible )
                {
                    visibleCount++;
                }
            }
            if ( IsHorizontal )
            {
                int xPos = _rect.X + (int)Math.Round( (double)( percentPos * _rect.Width ) );
                int yPos = _rect.Y;

                int width = (int)Math.Round( (double)( percentSize * _rect.Width ) );
                int height = _rect.Height;

                return new Rectangle( xPos, yPos, width, height );
            }
            else if ( IsVertical )
            {
                int xPos = _rect.X;
                int yPos = _rect.Y + (int)Math.Round( (double)( percentPos * _rect.Height ) );

                int width = _rect.Width;
                int height = (int)Math.Round( (double)( percentSize * _rect.Height ) );

                return new Rectangle( xPos, yPos, width, height );
            }
            else
            {
                return _rect;
            }
        }

        /// <summary>
        /// Inverse of GetRectangleFromPercentPosAndSize: it gives the window's offset and length as
        /// fractions of the extent. Any list that is not horizontal, Fill included, uses Y and
        /// Height.
        /// </summary>
        [Obsolete]
        public void GetPercentLocationAndSize(IWindow window, out float posPercent, out float sizePercent )
        {
            if ( IsHorizontal )
            {
                posPercent = (float)( window.X - _rect.X ) / (float)Width;
                sizePercent = (float)window.Width / (float)Width;
            }
            else
            {
                posPercent = (float)( window.Y - _rect.Y ) / (float)Height;
                sizePercent = (float)window.Height / (float)Height;
            }
        }

        #endregion
    }
}
