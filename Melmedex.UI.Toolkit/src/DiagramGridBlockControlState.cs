/*
 * Base state for a DiagramGridBlock. Every handler does nothing by default, so subclasses override
 * only the events they care about. The Boolean handlers report whether the event was handled, and
 * they return false by default. OnKeyPress is the exception: it returns the event's own Handled
 * flag, so a value already set on the args passes through unchanged.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal abstract class DiagramGridBlockControlState
    {
        protected DiagramGridBlock _owner;

        internal DiagramGridBlockControlState(DiagramGridBlock owner)
        {
            _owner = owner;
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

        internal virtual Boolean OnMouseDown(WorldMouseEventArgs args)
        {
            return false;
        }

        internal virtual Boolean OnMouseUp(WorldMouseEventArgs args)
        {
            return false;
        }

        internal virtual Boolean OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            return false;
        }

        internal virtual Boolean OnKeyDown(KeyEventArgs args)
        {
            return false;
        }

        internal virtual Boolean OnKeyPress(KeyPressEventArgs args)
        {
            // Returns args.Handled rather than false.
            return args.Handled;
        }

        internal virtual Boolean OnKeyUp(KeyEventArgs args)
        {
            return false;
        }

        internal virtual void OnDragMove(WorldDragEventArgs args)
        {
        }

        internal virtual void OnDragDrop(WorldDragEventArgs args)
        {
        }
    }
}
