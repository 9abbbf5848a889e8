/*
 * Turns a left-button drag into a box zoom on the diagram. Mouse down records where the drag
 * started. Each move with the left button held records the latest point and repaints. Painting
 * draws the dragged box as a dashed outline over the diagram. Mouse up hands that box to the
 * owner's BoxZoom and resets the drag. All points are kept in world coordinates and are converted
 * to screen coordinates only when drawn.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal class DiagramBoxZoomState: DiagramControlState
    {
        /// <summary>
        /// Set only by a left-button down and cleared by the left-button up; OnPaint draws the
        /// outline only while this is true.
        /// </summary>
        private Boolean _mouseButtonDown;
        private PointF _ptMouseWentDownAt;
        /// <summary>
        /// Moves with the pointer during the drag and, together with the start point, defines
        /// OutlineBounds.
        /// </summary>
        private PointF _ptMouseWasLastTrackedAtWhileDown;

        public DiagramBoxZoomState(Diagram owner) : base(owner)
        {
        }

        internal override void OnMouseDown(WorldMouseEventArgs args)
        {
            // Tested as a bit flag, so the drag starts even when another button is pressed along
            // with the left one.
            if ((args.Button & MouseButton.MouseButton1) != 0)
            {
                _mouseButtonDown = true;
                _ptMouseWentDownAt = args.Location;
                _ptMouseWasLastTrackedAtWhileDown = args.Location;
            }
            base.OnMouseDown(args);
        }

        internal override void OnMouseUp(WorldMouseEventArgs args)
        {
            if ((args.Button & MouseButton.MouseButton1) != 0)
            {
                // A drag with no width or no height leaves OutlineBounds at its zero-sized result,
                // so no zoom is requested for a plain click.
                if (!OutlineBounds.IsEmpty)
                {
                    _owner.BoxZoom(OutlineBounds, false);
                }
                _mouseButtonDown = false;
                // The last tracked point is not reset here; the next left-button down overwrites
                // both points before they are read again.
                _ptMouseWentDownAt = PointF.Empty;
                _owner.Invalidate();
            }
            base.OnMouseUp(args);
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            if ((args.Button & MouseButton.MouseButton1) != 0)
            {
                _ptMouseWasLastTrackedAtWhileDown = args.Location;
                _owner.Invalidate();
            }
            base.OnMouseMove(args);
        }

        internal override void OnPaint(PaintEventArgs args)
        {
            // The base paints blocks, links and overlays first, so the outline is drawn on top of
            // them.
            base.OnPaint(args);

            if (_mouseButtonDown)
            {
                // The outline is converted to screen coordinates by WorldConverter, so the
                // graphics transform is swapped for an identity matrix to keep the world transform
                // from being applied a second time; the saved transform is put back afterwards.
                Matrix ptTransMatrixDelta = args.Graphics.Transform;
                args.Graphics.Transform = new Matrix();

                Pen p = new Pen(Utilities.Palette.Gray);
                p.DashStyle = DashStyle.Dash;
                RectangleF outlineBoundsF = this.OutlineBounds;
                RectangleF screenRect = _owner.WorldConverter.TransformFromWorldRect(outlineBoundsF);
                args.Graphics.DrawRectangle(p, screenRect);
                p.Dispose();

                args.Graphics.Transform = ptTransMatrixDelta;
            }
        }

        /// <summary>
        /// Normalizes the drag into a rectangle with positive width and height whatever direction
        /// the pointer moved. For example, start (10,20) and current (4,30) give deltaX -6 and
        /// deltaY 10, which is the fourth branch: left 4, top 20, width 6, height 10.
        /// </summary>
        private RectangleF OutlineBounds
        {
            get
            {
                Single nSelectionBoxLeft;
                Single nSelectionBoxTop;
                Single nSelectionBoxWidth;
                Single nSelectionBoxHeight;

                Single nDeltaX = _ptMouseWasLastTrackedAtWhileDown.X - _ptMouseWentDownAt.X;
                Single nDeltaY = _ptMouseWasLastTrackedAtWhileDown.Y - _ptMouseWentDownAt.Y;

                if (nDeltaX > 0 && nDeltaY > 0)
                {
                    nSelectionBoxLeft = _ptMouseWentDownAt.X;
                    nSelectionBoxTop = _ptMouseWentDownAt.Y;
                    nSelectionBoxWidth = nDeltaX;
                    nSelectionBoxHeight = nDeltaY;
                }
                else if (nDeltaX > 0 && nDeltaY < 0)
                {
                    nSelectionBoxLeft = _ptMouseWentDownAt.X;
                    nSelectionBoxTop = _ptMouseWasLastTrackedAtWhileDown.Y;
                    nSelectionBoxWidth = nDeltaX;
                    nSelectionBoxHeight = -nDeltaY;
                }
                else if (nDeltaX < 0 && nDeltaY < 0)
                {
                    nSelectionBoxLeft = _ptMouseWasLastTrackedAtWhileDown.X;
                    nSelectionBoxTop = _ptMouseWasLastTrackedAtWhileDown.Y;
                    nSelectionBoxWidth = -nDeltaX;
                    nSelectionBoxHeight = -nDeltaY;
                }
                else if (nDeltaX < 0 && nDeltaY > 0)
                {
                    nSelectionBoxLeft = _ptMouseWasLastTrackedAtWhileDown.X;
                    nSelectionBoxTop = _ptMouseWentDownAt.Y;
                    nSelectionBoxWidth = -nDeltaX;
                    nSelectionBoxHeight = nDeltaY;
                }
                else
                {
                    // Reached when either delta is exactly zero, as well as for negative zero,
                    // since none of the strict comparisons above match.
                    nSelectionBoxLeft = 0;
                    nSelectionBoxTop = 0;
                    nSelectionBoxWidth = 0;
                    nSelectionBoxHeight = 0;
                }

                return new RectangleF(new PointF(nSelectionBoxLeft, nSelectionBoxTop), new SizeF(nSelectionBoxWidth, nSelectionBoxHeight));
            }
        }
    }
}
