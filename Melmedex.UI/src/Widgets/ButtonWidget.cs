/*
 * Binds a toolkit Button to a data spec and stores the widget in the button's Tag.
 */
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class ButtonWidget : Widget<Button>
    {
        public ButtonWidget(DataSpec spec, Button uiObject)
            : base(spec, uiObject)
        {
            uiObject.Tag = this;
        }
    }
}
