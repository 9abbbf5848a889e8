/*
 * Toggles journal recording through one menu operation. The static currentSessionFile records
 * whether a recording is running. When it is empty, Invoke asks for a target file and starts
 * recording; otherwise it asks for confirmation and stops recording that file. GuiItemCallBack
 * reads the same field to label the item Record or Stop.
 */
using System;
using System.IO;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Toolkit;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.Core.Events;
using Melmedex.Core.Commands;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Records a journal file. To stop recording, run this operation 
    /// when recording is ongoing to complete the journal file
    /// </summary>
    [GuiOperation("Record Journal...", ImageName = "record", IsNestableOperation = true)]
    [MenuEntry("File, Scripting", Priority = 10f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RecordSessionGui : GuiOperation
    {
        /// <summary>
        /// This is a wildcard built from the journal extension, used as both the filter's pattern
        /// and part of its label.
        /// </summary>
        private static readonly String c_journalFileFilter = "*" + FileTypesContainer.Journal_FileType_Extension;
        /// <summary>
        /// The filter is a list of description|pattern pairs: journal files first, then all files.
        /// </summary>
        public static readonly String c_SelectionFilter = "Workbench Journal Files (" + c_journalFileFilter + ")|" + c_journalFileFilter + "|All Files (*)|*";
        /// <summary>
        /// Empty means no recording is running. Because the field is static, all instances share
        /// it.
        /// </summary>
        internal static String currentSessionFile = String.Empty;

        public RecordSessionGui()
        {
        }

        public override void Invoke(GuiOperationContext context)
        {
            if (String.IsNullOrEmpty(currentSessionFile))
            {
                String path;
                if (FileDialog.ShowSaveDialog(context.Workspace.FrameWindow.Window, OptionsHelper.GetScriptFileUIFolder(),
                    c_SelectionFilter, 0, out path) == DialogResult.OK)
                {
                    // The field is set before recording starts, so the catch block can clear it if
                    // starting fails.
                    currentSessionFile = path;
                    OptionsHelper.SetScriptFileUIFolder(Path.GetDirectoryName(path));

                    try
                    {
                        RecordCommandsToFileCommand.InvokeAndWait(context.CommandContext, path);
                    }
                    catch (Exception ex)
                    {
                        // Resetting the field leaves the item in the not-recording state after a
                        // failed start.
                        currentSessionFile = String.Empty;
                        EventManager.FrameworkInstance.PublishAndWait(new StandardExceptionEvent(Core.Messaging.MessageType.Error, ex, Message.Format("Failed in opening file \"{0}\" for session recording: {1}", path, ex.Message)));
                    }
                }
            }
            else
            {
                MessageDialog msgDlg = new MessageDialog(Core.Messaging.MessageType.Question,
                    Melmedex.Core.Locale.Message.Format("Recording Journal"),
                    Melmedex.Core.Locale.Message.Format("This will stop journal recording."),
                    MessageDialogButtons.OKCancel);

                if (msgDlg.ShowDialog(context.Workspace.FrameWindow.Window) == DialogResult.OK)
                {
                    // This stops the file named in the field and then clears the field. Choosing
                    // Cancel leaves recording running.
                    StopRecordingCommandsToFileCommand.InvokeAndWait(context.CommandContext, currentSessionFile);
                    currentSessionFile = String.Empty;
                }
            }
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            context.Text = string.IsNullOrEmpty(currentSessionFile)
                ? Message.Format("Record Journal...")
                : Message.Format("Stop Recording Journal...");
        }
    }
}
