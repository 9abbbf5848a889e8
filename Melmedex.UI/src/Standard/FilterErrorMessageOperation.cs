/*
 * Toggles whether error messages are shown in the message table. The menu item is checked while
 * they are shown.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    public class FilterErrorMessageOperation : FilterMessageBaseOperation
    {
        protected override bool IsChecked(MessageModel model)
        {
            // Gives the current state of the flag for the base class to show as the item's check
            // mark.
            return model.ShowError;
        }

        protected override void SetFilter(MessageModel model)
        {
            // Each invoke flips the flag, so a second click restores the previous filter.
            model.ShowError = !model.ShowError;
        }
    }
}
