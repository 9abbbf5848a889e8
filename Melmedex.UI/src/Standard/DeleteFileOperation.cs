/*
 * Deletes files selected in a files view after the user confirms a warning. The selection can hold
 * DataReference items and plain path strings; both are copied into lists and each item is passed
 * to DeleteFileCommand.InvokeAndWait in turn, references first, then paths. The menu callback
 * shows the entry only for a FilesView with a non-empty selection and labels it with the selected
 * file names.
 */
using System.Collections.Generic;
using System.IO;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Core.DataModel;
using Melmedex.Utilities;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.UI.Dialogs;
using Melmedex.Core.Messaging;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [ContextMenuEntry(Priority = 2.4f)]
    [MenuEntry("Edit", Priority = 2.4f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    [ToggleVisibility(typeof (DataReference))]
    public class DeleteFileOperation : GuiOperation
    {
        public DeleteFileOperation()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            MessageDialog md = new MessageDialog(MessageType.warning, null,
                                                 Message.Format("This operation will delete the selected files from your disk!"),
                                                 MessageDialogButtons.OKCancel);
            // Any result other than OK, including closing the dialog, abandons the deletion.
            if (md.ShowDialog((Melmedex.UI.Toolkit.Window)null) != DialogResult.OK)
                return;

            // Both selections are copied into new lists before any delete command runs.
            List<DataReference> drs =
                new List<DataReference>(context.View.GetSelection<DataReference>().Items);
            List<string> fileNames = new List<string>(context.View.GetSelection<string>().Items);

            foreach (DataReference dr in drs)
            {
                // A reference is passed with a null file name; the path loop below passes the
                // opposite pair.
                DeleteFileCommand.InvokeAndWait(context.CommandContext, dr, null, false, true, true);
            }

            foreach (string fn in fileNames)
            {
                DeleteFileCommand.InvokeAndWait(context.CommandContext, null, fn, false, true, true);
            }
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Hidden unless the view is a FilesView with at least one selected item.
            context.Visible = false;

            if (!(context.View is FilesView))
                return;

            string text = Message.Format("Delete") + " ";
            UISelection<DataReference> uiSelection = context.View.GetSelection<DataReference>();
            UISelection<string> stringSelection = context.View.GetSelection<string>();

            if (stringSelection.Count > 0 || uiSelection.Count > 0)
            {
                context.Visible = true;
                foreach (DataReference dr in uiSelection.Items)
                {
                    // Label example: selected a.txt and b.txt give "Delete a.txt, b.txt, ..." once
                    // the trailing "..." is appended.
                    text += DataModelUtils.GetProperty<string>(dr, "FileName") + ", ";
                }

                foreach (string fileName in stringSelection.Items)
                {
                    // Selected strings are full paths; only the file name part is shown.
                    text += Path.GetFileName(fileName) + ", ";
                }

                context.Text = text + "...";
            }
        }
    }
}
