using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.Interfaces;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using System.Windows.Forms;
using Color = Melmedex.Utilities.Color;


namespace Melmedex.UI.Toolkit.SWF
{
    using EventArgs = System.EventArgs;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using DragEventArgs = System.Windows.Forms.DragEventArgs;
    using Graphics = System.Drawing.Graphics;
    using Keys = System.Windows.Forms.Keys;
    using Pen = System.Drawing.Pen;
    using SolidBrush = System.Drawing.SolidBrush;
    using StringFormat = System.Drawing.StringFormat;

    /// <summary>
    /// Custom Tree View allowing multi selection, element level
    /// context menu events, etc...
    /// </summary>
    public class MultiSelectTreeView : System.Windows.Forms.TreeView
    {
        public MultiSelectTreeView()
            : base()
        {
            // Keyed by node ID; HighlightNode and HighlightNodeAndDraw use Dictionary.Add, so
            // highlighting a node whose ID is already present throws. Callers clear the selection
            // or check Selected first.
            _selectedNodes = new Dictionary<int, TreeNode>(1000);
            // Holds the selection as last reported to the callback. It is diffed against
            // _selectedNodes to build the added and removed lists.
            _selectedNodesFromLastSelectionChangedEvent = new Dictionary<int, TreeNode>(0);
            _expandOnNodeDoubleClick = true; 
            // OwnerDrawText routes text painting through OnDrawNode, where selection colours come
            // from this class rather than from the native tree state.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        public MultiSelectTreeView(System.ComponentModel.IContainer container): this()
        { container.Add(this); }


        public bool ExpandNodeOnDoubleClickEnabled
        {
            get { return _expandOnNodeDoubleClick; }
            set { _expandOnNodeDoubleClick = value; }
        }

        
        
        #region Common Overrides

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_CONTEXTMENU)
            {
                // LParam packs screen X in the low word and Y in the high word. The cast through
                // short keeps the sign, so the keyboard marker (-1, -1) and negative coordinates
                // on multi-monitor layouts survive.
                int globalX = (int)(short)(m.LParam.ToInt32());
                int globalY = (int)(short)((m.LParam.ToInt32())  >> 16 & 0xffff);

                // The message still goes to base.WndProc only on other paths; for WM_CONTEXTMENU
                // the callback decides what menu to show.
                this.ContextMenuRequested(globalX, globalY);
            }
            else if (m.Msg == WM_TREEVIEW_DOUBLECLICKED && !_expandOnNodeDoubleClick)
            {
                // Unlike WM_CONTEXTMENU, these coordinates are client-relative.
                int x = (int)(short)(m.LParam.ToInt32());
                int y = (int)(short)((m.LParam.ToInt32()) >> 16 & 0xffff);

                // The hit test is done against the last highlighted node's row. The left edge is
                // checked, but the right edge is not, so clicks to the right of the text still
                // count.
                if (null != _lastHighlightedNode
                    && y > _lastHighlightedNode.Bounds.Top
                    && y < _lastHighlightedNode.Bounds.Bottom
                    && x > _lastHighlightedNode.Bounds.Left)
                {
                    // System.Windows.Forms.Cursor.Position is already in screen coordinates, so PointToScreen shifts it
                    // a second time. Both values are passed on as the callback receives them.
                    Point globalPoint = this.PointToScreen(System.Windows.Forms.Cursor.Position);
                    TreeViewItemDoubleClickedEventArgs eventArgs = new TreeViewItemDoubleClickedEventArgs(_lastHighlightedNode, System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y, globalPoint.X, globalPoint.Y);
                    // The message is swallowed here, so the native control never sees the
                    // double-click and does not expand the node.
                    _callbackObj.OnItemDoubleClicked(eventArgs);
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            System.Windows.Forms.TreeNode node = GetNodeAt(e.Location);
            if (null == node) return;
            
            // Each native node carries its toolkit TreeNode in Tag. Nodes without one are ignored
            // for selection.
            TreeNode usableNode = node.Tag as TreeNode;
            if (null == usableNode) return;

            bool fireSelectionChanged = false;

            switch (e.Button)
            {
                case MouseButtons.Left:
                    // unhighlight all nodes, if the user desn't have the ctrl button pressed, or if multi select is disabled
                    if(false == _multiSelect || (ModifierKeys & Keys.Control) == 0  )
                    {
                        this.ClearSelectedNodes();
                    }

                    // group select if shift is held pressed, otherwise if ctrl is pressed as well
                    // it must be ctrl+space that does a group selection
                    if (_multiSelect  && (ModifierKeys & Keys.Shift) != 0 && (ModifierKeys & Keys.Control) == 0)
                    {
                        GroupSelection(usableNode.InternalObject);
                        fireSelectionChanged = true;
                    }
                    else
                    {
                        // In a plain click the selection was just cleared, so Selected is false
                        // and this always highlights. Only Ctrl+click can reach the unhighlight
                        // branch.
                        if (!usableNode.Selected)
                            this.HighlightNodeAndDraw(usableNode);
                        else
                            this.UnHighlightNodeAndDraw(usableNode);
                        fireSelectionChanged = true;

                    }

                    break;
                case MouseButtons.Right:
                    // A right-click on an already selected node keeps the whole multi-selection,
                    // so a context menu can act on all of it.
                    if (!usableNode.Selected)
                    {
                        ClearSelectedNodes();
                        this.HighlightNodeAndDraw(usableNode);
                        fireSelectionChanged = true;
                    }

                    break;
            }

            if (fireSelectionChanged)
            {
                this.TreeViewSelectionChanged();
            }

        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Drawing is done entirely by the calls below; the default text draw would paint over
            // the custom colours.
            e.DrawDefault = false;
            base.OnDrawNode(e);

            // Work around --> the e.Bounds does not give you the hight I needed, so I had to get
            //      the bounds from the designator in the treenode (since the tag didn't work for 
            //      me. Go figure.)
            System.Drawing.Rectangle nodeBounds = e.Node.Bounds; 

            // Why is this necassary?
            if (0 == nodeBounds.Height)
                return;

            // Get the node and maybe redraw highlighted
            TreeNode node = e.Node.Tag as TreeNode;

            // If this node is selected, and it just got returned from the target realm,
            // reset the color and then redraw it.
            if (node.Selected)
            {
                // Focused selection uses system highlight colours; unfocused selection uses the
                // InactiveBorder "lolight". OnGotFocus and OnLostFocus repaint between the two.
                if (this.Focused)
                {
                    DrawHighlightedNode(e.Graphics, node);
                    OutlineNode(node);
                }
                else
                    DrawLolightedNode(node);
            }
            else
                DrawUnhighlightedNode(e.Graphics, node);
        }

        // Want to do all the selection management myself
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // Native selection is always cancelled. _selectedNodes is the only selection state,
            // and painting reflects it.
            e.Cancel = true;
        }

