/*
 * Presents a row's native cells as GridCell objects, creating wrappers only when a cell is first
 * read.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GridCellCollection
    {
        private IGridCellCollection _cells;
        internal GridCellCollection(IGridCellCollection cellCollection)
        {
            _cells = cellCollection;
            cellCollection.Tag = this;
        }

        public int Count
        {
            get
            {
                return _cells.Count;
            }
        }

        /// <summary>
        /// Reuses the wrapper stored in the cell's UIObject; if none exists, it creates one, whose
        /// constructor stores itself there, so the first and every later read of an index return
        /// the same GridCell.
        /// </summary>
        public GridCell this[int index]
        {
            get
            {
                if (_cells[index].UIObject != null)
                {
                    return _cells[index].UIObject as GridCell;
                }
                else
                {
                    return new GridCell(_cells[index]);
                }
            }
        }
    }
}
