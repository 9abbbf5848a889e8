/*
 * Adds, lists and clears the rows of a grid through the toolkit's row interface, using each row's
 * Tag to map a grid row back to its GridRow wrapper.
 */
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridRowCollection : IGridRowCollection
    {
        private WF.DataGridViewRowCollection _swfRowCollection;
        private object _tag;

        public GridRowCollection(WF.DataGridViewRowCollection swfRowCollection)
        {
            _swfRowCollection = swfRowCollection;            
        }
        #region IGridRowCollection Members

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
                return _swfRowCollection.Count;
            }
        }

        public IGridRow Add()
        {
            _swfRowCollection.Add();
            // The new row is taken as the last one: with three rows, Add makes Count four and
            // wraps the row at index 3.
            return  new GridRow(_swfRowCollection[_swfRowCollection.Count - 1]);
        }

        public IGridRow this[int index]
        {
            get 
            {
                // Null for a row whose Tag holds nothing.
                return (GridRow)_swfRowCollection[index].Tag;
            }
        }

        public void Clear()
        {
            _swfRowCollection.Clear();
        }
        #endregion
    }
}
