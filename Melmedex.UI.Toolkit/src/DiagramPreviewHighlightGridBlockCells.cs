using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides <see cref="IDiagramPreviewOperation"/> for previewing a cell highlighting.
    /// </summary>
    public class DiagramPreviewHighlightGridBlockCells : IDiagramPreviewOperation
    {
        /// <summary>
        /// Set by Do and cleared by Undo; a null value means no preview is active, so Undo before
        /// Do throws.
        /// </summary>
        private Diagram _diagram;
        private DiagramGridBlock _block;
        private Color _color;
        /// <summary>
        /// False means the whole block is highlighted and the indices are recomputed from the cell
        /// counts on every Do.
        /// </summary>
        private bool _userDefinedIndices;
        private int _startRowIndex;
        private int _endRowIndex;
        private int _startColIndex;
        private int _endColIndex;
        /// <summary>
        /// Stays null when the visible span is empty, so Undo has nothing to remove in that case.
        /// </summary>
        private DiagramHighlightOverlay _overlay;
        private object _tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramPreviewHighlightGridBlockCells"/> class.
        /// </summary>
        /// <param name="block">Grid block to highlight.
        /// <see cref="DiagramGridBlock"/>.</param>
        /// <param name="color">Preview color. <see cref="ColorConstants"/>.</param>
        public DiagramPreviewHighlightGridBlockCells(DiagramGridBlock block, Color color)
        {
            _block = block;
            _color = color;
            _userDefinedIndices = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramPreviewHighlightGridBlockCells"/> class.
        /// </summary>
        /// <param name="block">Grid block to highlight.
        /// <see cref="DiagramGridBlock"/>.</param>
        /// <param name="color">Preview color. <see cref="ColorConstants"/>.</param>
        /// <param name="startRowIndex">Start row index.</param>
        /// <param name="endRowIndex">End row index.</param>
        /// <param name="startColIndex">Start column index.</param>
        /// <param name="endColIndex">End column index.</param>
        public DiagramPreviewHighlightGridBlockCells(DiagramGridBlock block, Color color, int startRowIndex, int endRowIndex, int startColIndex, int endColIndex) :
            this(block, color)
        {
            // Indices are inclusive at both ends and are checked only when Do runs, against the
            // cell counts at that moment.
            _userDefinedIndices = true;
            _startRowIndex = startRowIndex;
            _endRowIndex = endRowIndex;
            _startColIndex = startColIndex;
            _endColIndex = endColIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramPreviewHighlightGridBlockCells"/> class.
        /// </summary>
        /// <param name="block">Grid block to highlight.
        /// <see cref="DiagramGridBlock"/>.</param>
        /// <param name="color">Preview color. <see cref="ColorConstants"/>.</param>
        /// <param name="startRowIndex">Start row index.</param>
        /// <param name="endRowIndex">End row index.</param>
        /// <param name="startColIndex">Start column index.</param>
        /// <param name="endColIndex">End column index.</param>
        /// <param name="tag">Object to serve as a tag for the Do operation.</param>
        public DiagramPreviewHighlightGridBlockCells(DiagramGridBlock block, Color color, int startRowIndex, int endRowIndex, int startColIndex, int endColIndex, object tag) :
            this(block, color, startRowIndex, endRowIndex, startColIndex, endColIndex)
        {
            _tag = tag;
        }

        /// <summary>
        /// Adds an <see cref="DiagramHighlightOverlay"/> overlay to visually represent the preview operation.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;

            if (!_userDefinedIndices)
            {
                // With no rows or columns there is nothing to draw, so no overlay is created.
                AssignIndicesValues();
                if (_block.Cells.Rows.Count == 0 || _block.Cells.Columns.Count == 0)
                {
                    return;
                }
            }
            else
            {
                CheckIndices();
            }

            float width = 0f;
            // The x origin is taken from the first column even if that column is hidden; hidden
            // columns add no width.
            float x = _block.Columns[_startColIndex].XCoordinate;
            for (int i = _startColIndex; i <= _endColIndex; i++)
            {
                DiagramGridBlockColumn col = _block.Cells.Columns[i];
                if (col.Visible)
                {
                    // Example: columns 1 to 3 with widths 20, 30 and 40, where column 2 is hidden,
                    // give a width of 60.
                    width += col.Width;
                }
            }

            float height = 0f;
            float y = _block.Cells.Rows[_startRowIndex].YCoordinate;
            for (int i = _startRowIndex; i <= _endRowIndex; i++)
            {
                DiagramGridBlockRow row = _block.Cells.Rows[i];
                if (row.Visible)
                {
                    height += row.Height;
                }
            }

            // A span whose rows or columns are all hidden has nothing to draw, so no overlay is
            // created and Undo removes nothing.
            if (width == 0 || height == 0)
            {
                return;
            }

            RectangleF rect = new RectangleF(x, y, width, height);

            _overlay = new DiagramHighlightOverlay(rect, false, _color);
            // The tag is copied onto the overlay so callers can identify this preview's overlay in
            // the diagram.
            _overlay.Tag = _tag;
            _diagram.Overlays.Add(_overlay);
        }

        /// <summary>
        /// Removes any preview associated with the <see cref="Do"/> method.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            if (_overlay != null)
            {
                _diagram.Overlays.Remove(_overlay);
            }

            // Clearing the diagram makes a second Undo throw until Do runs again.
            _diagram = null;
        }

        internal DiagramHighlightOverlay Overlay { get { return _overlay; } }

        private void AssignIndicesValues()
        {
            _startRowIndex = 0;
            _startColIndex = 0;

            _endRowIndex = _block.Cells.Rows.Count - 1;
            if (_endRowIndex < 0)
            {
                _endRowIndex = 0;
            }
            _endColIndex = _block.Cells.Columns.Count - 1;
            if (_endColIndex < 0)
            {
                _endColIndex = 0;
            }
        }

        private void CheckIndices()
        {
            int numRows = _block.Cells.Rows.Count;
            int numCols = _block.Cells.Columns.Count;

            // Ranges are validated before any lookup, so a bad index surfaces here as
            // InvalidOperationException.
            if (_startRowIndex < 0 || _startRowIndex >= numRows)
            {
                throw new InvalidOperationException("Start row index is out of row range.");
            }
            if (_endRowIndex < 0 || _endRowIndex >= numRows)
            {
                throw new InvalidOperationException("End row index is out of row range.");
            }
            // Equal start and end indices are allowed and select a single row.
            if (_endRowIndex < _startRowIndex)
            {
                throw new InvalidOperationException("End row index is larger than start row index.");
            }
            if (_startColIndex < 0 || _startColIndex >= numCols)
            {
                throw new InvalidOperationException("Start column index is out of column range.");
            }
            if (_endColIndex < 0 || _endColIndex >= numCols)
            {
                throw new InvalidOperationException("End column index is out of column range.");
            }
            // Equal start and end indices are allowed and select a single column.
            if (_endColIndex < _startColIndex)
            {
                throw new InvalidOperationException("End column index is larger than start column index.");
            }
        }
    }
}
