using Melmedex.UI.Toolkit.Drawing;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit.FlowControl.ControlStates
{
    /// <summary>
    /// The default state of the state machine for the <see cref="FlowControl"/>.
    /// </summary>
    internal class DefaultState : ControlState
    {
        /// <summary>
        /// Creates a new DefaultState.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="blocks">List of all the Blocks in the control.</param>
        /// <param name="links">List of all the Links in the control.</param>
        internal DefaultState(FlowControl parentControl, List<Block> blocks, List<Link> links)
            : base(parentControl, blocks, links)
        { }

        /// <summary>
        /// On mouse move.
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal override void OnMouseMove(WorldMouseEventArgs e)
        {
            //Check for highlights
            SetHighlightedBlock(GetBlockAt(e.Location));
            SetHighlightedLink(GetLinkAt(e.Location));
        }

        /// <summary>
        /// On mouse down.
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal override void OnMouseDown(WorldMouseEventArgs e)
        {

            // Blocks are tested before links and from the top of the Z-order down, so a block
            // covering a link takes the click.
            for (int i = _blocks.Count - 1; i > -1; i--)
            {
                var block = _blocks[i];
                if (block.HitDetect(e.Location))
                {
                    // Any button on a block selects it, including the right button before the
                    // context menu opens.
                    SelectBlock(block);
                    FireSelectionChangedEvent();

                    if (e.Button == MouseButton.Left)
                    {
                        //Enter drag state with the selected block
                        this._parent.SetControlState = new BlockDragState(this, e.Location);
                    }
                    else if (e.Button == MouseButton.Right)
                    {
                        //Update the state machine to render the highlighted node/link
                        SetHighlightedBlock(GetBlockAt(e.Location));
                        SetHighlightedLink(GetLinkAt(e.Location));
                        this.ShowContextMenu(e.OriginalLocation, e.GlobalLocation);
                    }

                    return;
                }
            }

            for (int i = _links.Count - 1; i > -1; i--)
            {
                var link = _links[i];
                if (link.HitDetect(e.Location))
                {
                    if (e.Button == MouseButton.Left)
                    {
                        // Unlike with blocks, a right click on a link only highlights it and does
                        // not change the selection.
                        SelectLink(link);
                        FireSelectionChangedEvent();
                    }
                    else if (e.Button == MouseButton.Right)
                    {
                        //Update the state machine to render the highlighted node/link
                        SetHighlightedBlock(GetBlockAt(e.Location));
                        SetHighlightedLink(GetLinkAt(e.Location));
                        this.ShowContextMenu(e.OriginalLocation, e.GlobalLocation);
                    }

                    return;
                }
            }

            if (e.Button == MouseButton.Left)
            {
                //Enter drag state without selecting a block
                _parent.SetControlState = new DiagramDragState(this, e.Location);
            }
            else if (e.Button == MouseButton.Right)
            {
                //Update the state machine to render the highlighted node/link
                SetHighlightedBlock(GetBlockAt(e.Location));
                SetHighlightedLink(GetLinkAt(e.Location));
                this.ShowContextMenu(e.OriginalLocation, e.GlobalLocation);
            }
        }

        internal override void ShowToolTip(Block block)
        {
            _parent.SetControlState = new ToolTipState(this, block);
        }

        internal override void ShowToolTip(Link link)
        {
            _parent.SetControlState = new ToolTipState(this, link);
        }

        /// <summary>
        /// Open the context menu if Context Menu Events are Enabled.
        /// Called from OnMouseDown.
        /// </summary>
        /// <param name="location">Location of the mouse in control coordinates.</param>
        /// <param name="globalLocationF">Location of the mouse in screen coordinates.</param>
        private void ShowContextMenu(Point location, PointF globalLocationF)
        {
            if (!this._parent.ContextMenuEventsEnabled)
                return;

            //Fire ContextMenu event
            Point globalLocation = new Point((int)globalLocationF.X, (int)globalLocationF.Y);
            // The menu receives copies of the selection together with the hovered block or link,
            // either of which may be null.
            FlowControlContextMenuEventArgs args = new FlowControlContextMenuEventArgs(_selectedBlocks.ToArray(), _selectedLinks.ToArray(), _highlightedBlock, _highlightedLink, location, globalLocation);

            _parent.OnBeforeShowContextMenu(args);

        }


        #region Event Handlers

        /// <summary>
        /// Brings the node to the front of the Z-order and redraws the parent control.
        /// </summary>
        private void BringHighlightedBlockToFront(object sender, MenuItemClickEventArgs args)
        {
            //Find the index of the node and place it at the end of the list.
            _blocks.Remove(this._highlightedBlock);
            // Moving the block to the end of the list draws it last and makes hit tests find it
            // first.
            _blocks.Add(this._highlightedBlock);

            _parent.Invalidate();
        }

        private void SendHighlightedBlockToRear(object sender, MenuItemClickEventArgs args)
        {
            //Find the index of the node and place it at the start of the list.
            _blocks.Remove(this._highlightedBlock);
            // Moving the block to the start of the list draws it first, underneath all other
            // blocks.
            _blocks.Insert(0, this._highlightedBlock);

            _parent.Invalidate();
        }

        void fit_MenuItemClick(object sender, MenuItemClickEventArgs args)
        {
            FitToDrawingArea();
        }

        #endregion
    }
}
