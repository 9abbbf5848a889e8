/*
 * Base state for a ScrollableControl that holds its owner and defines a virtual handler for each
 * paint, mouse, key and drag event. Each handler does nothing and returns nothing. A subclass
 * overrides only the events it reacts to and inherits silence for the rest, as
 * ScrollableControlDefaultState does for all of them.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal abstract class ScrollableControlControlState
    {
        protected ScrollableControl _owner;

        internal ScrollableControlControlState(ScrollableControl owner)
        {
            _owner = owner;
        }
        internal virtual void OnPaint(PaintEventArgs args)
        {
        }
        internal virtual void OnMouseEnter(EventArgs args)
        {
        }
        internal virtual void OnMouseLeave(EventArgs args)
        {
        }
        internal virtual void OnMouseMove(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnMouseDown(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnMouseUp(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
        }
        internal virtual void OnKeyDown(KeyEventArgs args)
        {
        }
        internal virtual void OnKeyPress(KeyPressEventArgs args)
        {
        }
        internal virtual void OnKeyUp(KeyEventArgs args)
        {
        }
        internal virtual void OnDragMove(WorldDragEventArgs args)
        {
        }
        internal virtual void OnDragDrop(WorldDragEventArgs args)
        {
        }
    }
}
