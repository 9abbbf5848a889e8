/*
 * Provides two file-view operations for a single selected file reference. ReLinkFileOperation's
 * callback shows it only in a FilesView with exactly one selection. Its label either offers a
 * local copy of a repository file that is missing in the repository but present locally, or offers
 * to repair a non-repository file that no longer exists; Invoke takes the matching branch by
 * repository membership. The repair path builds an open-dialog filter from the file type's
 * extensions or the old file's extension, lets the user pick a replacement, confirms an extension
 * mismatch, remembers the chosen folder and runs RepairFileCommand. RenameFileOperation starts
 * inline editing of the focused name cell, though its callback keeps it hidden.
 */
using System.Collections.Generic;
using System.Text;
using Melmedex.Core.DataModel;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    #region ReLinkFile

    /// <summary>
    /// Starts hidden because of InitialVisibilityOff; UseCallback lets GuiItemCallBack decide
    /// visibility and text for each selection.
    /// </summary>
    [GuiOperation("Repair File")]
    [MenuEntry("Edit", Priority = 2.2f)]
    [ContextMenuEntry(Priority = 2.2f)]
    [ToggleVisibility(typeof(DataReference))]
    [Visibility(AttributeOptions.UseCallback |
                AttributeOptions.InitialVisibilityOff |
                AttributeOptions.InitialEnablingOn)]
    public class ReLinkFileOperation : UI.GuiOperation
    {
        /// <summary>
        /// ctor
        /// </summary>
        public ReLinkFileOperation()
            : base()
        {
            
        }  

        /// <summary>
        /// Repairs the link of the selected file or converts it to a local copy.
        /// </summary>
        public override void Invoke(GuiOperationContext context)
        {
            var selection = context.View.GetSelection<DataReference>();
            // Zero or several selected references leave nothing to do, matching the callback,
            // which only shows the item for exactly one.
            if (selection.Count != 1)
            {
                return;
            }

            var dref = selection[0];
            if (null == dref)
            {
                return;
            }

            // Uses the same test as GuiItemCallBack, so a repository file gets the local-copy
            // branch and any other file gets the repair dialog.
            if (FilesTableModel.Instance.IsRepositoryFile(dref))
            {
                UseLocalCopy(context, dref);

            }
            else
            {
                RepairLink(context, dref);

            }
        }

        private void UseLocalCopy(GuiOperationContext context, DataReference dref)
        {
            ConvertRepositoryFileToLocalFileCommand.InvokeAndWait(context.CommandContext, dref);
        }

        /// <summary>
        /// Builds the filter as description|pattern pairs. Example: Description "Image" with
        /// Extensions ".png" and ".jpg" gives "*.png;*.jpg;", trimmed to "*.png;*.jpg", then "Image
        /// (*.png;*.jpg)|*.png;*.jpg|All Files (*)|*".
        /// </summary>
        private void RepairLink(GuiOperationContext context, DataReference dref)
        {
            List<string> extensions = null;
            string exnameOld = string.Empty;

            // A null or empty FileName leaves exnameOld empty, which disables the extension
            // fallback below.
            string oldFileName = DataModelUtils.GetProperty<string>(dref, "FileName");
            if (!string.IsNullOrEmpty(oldFileName))
            {
                exnameOld = System.IO.Path.GetExtension(oldFileName);
            }

            var filter = new StringBuilder();
            var strBuilderTemp = new StringBuilder();
            var fileType = DataModelUtils.GetProperty<DataReference>(dref, "FileType");
            if (null != fileType)
            {
                var desc = DataModelUtils.GetProperty<string>(fileType, "Description");
                extensions = DataModelUtils.GetProperty<List<string>>(fileType, "Extensions");

                // An empty Extensions list leaves the filter empty, so the old file's extension is
                // used instead.
                if (extensions.Count > 0)
                {
                    foreach (string ext in extensions)
                    {
                        strBuilderTemp.AppendFormat("*{0};", ext);
                    }

                    // Remove the last ";" character.
                    if (strBuilderTemp.Length > 0)
                    {
                        strBuilderTemp.Remove(strBuilderTemp.Length - 1, 1);
                    }
                    string extStr = strBuilderTemp.ToString();

                    if (!string.IsNullOrEmpty(desc))
                    {
                        filter.AppendFormat("{0} ({1})|{2}", desc, extStr, extStr);
                    }
                    else
                    {
                        filter.AppendFormat("{0}|*{1}", extStr, extStr);
                    }

                    filter.AppendFormat("|All Files (*)|*", string.Empty);
                }
            }

            // Fallback when the file type gave no patterns: an old name "scan.tif" yields
            // "*.tif|*.tif|All Files (*)|*". With neither source, an empty filter is passed on.
            if (string.IsNullOrEmpty(filter.ToString()) && !string.IsNullOrEmpty(exnameOld))
            {
                filter.AppendFormat("*{0}|*{1}", exnameOld, exnameOld);
                filter.AppendFormat("|All Files (*)|*", string.Empty);
            }

            this.SelectFileForRepair(context, dref, filter.ToString(), oldFileName, extensions);
        }

        /// <summary>
        /// Shows the open dialog in the folder stored by the previous accepted repair, with the
        /// first filter selected; cancelling the dialog ends the operation without changes.
        /// </summary>
        private void SelectFileForRepair(GuiOperationContext context, DataReference dref, string filter, string oldFilename, List<string> extensions)
        {
            string filename = string.Empty;

            var dialogResult = FileDialog.ShowOpenDialog(context.Workspace.FrameWindow.Window, OptionsHelper.GetFileRepairFolder(), filter, 0, out filename);

            if (DialogResult.OK == dialogResult)
            {
                string exnameOld = System.IO.Path.GetExtension(oldFilename);
                string exnameNew = System.IO.Path.GetExtension(filename);
                bool okToRename = false;
                // The comparison is ordinal and case-sensitive, so ".TIF" and ".tif" count as
                // different and fall through to the extension list and then the warning.
                if (exnameOld == exnameNew)
                {
                    okToRename = true;
                }

                if (!okToRename && null != extensions)
                {
                    // Extensions must include the leading dot to match, since GetExtension returns
                    // ".png" rather than "png".
                    foreach (string e in extensions)
                    {
                        if (e == exnameNew)
                        {
                            okToRename = true;
                            break;
                        }
                    }
                } 
                
                if (!okToRename) 
                {
                    string msg = Melmedex.Core.Locale.Message.Format("{0} is not the same type of file as {1}. Do you still want to use {0} as a replacement for {1}?", 
                                                        System.IO.Path.GetFileName(filename), oldFilename);
                    // Yes keeps the chosen file, No reopens the dialog, Cancel abandons the
                    // repair.
                    var messageDlg = new Dialogs.MessageDialog(Melmedex.Core.Messaging.MessageType.Warning, "Warning", msg, Dialogs.MessageDialogButtons.YesNoCancel);
                    messageDlg.ChangeYesButtonLabel(Melmedex.Core.Locale.Message.Format("Use This File"));
                    messageDlg.ChangeNoButtonLabel(Melmedex.Core.Locale.Message.Format("Choose Another File"));

                    var dlgResult = messageDlg.ShowDialog();
                    if (DialogResult.No == dlgResult)
                    {
                        // Reopens the dialog recursively; the return keeps this frame from saving
                        // the folder and repairing with the rejected file after the nested call
                        // finishes.
                        SelectFileForRepair(context, dref, filter, oldFilename, extensions);
                        return;
                    }
                    else if (DialogResult.Cancel == dlgResult)
                    {
                        return;
                    }
                }

                //save path of file to set as initial location of the file dialog in future runs
                OptionsHelper.SetFileRepairFolder(System.IO.Path.GetDirectoryName(filename));
                
                //call repair link command
                RepairFileCommand.InvokeAndWait(context.CommandContext, dref, filename);
            }
        }

        /// <summary>
        /// Shows the item when the single selected file is missing.
        /// </summary>
        /// <param name="context"></param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Hidden by default, so every early return below leaves the item invisible.
            context.Visible = false;

            if (!(context.View is FilesView))
                return;

            var selection = context.View.GetSelection<DataReference>();
            if (null == selection || selection.Count != 1)
            {
                return;
            }

            var dref = selection[0];
            if (null == dref)
            {
                return;
            }

            string fileName = FilesTableModel.Instance.GetProperty<string>(dref, "FileName");
            bool fileExists = FilesTableModel.Instance.GetProperty<bool>(dref, "Exists");

            if (FilesTableModel.Instance.IsRepositoryFile(dref))
            {
                // A repository file is offered a local copy only when it is missing from the
                // repository yet the local file exists; missing in both gives no item.
                if (FilesTableModel.Instance.GetProperty<bool>(dref, "IsMissingInRepository") && fileExists)
                {
                    context.Text = Melmedex.Core.Locale.Message.Format("Use Local Copy of {0} ...", fileName);
                    context.Visible = true;
                }
            }
            else if (!fileExists)
            {
                // A non-repository file whose target no longer exists gets the repair label with
                // its file name.
                context.Text = Melmedex.Core.Locale.Message.Format("Repair {0} ...", fileName);
                context.Visible = true;
            }

        }
    }

    #endregion

        /// <summary>
        /// Shown by default, but GuiItemCallBack hides it; Invoke only starts an edit when the
        /// focused cell is a text cell that begins in column 0.
        /// </summary>
        [ContextMenuEntry(Priority = 2.3f)]
    [MenuEntry("Edit", Priority = 2.3f)]
    [ToggleVisibility(typeof(DataReference))]
    [Visibility(AttributeOptions.UseCallback |
                AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    public class RenameFileOperation : UI.GuiOperation
    {
        /// <summary>
        /// ctor
        /// </summary>
        public RenameFileOperation()
            : base()
        {
        }
    
        /// <summary>
        /// Starts editing the focused file name cell.
        /// </summary>
        public override void Invoke(GuiOperationContext context)
        {
            var filesView = context.View as FilesView;
            if (filesView != null)
            {
                var cell = filesView.GridView.FocusedCell as GridViewTextCell;
                if ((cell != null) && (cell.StartColumnIndex == 0))
                {
                    cell.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Keeps the item hidden.
        /// </summary>
        /// <param name="context"></param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Hides the item for every view and selection.
            context.Visible = false;
        }
    }
}
