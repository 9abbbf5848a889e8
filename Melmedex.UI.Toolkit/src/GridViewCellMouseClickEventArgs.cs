/*
 * Event data for a mouse click on a grid cell, exposing only the clicked cell, which is fixed at
 * construction.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    public class GridViewCellMouseClickEventArgs : EventArgs
    {
        private GridViewCell _cell;

        internal GridViewCellMouseClickEventArgs(GridViewCell cell)
        {
            _cell = cell;
        }

        public GridViewCell Cell
        {
            get
            {
                return _cell;
            }
        }
    }
}
