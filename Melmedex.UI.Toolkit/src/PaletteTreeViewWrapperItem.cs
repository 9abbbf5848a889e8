/*
 * Hosts a real TreeView control as one palette item. The item's world bounds are its stored
 * location plus the control's current size, and the control is moved to the matching screen point
 * whenever the item is laid out, drawn or the palette scrolls. The control becomes a child of the
 * palette on the tab's first expansion. Its height is recomputed from the visible nodes after
 * every node expand, collapse, drag-out or drop, followed by a relayout of the parent tab.
 * Selecting nodes claims the palette selection, and nodes are dragged to and from other palette
 * items as PaletteItem data.
 */
using System;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A helper class to host a TreeView control on a Palette.
    /// </summary>
    public class PaletteTreeViewWrapperItem : PaletteItem
    {
        public PaletteTreeViewWrapperItem(TreeView ctrl)
        {
            _treeView = ctrl;
            // Hookup to tree view events so we can give users a framework
            //  upon which to build their level browser clipboards.
            _treeView.SelectionChanged += new TreeViewSelectionChangedEventDelegate(TreeSelectionChanged);
            _treeView.AfterExpand += new TreeViewEventDelegate(AfterTreeNodeExpand);
            _treeView.AfterCollapse += new TreeViewEventDelegate(AfterTreeNodeCollapse);
            // Without AllowDrop the drag-enter and drop handlers below would not receive drops.
            _treeView.AllowDrop = true;
            _treeView.ItemDrag += new ItemDragEventDelegate(TreeViewItemDrag);
            _treeView.DragEnter += new DragEventDelegate(TreeViewDragEnter);
            _treeView.DragMove += new DragEventDelegate(TreeViewDragMove);
            _treeView.DragDrop += new DragEventDelegate(TreeViewDragDrop);
            // Tree view gets hooked up to the palette once this item is
            //  expanded for the first time.
        }

        #region Overrides

        protected internal override Melmedex.UI.Toolkit.Drawing.Rectangle WorldBounds
        {
            // The height comes from the control's size, which CalculateMinimumHeightOfTree sets,
            // so the layout tracks the tree's content.
            get { return new Melmedex.UI.Toolkit.Drawing.Rectangle(_location, _treeView.Size); }
        }

        protected internal override Melmedex.UI.Toolkit.Drawing.Rectangle SetLocation(Melmedex.UI.Toolkit.Drawing.Point location)
        {
            _location = location;
            PositionControl();
            // The returned rectangle is what the owning tab unions into its own bounds.
            return WorldBounds;
        }

        protected internal override void DrawItem(Melmedex.UI.Toolkit.Drawing.Graphics graphics)
        {
            // Nothing is painted here; the control paints itself, and each paint only resyncs its
            // position.
            PositionControl();
        }

        protected override void OnPaletteTabExpanded()
        {
            base.OnPaletteTabExpanded();
            // The flag stops the palette handlers from being subscribed again on later expansions;
            // ParentTab and its palette must be set by now.
            if (!_treeHasBeenParented)
            {
                _treeView.Parent = ParentTab.ParentPalette;
                ParentTab.ParentPalette.SelectionChanged += new PaletteSelectionChangedEventDelegate(ParentPalette_SelectionChanged);
                ParentTab.ParentPalette.Scrolled += new ScrollableControlScrolledEventDelegate(ParentPalette_Scrolled);

                _treeHasBeenParented = true;
            }
            CalculateMinimumHeightOfTree();
            ParentTab.MarkTabDirty(true);

            _treeView.Show();
        }

        void ParentPalette_Scrolled(object sender, ScrollableControlScrolledEventArgs args)
        {
            PositionControl();
        }

        protected override void OnPaletteTabCollapsed()
        {
            base.OnPaletteTabCollapsed();
            _treeView.Hide();
        }

        #endregion

        /// <summary>
        /// Sizes and positions the control relative to the bounds that were
        /// given to this item in SetLocation.
        /// </summary>
        void PositionControl()
        {
            // The control fills the palette's visible width less one, for example 199 when the
            // visible width is 200.
            int width = ParentTab.ParentPalette.VisibleWidth - 1;
            if (width != _treeView.Width)
                _treeView.Width = width;

            Melmedex.UI.Toolkit.Drawing.PointF viewSpaceLocation = ParentTab.ParentPalette.PaletteWorldConverter.TransformFromWorldPoint(_location);
            // Truncation drops fractions, so a view point of (10.7, 42.3) places the control at
            // (10, 42).
            Melmedex.UI.Toolkit.Drawing.Point controlspaceLocation = Melmedex.UI.Toolkit.Drawing.Point.Truncate(viewSpaceLocation);
            if (_treeView.Location != controlspaceLocation)
                _treeView.Location = controlspaceLocation;
        }

        #region TreeView event handling code

        // Readjust minimum height of tree after expand or collapse
        void AfterTreeNodeCollapse(object sender, TreeViewEventArgs args)
        {
            CalculateMinimumHeightOfTree();
            ParentTab.MarkTabDirty(true);
        }

        void AfterTreeNodeExpand(object sender, TreeViewEventArgs args)
        {
            CalculateMinimumHeightOfTree();
            ParentTab.MarkTabDirty(true);
        }

        void CalculateMinimumHeightOfTree()
        {
            float accumulatedWorldHeight = 0f;
            // Each root node adds its own height, plus that of its descendants when expanded; for
            // example, three collapsed roots 16 high give 48 + 3 = 51.
            foreach (TreeNode node in _treeView.Nodes)
            {
                accumulatedWorldHeight += node.Size.Height;
                if (node.IsExpanded)
                {
                    accumulatedWorldHeight += MeasureHeightOfSubChildren(node);
                }
            }
            _treeView.Height = (int)accumulatedWorldHeight + 3; // account for world to screen differences
        }

        /// <summary>
        /// Recurses only into expanded children, so a collapsed subtree adds its own row and
        /// nothing beneath it.
        /// </summary>
        float MeasureHeightOfSubChildren(TreeNode node)
        {
            float subChildWorldHeight = 0f;
            foreach (TreeNode subChild in node.Nodes)
            {
                subChildWorldHeight += node.Size.Height;
                if (subChild.IsExpanded)
                {
                    subChildWorldHeight += MeasureHeightOfSubChildren(subChild);
                }
            }
            return subChildWorldHeight;
        }

        void TreeSelectionChanged(object sender, TreeViewSelectionChangedEventArgs args)
        {
            // An empty selection leaves the palette selection unchanged.
            if (args.SelectedNodes.Length > 0)
            {
                ParentTab.ParentPalette.SelectedItem = this;
            }
        }

        void ParentPalette_SelectionChanged(object sender, PaletteSelectionChangedEventArgs args)
        {
            // Clearing the tree's selection when another item is selected keeps a single selection
            // across the palette.
            if (args.CurrentSelection != this)
            {
                _treeView.SelectNodes(new TreeNode[0]);
            }
        }

        void TreeViewItemDrag(object sender, ItemDragEventArgs args)
        {
            TreeNode node = args.Item as TreeNode;
            if (node == null)
            {
                return;
            }

            // The node's text, image and tag are copied into a new PaletteItem so other palette
            // items can accept it.
            DataObject data = new DataObject();
            PaletteItem paletteItem = new PaletteItem(node.Text);
            paletteItem.Image = node.Image;
            paletteItem.Tag = node.Tag;
            data.SetData(paletteItem);
            DragDropEffects effects = this.ParentTab.ParentPalette.DoDragDrop(data, DragDropEffects.Move);
            // Any result other than None counts as a completed move, and the node is removed from
            // its parent's list or from the roots.
            if (effects != DragDropEffects.None)
            {
                // Item was moved successfully to another location so we remove it
                //  from this tree of representatives.
                if (node.Parent != null)
                {
                    node.Parent.Nodes.Remove(node);
                }
                else
                {
                    _treeView.Nodes.Remove(node);
                }

                CalculateMinimumHeightOfTree();
                MarkParentTabDirty(true);
            }
        }

        void TreeViewDragEnter(object sender, DragEventArgs args)
        {
            string[] objectFormats = args.Data.GetFormats();
            // BinarySearch needs a sorted array; the format is matched by the type's full name,
            // and Effect is otherwise left as it was.
            Array.Sort(objectFormats);
            if (Array.BinarySearch(objectFormats, typeof(PaletteItem).ToString()) > -1)
            {
                args.Effect = DragDropEffects.Move;
            }
        }

        void TreeViewDragMove(object sender, DragEventArgs args)
        {
        }

        void TreeViewDragDrop(object sender, DragEventArgs args)
        {
            PaletteItem paletteItem = args.Data.GetData(typeof(PaletteItem)) as PaletteItem;
            // The item is removed from its source tab before being recreated here as a node.
            if (paletteItem.ParentTab != null)
                paletteItem.ParentTab.Items.Remove(paletteItem);

            TreeNode newNode = new TreeNode(_treeView, paletteItem.Text);
            newNode.Image = paletteItem.Image;
            newNode.Tag = paletteItem.Tag;

            // The global drop point is converted to the tree's client coordinates; dropping on a
            // node makes the new node its child and expands it, otherwise it becomes a root.
            TreeNode currentNode = _treeView.GetNodeAtPoint(_treeView.PointToClient(args.GlobalLocation));
            if (currentNode != null)
            {
                currentNode.Nodes.Add(newNode);
                currentNode.Expand();
            }
            else
            {
                _treeView.Nodes.Add(newNode);
            }

            CalculateMinimumHeightOfTree();
            MarkParentTabDirty(true);
        }

        #endregion

        
        private TreeView _treeView;
        private bool _treeHasBeenParented;
        /// <summary>
        /// Top-left corner in palette world coordinates, as given by the last SetLocation.
        /// </summary>
        private Melmedex.UI.Toolkit.Drawing.Point _location;
    }
}
