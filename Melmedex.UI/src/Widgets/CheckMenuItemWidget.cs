/*
 * Turns a menu item into a checkable toggle bound to a boolean spec, applying the spec's default
 * and label.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class CheckMenuItemWidget : BooleanWidget<MenuItem>
    {
        public CheckMenuItemWidget(BooleanSpec spec, MenuItem uiObject)
            : base(spec, uiObject)
        {
            uiObject.IsCheckable = true;

            if (spec.HasDefault)
                uiObject.IsChecked = spec.Default;

            uiObject.Text = spec.Label;
        }
    }
}
