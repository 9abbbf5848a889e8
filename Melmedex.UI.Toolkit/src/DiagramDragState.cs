/*
 * Tracks what lies under the pointer during a drag and sends drag events to it. Overlays, blocks
 * and link paths are hit-tested separately on each drag move, so one point can be over all three,
 * and each gets its own events. When the item under the point changes, the previous item receives
 * a drag-leave and the new one a drag-enter before the move. On drop, the remembered block and
 * link path receive the drop, and the diagram returns to its default state.
 */
namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal class DiagramDragState : DiagramControlState
    {
        // these are the items that were last dragged over.
        // this allows us to tell if the dragmove was a 'dragenter' or not.
        private DiagramOverlay _overlayMouseIsOver;
        /// <summary>
        /// Each of these three fields is updated at the end of its section of OnDragMove. A change
        /// between calls is what marks an enter or a leave.
        /// </summary>
        private DiagramBlock _blockMouseIsOver;
        private DiagramLinkPath _linkPathMouseIsOver;

        internal DiagramDragState(Diagram owner) : base(owner)
        {
        }

        internal override void OnDragMove(WorldDragEventArgs args)
        {
            base.OnDragMove(args);
            DiagramOverlay overlayAtPoint = _owner.Overlays.GetOverlayAtPoint(args.Location);

            if (overlayAtPoint != _overlayMouseIsOver)
            {
                if (_overlayMouseIsOver != null)
                {
                    _overlayMouseIsOver.ProcessDragLeave(args);
                }
                if (overlayAtPoint != null)
                {
                    overlayAtPoint.ProcessDragEnter(args);
                }
            }

            if (overlayAtPoint != null)
            {
                overlayAtPoint.ProcessDragMove(args);
            }

            _overlayMouseIsOver = overlayAtPoint;

            DiagramBlock blockAtPoint = _owner.Blocks.GetBlockAtPoint(args.Location, false);

            if (blockAtPoint != _blockMouseIsOver)
            {
                if (_blockMouseIsOver != null)
                {
                    _blockMouseIsOver.ProcessDragLeave(args);
                    // Blocks, unlike overlays and link paths, also report enter and leave to the
                    // owning diagram.
                    _owner.ProcessDragLeaveBlock(_blockMouseIsOver, args);
                }
                if (blockAtPoint != null)
                {
                    blockAtPoint.ProcessDragEnter(args);
                    _owner.ProcessDragEnterBlock(blockAtPoint, args);
                }
            }

            if (blockAtPoint != null)
            {
                blockAtPoint.ProcessDragMove(args);
            }

            _blockMouseIsOver = blockAtPoint;

            DiagramLinkPath linkPathAtPoint = _owner.LinkPaths.GetLinkPathAtPoint(args.Location);

            if (linkPathAtPoint != _linkPathMouseIsOver)
            {
                if (_linkPathMouseIsOver != null)
                {
                    _linkPathMouseIsOver.ProcessDragLeave(args);
                }
                if (linkPathAtPoint != null)
                {
                    linkPathAtPoint.ProcessDragEnter(args);
                }
            }

            if (linkPathAtPoint != null)
            {
                linkPathAtPoint.ProcessDragMove(args);
            }

            _linkPathMouseIsOver = linkPathAtPoint;
        }

        internal override void OnDragDrop(WorldDragEventArgs args)
        {
            base.OnDragDrop(args);

            // The drop goes to the block and link path found by the last drag move, not to a fresh
            // hit test at the drop point. Overlays get no drop.
            if (_blockMouseIsOver != null)
            {
                _blockMouseIsOver.ProcessDragDrop(args);
            }

            if (_linkPathMouseIsOver != null)
            {
                _linkPathMouseIsOver.ProcessDragDrop(args);
            }

            // Runs even when nothing was under the pointer, so every drop ends the drag state.
            _owner.RevertToDefaultState();   
        }
    }
}
