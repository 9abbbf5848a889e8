namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    /// <summary>
    /// This is the base for diagram states. It paints blocks first, then links, then overlays, so
    /// overlays end up drawn on top.
    /// </summary>
    internal abstract class DiagramControlState : ControlState
    {
        protected Diagram _owner;

        internal DiagramControlState(Diagram owner)
        {
            _owner = owner;
        }
        internal override void OnPaint(PaintEventArgs args)
        {
            // paint the diagram blocks
            foreach (DiagramBlock blockToPaint in _owner.Blocks)
            {
                // Null entries in the block collection are skipped, not painted.
                if (blockToPaint != null)
                {
                    blockToPaint.ProcessPaint(args.Graphics);
                }
            }

            // Link paths are recomputed before every paint, so the links follow the block
            // positions just drawn.
            _owner.LinkLayoutEngine.DetermineLinkPaths(_owner.LinkPaths);

            // paint the diagram links
            DiagramLinkRenderer.DrawLinks(_owner.LinkPaths, args.Graphics);

            // paint the overlays
            // the count is cached since the overlays can be added/removed
            // during painting leading to exceptions in some cases 
            // and undesired behavior in others.
            int n_TotalOverlaysToDraw = _owner.Overlays.Count;
            for (int i = 0; i < n_TotalOverlaysToDraw; i++)
            {
                // Indexing up to a cached count means that overlays added while painting are not
                // drawn in this pass.
                DiagramOverlay overlayToPaint = _owner.Overlays[i];
                if (overlayToPaint.Visible)
                    overlayToPaint.ProcessPaint(args.Graphics);
            }
        }
    }
}
