using Melmedex.UI.Attributes;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Subclasses toggle one message-severity flag on the model, and the menu check mark mirrors
    /// that flag.
    /// </summary>
    public abstract class FilterMessageBaseOperation : GuiOperation
    {
        protected abstract void SetFilter(MessageModel model);
        protected abstract bool IsChecked(MessageModel model);
        /// <summary>
        /// Invokes the operation.
        /// </summary>
        /// <param name="context">Information on the gui item invoking the operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
            MessageView view = null;
            if (context.View is MessageView)
            {
                view = context.View as MessageView;
            }
            else
            {
                // From another view, the filter is applied to the workspace's "Messages" view if
                // it exists.
                view = context.View.Workspace.GetView("Messages") as MessageView;
            }

            if (view != null)
            {
                MessageModel model = view.TableModel as MessageModel;
                if (model != null)
                {
                    // Does nothing when the view's table model is not a MessageModel.
                    SetFilter(model);
                }
            }
        }

        /// <summary>
        /// Called when the gui item needs to update its state (e.g. for a menu it is the point before the menu is popped up).
        /// </summary>
        /// <param name="context">Contains information on the gui item invoking the operation.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Unlike Invoke, the entry is only offered inside a message view itself.
            if (context.View is MessageView)
            {
                MessageView view = context.View as MessageView;
                MessageModel model = view.TableModel as MessageModel;
                if (model != null)
                {
                    context.Visible = context.Enabled = true;
                    context.Checked = IsChecked(model);
                    return;
                }
            }
            // Reached for any other view or model, which hides and disables the entry.
            context.Visible = context.Enabled = false;
        }
    }
}