        /// <summary>
        /// Capture keyboard navigation and handle it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Assume the key is consumed. Only the default branch, for keys other than Ctrl+A,
            // hands it back as unhandled.
            e.Handled = true;

            switch (e.KeyCode)
            {
                case Keys.Up:
                {
                    // Navigation starts from the outlined (focus) node, not the highlighted one.
                    // With none outlined yet, arrows do nothing.
                    if (null == this._lastOutlinedNode)
                        break;

                    // get the previous node
                    System.Windows.Forms.TreeNode prev = _lastOutlinedNode.InternalObject.PrevVisibleNode;
                    if (null == prev)
                        break;

                    // Scroll first so that the node's Bounds are valid when it is drawn and
                    // outlined below.
                    prev.EnsureVisible();

                    // if no modifiers are being held down --> highlight only the previous node
                    if ((ModifierKeys & Keys.Control) == 0 && (ModifierKeys & Keys.Shift) == 0)
                    {
                        TreeNode newSelected = prev.Tag as TreeNode;

                        this.ClearSelectedNodes();
                        this.HighlightNodeAndDraw(newSelected);
                        this.OutlineNode(newSelected);
                        this.TreeViewSelectionChanged();
                    }

                        
                    // if the shift button is pressed -- group select up to the previous node
                    else if ((ModifierKeys & Keys.Shift) != 0)
                    {
                        this.ClearSelectedNodes();
                        this.GroupSelection(prev);
                        this.TreeViewSelectionChanged();
                    }

                    // if control is pressed but shift is not, only move the bounding box
                    else 
                    {
                        TreeNode newSelected = prev.Tag as TreeNode;
                        this.OutlineNode(newSelected);
                    }

                    break;
                }
                case Keys.Down:
                {
                    if (null == this._lastOutlinedNode)
                        break;

                    // get the next node
                    System.Windows.Forms.TreeNode next = _lastOutlinedNode.InternalObject.NextVisibleNode;
                    if(null == next)
                        break;

                    next.EnsureVisible();

                    // if no modifiers are being held down --> highlight only the next node
                    if ((ModifierKeys & Keys.Control) == 0 && (ModifierKeys & Keys.Shift) == 0)
                    {
                        TreeNode newSelected = next.Tag as TreeNode;

                        this.ClearSelectedNodes();
                        this.HighlightNodeAndDraw(newSelected);
                        this.OutlineNode(newSelected);
                        this.TreeViewSelectionChanged();
                    }

                    // if the shift button is pressed -- group select up to the next node
                    else if ((ModifierKeys & Keys.Shift) != 0)
                    {
                        this.ClearSelectedNodes();
                        this.GroupSelection(next);
                        this.TreeViewSelectionChanged();
                    }

                    // if control is pressed but shift is not, only move the bounding box
                    else 
                    {
                        TreeNode newSelected = next.Tag as TreeNode;
                        this.OutlineNode(newSelected);
                    }


                    break;
                }
                case Keys.Space:
                {
                    // if there is no last outlined node
                    if (null == this._lastOutlinedNode)
                        break;

                    // if the outlined node is the highlighted one and control is not pressed, toggle its check box
                    else if (this._lastOutlinedNode == this._lastHighlightedNode && (ModifierKeys & Keys.Control) == 0)
                    {
                        if (!this.CheckBoxes) break;

                        this._lastHighlightedNode.Checked = !this._lastHighlightedNode.Checked;
                    }
                    // if the last node outlined is already selected, unhighlight and draw unhighlighted -> outline
                    else if (this._lastOutlinedNode.Selected)
                    {
                        this.UnHighlightNodeAndDraw(this._lastOutlinedNode);
                        this.OutlineNode(this._lastOutlinedNode);
                        this.TreeViewSelectionChanged();
                    }

                    // If the last node outlined is not selected, highlight and draw highlighted --> outline
                    else
                    {
                        this.HighlightNodeAndDraw(this._lastOutlinedNode);
                        this.OutlineNode(this._lastOutlinedNode);
                        this.TreeViewSelectionChanged();
                    }
                    break;

                }
                case Keys.Left:
                {

                    // Left and Right act only with no modifiers.
                    if (null == this._lastOutlinedNode || (ModifierKeys & Keys.Shift) != 0 || (ModifierKeys & Keys.Control) != 0)
                        break;
                    
                    // If there is a last outlined node,
                    // If it is expanded, collapse it
                    if (_lastOutlinedNode.InternalObject.IsExpanded)
                    {
                        _lastOutlinedNode.InternalObject.Collapse(true);
                        break;
                    }

                    // If there is no parent, we are done
                    if (null == this._lastOutlinedNode.Parent)
                    {
                        break;
                    }
                    
                    // If it can be casted to a tree node, set the focus to the
                    // parent
                    TreeNode parentNode = this._lastOutlinedNode.Parent as TreeNode;
                    if (null == parentNode)
                        break;

                    parentNode.InternalObject.EnsureVisible();
                    this.ClearSelectedNodes();
                    this.HighlightNodeAndDraw(parentNode);
                    this.OutlineNode(parentNode);
                    this.TreeViewSelectionChanged();

                        break;
                }
                case Keys.Right:
                {
                    if (null == this._lastOutlinedNode || (ModifierKeys & Keys.Shift) != 0 || (ModifierKeys & Keys.Control) != 0)
                        break;

                    // If there is a last outlined node,
                    // If it is collapsed, expand it
                    if (!this._lastOutlinedNode.InternalObject.IsExpanded)
                    {
                        _lastOutlinedNode.InternalObject.Expand();
                        break;
                    }

                    // If there are no child nodes, we are done
                    if (this._lastOutlinedNode.Nodes.Count <= 0)
                        break;
                    
                    // If there are child nodes, pick the first one
                    // If it can be casted to a tree node, set the focus to the
                    // first child
                    TreeNode childNode = this._lastOutlinedNode.Nodes[0] as TreeNode;
                    if (null == childNode)
                        break;

                    childNode.InternalObject.EnsureVisible();
                    this.ClearSelectedNodes();
                    this.HighlightNodeAndDraw(childNode);
                    this.OutlineNode(childNode);
                    this.TreeViewSelectionChanged();

                    break;
                }

                case Keys.ShiftKey:
                {
                    // Key-down repeats while Shift is held. The flag keeps the anchor at the node
                    // that was highlighted when Shift first went down. OnKeyUp resets it.
                    if (this._shiftActivated)
                        break;
                    else
                    {
                        this._shiftNode = this._lastHighlightedNode;
                        this._shiftActivated = true;
                    }
                    break;
                }
                case Keys.PageUp:
                {
                    if (null == this._lastOutlinedNode || 0 == this._lastOutlinedNode.InternalObject.Bounds.Height)
                        break;

                    // Page size counts whole rows, e.g. 300 px of control / 20 px rows = 15. The
                    // loop then steps 14 rows so the previous edge row stays in view.
                    // A Bounds.Height of zero (node scrolled out of layout) is caught above, as it
                    // would divide by zero.
                    int nodesInPage = this.Bounds.Height / this._lastOutlinedNode.InternalObject.Bounds.Height;
                    System.Windows.Forms.TreeNode newSelection = this._lastOutlinedNode.InternalObject;
                    for (int i = 0; i < nodesInPage - 1; i++)
                    {
                        System.Windows.Forms.TreeNode prev = newSelection.PrevVisibleNode;
                        if (null == prev)
                            break;

                        newSelection = prev;
                    }

                    // When there is nothing visible above (or below, for PageDown), selection and
                    // the event are left alone.
                    if (newSelection == this._lastOutlinedNode.InternalObject)
                        break;

                    TreeNode newSelectedNode = newSelection.Tag as TreeNode;

                    newSelection.EnsureVisible();
                    this.ClearSelectedNodes();
                    this.HighlightNodeAndDraw(newSelectedNode);
                    this.OutlineNode(newSelectedNode);
                    this.TreeViewSelectionChanged();

                    break;
                }
                case Keys.PageDown:
                {
                    if (null == this._lastOutlinedNode || 0 == this._lastOutlinedNode.InternalObject.Bounds.Height)
                        break;

                    int nodesInPage = this.Bounds.Height / this._lastOutlinedNode.InternalObject.Bounds.Height;
                    System.Windows.Forms.TreeNode newSelection = this._lastOutlinedNode.InternalObject;
                    for (int i = 0; i < nodesInPage - 1; i++)
                    {
                        System.Windows.Forms.TreeNode next = newSelection.NextVisibleNode;
                        if (null == next)
                            break;

                        newSelection = next;
                    }

                    if (newSelection == this._lastOutlinedNode.InternalObject)
                        break;

                    TreeNode newSelectedNode = newSelection.Tag as TreeNode;

                    newSelection.EnsureVisible();
                    this.ClearSelectedNodes();
                    this.HighlightNodeAndDraw(newSelectedNode);
                    this.OutlineNode(newSelectedNode);
                    this.TreeViewSelectionChanged();

                    break;
                }

                case Keys.Home:
                {
                    // Home goes to the first root node, even if the focus is deep in another
                    // branch.
                    int numNodes = this.Nodes.Count;
                    if (numNodes == 0)
                        break;

                    TreeNode firstNode = this.Nodes[0].Tag as TreeNode;


                    firstNode.InternalObject.EnsureVisible();
                    this.ClearSelectedNodes();
                    this.HighlightNodeAndDraw(firstNode);
                    this.OutlineNode(firstNode);
                    this.TreeViewSelectionChanged();
                    break;
                }
                case Keys.End:
                {
                    int numNodes = this.Nodes.Count;
                    if (numNodes == 0)
                        break;

                    System.Windows.Forms.TreeNode last = this.Nodes[numNodes - 1];
                    int lastNumNodes = last.Nodes.Count;
                    // End goes to the last visible row: descend through last children only while
                    // each level is expanded.
                    while (last.IsExpanded && lastNumNodes > 0)
                    {
                        last = last.Nodes[lastNumNodes - 1];
                        lastNumNodes = last.Nodes.Count;
                    }

                    TreeNode lastNode = last.Tag as TreeNode;

                    lastNode.InternalObject.EnsureVisible();
                    this.ClearSelectedNodes();
                    this.HighlightNodeAndDraw(lastNode);
                    this.OutlineNode(lastNode);
                    this.TreeViewSelectionChanged();
                    break;
                }
                
                 
                default:
                {
                    // ctrl + A should select all the nodes
                    if (e.KeyCode == Keys.A)
                    {
                        // The selection-changed event fires even without Ctrl. The diff then finds
                        // no change and no callback goes out.
                        if (this._multiSelect && (ModifierKeys & Keys.Control) != 0)
                        {
                            this.ClearSelectedNodes();
                            this.SelectAllNodes();
                        }
                        this.TreeViewSelectionChanged();

                    }
                    else
                        e.Handled = false;
                    break;
                }
            }
            // The base handler still runs for handled keys. e.Handled = true stops the native
            // control's own navigation.
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
                this._shiftActivated = false;

