/*
 * Holds two message filters, one for warnings and one for debug messages. Each reports one flag of
 * the message model as its check mark and inverts that flag when invoked. The base class locates
 * the model.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    public class FilterWarningMessageOperation : FilterMessageBaseOperation
    {
        protected override bool IsChecked(MessageModel model)
        {
            // While ShowWarning is true, the menu item shows as checked.
            return model.ShowWarning;
        }

        protected override void SetFilter(MessageModel model)
        {
            // Flipping the flag means two invokes leave the filter unchanged.
            model.ShowWarning = !model.ShowWarning;
        }
    }
    public class FilterDebugMessageOperation : FilterMessageBaseOperation
    {
        protected override bool IsChecked(MessageModel model)
        {
            // The check mark mirrors the debug flag directly.
            return model.ShowDebug;
        }

        protected override void SetFilter(MessageModel model)
        {
            // Inverts the debug flag on each invoke.
            model.ShowDebug = !model.ShowDebug;
        }
    }
}
