using System;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Opens the File Type Filter dialog.
    /// </summary>
    [GuiOperation("File Type Filter...", IsNestableOperation = true)]
    [MenuEntry("View", Priority = 7.2f)]
    [ContextMenuEntry(Priority=7.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class FileTypeFilterOperation : GuiOperation
    {
        /// <summary>
        /// Constructs a FileTypeFilterOperation
        /// </summary>
        public FileTypeFilterOperation()
        {
        }

#region Gui operation

        /// <summary>
        /// Invokes the operation; that is, displays the FileTypeFilterDialog.
        /// </summary>
        /// <param name="context">Gui operation context in which to invoke the operation.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // The dialog needs the Files view; with no such view in the workspace nothing is
            // shown.
            var filesView = context.Workspace.GetView("Files") as FilesView;
            if (filesView != null)
            {
                // The dialog starts from the current filter of the shared files table model.
                FileTypeFilterDialog dialog = new FileTypeFilterDialog(filesView, FilesTableModel.Instance.FileTypeFilter);
                // The dialog is modal and owned by the main window.
                dialog.ShowDialog(UIManager.Instance.MainWindow.Window);
            }
        }

        /// <summary>
        /// Handles any methods that may modify the control.
        /// </summary>
        /// <param name="context">Gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The entry is visible and enabled only in the Files view.
            context.Visible = context.Enabled = context.View.Name == "Files";
        }
#endregion
    }
}
