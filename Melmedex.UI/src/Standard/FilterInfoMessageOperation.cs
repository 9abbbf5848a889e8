/*
 * Toggles whether information messages are shown in the message table. The menu item is checked
 * while they are shown.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    public class FilterInfoMessageOperation : FilterMessageBaseOperation
    {
        protected override bool IsChecked(MessageModel model)
        {
            // Gives the current state of the flag for the base class to show as the check mark.
            return model.ShowInfomation;
        }

        protected override void SetFilter(MessageModel model)
        {
            // Invoking the item again flips the flag back.
            model.ShowInfomation = !model.ShowInfomation;
        }
    }
}
