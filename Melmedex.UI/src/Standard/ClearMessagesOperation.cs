using Melmedex.Core.Messaging.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Gui Operation to clear the messages
    /// </summary>
    [GuiOperation("Clear Messages")]
    [ContextMenuEntry(Priority = 10.5f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    [ApplicableView("Messages")]
    public class ClearMessagesOperation : GuiOperation
    {
        /// <summary>
        /// Invokes the operation.
        /// </summary>
        /// <param name="context">Information on the gui item invoking the operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // In this mode only messages cleared by source are removed, and the local handler
            // keeps its messages.
            if (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
            {
                ClearMessagesBySourceCommand.InvokeAndWait(context.CommandContext, null, Core.Messaging.MessageStorage.ClearMessagesOption.ClearMessagesBySourceOnly);
            }
            else
            {
                // Both the stored messages and the in-memory handler are cleared, so the view does
                // not keep showing old entries.
                ClearMessagesCommand.InvokeAndWait(context.CommandContext);
                MessageHandler.Instance.Clear();
            }
        }

        /// <summary>
        /// Called when the gui item needs to update its state (e.g. for a menu it is the point before the menu is popped up).
        /// </summary>
        /// <param name="context">Contains information on the gui item invoking the operation.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The entry is shown and enabled only in the message view.
            context.Visible = context.Enabled = context.View is MessageView;

            // The && binds tighter than ||, so clicking row 0 (the header) hides the entry in any
            // view. A grid with one row or fewer counts as having nothing to clear.
            if (context.Visible && (context.View.Control as GridView)?.RowCount <= 1 || (context.Source is Views.TableModel.Coordinate && (context.Source as Views.TableModel.Coordinate).Row == 0))
            {
                context.Visible = context.Enabled = false;
            }
        }
    }
}
