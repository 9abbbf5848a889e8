/*
 * Base for the toolbar's input states: it holds the toolbar it serves and paints that toolbar's
 * visible buttons. Every other mouse, key, drag and focus handler has an empty body for a subclass
 * to override.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    internal abstract class ToolBarControlState
    {
        /// <summary>
        /// Set once by the constructor; subclasses reach it through ParentPodToolBar.
        /// </summary>
        private ToolBar _parentPodToolBar;

        internal ToolBarControlState(ToolBar parentPodToolBar)
        {
            _parentPodToolBar = parentPodToolBar;
        }

        internal virtual void OnPaint(PaintEventArgs args)
        {
            // Buttons paint in the order of the Buttons collection onto the one Graphics, so where
            // two overlap the later one draws on top; hidden buttons are skipped.
            foreach (ToolBarButtonBase b in ParentPodToolBar.Buttons)
            {
                if (b.Visible)
                {
                    b.ProcessOnPaint(args.Graphics);
                }
            }
        }

        internal virtual void OnMouseEnter(EventArgs args)
        {

        }

        internal virtual void OnMouseLeave(EventArgs args)
        {

        }

        internal virtual void OnMouseMove(MouseEventArgs args)
        {

        }

        internal virtual void OnMouseDown(MouseEventArgs args)
        {

        }

        internal virtual void OnMouseUp(MouseEventArgs args)
        {

        }
        internal virtual void OnMouseDoubleClick(MouseEventArgs args)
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

        internal virtual void OnDragMove(DragEventArgs args)
        {

        }

        internal virtual void OnDragDrop(DragEventArgs args)
        {

        }

        internal virtual void OnGotFocus(EventArgs args)
        {

        }
        internal virtual void OnLostFocus(EventArgs args)
        {

        }

        protected ToolBar ParentPodToolBar
        {
            get
            {
                return _parentPodToolBar;
            }
        }
    }
}
