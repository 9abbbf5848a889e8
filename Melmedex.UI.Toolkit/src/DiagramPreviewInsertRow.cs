using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a <see cref="IDiagramPreviewOperation"/> for previewing the Insertion of an Additional Row.
    /// </summary>
    internal class DiagramPreviewInsertRow : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramRow _row;
        int _index;

        internal DiagramPreviewInsertRow(int index)
        {
            _index = index;
        }

        /// <summary>
        /// Inserts a Row in the <see cref="DiagramRowCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;
            // The returned row is kept so Undo can find it by its current Index after later
            // shifts.
            _row = _diagram.Blocks.InsertRow(_index);
        }

        /// <summary>
        /// Removes the inserted Row in the <see cref="DiagramRowCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            // Removing by the row's current Index rather than the original _index still finds it
            // if other rows moved it.
            _diagram.Blocks.RemoveRowAt(_row.Index);

            _diagram = null;
        }
    }
}
