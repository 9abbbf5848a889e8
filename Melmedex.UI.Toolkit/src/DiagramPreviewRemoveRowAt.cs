using System;
using Melmedex.UI.Toolkit;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a <see cref="IDiagramPreviewOperation"/> for previewing the removal of a row at a given index.
    /// </summary>
    internal class DiagramPreviewRemoveRowAt : IDiagramPreviewOperation
    {
        Diagram _diagram;
        int _rowIndex;
        List<DiagramBlock> _existingBlocksInRow;

        internal DiagramPreviewRemoveRowAt(int index)
        {
            _existingBlocksInRow = new List<DiagramBlock>();
            _rowIndex = index;
        }

        /// <summary>
        /// Removes a Row in the <see cref="DiagramRowCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;

            // One entry is stored per column, including empty cells, so that list position i
            // matches column i in Undo.
            for (int i = 0, c = _diagram.Columns.Count; i < c; i++)
            {
                _existingBlocksInRow.Add(_diagram.Blocks[_rowIndex, i]);
            }

            // Capture must come before removal because the row's blocks can no longer be read once
            // it is gone.
            _diagram.Blocks.RemoveRowAt(_rowIndex);
        }

        /// <summary>
        /// Adds the removed Row in the <see cref="DiagramRowCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            int columnCount = _diagram.Columns.Count;
            // The column count is read before the row is reinserted, and it must match the count
            // captured in Do.
            _diagram.Blocks.InsertRow(_rowIndex);

            for (int i = 0; i < columnCount; i++)
            {
                DiagramBlock db = _existingBlocksInRow[i];
                // Null entries stand for empty cells and are skipped.
                if (db != null)
                {
                    _diagram.Blocks.AddBlock(db, _rowIndex, i);
                }
            }

            _diagram = null;
        }
    }
}
