/*
 * Fills a toolbar drop-down button's menu with one item per option label and captions it with the
 * first label, which must exist or the indexing throws.
 */
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class DropDownButtonWidget : OptionsWidget<ToolBarDropDownButton>
    {
        public DropDownButtonWidget(IOptionSpecProperties spec, ToolBarDropDownButton uiObject)
            : base(spec, uiObject)
        {
            uiObject.ButtonMenu.Text = spec.OptionLabels[0];

            foreach (string opt in spec.OptionLabels)
            {
                uiObject.ButtonMenu.Items.Add(new MenuItem(opt));
            }           
        }
    }
}
