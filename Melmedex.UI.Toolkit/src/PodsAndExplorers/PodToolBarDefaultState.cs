/*
 * Routes the toolbar's mouse events to its buttons, tracking which button is hovered and which one
 * holds a press. While no press is active, each move hit-tests the pointer, sends leave and enter
 * notices when the hovered button changes, then forwards the move to the button under the pointer.
 * Once a mouse down lands on a button, that button receives every later down, move and up, and
 * hovering is not tracked. This lasts until an up of the same mouse button that started the press
 * releases it.
 */
using System;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    internal class PodToolBarDefaultState : ToolBarControlState
    {
        /// <summary>
        /// Button that last got an enter notice; null when the pointer is over no button or has
        /// left the toolbar.
        /// </summary>
        private ToolBarButtonBase _lastButtonMouseWasOver;
        /// <summary>
        /// Button that holds the current press; while set, moves go only to it, wherever the
        /// pointer is.
        /// </summary>
        private ToolBarButtonBase _buttonMouseIsDownOn;
        /// <summary>
        /// Mouse button that started the press; only an up of this same button ends it.
        /// </summary>
        private MouseButton _initialMouseButtonPressedOnButton;

        internal PodToolBarDefaultState(ToolBar parentPodToolBar)
                    :
                    base(parentPodToolBar)
        {
        }

        internal override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);

            if (_buttonMouseIsDownOn != null)
            {
                _buttonMouseIsDownOn.ProcessMouseMove(args);
            }
            else
            {
                ToolBarButtonBase button = ParentPodToolBar.GetButtonAtPoint(args.Location);
                if (_lastButtonMouseWasOver != button)
                {
                    if (_lastButtonMouseWasOver != null)
                    {
                        _lastButtonMouseWasOver.ProcessMouseLeave(new EventArgs());
                    }

                    if (button != null)
                    {
                        button.ProcessMouseEnter(new EventArgs());
                    }

                    _lastButtonMouseWasOver = button;
                }

                if (button != null)
                {
                    button.ProcessMouseMove(args);
                }
            }
        }

        internal override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);

            if (_lastButtonMouseWasOver != null)
            {
                _lastButtonMouseWasOver.ProcessMouseLeave(args);
                _lastButtonMouseWasOver = null;
            }
        }

        internal override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);

            if (_buttonMouseIsDownOn == null)
            {
                // A down while a press is held keeps the first button, so a second mouse button
                // pressed mid-drag is sent to it too.
                _buttonMouseIsDownOn = ParentPodToolBar.GetButtonAtPoint(args.Location);
                if (_buttonMouseIsDownOn != null)
                {
                    _initialMouseButtonPressedOnButton = args.Button;
                }
            }
            if (_buttonMouseIsDownOn != null)
            {
                _buttonMouseIsDownOn.ProcessMouseDown(args);
            }
        }

        internal override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);

            if (_buttonMouseIsDownOn != null)
            {
                _buttonMouseIsDownOn.ProcessMouseUp(args);
                // An up of any other mouse button is forwarded but keeps the press: left down,
                // right down, right up still leaves the left press held.
                if (_initialMouseButtonPressedOnButton == args.Button)
                {
                    _buttonMouseIsDownOn = null;
                }
            }
        }
    }
}
