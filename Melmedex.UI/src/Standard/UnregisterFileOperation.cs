/*
 * Removes the selected file references from the file list after a Yes/No warning. A registered
 * file is made deletable and unregistered until the query no longer reports it as registered; an
 * unregistered one goes to DeleteFileCommand. The callback shows the entry only in FilesView, and
 * only when every selected file is neither a repository file nor reported as existing. A single
 * file gets a label with its name; several get a plain one.
 */
using System.Collections.Generic;

using Melmedex.Core.DataModel;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Unregister File")]
    [ContextMenuEntry(Priority = 2.3F)]
    [MenuEntry("Edit", Priority = 2.3F)]
    [Visibility(AttributeOptions.UseCallback | AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn)]
    [ToggleVisibility(typeof(DataReference))]
    public class UnregisterFileOperation : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            var selection = context.View.GetSelection<DataReference>();
            // An empty or null selection does nothing and shows no dialog.
            if (selection == null || selection.Count < 1)
                return;

            string message = Message.Format("Any reference to the selected file(s) will be permanently removed from Workbench. Do you want to continue?");
            var msgDlg = new MessageDialog(Core.Messaging.MessageType.Warning, Message.Format("Warning"), message, MessageDialogButtons.YesNo);
            // Only an explicit Yes proceeds; any other result leaves all files untouched.
            if (msgDlg.ShowDialog() == DialogResult.Yes)
            {
                foreach (DataReference dr in selection)
                {
                    if (IsFileRegisteredQuery.InvokeAndWait(context.CommandContext, dr) == true)
                    {
                        // The pair is repeated for as long as the query still reports the file as
                        // registered, not just once.
                        while (IsFileRegisteredQuery.InvokeAndWait(context.CommandContext, dr) == true)
                        {
                            // The file is marked deletable before each unregister call.
                            SetFileDeletableCommand.InvokeAndWait(context.CommandContext, dr, true);
                            UnregisterFileCommand.InvokeAndWait(context.CommandContext, dr, false, false);
                        }
                    }
                    else
                    {
                        // A file that is not registered is removed with DeleteFileCommand instead.
                        DeleteFileCommand.InvokeAndWait(context.CommandContext, dr, null, false, false, true);
                    }
                }
            }
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Hidden by default, so each early return below leaves the entry hidden.
            context.Visible = false;

            // Shown only in FilesView, whatever the selection holds.
            if (!(context.View is FilesView))
                return;
            var selection = context.View.GetSelection<DataReference>();
            if (selection == null || selection.Count < 1)
                return;

            if (selection.Count == 1)
            {
                var dref = selection[0];
                if (useRemoveFromList(dref))
                {
                    context.Visible = true;
                    // Example: a file whose FileName is "a.dat" gives "Remove a.dat from List".
                    context.Text = Message.Format("Remove {0} from List", FilesTableModel.Instance.GetProperty<string>(dref, "FileName"));
                }
            }
            else
            {
                foreach (DataReference dref in selection)
                {
                    // One file that fails the test hides the entry for the whole selection; among
                    // three files, a repository file in second place leaves it hidden.
                    if (!useRemoveFromList(dref))
                        return;
                }
                context.Visible = true;
                context.Text = Message.Format("Remove from List");
            }
        }

        private bool useRemoveFromList(DataReference dref)
        {
            // True only when both IsRepositoryFile and Exists read false from FilesTableModel.
            return !FilesTableModel.Instance.GetProperty<bool>(dref, "IsRepositoryFile")
                    && !FilesTableModel.Instance.GetProperty<bool>(dref, "Exists");
        }
    }
}
