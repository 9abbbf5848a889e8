using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.FlowControl.ControlStates
{
    /// <summary>
    /// ControlState for dragging the diagram
    /// </summary>
    class DiagramDragState : ControlState
    {
        private PointF _lastCursorPoint;
        /// <summary>
        /// Set on any mouse move, so even a tiny movement keeps the release from clearing the
        /// selection.
        /// </summary>
        private bool _moveOccured = false;

        /// <summary>
        /// Constructor - change to the diagrag drag state only without selecting a block
        /// </summary>
        /// <param name="currentState">Current state</param>
        /// <param name="cursorLocation">Start point for the drag</param>
        internal DiagramDragState(ControlState currentState, PointF cursorLocation)
            : base(currentState)
        {
            _lastCursorPoint = cursorLocation;
        }

        internal override void OnMouseMove(WorldMouseEventArgs e)
        {
            // The offset is in world units under the current matrix, and translating by it keeps
            // the grabbed point under the cursor.
            float dx = e.Location.X - _lastCursorPoint.X;
            float dy = e.Location.Y - _lastCursorPoint.Y;

            _matrix.Translate(dx, dy);

            _moveOccured = true;

            // Gives back the original last point, so each move is measured from where the drag
            // began in world units; this stays right because the translation shifts the world
            // position of the cursor by the same amount.
            _lastCursorPoint = new PointF(e.Location.X - dx, e.Location.Y - dy);

            _parent.Invalidate();
        }

        internal override void OnMouseUp(WorldMouseEventArgs e)
        {
            //If no movement has occured and the mouse is not in a block or link then clear the selection
            if (!_moveOccured)
            {
                // Only the second call repaints, so the control is invalidated once.
                ClearSelectedBlocks(false);
                ClearSelectedLinks(true);

                FireSelectionChangedEvent();
            }

            // Goes back to the state that was active before the drag.
            this._parent.RevertControlState();
        }
    }
}
