/*
 * Pans the diagram by dragging with the left button. Mouse down fixes a reference point in world
 * coordinates. Each move with the left button held subtracts the offset from that reference from
 * the scroll bar values of each visible scroll bar.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal class DiagramPanState : DiagramControlState
    {
        private PointF _ptMouseWentDownAt;

        public DiagramPanState(Diagram owner) : base(owner)
        {
        }

        internal override void OnMouseDown(WorldMouseEventArgs args)
        {
            // This point is not updated on move, so each move measures from the original press.
            _ptMouseWentDownAt = args.Location;
            base.OnMouseDown(args);
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            if ((args.Button & MouseButton.MouseButton1) != 0)
            {
                Single deltaX = args.Location.X - _ptMouseWentDownAt.X;
                Single deltaY = args.Location.Y - _ptMouseWentDownAt.Y;

                if (_owner.IsHorizontalScrollBarVisible)
                {
                    // For example, a press at x 100 and a move to x 130 give deltaX 30, so the
                    // horizontal value drops by 30. The Int32 cast truncates toward zero, so a
                    // delta of 0.9 scrolls nothing.
                    _owner.HorizontalScrollBarValue -= (Int32)deltaX;
                }

                if (_owner.IsVerticalScrollBarVisible)
                {
                    _owner.VerticalScrollBarValue -= (Int32)deltaY;
                }
            }

            base.OnMouseMove(args);
        }
    }
}