            base.OnKeyUp(e);
        }
        
        protected override void OnGotFocus(EventArgs e)
        {
            // Focus returns: repaint the selection in active colours, because focus loss painted
            // it dimmed and the native control does not track this selection.
            Dictionary<int, TreeNode>.Enumerator enumerator = _selectedNodes.GetEnumerator();

            while (enumerator.MoveNext())
            {
                DrawHighlightedNode(enumerator.Current.Value);
            }

            if (null != this._lastHighlightedNode)
                this.OutlineNode(_lastHighlightedNode);

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Dictionary<int, TreeNode>.Enumerator enumerator = _selectedNodes.GetEnumerator();

            while (enumerator.MoveNext())
            {
                DrawLolightedNode(enumerator.Current.Value);
            }

            base.OnLostFocus(e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            // A null Label means the edit was cancelled, so the text is kept.
            if (null != e.Label)
                e.Node.Text = e.Label;
            base.OnAfterLabelEdit(e);
            // LabelEdit is turned off again after each edit unless nodes are editable. Editing can
            // then only be started on purpose, by setting LabelEdit for one edit.
            if (!_nodesEditable)
            {
                LabelEdit = false;
            }
        }
        
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            Point clientPoint = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            // Inside the middle band the timer stops. Within 10 px of the top or bottom edge it
            // starts, so holding a drag near an edge keeps scrolling.
            if (clientPoint.Y < this.DisplayRectangle.Height - AUTOSCROLL_REGION_THICKNESS && clientPoint.Y > AUTOSCROLL_REGION_THICKNESS)
            {
                if (null != _autoScrollTimer)
                    _autoScrollTimer.Stop();
            }
            else
            {
                if (null == _autoScrollTimer)
                {
                    _autoScrollTimer = new System.Windows.Forms.Timer();
                    // 200 ms per tick: one row is scrolled about five times a second.
                    _autoScrollTimer.Interval = 200;
                    _autoScrollTimer.Tick += new EventHandler(AutoScrollTimer_Tick);
                }
                _autoScrollTimer.Start();
            }
        }

