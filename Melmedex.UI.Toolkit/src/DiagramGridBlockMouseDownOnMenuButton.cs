/*
 * Waits for the release of the button that pressed the menu button. A matching release runs the
 * menu click and returns to the default state, and any other release is ignored.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    internal class DiagramGridBlockMouseDownOnMenuButton : DiagramGridBlockControlState
    {
        MouseButton _downButton;

        internal DiagramGridBlockMouseDownOnMenuButton(DiagramGridBlock owner, MouseButton downButton)
            : base(owner)
        {
            _downButton = downButton;
        }

        internal override void OnMouseMove(WorldMouseEventArgs args)
        {
            base.OnMouseMove(args);
        }

        internal override bool OnMouseUp(WorldMouseEventArgs args)
        {
            base.OnMouseUp(args);
            if (args.Button != _downButton)
                return false;

            // The click is handled before reverting, while this state is still current.
            _owner.ProcessMenuButtonClick();
            _owner.RevertToDefaultState();
            return false;
        }
    }
}
