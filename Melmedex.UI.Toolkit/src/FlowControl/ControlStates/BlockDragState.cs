/*
 * Moves every selected block as the cursor moves while the mouse is held. When the mouse is
 * released, it raises a block-moved notification if any move happened, then returns control to the
 * previous state. Each move applies only the change since the previous cursor position.
 */
namespace Melmedex.UI.Toolkit.FlowControl.ControlStates
{
    using Melmedex.UI.Toolkit.Drawing;
    internal class BlockDragState : ControlState
    {
        private PointF _lastCursorPoint;
        private bool _moveOccured;

        internal BlockDragState(ControlState currentState, PointF cursorLocation)
            : base(currentState)
        {
            _lastCursorPoint = cursorLocation;
        }
        
        internal override void OnMouseMove(WorldMouseEventArgs e)
        {
            _moveOccured = true; 
            float dx = e.Location.X - _lastCursorPoint.X;
            float dy = e.Location.Y - _lastCursorPoint.Y;
            foreach (Block moveBlock in _selectedBlocks)
            {
                moveBlock.MoveBlock(dx, dy);
            }
            // Storing the new position makes the next change relative to this event, so the
            // changes add up to the cursor's total travel.
            _lastCursorPoint = e.Location;
            _parent.Invalidate();
        }

        internal override void OnMouseUp(WorldMouseEventArgs e)
        {
            if (_moveOccured)
            {
                FlowControlBlockMovedEventArgs args = new FlowControlBlockMovedEventArgs(_selectedBlocks.ToArray());
                _parent.OnBlockMoved(args);
            }
            _parent.RevertControlState();
        }
    }
}
