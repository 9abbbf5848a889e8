using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a <see cref="IDiagramPreviewOperation"/> for previewing the Insertion of an Additional Column.
    /// </summary>
    internal class DiagramPreviewInsertColumn : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramColumn _column;
        int _index;

        internal DiagramPreviewInsertColumn(int index)
        {
            _index = index;
        }

        /// <summary>
        /// Inserts a Column in the <see cref="DiagramColumnCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;
            // The returned column is kept because its index is read again at Undo time, which
            // follows any later shifts.
            _column = _diagram.Blocks.InsertColumn(_index);
        }

        /// <summary>
        /// Removes the inserted Column in the <see cref="DiagramColumnCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            // Removing by the column's current Index rather than the original _index still finds
            // it if other columns moved it.
            _diagram.Blocks.RemoveColumnAt(_column.Index);

            // Clearing the diagram stops the same column from being removed twice.
            _diagram = null;
        }

        internal DiagramColumn InsertedColumn { get { return _column; } }
    }
}
