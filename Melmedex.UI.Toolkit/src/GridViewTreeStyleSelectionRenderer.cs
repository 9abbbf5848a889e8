using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Highlights only the text area of each cell, as a tree view does. Every selected or focused
    /// cell must be a GridViewTextCell, or drawing throws NotSupportedException.
    /// </summary>
    internal class GridViewTreeStyleSelectionRenderer : GridViewSelectionRenderer
    {
        /// <summary>
        /// Draws selection in the <see cref="GridView"/> object passed in.
        /// </summary>
        /// <param name="gridView">The GridView in which to draw selection</param>
        /// <param name="graphics">The <see cref="Graphics"/> object used to paint selection.</param>
        /// <param name="clipBounds_WorldCoords">The clip bounds for the painting</param>
        public override void DrawSelection(GridView gridView,
                                           Graphics graphics,
                                           RectangleF clipBounds_WorldCoords)
        {
            // While a cell is being edited, the only thing drawn is an outline around the edit
            // text. Selection fill and the focus border are skipped.
            if (gridView.CellBeingEdited != null)
            {
                GridViewTextCell cell = gridView.CellBeingEdited as GridViewTextCell;
                // An edited cell that is not a text cell gets no outline, and nothing else is
                // drawn either.
                if (cell == null) return;

                // used only during edit so draw the rectangle around the edited text
                Pen p = new Pen(Utilities.Palette.Black);
                RectangleF bounds;

                if (Application.IsUsingQt)
                {
                    // Under Qt the box is 2 units wider on each side and moved 4 units left.
                    // Otherwise it is 3 wider and moved 1 right. Both are 3 units taller on each
                    // side.
                    bounds = RectangleF.Offset(RectangleF.Inflate(cell.TextBounds, 2f, 3f), -4, 0);
                }
                else
                {
                    bounds = RectangleF.Offset(RectangleF.Inflate(cell.TextBounds, 3f, 3f), 1, 0);
                }

                graphics.DrawRectangle(p, bounds);
                p.Dispose();

                return;
            }

            SolidBrush sb = new SolidBrush(new Color(10, 36, 106));
            Pen pen = new Pen(Utilities.Palette.White);

            // Draw selected cells
            foreach (GridViewCell cel in gridView.SelectedCells)
            {
                GridViewTextCell cell = cel as GridViewTextCell;
                if (cell == null)
                {
                    // Thrown partway through drawing, so cells earlier in the loop are already
                    // painted and the brush and pen are not disposed.
                    throw new NotSupportedException("The GridViewTreeStyleSelectionRenderer only supports GridViews containing GridViewTextCells.");
                }

                RectangleF textBounds = cell.TextBounds;

                // Created per cell so the text is laid out with that cell's own alignment.
                StringFormat stringFormat = new StringFormat();
                stringFormat.ApplyAlignment(cell.TextAlignment);

                // Set the clipping bounds
                graphics.SetClip(cel.Bounds);

                // Draw the selected blue region around the text
                graphics.FillRectangle(sb, 
                                       RectangleF.Inflate(textBounds,
                                                          Application.IsUsingQt ? 4 : 0,
                                                          2));

                // Redraws the text in white over the dark fill, because the fill covers the text
                // the cell itself painted.
                TextRenderer.DrawText(graphics,
                                      pen,
                                      cell.Font,
                                      textBounds,
                                      stringFormat,
                                      cell.Text);

                // Reset the clipping bounds
                graphics.ResetClip();

                stringFormat.Dispose();
            }

            sb.Dispose();
            pen.Dispose();

            // The focus rectangle is drawn even when there is no selection.
            if (gridView.FocusedCell == null)
            {
                return;
            }

            GridViewTextCell focusedCell = gridView.FocusedCell as GridViewTextCell;
            if (focusedCell == null)
            {
                throw new NotSupportedException("The GridViewTreeStyleSelectionRenderer only supports GridViews containing GridViewTextCells.");
            }

            // Uses the same inflation as the selection fill, so the focus rectangle lines up with
            // its edges.
            RectangleF focusBounds = RectangleF.Inflate(focusedCell.TextBounds, Application.IsUsingQt ? 4 : 0, 2);

            // Draw a black rectangle first and then a dotted one on top
            Pen blackPen = new Pen(new Color(245, 219, 149));
            blackPen.DashStyle = DashStyle.Dot;

            // Set the clipping bounds
            graphics.SetClip(focusedCell.Bounds);

            // A solid black pass first, then a dotted pass on top, so the gaps in the dotted line
            // show black.
            graphics.DrawRectangle(Pens.Black, focusBounds);
            graphics.DrawRectangle(blackPen, focusBounds);

            // Reset the clipping bounds
            graphics.ResetClip();

            blackPen.Dispose();
        }
    }
}
