using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a <see cref="IDiagramPreviewOperation"/> for previewing the removal of a block.
    /// </summary>
    internal class DiagramPreviewRemoveBlock : IDiagramPreviewOperation
    {
        private Diagram _diagram;
        private DiagramBlock _block;
        private int _rowIndex;
        private int _colIndex;

        internal DiagramPreviewRemoveBlock(DiagramBlock block)
        {
            _block = block;
        }

        /// <summary>
        /// Removes the <see cref="DiagramBlock"/> from the <see cref="DiagramBlockCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;
            // The position has to be captured before removal so Undo can put the block back in the
            // same cell.
            _rowIndex = _block.StartingRowIndex;
            _colIndex = _block.StartingColumnIndex;

            _diagram.Blocks.RemoveBlock(_block);
        }

        /// <summary>
        /// Adds the removed <see cref="DiagramBlock"/> in the <see cref="DiagramBlockCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            // The same block instance is re-added at its recorded start cell, which restores its
            // identity as well as its place.
            _diagram.Blocks.AddBlock(_block, _rowIndex, _colIndex);

            _diagram = null;
        }
    }
}
