using System;
using Melmedex.UI.Toolkit;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a <see cref="IDiagramPreviewOperation"/> for previewing the removal of a column at a given index.
    /// </summary>
    internal class DiagramPreviewRemoveColumnAt : IDiagramPreviewOperation
    {
        Diagram _diagram;
        int _columnIndex;
        List<DiagramBlock> _existingBlocksInColumn;

        internal DiagramPreviewRemoveColumnAt(int index)
        {
            _existingBlocksInColumn = new List<DiagramBlock>();
            _columnIndex = index;
        }

        /// <summary>
        /// Removes a Column in the <see cref="DiagramColumnCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;

            // One entry is stored per row, including empty cells, so that list position i matches
            // row i in Undo.
            for (int i = 0, c = _diagram.Rows.Count; i < c; i++)
            {
                _existingBlocksInColumn.Add(_diagram.Blocks[i, _columnIndex]);
            }

            // Capture must come before removal because the column's blocks can no longer be read
            // once it is gone.
            _diagram.Blocks.RemoveColumnAt(_columnIndex);
        }

        /// <summary>
        /// Adds the removed Column in the <see cref="DiagramColumnCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            int rowCount = _diagram.Rows.Count;
            // The row count is read before the column is reinserted, and it must match the count
            // captured in Do or the list lookup fails.
            _diagram.Blocks.InsertColumn(_columnIndex);

            for (int i = 0; i < rowCount; i++)
            {
                DiagramBlock db = _existingBlocksInColumn[i];
                // Null entries stand for empty cells and are skipped.
                if (db != null && (i == 0 || !ReferenceEquals(_existingBlocksInColumn[i - 1], db)))
                {
                    // A block that spanned rows is re-added once, over all of its rows.
                    int rowSpan = 1;
                    while (i + rowSpan < rowCount && ReferenceEquals(_existingBlocksInColumn[i + rowSpan], db))
                        rowSpan++;
                    _diagram.Blocks.AddBlock(db, i, _columnIndex, rowSpan, 1);
                }
            }

            _diagram = null;
        }
    }
}
