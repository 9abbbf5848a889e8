/*
 * Concrete scroll buttons that forward clicks to the owning control; the boolean result of the
 * scroll call is ignored, so a click at either end simply does nothing.
 */
namespace Melmedex.UI.Toolkit
{
    internal class TabScrollDecrementButton : TabScrollButton
    {
        public TabScrollDecrementButton(TabControl2 parentTabControl)
            : base(parentTabControl)
        {

        }

        internal override void ProcessClick()
        {
            _parentTabControl.DecrementScrollIndex();
        }
    }

    internal class TabScrollIncrementButton : TabScrollButton
    {
        public TabScrollIncrementButton(TabControl2 parentTabControl)
            : base(parentTabControl)
        {
        }

        internal override void ProcessClick()
        {
            _parentTabControl.IncrementScrollIndex();
        }
    }
}
