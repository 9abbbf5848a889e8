using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides data for the <see cref="GridViewRow.HeightChanged"/> event.
    /// </summary>
    public class GridViewRowHeightChangedEventArgs : EventArgs
    {
        // private fields

        private GridViewRow _row;
        /// <summary>
        /// Delta is the signed difference between old and new height; its sign gives the direction.
        /// </summary>
        private float _delta;
        /// <summary>
        /// True only when a mouse resize caused the change.
        /// </summary>
        private bool _mouse;

        // Constructors

        internal GridViewRowHeightChangedEventArgs(GridViewRow row, float delta, bool mouse)
        {
            _row = row;
            _delta = delta;
            _mouse = mouse;
        }

        // Public members

        /// <summary>
        /// Gets the <see cref="GridViewRow"/> whose heigth was changed.
        /// </summary>
        public GridViewRow Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Gets the difference between old and new height of the <see cref="GridViewRow"/> whose height was changed.
        /// </summary>
        public float Delta
        {
            get { return _delta; }
        }

        /// <summary>
        /// Gets a value indicating whether changed mouse is resized & caused the row height to change.
        /// </summary>
        public bool Mouse
        {
            get { return _mouse; }
        }
    }

}
