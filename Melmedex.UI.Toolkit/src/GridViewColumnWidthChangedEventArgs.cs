using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Contains status data for <see cref="GridView.ColumnWidthChanged"/> event.
    /// </summary>
    public class GridViewColumnWidthChangedEventArgs : EventArgs
    {
        private GridViewColumn _column;
        /// <summary>
        /// Delta is the width change in pixels; Mouse tells a drag from a change made in code.
        /// </summary>
        private float _delta;
        private bool _mouse;

        internal GridViewColumnWidthChangedEventArgs(GridViewColumn column,
            float delta, bool mouse)
        {
            _column = column;
            _delta = delta;
            _mouse = mouse;
        }

        /// <summary>
        /// Gets the column with the changed width.
        /// </summary>
        public GridViewColumn Column
        {
            get { return _column; }
        }

        /// <summary>
        /// Gets the amount of change in width, in pixels.
        /// </summary>
        public float Delta
        {
            get { return _delta; }
        }

        /// <summary>
        /// Gets a value indicating whether the column resizing was triggered by a mouse action.
        /// </summary>
        public bool Mouse
        {
            get { return _mouse; }
        }
    }

    /// <summary>
    /// Specifies the ColumnWidthChanged event handler signature.
    /// </summary>
    public delegate void GridViewColumnWidthChangedEventHandler(GridView gridView, GridViewColumnWidthChangedEventArgs e);
}
