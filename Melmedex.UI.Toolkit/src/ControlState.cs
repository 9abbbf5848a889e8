/*
 * Defines the base for state objects that receive a control's paint, mouse, key, drag and focus
 * notifications. Each handler is an empty virtual method, so a subclass overrides only the events
 * it reacts to and gets a no-op for the rest. No state is kept here, so the handlers may be called
 * in any order.
 */
namespace Melmedex.UI.Toolkit
{
    using Melmedex.UI.Toolkit.Drawing;
    using System;
    using System.Runtime.CompilerServices;

    internal abstract class ControlState
    {
        /// <summary>
        /// Protected, so instances come only from subclasses of this abstract class.
        /// </summary>
        protected ControlState()
        {
        }

        internal virtual void OnPaint(PaintEventArgs args)
        {
        }

        internal virtual void OnMouseDoubleClick(WorldMouseEventArgs args)
        {
        }

        internal virtual void OnMouseDown(WorldMouseEventArgs args)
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

        internal virtual void OnMouseUp(WorldMouseEventArgs args)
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

        internal virtual void OnDragLeave(EventArgs args)
        {
        }

        internal virtual void OnDragMove(WorldDragEventArgs args)
        {
        }

        internal virtual void OnDragDrop(WorldDragEventArgs args)
        {
        }

        internal virtual void OnGotFocus(EventArgs args)
        {
        }

        internal virtual void OnLostFocus(EventArgs args)
        {
        }
    }
}
