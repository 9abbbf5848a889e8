/*
 * Presents the grid's native rows as GridRow objects; Add creates the native row and its wrapper
 * together.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GridRowCollection
    {
        private IGridRowCollection _rows;
        internal GridRowCollection( IGridRowCollection rows )
        {
            _rows = rows;
            _rows.Tag = this;
        }
        public int Count
        {
            get
            {
                return _rows.Count;
            }
        }
        public GridRow Add()
        {
            return new GridRow(_rows.Add());
        }

        /// <summary>
        /// Returns the wrapper stored in the row's UIObject, or null for a row that has none.
        /// </summary>
        public GridRow this[int index]
        {
            get
            {
                return _rows[index].UIObject as GridRow;
            }
        }

        public void Clear()
        {
            _rows.Clear();
        }

    } // class GridRowCollection
} // namespace Melmedex.UI.Toolkit
