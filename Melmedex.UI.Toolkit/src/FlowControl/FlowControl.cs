/*
 * Hosts a diagram of blocks joined by links. It owns the block and link lists, issues IDs through
 * two ID maps, and keeps both end blocks of a link in step when links are added or removed.
 * Painting, mouse input, hit testing, fitting and tooltips go to the current ControlState, with
 * mouse points first converted to world coordinates through that state. States are swapped with
 * SetControlState and restored one step with RevertControlState. Between BeginUpdate and
 * EndUpdate, the add, remove and reorder methods skip the repaint they would otherwise request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.MathUtilities;
using Melmedex.Math;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.FlowControl.ControlStates;

namespace Melmedex.UI.Toolkit.FlowControl
{
    using ControlState = Melmedex.UI.Toolkit.FlowControl.ControlStates.ControlState;

    public class FlowControl : UserControl
    {
        #region Members

        /// <summary>
        /// List order is drawing order: index 0 is drawn first and so sits at the rear, and the
        /// last entry is drawn on top.
        /// </summary>
        private List<Block> _blocks;
        /// <summary>
        /// Issues block IDs through AddItem and releases them through RemoveItem; these IDs are
        /// what Block.ID reports.
        /// </summary>
        private Id2ObjectList<Block> _blockIDMap;
        private List<Link> _links;
        private Id2ObjectList<Link> _linkIDMap;
        /// <summary>
        /// Receives the paint and mouse work; it is replaced through SetControlState.
        /// </summary>
        private ControlState _controlState;
        /// <summary>
        /// Holds only the single state replaced last, so reverting twice does not go back two
        /// steps.
        /// </summary>
        private ControlState _previousControlState;
        private bool _contextMenuEventsEnabled;
        /// <summary>
        /// While true, the methods that change blocks, links or their order skip Invalidate.
        /// EndUpdate only clears the flag and does not repaint by itself.
        /// </summary>
        private bool _updating;

        #endregion

        public FlowControl()
            : base()
        {
            this.BackColor = Utilities.Palette.White;
            this._blocks = new List<Block>();
            this._blockIDMap = new Id2ObjectList<Block>();
            this._links = new List<Link>();
            this._linkIDMap = new Id2ObjectList<Link>();

            // The initial state is handed these same list objects rather than copies.
            this._controlState = new DefaultState(this, this._blocks, this._links);
        }

        #region Modes

        /// <summary>
        /// Gets or sets a value that indicates whether the context menu events are enabled
        /// If false, the user may right-click on the control, but no events are raised
        /// </summary>
        public bool ContextMenuEventsEnabled
        {
            get
            {
                return this._contextMenuEventsEnabled;
            }
            set
            {
                this._contextMenuEventsEnabled = value;
            }
        }

        #endregion

        #region Properties

        #region Data properties

        /// <summary>
        /// Returns a copy, so changing the array neither adds nor removes blocks.
        /// </summary>
        public Block[] Blocks
        {
            get
            {
                return this._blocks.ToArray();
            }
        }

        public Link[] Links
        {
            get
            {
                return this._links.ToArray();
            }
        }

        /// <summary>
        /// Selection and highlight are held by the current state, so they reflect whichever state
        /// is active.
        /// </summary>
        public Block[] SelectedBlocks
        {
            get
            {
                return this._controlState.SelectedBlocks;
            }
        }

        public Link[] SelectedLinks
        {
            get
            {
                return this._controlState.SelectedLinks;
            }
        }

        public Block HighlightedBlock
        {
            get
            {
                return this._controlState.HighlightedBlock;
            }
        }

        public Link HighlightedLink
        {
            get
            {
                return this._controlState.HighlightedLink;
            }
        }

        #endregion

        #endregion

        #region Methods

        #region Update methods

        public void BeginUpdate()
        {
            this._updating = true;
        }

        public void EndUpdate()
        {
            this._updating = false;
        }

        #endregion

        #region Block/Link methods

        /// <summary>
        /// Each known BlockType builds its shape, takes a new ID from the map and appends the block
        /// so it draws on top. An unknown type returns null and adds nothing.
        /// </summary>
        public Block AddBlock(BlockType type, PointF location, String text)
        {
            Block block;
            switch (type)
            {
                case BlockType.Rectangle:
                    block = new RectangleBlock(this, location, text);
                    block.SetID = this._blockIDMap.AddItem(block);
                    this._blocks.Add(block);

                    break;
                case BlockType.RoundedRectangle:
                    block = new RoundedRectangleBlock(this, location, text);
                    block.SetID = this._blockIDMap.AddItem(block);
                    this._blocks.Add(block);
                    break;
                case BlockType.Rhomboid:
                    block = new RhomboidBlock(this, location, text);
                    block.SetID = this._blockIDMap.AddItem(block);
                    this._blocks.Add(block);
                    break;
                case BlockType.Rhombus:
                    block = new RhombusBlock(this, location, text);
                    block.SetID = this._blockIDMap.AddItem(block);
                    this._blocks.Add(block);
                    break;
                default:
                    return null;
            }

            if(!this._updating)
                this.Invalidate();

            return block;
        }

        /// <summary>
        /// Appends an existing block as it is; unlike the typed overload it neither assigns an ID
        /// nor touches _blockIDMap.
        /// </summary>
        public void AddBlock(Block block)
        {
            this._blocks.Add(block);

            if (!this._updating)
                this.Invalidate();
        }

        /// <summary>
        /// The link becomes an out-link of startBlock and an in-link of endBlock. When both ends
        /// are the same block, it lands in both of that block's lists.
        /// </summary>
        public Link AddLink(Block startBlock, Block endBlock)
        {
            Link link = new Link(this, startBlock, endBlock);
            link.SetID = this._linkIDMap.AddItem(link);

            this._links.Add(link);
            startBlock.AddLink(link, false);
            endBlock.AddLink(link, true);

            if (!this._updating)
                this.Invalidate();

            return link;
        }

        /// <summary>
        /// InLinks and OutLinks return copies, so removing links from the blocks' lists inside
        /// these loops does not disturb the iteration.
        /// </summary>
        public void RemoveBlock(Block block)
        {
            // We need to remove the links first
            foreach (Link link in block.InLinks)
            {
                // Remove the start block outLink
                link.StartBlock.RemoveLink(link);
                this._links.Remove(link);
            }

            foreach (Link link in block.OutLinks)
            {
                // Remove the end block inLink
                link.EndBlock.RemoveLink(link);
                this._links.Remove(link);
            }
            
            this._blocks.Remove(block);
            this._blockIDMap.RemoveItem(block.ID);

            if (!this._updating)
                this.Invalidate();
        }

        /// <summary>
        /// Detaches the link from both end blocks, then drops it from the list and releases its ID.
        /// </summary>
        public void RemoveLink(Link link)
        {
            link.StartBlock.RemoveLink(link);
            link.EndBlock.RemoveLink(link);
            this._links.Remove(link);
            this._linkIDMap.RemoveItem(link.ID);

            if (!this._updating)
                this.Invalidate();
        }

        /// <summary>
        /// Empties both lists and calls ResetList on both ID maps; it requests no repaint.
        /// </summary>
        public void Clear()
        {
            this._links.Clear();
            this._linkIDMap.ResetList();

            this._blocks.Clear();
            this._blockIDMap.ResetList();
        }

        public void BringBlockToFront(Block block)
        {
            // NOTE: For drawing order, we actually iterate through the list from bottom to top
            this._blocks.Remove(block);
            this._blocks.Add(block);

            if (!this._updating)
                this.Invalidate();
        }

        /// <summary>
        /// Inserting at index 0 makes the block the first one drawn, so every other block paints
        /// over it.
        /// </summary>
        public void SendBlockToRear(Block block)
        {
            // NOTE: For drawing order, we actually iterate through the list from bottom to top
            this._blocks.Remove(block);
            this._blocks.Insert(0, block);

            if (!this._updating)
                this.Invalidate();
        }

        #endregion

        #region Navigation methods

        /// <summary>
        /// The fitting itself is done by the current state.
        /// </summary>
        public void Fit()
        {
            this._controlState.FitToDrawingArea();
        }

        #endregion

        #region Locator methods

        /// <summary>
        /// Converts the control point to world coordinates through the current state, which then
        /// does the hit test in world coordinates.
        /// </summary>
        public Block GetBlockAt(Point point)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(point);
            return this._controlState.GetBlockAt(viewCoords);
        }

        public Link GetLinkAt(Point point)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(point);
            return this._controlState.GetLinkAt(viewCoords);
        }

        #endregion

        #region Event methods

        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            this._controlState.OnPaint(args);
        }

        /// <summary>
        /// Each mouse handler forwards a world-coordinate copy to the state first and calls the
        /// base afterwards. Subscribers to the standard mouse events therefore run after the state
        /// has reacted.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs args)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(args.Location);
            WorldMouseEventArgs worldArgs = new WorldMouseEventArgs(args, viewCoords);
            this._controlState.OnMouseMove(worldArgs);

            base.OnMouseMove(args);
        }

        protected override void OnMouseDown(MouseEventArgs args)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(args.Location);
            WorldMouseEventArgs worldArgs = new WorldMouseEventArgs(args, viewCoords);
            this._controlState.OnMouseDown(worldArgs);

            base.OnMouseDown(args);
        }

        protected override void OnMouseUp(MouseEventArgs args)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(args.Location);
            WorldMouseEventArgs worldArgs = new WorldMouseEventArgs(args, viewCoords);
            this._controlState.OnMouseUp(worldArgs);

            base.OnMouseUp(args);
        }

        protected override void OnMouseWheel(MouseEventArgs args)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(args.Location);
            WorldMouseEventArgs worldArgs = new WorldMouseEventArgs(args, viewCoords);
            this._controlState.OnMouseWheel(worldArgs);

            base.OnMouseWheel(args);
        }

        /// <summary>
        /// A block under the pointer takes precedence; links are tested only when no block was hit,
        /// and nothing is raised when neither is. The event args carry the control and global
        /// positions, not the world point.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            PointF viewCoords = this._controlState.TransformToWorldPoint(args.Location);
            Block block = this._controlState.GetBlockAt(viewCoords);

            if (block != null)
            {
                this.OnBlockDoubleClick(new BlockDoubleClickEventArgs(block, args.Location, args.GlobalLocation));
            }

            else
            {
                Link link = this._controlState.GetLinkAt(viewCoords);
                if (link != null)
                {
                    this.OnLinkDoubleClick(new LinkDoubleClickEventArgs(link, args.Location, args.GlobalLocation));
                }
            }

            base.OnMouseDoubleClick(args);
        }

        /// <summary>
        /// Virtual so a subclass can act before subscribers; nothing is raised when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnBlockDoubleClick(BlockDoubleClickEventArgs args)
        {
            if (this.BlockDoubleClick != null)
                this.BlockDoubleClick(this, args);
        }

        protected virtual void OnLinkDoubleClick(LinkDoubleClickEventArgs args)
        {
            if (this.LinkDoubleClick != null)
                this.LinkDoubleClick(this, args);
        }

        /// <summary>
        /// Internal, so only code in this assembly can raise SelectionChanged, BlockMoved and
        /// BeforeShowContextMenu.
        /// </summary>
        internal void OnSelectionChanged(FlowControlSelectionChangedEventArgs args)
        {
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, args);
        }

        internal void OnBlockMoved(FlowControlBlockMovedEventArgs args)
        {
            if (this.BlockMoved != null)
                this.BlockMoved(this, args);
        }

        internal void OnBeforeShowContextMenu(FlowControlContextMenuEventArgs args)
        {
            if (this.BeforeShowContextMenu != null)
                this.BeforeShowContextMenu(this, args);
        }
        #endregion

        #region ControlState methods

        /// <summary>
        /// Write-only; each assignment first keeps the replaced state for RevertControlState.
        /// </summary>
        internal ControlState SetControlState
        {
            set
            {
                this._previousControlState = this._controlState;
                this._controlState = value;
            }
        }

        /// <summary>
        /// Leaves _previousControlState unchanged, so after a revert both fields refer to the same
        /// state.
        /// </summary>
        internal void RevertControlState()
        {
            this._controlState = this._previousControlState;
        }

        #endregion

        /// <summary>
        /// Reached from Block's hover timer; the current state decides how the tooltip is shown.
        /// </summary>
        internal void ShowToolTip(Block block)
        {
            this._controlState.ShowToolTip(block);
        }

        internal void ShowToolTip(Link link)
        {
            this._controlState.ShowToolTip(link);
        }

        /// <summary>
        /// Disposes the base control first, then each block.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (Block block in this._blocks)
                block.Dispose();
        }
        #endregion

        #region Events

        public event FlowControlSelectionChangedEventDelegate SelectionChanged;
        public event FlowControlBlockMovedEventDelegate BlockMoved;
        public event BlockDoubleClickEventDelegate BlockDoubleClick;
        public event LinkDoubleClickEventDelegate LinkDoubleClick;
        public event FlowControlContextMenuEventDelegate BeforeShowContextMenu;

        #endregion
    }
}
