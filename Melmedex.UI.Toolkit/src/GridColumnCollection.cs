/*
 * Presents the grid's native columns as GridColumn objects, creating a wrapper for each column
 * added through Add.
 */
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class GridColumnCollection
    {
        private IGridColumnCollection _columns;
        internal GridColumnCollection(IGridColumnCollection columns)
        {
            _columns = columns;
            _columns.Tag = this;
        }

        public int Count
        {
            get
            {
                return _columns.Count;
            }
        }

        public GridColumn Add()
        {
            return new GridColumn( _columns.Add() );
        }

        /// <summary>
        /// No wrapper is created here: a column without a GridColumn in its UIObject yields null.
        /// </summary>
        public GridColumn this[int index]
        {
            get
            {
                
                return _columns[index].UIObject as GridColumn;
            }
        }
    } // class GridColumnCollection
} // namespace Melmedex.UI.Toolkit
