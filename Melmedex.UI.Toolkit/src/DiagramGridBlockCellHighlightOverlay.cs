/*
 * Outlines one grid-block cell in the given color, taking its bounds from the cell on each access
 * so the highlight moves with the cell.
 */
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class DiagramGridBlockCellHighlightOverlay : DiagramHighlightOverlay
    {
        DiagramGridBlockCell _cell;

        /// <summary>
        /// The empty rectangle passed to the base is never read, because Bounds is overridden
        /// below.
        /// </summary>
        public DiagramGridBlockCellHighlightOverlay( DiagramGridBlockCell cell, Color color )
            : base( RectangleF.Empty, false, color )
        {
            _cell = cell;
        }

        public DiagramGridBlockCell Cell
        {
            get { return _cell; }
        }

        public override RectangleF Bounds
        {
            get { return _cell.Bounds; }
        }
    }
}