        void AutoScrollTimer_Tick(object sender, EventArgs e)
        {
            // The position is read again at each tick, since DragOver is not raised while the
            // mouse is still.
            Point cursorClientPoint = this.PointToClient(System.Windows.Forms.Cursor.Position);
            System.Windows.Forms.TreeNode nodeAtPoint = this.GetNodeAt(cursorClientPoint);

            // With the cursor over empty space no reference row exists, and the tick does nothing.
            if (nodeAtPoint == null)
            {
                return;
            }
            
            if (cursorClientPoint.Y < AUTOSCROLL_REGION_THICKNESS)
            {
                System.Windows.Forms.TreeNode prevNode = nodeAtPoint.PrevVisibleNode;
                if (null != prevNode)
                {
                    prevNode.EnsureVisible();
                    return;
                }
            }
            else if (cursorClientPoint.Y > this.DisplayRectangle.Height - AUTOSCROLL_REGION_THICKNESS)
            {
                System.Windows.Forms.TreeNode nextVisibleNode = nodeAtPoint.NextVisibleNode;
                if (null != nextVisibleNode)
                {
                    nextVisibleNode.EnsureVisible();
                }
            }
        }
        
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            
            // The timer has to be stopped on drop and on leave; otherwise it would keep scrolling
            // after the drag ends.
            if (null != _autoScrollTimer)
                _autoScrollTimer.Stop();
        }
        
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            if(null != _autoScrollTimer)
                _autoScrollTimer.Stop();
        }

        #endregion

        #region Tree Buddies iterations

        // Get the best path possible.
        // Use this when you select big chunks of the tree --> highlight all node inbetween
        //      the selection bounding box.
        private void GroupSelection(System.Windows.Forms.TreeNode newSelection)
        {
            // Range selection from the shift anchor to newSelection, walking visible rows.
            // Direction has to be worked out from tree position, because walking the wrong way
            // would run to the end of the tree without meeting the target.
            TreeNode newSelectedTreeNode = newSelection.Tag as TreeNode;
            // With no anchor yet, only the target is selected, as a range of one.
            if (null == this._shiftNode)
            {
                this.HighlightNodeAndDraw(newSelectedTreeNode);
                this.OutlineNode(newSelectedTreeNode);
                return;
            }

            System.Windows.Forms.TreeNode shiftNode = _shiftNode.InternalObject;

            // Assume moving down
            bool moveDown = true;
            // Siblings: the direction follows their index order.
            if (newSelection.Parent == shiftNode.Parent && newSelection.Index < shiftNode.Index)
                moveDown = false;


            // If the two nodes are on different branches, we need to
            // find the deltas on the two branches.
            // The deltas will be used to get the siblings and the common
            // parent on the same branch
            if (newSelection.Parent != shiftNode.Parent)
            {
                System.Windows.Forms.TreeNode thisNode = newSelection;
                System.Windows.Forms.TreeNode comparedNode = shiftNode;

                // bring both nodes to the same level first
                if (newSelection.Level > shiftNode.Level)
                {
                    for (/* naff */; thisNode.Level > comparedNode.Level; thisNode = thisNode.Parent)
                        /* naff */;
                }
                else if (shiftNode.Level > newSelection.Level)
                {
                    for (/* naff */; comparedNode.Level > newSelection.Level; comparedNode = comparedNode.Parent)
                        /* naff */;
                }

                while (thisNode.Parent != comparedNode.Parent)
                {
                    thisNode = thisNode.Parent;
                    comparedNode = comparedNode.Parent;
                }
                    

                if (thisNode.Index < comparedNode.Index)
                    moveDown = false;

                else if (thisNode == comparedNode && newSelection.Level < shiftNode.Level)
                    moveDown = false;
            }

            System.Windows.Forms.TreeNode run = shiftNode;
            
            // The walk stops at null as well as at the target, so a target that is not visible
            // cannot loop forever. The anchor itself is highlighted on the first pass.
            while (null != run && run != newSelection)
            {
                TreeNode runTreeNode = run.Tag as TreeNode;

                // Uses Dictionary.Add, which relies on the caller having cleared the selection
                // first. Both the mouse and keyboard Shift paths do.
                this.HighlightNodeAndDraw(runTreeNode);

                if (moveDown)
                    run = run.NextVisibleNode;
                else
                    run = run.PrevVisibleNode;
            }
                
            this.HighlightNodeAndDraw(newSelectedTreeNode);
            this.OutlineNode(newSelectedTreeNode);
        }
        
        // Loop thru the visible nodes and highlight each of them
        private void SelectAllNodes()
        {
            if (0 == Nodes.Count)
                return;

            // Only visible rows are selected; children of collapsed nodes stay unselected. Relies
            // on the selection being cleared before, since highlighting uses Dictionary.Add.
            for (System.Windows.Forms.TreeNode next = Nodes[0]; next != null; next = next.NextVisibleNode)
            {
                TreeNode next_TreeNode = next.Tag as TreeNode;

                this.HighlightNodeAndDraw(next_TreeNode);
            }
        }

        #endregion

        #region Node Pained

        private void DrawHighlightedNode(TreeNode node)
        {
            using (Graphics graphics = this.CreateGraphics())
                DrawNode(graphics, node, SystemColors.Highlight, SystemColors.HighlightText);
        }

        private void DrawHighlightedNode(Graphics graphics, TreeNode node)
        {
            DrawNode(graphics, node, SystemColors.Highlight, SystemColors.HighlightText);
        }

        /// <summary>
        /// Updates selection state without painting. It is used where the caller draws, or where no
        /// paint is needed.
        /// </summary>
        private void HighlightNode(TreeNode node)
        {
            node.Selected = true;
            _selectedNodes.Add(node.ID, node);
            this._lastHighlightedNode = node;
        }

        private void HighlightNodeAndDraw(TreeNode node)
        {
            node.Selected = true;
            _selectedNodes.Add(node.ID, node);
            this._lastHighlightedNode = node;

            DrawHighlightedNode(node);
        }

        private void HighlightNodeDoNotAdd(TreeNode node)
        {
            node.Selected = true;
        }

        /// <summary>
        /// The dimmed selection look used while the control lacks focus.
        /// </summary>
        private void DrawLolightedNode(TreeNode node)
        {
            using (Graphics graphics = this.CreateGraphics())
                DrawNode(graphics, node, SystemColors.InactiveBorder, SystemColors.WindowText );
        }

        /// <summary>
        /// Only one node carries the dotted focus outline. The previous one is repainted first to
        /// erase its outline.
        /// </summary>
        private void OutlineNode(TreeNode node)
        {
            this.UnOutlineNode(_lastOutlinedNode);

            Graphics graphics = this.CreateGraphics();
            Pen boundingPen = new Pen(SystemColors.ButtonShadow);
            boundingPen.DashStyle = DashStyle.Dot;
            boundingPen.Width = 1.5f;

            System.Drawing.Rectangle bounds = node.Bounds;
            System.Drawing.RectangleF newBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // A 1.5 px pen is centred on the edge, so the rectangle is pulled in by half a pixel
            // to keep the line inside the row.
            newBounds.Inflate(-.5f, -.5f);

            graphics.DrawRectangle(boundingPen, newBounds.X, newBounds.Y, newBounds.Width, newBounds.Height);
            boundingPen.Dispose();
            graphics.Dispose();

            this._lastOutlinedNode = node;
        }

        private void DrawUnhighlightedNode(TreeNode node)
        {
            using (Graphics graphics = this.CreateGraphics())
                DrawUnhighlightedNode(graphics, node);
        }

        private void DrawUnhighlightedNode(Graphics graphics, TreeNode node)
        {
            // if the tree stuctures does not explicitely say that the nodes are highlight, the color is empty
            // if the tree stuctures does not explicitely say that the nodes are lowlight, the color is empty
            System.Drawing.Color node_backColor;
            // Color.Empty means the node has no colour of its own, so the window defaults are
            // used.
            if (node.InternalObject.BackColor == System.Drawing.Color.Empty)
                node_backColor = SystemColors.Window;
            else
                node_backColor = node.InternalObject.BackColor;

            System.Drawing.Color node_textColor;
            if (node.InternalObject.ForeColor == System.Drawing.Color.Empty)
                node_textColor = SystemColors.WindowText;
            else
                node_textColor = node.InternalObject.ForeColor;

            DrawNode(graphics, node, node_backColor, node_textColor);
        }

        // Song and Dance for unhighlighting nodes
        
        private void ClearSelectedNodes()
        {
            // The nodes are unhighlighted without removal while enumerating, since removing from a
            // Dictionary during enumeration throws. The dictionary is cleared once afterwards.
            Dictionary<int, TreeNode>.Enumerator enumerator = _selectedNodes.GetEnumerator();

            while (enumerator.MoveNext())
            {
                UnHighlightNodeAndDrawDoNotRemove(enumerator.Current.Value);
            }

            _selectedNodes.Clear();
        }

        private void UnHighlightNodeAndDraw(TreeNode node)
        {
            DrawUnhighlightedNode(node);
            node.Selected = false;
            _selectedNodes.Remove(node.ID);
        }

        private void UnHighlightNodeAndDrawDoNotRemove(TreeNode node)
        {
            DrawUnhighlightedNode(node);
            node.Selected = false;
        }

        private void UnOutlineNode(TreeNode node)
        {
            if (null == node)
                return;

            if (node.Selected)
                this.DrawHighlightedNode(node);
            else
                this.DrawUnhighlightedNode(node);

            // OutlineNode overwrites this straight after; on its own it leaves the field
            // unchanged.
            this._lastOutlinedNode = node;
        }

        // Uglier than you think!
        private void DrawNode(Graphics graphics, TreeNode node, System.Drawing.Color backgroundColor, System.Drawing.Color textColor )
        {
            System.Drawing.Rectangle bounds = node.InternalObject.Bounds;
            if (bounds.Height == 0) return;
            // Text is measured with the control font. Rows whose text is wider than the native
            // bounds are widened so the highlight covers the whole label.
            System.Drawing.SizeF drawSize = graphics.MeasureString(node.Text, this.Font);

            if (drawSize.Width  > bounds.Width)
            {
                // readjust the size of the node to be the size of the text string

                // the formatting should also be modified som text does not get cut off

                int nodeWidth = (int)drawSize.Width + 5; //fudge factor

                node.SetBoundsWidthShift = nodeWidth - bounds.Width;
                bounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, nodeWidth, bounds.Height);
            }
            else
            {
                //I dont know why we need to do this but without this the keyboard up/down navigation doesnt work properly
                node.SetBoundsWidthShift = 5; //fudge factor
                bounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width + 5, bounds.Height);
            }

            SolidBrush backgroundBrush = new SolidBrush(backgroundColor);
            SolidBrush textBrush = new SolidBrush(textColor);

            // Text is offset by 1 px inside the filled row and allowed to run 5 px past it, so
            // with NoWrap and no trimming the label is never cut.
            System.Drawing.Rectangle renderedTextArea =
                new System.Drawing.Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width + 5, bounds.Height);

            graphics.FillRectangle   ( backgroundBrush, bounds );

            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.None;
            graphics.DrawString(node.Text, this.Font, textBrush, renderedTextArea, format);



            if (null != node.Image)
            {
                // The image list is built lazily on the first node that has an image.
                if (null == _imageList)
                    SetupImageList(node);

                // cast to an image
                Melmedex.UI.Toolkit.SD.Image image = node.Image as Melmedex.UI.Toolkit.SD.Image;
                System.Drawing.Color? color;
                if (image.TransparentColor != null)
                {
                    Color inColor = image.TransparentColor;
                    color = System.Drawing.Color.FromArgb((int)inColor.Alpha, (int)inColor.Red, (int)inColor.Green, (int)inColor.Blue);
                }
                else
                {
                    color = null;
                }

                int index = 0;
                // Images are keyed by hash code, so each distinct Image object is added once and
                // later nodes reuse its index.
                string imageHash = image.GetHashCode().ToString();
                if (!_imageList.Images.ContainsKey(imageHash))
                {
                    // With no transparent colour given, Color.Empty is passed as the mask colour.
                    index = _imageList.Images.Add(image.InternalObject, color.GetValueOrDefault(System.Drawing.Color.Empty));
                    _imageList.Images.SetKeyName(index, imageHash);
                }
                else
                {
                    index = _imageList.Images.Keys.IndexOf(imageHash);
                }

                // ImageIndex is written only when it changes. Setting it causes a repaint, which
                // would otherwise bring draw calls back here again and again.
                if(index != node.InternalObject.ImageIndex)
                {
                    this.ImageList = _imageList;
                    node.InternalObject.ImageIndex = index;
                }
            }

            // no image --> clear the image index
            else
            {
                if(-1 != node.InternalObject.ImageIndex)
                    node.InternalObject.ImageIndex = -1;
            }
        }
        
        private void SetupImageList(TreeNode node)
        {
            System.Drawing.Image blank = new Bitmap(16, 16);
            
            // The "___blank" 16x16 entry takes index 0, so real images start at 1.
            this._imageList = this.ImageList = new ImageList();
            this._imageList.Images.Add("___blank", blank);
        }



        #endregion

        #region Context Menu Related Events

        // This is a tricky one, just beware....
        // globalX and globalY are the coordinates in the treeView
        private void ContextMenuRequested(int globalX, int globalY)
        {
            if (!_contextMenuEventsEnabled)
                return;

            // Step 1: Turn the globals into locals to see if we hit a node
            Point localPoint = this.PointToClient(new Point(globalX, globalY));
            System.Windows.Forms.TreeNode thisNode = this.GetNodeAt(localPoint.X, localPoint.Y);

            // Step 2: If the context menu came from the keyboard, it must be intercepted here
            //         Determine whether a local point or a node were sent from the keyboard
            RequestedBy requestedBy;

            // if it was sent from the keyboard the global coordinate system is negative
            if (globalX == -1 && globalY == -1)
            {
                requestedBy = RequestedBy.Keyboard;

                // call in a dummy variable that is at the size/2 from the location/2
                System.Drawing.Point localLocation = this.Location;
                System.Drawing.Size localSize = this.Size;
                // Location is in parent coordinates, but it is passed to PointToScreen as a client
                // point, so the centre is offset by Location. The result goes to the callback as
                // it is.
                localPoint = new System.Drawing.Point(localLocation.X + localSize.Width / 2, localLocation.Y + localSize.Height / 2);
                System.Drawing.Point screenPoint = this.PointToScreen(localPoint);
                globalX = screenPoint.X;
                globalY = screenPoint.Y;
            }
            else if (globalX > -1 && globalY > -1)
            {
                requestedBy = RequestedBy.Mouse;
            }
            else
            {
                // Any other negative coordinate pair is labelled RequestedBy.Unknown.
                requestedBy = RequestedBy.Unknown;
            }


            // Step 3: Get the point where the context menu was requested in terms of WindowsForm TreeView's
            //         client coordinate system.
            if (null != thisNode)
            {
                TreeNode toolkitNode = thisNode.Tag as TreeNode;

                // If you return from the context menu on off of the tree items,
                // you resend a "Before Show Context Menu" event where the possibly
                // the thisNode != this._eventsManager.SelectedNode
                if (!toolkitNode.Selected)
                {
                    this.ClearSelectedNodes();
                    this.HighlightNode(toolkitNode);
                    this.DrawHighlightedNode(toolkitNode);
                    this.OutlineNode(toolkitNode);
                    this.TreeViewSelectionChanged();
                }
            }
            else if(requestedBy == RequestedBy.Mouse)
            {
                this.ClearSelectedNodes();
                this.TreeViewSelectionChanged();
            }

            // Step 4: Create arguments and package for callback system
            TreeNode[] fromTree = new TreeNode[_selectedNodes.Count];
            _selectedNodes.Values.CopyTo(fromTree, 0);
            ITreeNode[] selectedNodes = fromTree;

            TreeViewContextMenuEventArgs args = new TreeViewContextMenuEventArgs(selectedNodes, requestedBy, localPoint.X, localPoint.Y, globalX, globalY);
            _callbackObj.OnBeforeShowContextMenu(args);
        }

        #endregion
        
        public TreeNode[] SelectedNodes
        {
            get
            {
                TreeNode[] retVal = new TreeNode[_selectedNodes.Count];
                _selectedNodes.Values.CopyTo(retVal, 0);
                return retVal;
            }
            set
            {
                // The assigned nodes are marked selected but not repainted here. Duplicates in
                // value throw through Dictionary.Add.
                this.ClearSelectedNodes();
                foreach (TreeNode node in value)
                    HighlightNode(node);
                this.TreeViewSelectionChanged();
            }

        }

        public bool MultiSelect
        {
            get { return _multiSelect; }
            set { this._multiSelect = value; }
        }

        public bool ContextMenuEventsEnabled
        {
            get { return _contextMenuEventsEnabled; }
            set { _contextMenuEventsEnabled = value; }
        }

       
        internal void SetCallbackObject(ITreeViewCallback obj)
        {
            _callbackObj = obj;
        }


        #region Single State Change for Selection

        private void TreeViewSelectionChanged()
        {
            // we need a callback object in order to call
            // a callback event!
            if (null != _callbackObj)
            {
                // Fires only when the selection actually differs from the last report. The
                // snapshot is refreshed on both paths.
                TreeViewSelectionChangedEventArgs eventArgs = new TreeViewSelectionChangedEventArgs();

                TreeNode[] addedNodes,
                           removedNodes;

                this.DetermineSelectionChanges(out addedNodes, out removedNodes);

                // if no nodes were added or removed, the selection is the same --> do not fire event
                if (0 == addedNodes.Length && 0 == removedNodes.Length)
                {
                    // Always a fresh copy. The diff methods remove entries from the old snapshot,
                    // so it must not be shared with _selectedNodes.
                    this._selectedNodesFromLastSelectionChangedEvent = new Dictionary<int, TreeNode>(this._selectedNodes);
                    return;
                }

                eventArgs.AddedNodes = addedNodes;
                eventArgs.RemovedNodes = removedNodes;
                TreeNode[] allNodes = new TreeNode[_selectedNodes.Count];
                _selectedNodes.Values.CopyTo(allNodes, 0);
                eventArgs.SelectedNodes = allNodes;

                _callbackObj.OnSelectionChanged(eventArgs);

                this._selectedNodesFromLastSelectionChangedEvent = new Dictionary<int, TreeNode>(this._selectedNodes);
            }
        }

        private void DetermineSelectionChanges(out TreeNode[] addedNodes, out TreeNode[] removedNodes)
        {
            // Enumerates the smaller set and looks up in the larger, building the leftover set as
            // the other list. E.g. previous {1,2}, current {2,3,4}: removed [1], added [3,4].
            if (this._selectedNodes.Count > this._selectedNodesFromLastSelectionChangedEvent.Count)
                this.DetermineSelectionChangesIterOverPreviouslySelected(out addedNodes, out removedNodes);

            else
                this.DetermineSelectionChangesIterOverCurrentlySelected(out addedNodes, out removedNodes);
        }

        /// <summary>
        /// Destructive: matched keys are removed from the previous snapshot, and what remains is
        /// the removed set. The caller replaces the snapshot afterwards.
        /// </summary>
        private void DetermineSelectionChangesIterOverCurrentlySelected(out TreeNode[] addedNodes, out TreeNode[] removedNodes)
        {
            Dictionary<int, TreeNode>.Enumerator enumerator = this._selectedNodes.GetEnumerator();
            List<TreeNode> newAdded = new List<TreeNode>(10000);

            while (enumerator.MoveNext())
            {
                int key = enumerator.Current.Key;
                if (!this._selectedNodesFromLastSelectionChangedEvent.ContainsKey(key))
                    newAdded.Add(enumerator.Current.Value);
                else
                    this._selectedNodesFromLastSelectionChangedEvent.Remove(key);
            }

            addedNodes = newAdded.ToArray();
            removedNodes = new TreeNode[this._selectedNodesFromLastSelectionChangedEvent.Count];
            this._selectedNodesFromLastSelectionChangedEvent.Values.CopyTo(removedNodes, 0);
        }

        /// <summary>
        /// Works on a copy of the current selection, so _selectedNodes stays intact. Leftover keys
        /// in the copy are the added nodes.
        /// </summary>
        private void DetermineSelectionChangesIterOverPreviouslySelected(out TreeNode[] addedNodes, out TreeNode[] removedNodes)
        {
            Dictionary<int, TreeNode> newMap = new Dictionary<int, TreeNode>(this._selectedNodes);
            Dictionary<int, TreeNode>.Enumerator enumerator = this._selectedNodesFromLastSelectionChangedEvent.GetEnumerator();
            List<TreeNode> newRemoved = new List<TreeNode>(10000);

            while (enumerator.MoveNext())
            {
                int key = enumerator.Current.Key;
                if (!newMap.ContainsKey(key))
                    newRemoved.Add(enumerator.Current.Value);
                else
                    newMap.Remove(key);
            }

            removedNodes = newRemoved.ToArray();
            addedNodes = new TreeNode[newMap.Count];
            newMap.Values.CopyTo(addedNodes, 0);
        }

        #endregion

        #region Member Data

        // for unhighlighting and selection change events
        private Dictionary<int, TreeNode> _selectedNodes;
        private Dictionary<int, TreeNode> _selectedNodesFromLastSelectionChangedEvent;

        // for navigation purposes
        private TreeNode _lastHighlightedNode;
        private TreeNode _lastOutlinedNode;
        private TreeNode _shiftNode;

        private bool _shiftActivated = false;

        // Option settings
        private bool _multiSelect = false;                              /// by default, the tree view is single select
        private bool _expandOnNodeDoubleClick;                          /// if this is false, the node is NOT expanded when it is double clicked
        private bool _nodesEditable = false;                            /// by default, the tree view has no editable nodes

        // For the context menu
        private const int WM_CONTEXTMENU = 0x7b;
        private bool _contextMenuEventsEnabled = false;

        // For displaying the image
        private ImageList _imageList;

        // the callback object we interface with for instantaneous callbacks
        private ITreeViewCallback _callbackObj;

        // For "ExpandNodeOnDoubleClickEnabled" property
        private const int WM_TREEVIEW_DOUBLECLICKED = 515;

        // For dragging&dropping autoscroll
        private const int AUTOSCROLL_REGION_THICKNESS = 10;
        private System.Windows.Forms.Timer _autoScrollTimer;

        #endregion
    }
}
