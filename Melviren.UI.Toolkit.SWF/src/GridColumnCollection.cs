/*
 * Adds, lists and clears the columns of a grid through the toolkit's column interface, relying on
 * each column's Tag to map a grid column back to its wrapper.
 */
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class GridColumnCollection : IGridColumnCollection
    {
        private WF.DataGridViewColumnCollection _swfColumnCollection;
        private object _tag;

        public GridColumnCollection(WF.DataGridViewColumnCollection swfColumnCollection)
        {
            _swfColumnCollection = swfColumnCollection;            
        }

        #region IGridColumnCollection Members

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
                return _swfColumnCollection.Count;
            }
        }

        public IGridColumn Add()
        {
            // Every new column gets a text-box cell template, so the cells that rows create for it
            // hold plain text values.
            WF.DataGridViewColumn swfColumn = new WF.DataGridViewColumn(new WF.DataGridViewTextBoxCell());
            _swfColumnCollection.Add(swfColumn);
            return new GridColumn(swfColumn);
        }

        public IGridColumn this[int index]
        {
            get 
            {
                // Returns the wrapper set by GridColumn's constructor; for a column whose Tag
                // holds nothing the cast yields null.
                return (GridColumn)_swfColumnCollection[index].Tag;
            }
        }

        public void Clear()
        {
            _swfColumnCollection.Clear();
        }

        #endregion
    }
}
