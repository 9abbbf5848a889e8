/*
 * Exposes the cells of one grid row as toolkit cells, creating each cell wrapper lazily on first
 * access and reusing it afterwards through the cell's Tag.
 */
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridCellCollection : IGridCellCollection
    {
        private WF.DataGridViewCellCollection _swfCellCollection;
        private object _tag;

        public GridCellCollection(WF.DataGridViewCellCollection swfCellCollection)
        {
            _swfCellCollection = swfCellCollection;            
        }
        #region IGridCellCollection Members

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public int Count
        {
            get 
            {
                return _swfCellCollection.Count;
            }
        }

        /// <summary>
        /// Index range checks are left to the wrapped collection. A cell whose Tag already holds an
        /// object is returned by casting that object, so a second lookup of the same index gives
        /// the same GridCell.
        /// </summary>
        public IGridCell this[int index]
        {
            get 
            {
                if(_swfCellCollection[index].Tag != null)
                    return (GridCell)_swfCellCollection[index].Tag;
                else
                {
                    //Create the wrapper if not created yet.
                    GridCell cell = new GridCell(_swfCellCollection[index]);
                    _swfCellCollection[index].Tag = cell;
                    return cell;
                }
            }
        }

        #endregion
    }
}
