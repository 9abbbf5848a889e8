using Melmedex.Core.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// This entry starts hidden, and the callback below decides its visibility.
    /// </summary>
    [ContextMenuEntry(Priority = 3.1f)]
    [MenuEntry("View", Priority = 2.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    [ToggleVisibility(typeof(Core.DataModel.DataReference))]
    public class AddFileOperation : GuiOperation
    {
        /// <summary>
        /// Add file operation.
        /// </summary>
        public AddFileOperation()
        {
        }

        /// <summary>
        /// Invokes the operation.
        /// </summary>
        /// <param name="context">Information on the gui item invoking the operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Registration runs only when the user confirms the dialog; cancelling does nothing.
            if (FileDialog.ShowOpenDialog(null, out var fileName) == DialogResult.Ok)
            {
                // InvokeAndWait blocks until the file is registered.
                Melmedex.Core.FileManagement.Commands.RegisterFileCommand.InvokeAndWait(context.CommandContext, fileName,
                    null, null);
            }
        }
        
        /// <summary>
        /// Called when the gui item needs to update its state (e.g. for a menu it is the point before the menu is popped up).
        /// </summary>
        /// <param name="context">Contains information on the gui item invoking the operation.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The entry is hidden first so it shows only in the view named "Files".
            context.Visible = false;
            if (context.View.Name== "Files")
            {
                context.Visible = true;
            }
        }
    }
}
