/*
 * Overrides no handler, so every event reaching this state falls to the base's empty methods.
 */
namespace Melmedex.UI.Toolkit
{
    using Drawing;
    using Collections;

    internal class ScrollableControlDefaultState : ScrollableControlControlState
    {
        public ScrollableControlDefaultState(ScrollableControl owner) : base(owner)
        {
        }
    }
}
