/*
 * Drives the GUI side of opening, saving, save-as, archiving, reverting and recovering a project.
 * Each entry point shows dialogs, runs core commands with InvokeAndWait, and turns a
 * CommandFailedException into a user choice, a published warning or a rethrow. Overloads that take
 * a GuiOperationContext, or no interactor at all, wrap production interactors and forward to
 * overloads taking IUserInteractor, IMessageDialogInteractor or IMessageDialogFactory. Save flows
 * pass through PreSaveCheck subscribers and an interruptSave flag that UI event handlers can set.
 * Failure paths commonly publish a ProjectRelatedEvent named ProjectOperationFailed, and
 * GetRealException digs the specific cause out of the inner-exception chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Commands;
using Melmedex.Core.Persistence.Queries;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.UI.Abstract;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using FileUtilities = Melmedex.Utilities.FileSystem;

namespace Melmedex.UI.Standard
{

    /// <summary>
    /// This class implements operations used in projects.
    /// </summary>
    public static class ProjectOperationUtility
    {
        /// <summary>
        /// Extensibility delegate for modifying project-save messages.
        /// </summary>
        /// <param name="bodyMsg">output parameter: message body.</param>
        /// <param name="detailsMsg">output parameter: message details.</param>
        public delegate void ProjectModifiedSaveMessageDelegate(StringBuilder bodyMsg, StringBuilder detailsMsg);

        /// <summary>
        /// Event for modifying project-save messages.
        /// </summary>
        public static event ProjectModifiedSaveMessageDelegate OnProjectModifiedSaveMessageDialog;

        /// <summary>
        /// This delegate is intended for subscribers that would like to modify the message in question.
        /// </summary>
        /// <param name="context">The command context.</param>
        /// <param name="bodyMsg">The bodyMsg parameter.</param>
        /// <param name="detailsMsg">The detailsMsg parameter.</param>
        public delegate void ProjectModifiedWithoutSaveMessageDelegate(IProtectedContext context,
                                                                       StringBuilder bodyMsg, StringBuilder detailsMsg);

        /// <summary>
        /// Subscribers of this event are enabled to modify behaviors of save/saveAs process.
        /// </summary>
        public static event ProjectModifiedWithoutSaveMessageDelegate ProjectModifiedWithoutSaveMessageDialog;

        /// <summary>
        /// Delegate type for adding project operations.
        /// </summary>
        public delegate void ProjectOperationDelegate(IProtectedContext context);

        /// <summary>
        /// Event for to extend project operations.
        /// </summary>
        public static event ProjectOperationDelegate PostProjectOpenOperations;

        /// <summary>
        /// Handler for the all the cases where project has modification and needs to be saved or reverted from the GUI.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="actionMessage">A message that references the action that has triggered this. Sample messages are: 'project closing' 'opening a new project' etc...</param>
        /// <returns>True if modification has been saved or reverted, false if nothing has been done.</returns>
        public static bool ModifiedProjectHandler(GuiOperationContext context, string actionMessage)
        {
            // Wraps the GUI context in a production interactor, so the dialog logic below runs the
            // same way as for any other IUserInteractor.
            return ModifiedProjectHandler(new ProductionUserInteractor(context), actionMessage);
        }

        /// <summary>
        /// Handler for the all the cases where project has modification and needs to be saved or reverted from the GUI.
        /// </summary>
        /// <param name="interactor">The described user interactor.</param>
        /// <param name="actionMessage">A message that references the action that has triggered this. Sample messages are: 'project closing' 'opening a new project' etc...</param>
        /// <returns>True if modification has been saved or reverted, false if nothing has been done.</returns>
        public static bool ModifiedProjectHandler(IUserInteractor interactor, string actionMessage)
        {
            // Every view is told the project is about to be replaced before any check runs, so
            // views are notified even when the method then returns true because there is no
            // project or nothing needs saving.
            foreach (var view in interactor.GetAllViews(""))
            {
                view.OnProjectAboutToReplace();
            }
            // Having no project, or a project that the save query reports as not needing a save,
            // counts as handled, and the caller may go ahead with its action.
            if (interactor.Project == null)
                return true;
            if (IsSaveNeededQuery.InvokeAndWait(interactor.CommandContext) == false)
                return true;

            // The production GUI context supplies the project's file manager and the context for
            // the save calls; from here on the interactor is used only to look up the modification
            // reason.
            GuiOperationContext context = interactor.ProductionGuiOperationContext;

            StringBuilder bodyMessage = new StringBuilder(Message.Format("The current project has been modified. Do you want to save it?"));
            // The reason text is empty unless the modification-reason feature is on. When present
            // it starts with two line breaks, so it forms its own paragraph after the question.
            bodyMessage.Append(getModificationReasonIfRequested(interactor));

            // The details list what a revert would delete, minus project session files. If the
            // revert list holds one session file and two user files, the Details show the two user
            // files and the warning sentence is added because the count is 2.
            List<String> filesToDelete = context.Project.FileManager.GetFilesToDeleteForRevert();
            filesToDelete = RemoveSessionFilesFromFilesList(context.Project.FileManager.GetProjectFilePath(), filesToDelete);
            if (filesToDelete.Count > 0)
            {
                bodyMessage.Append(Message.Format("\n\nFiles shown in the Details will be lost if you do not save. If you want to keep any of these files without saving the project, click Cancel and then manually move them to the user_files folder."));
            }

            StringBuilder detailsMessage = new StringBuilder();

            foreach (string file in filesToDelete)
            {
                detailsMessage.AppendLine(file);
            }

            // Subscribers edit both builders in place, and the dialog is built from whatever text
            // they hold afterwards.
            if (OnProjectModifiedSaveMessageDialog != null)
            {
                OnProjectModifiedSaveMessageDialog(bodyMessage, detailsMessage);
            }

            MessageDialog messageDialog = new MessageDialog(MessageType.Warning,
                null, bodyMessage.ToString(), detailsMessage.ToString(), MessageDialogButtons.YesNoCancel);

            // Cancel returns false and leaves the project as it is, Yes saves, and No falls
            // through to the discard path below.
            DialogResult userThought = messageDialog.ShowDialog();

            if (userThought == DialogResult.Cancel)
            {
                return false;
            }
            else if (userThought == DialogResult.Yes)
            {
                // A project that has never been saved has no project file, so Yes goes to Save As,
                // which asks for a path. Otherwise the project is saved to its current file with
                // overwrite set.
                if (context.Project.FileManager.GetProjectFile() != null)
                {
                    return ProjectSave(context, null, true);
                }
                else
                {
                    return ProjectSaveAs(context);
                }
            }

            // publish interruption event
            StandardEvent ev = new StandardEvent("ProjectModificationNotSaved", "Project", "ModifiedProjectHandler");
            // ProjectModificationNotSaved is published and awaited before the optional
            // confirmation, so its subscribers run even when the user then backs out on the second
            // dialog.
            UIManager.Instance.EventManager.PublishAndWait(ev);

            StringBuilder confirmBodyMessage = new StringBuilder();
            StringBuilder confirmDetailsMessage = new StringBuilder();

            // Subscribers may fill the confirmation builders. If the body stays empty, no second
            // dialog is shown and the revert follows at once.
            if (ProjectModifiedWithoutSaveMessageDialog != null)
            {
                ProjectModifiedWithoutSaveMessageDialog(context.CommandContext, confirmBodyMessage, confirmDetailsMessage);
            }

            if (confirmBodyMessage.Length > 0)
            {
                // Button2 is passed as the default button, so pressing Enter on this confirmation
                // does not pick the first button.
                MessageDialog confirmDialog = new MessageDialog(MessageType.Warning,
                null, confirmBodyMessage.ToString(), confirmDetailsMessage.ToString(), MessageDialogButtons.YesNo, MessageBoxDefaultButton.Button2);

                userThought = confirmDialog.ShowDialog();

                // No returns false and keeps the unsaved modifications. Yes, or any other result,
                // goes on to the revert.
                if (userThought == DialogResult.No)
                {
                    return false;
                }
            }

            // The handler's result is then the result of FileRevert: true on success, and on a
            // command failure false only when the failed-file dialog was shown.
            return FileRevert(context.CommandContext);
        }

        /// <summary>
        /// Offers the user to save modifications before proceeding
        /// through the use of a dialog.
        /// </summary>
        /// <returns>'true' if the user went on to save and proceed,
        ///  'false' if the user opted not to, via the 'Cancel' button.</returns>
        public static bool OfferToSaveBeforeProceeding(GuiOperationContext context)
        {
            return OfferToSaveBeforeProceeding(new ProductionUserInteractor(context));
        }

        /// <summary>
        /// Offers the user to save modifications before proceeding
        /// through the use of a dialog.
        /// </summary>
        /// <returns>'true' if the user went on to save and proceed,
        ///  'false' if the user opted not to, via the 'Cancel' button.</returns>
        public static bool OfferToSaveBeforeProceeding(IUserInteractor context)
        {
            // The reason is computed first so that it can be appended to the question text; it is
            // empty when the feature is off or the project gives no reason.
            string reason = getModificationReasonIfRequested(context);

            var messageDialog = context.MessageDialogFactory.CreateMessageDialog( MessageType.Information,
              Message.Format("Unsaved Project"),
              Message.Format("In order to perform the requested action, you must first save the project. Do you want to save and proceed?") + reason,
              MessageDialogButtons.OKCancel);

            // Only OK, relabelled Save and Proceed, continues. Cancel, or closing the dialog,
            // returns false and nothing is saved.
            messageDialog.ChangeOKButtonLabel(Message.Format("&Save and Proceed"));

            if (messageDialog.ShowDialog() != DialogResult.OK)
                return false;

            // Same split as in ModifiedProjectHandler: with an existing project file the project
            // is saved in place, otherwise Save As asks the user for a path.
            if (context.Project.FileManager.GetProjectFile() != null)
            {
                return ProjectSave(context.ProductionGuiOperationContext, null, true);
            }
            else
            {
              return ProjectSaveAs(context);
            }
        }

        /// <summary>
        /// Returns the project's modification reason prefixed by two line breaks, or an empty
        /// string when the Framework.CheckForModificationReason feature is off or no reason is
        /// given. The reason comes back through the ref parameter of IsModified, whose bool result
        /// is ignored here.
        /// </summary>
        private static string getModificationReasonIfRequested(IUserInteractor context)
        {
          string reason = "";

          if (Utilities.Features.Current.GetFeatureState("Framework.CheckForModificationReason").IsEnabled)
          {
            context.CommandContext.Project.IsModified(ref reason);
            // A null or empty reason becomes an empty string, so callers can append the result
            // without adding a separator of their own.
            if (string.IsNullOrEmpty(reason))
            {
              reason = "";
            }
            else
            {
              reason = "\n\n" + reason;
            }
          }

          return reason;
        }

        /// <summary>
        /// Runs RevertFilesCommand under a progress monitor that is disposed afterwards. Returns
        /// true on success and after any exception that is not a CommandFailedException; that kind
        /// is published as a warning together with a ProjectOperationFailed event. For a
        /// CommandFailedException it returns false when InvalidFileExceptionHandler showed the
        /// failed-file dialog, and true after publishing the exception as a warning when it did
        /// not.
        /// </summary>
        internal static bool FileRevert(IProtectedContext context)
        {
            var failedFileExceptionFormat = Message.Format("The project is potentially in a corrupted state. An attempt to restore the project to its original state has failed because files shown in Details may be in use by other program, or disk is full or it is not writable. You must make sure these files are not currently in use, disk is not full, and project directory has write permission before proceeding.");
            try
            {
                IProgressMonitor monitor = new ProgressMonitor();
                using (monitor)
                    RevertFilesCommand.InvokeAndWait(context, monitor);
            }
            catch (CommandFailedException e)
            {
                // The brief text warns of possible corruption, and the Details come from the first
                // InvalidFileOperationException found in the inner-exception chain. With no such
                // exception, or one with no paths, handled is false.
                bool handled = InvalidFileExceptionHandler(GetRealException<InvalidFileOperationException>(e), failedFileExceptionFormat, null);
                if (!handled)
                    UIManager.Instance.PublishExceptionAsWarning(e, e.Message);

                return !handled;
            }
            catch (Exception e)
            {
                UIManager.Instance.PublishExceptionAsWarning(e, e.Message);
                // publish error event
                UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
            }
            return true;
        }

        /// <summary>
        /// Runs RecoverFilesCommand for the project at path; true means the open may continue. On
        /// failure ProjectOperationFailed is published first, then the user is asked. If failed
        /// paths are known, Retry calls this method again, repeating the whole recovery and
        /// possibly the dialog, and Cancel returns false. If none are known, Continue removes the
        /// backup directory and returns true, and Cancel returns false.
        /// </summary>
        internal static bool FileRecover(IProtectedContext context, string path)
        {
            try
            {
                RecoverFilesCommand.InvokeAndWait(context, path);
            }
            catch (Exception e)
            {
                UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                // GetFailedFileList gives null when no InvalidFileOperationException is in the
                // chain and an empty string when it lists no paths. Both cases lead to the
                // continue-or-cancel dialog.
                string failedFileList = GetFailedFileList(GetRealException<InvalidFileOperationException>(e));
                if (!string.IsNullOrEmpty(failedFileList))
                {
                    // Without showing inner message.
                    string message = Message.Format(
                      "An attempt to recover the project has failed because the files and/or directories shown in Details may be in use by another program or not writable for another reason. You can try recovering again after ensuring that the files and/or directories are writable and not in use, or cancel the open operation.");
                    MessageDialog dialog = new MessageDialog(MessageType.Warning,
                        null, message, failedFileList, MessageDialogButtons.RetryCancel);
                    DialogResult result = dialog.ShowDialog();
                    if ((DialogResult.Retry == result))
                    {
                        return FileRecover(context, path);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    //Display info to ask to continue or to cancel if there are no failed directory or file to display
                    string stringToDisplay = Message.Format("An attempt to recover the project has failed. Do you want to continue without recovering or cancel the open operation?");
                    MessageDialog dialog = new MessageDialog(MessageType.Warning,
                        null, stringToDisplay, MessageDialogButtons.OKCancel);
                    dialog.ChangeOKButtonLabel(Message.Format("Continue"));
                    DialogResult result = dialog.ShowDialog();
                    if ((DialogResult.OK == result))
                    {
                        // The backup directory is removed before returning true, so the open
                        // continues without recovering. Errors from the removal are published as
                        // warnings by BackupDirectoryRemove instead of being thrown.
                        BackupDirectoryRemove(path);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the backup directory of the given project file path. Any exception is caught and
        /// published as a warning, so dialog and recovery paths can call this without their own try
        /// block.
        /// </summary>
        internal static void BackupDirectoryRemove(string path)
        {
            try
            {
                Melmedex.Core.FileManagement.FileManager.RemoveProjectBackupDirectory(path);
            }
            catch (Exception e)
            {
                UIManager.Instance.PublishExceptionAsWarning(e, e.Message);
            }
        }

        /// <summary>
        /// Shows brief as the dialog body with the numbered failed paths as Details. Then publishes
        /// the exception as a warning, using message if it is non-empty and otherwise the
        /// exception's own text, publishes ProjectOperationFailed, and returns true. Returns false
        /// with no UI when except is null or lists no paths; callers use this result to decide
        /// whether to rethrow.
        /// </summary>
        public static bool InvalidFileExceptionHandler(InvalidFileOperationException except, string brief, string message)
        {
            string failedFileList = GetFailedFileList(except);
            if (string.IsNullOrEmpty(failedFileList))
                return false;

            MessageDialog dialog = new MessageDialog(MessageType.Warning,
                null, brief, failedFileList, MessageDialogButtons.OK);
            dialog.ShowDialog();
            UIManager.Instance.PublishExceptionAsWarning(except, string.IsNullOrEmpty(message) ? except.Message : message);
            // publish error event
            UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
            return true;
        }

        /// <summary>
        /// Builds a numbered list, failed files first and failed directories second. One counter
        /// runs across both sections: two files and one directory give entries 1 and 2 under Failed
        /// files and entry 3 under Failed directories. A null exception gives null, and empty
        /// collections give an empty string.
        /// </summary>
        public static string GetFailedFileList(InvalidFileOperationException except)
        {
            if (except == null)
                return null;
            int fileCounter = 1;
            StringBuilder failedFileList = new StringBuilder();
            if (except.FailedFilePaths.Count > 0)
            {
                failedFileList.AppendLine(Message.Format("Failed files:"));
                foreach (var file in except.FailedFilePaths)
                    failedFileList.AppendLine(string.Format("    {0}. {1}", fileCounter++, file));
            }
            if (except.FailedDirectoryPaths.Count > 0)
            {
                failedFileList.AppendLine(Message.Format("Failed directories:"));
                foreach (var dir in except.FailedDirectoryPaths)
                    failedFileList.AppendLine(string.Format("    {0}. {1}", fileCounter++, dir));
            }

            return failedFileList.ToString();
        }

        internal static void MissingFilesAndDirectoriesHandler(IProtectedContext context, string filepath, Set<string> files, Set<string> dirs)
        {
            MissingFilesAndDirectoriesHandler(context, filepath, files, dirs, new ProductionMessageDialogFactory());
        }

        /// <summary>
        /// Sorts what is missing after an open into three lists and reports them. Project session
        /// files are stored as one warning in the project's message storage and get no dialog.
        /// Other missing entries from the given sets, and file entities that do not exist or are
        /// missing in the repository, are shown together in one warning dialog through
        /// dialogFactory. filepath is used both to resolve relative entries and to recognise
        /// session files.
        /// </summary>
        internal static void MissingFilesAndDirectoriesHandler(IProtectedContext context, string filepath, Set<string> files, Set<string> dirs, IMessageDialogFactory dialogFactory)
        {
            List<String> missingDirectories = new List<String>();
            List<String> missingFiles = new List<String>();

            if ((dirs != null) && (dirs.Count > 0))
            {
                foreach (string dir in dirs)
                {
                    // Each entry is relative to the project files directory of filepath. It is
                    // joined to that directory with Path.Combine and passed through
                    // ConvertPathSeparator before any comparison or display.
                    String fullpath = FileUtilities.ConvertPathSeparator(Path.Combine(FileManager.GetProjectFilesDirectory(filepath), dir));
                    // Session files found among the directory entries go to the session list,
                    // which is only stored as a message; every other entry counts as a missing
                    // directory.
                    if (FileManager.IsProjectSessionFile(filepath, fullpath))
                    {
                        missingFiles.Add(fullpath);
                    }
                    else
                    {
                        missingDirectories.Add(fullpath);
                    }
                }
            }
            if ((files != null) && (files.Count > 0))
            {
                foreach (string file in files)
                {
                    String fullpath = FileUtilities.ConvertPathSeparator(Path.Combine(FileManager.GetProjectFilesDirectory(filepath), file));
                    // A file entry counts as missing only when no registered file is found at its
                    // full path. A missing entry that is not a session file is added to
                    // missingDirectories, so it appears under the heading for items replaceable
                    // from the file system.
                    if (GetRegisteredFileQuery.InvokeAndWait(context, fullpath) == null)
                    {
                        if (FileManager.IsProjectSessionFile(filepath, fullpath))
                        {
                            missingFiles.Add(fullpath);
                        }
                        else
                        {
                            missingDirectories.Add(fullpath);
                        }
                    }
                }
            }

            List<String> missingFilesInRepository = new List<string>();
            // Every file entity's property bag is checked. One whose Exists is false, or whose
            // IsMissingInRepository is true, is reported by its DisplayLocation. The casts require
            // these keys to be present with bool and string values.
            foreach (Dictionary<string, object> fileProperties in GetAllFileEntityPropertiesQuery.InvokeAndWait(context).Values)
            {
                if (!(bool)fileProperties["Exists"] || (bool)fileProperties["IsMissingInRepository"])
                {
                    String fullpath = FileUtilities.ConvertPathSeparator((string)fileProperties["DisplayLocation"]);
                    if (FileManager.IsProjectSessionFile(filepath, fullpath))
                    {
                        missingFiles.Add(fullpath);
                    }
                    else
                    {
                        missingFilesInRepository.Add(fullpath);
                    }
                }
            }

            if (missingFiles.Count > 0)
            {
                StringBuilder missingFilesMessage = new StringBuilder();
                foreach (string missingFile in missingFiles)
                {
                    missingFilesMessage.AppendLine(missingFile);
                }
                // All session files are joined, one per line, into a single warning message that
                // is stored in the project's message storage instead of being shown in a dialog.
                string displayMessage = Message.Format("The following project session files and/or folders are no longer part of the project:\n" + missingFilesMessage);
                IMessage message = new StandardMessageEvent(Core.Messaging.MessageType.Warning, null, null, displayMessage, null);
                context.Project.MessageStorage.StoreMessage(null, message);
            }

            // When only session files are missing, or nothing at all, the method ends here and no
            // dialog appears.
            if (missingDirectories.Count < 1 && missingFilesInRepository.Count < 1)
            {
                return;
            }

            string headerMessage = string.Empty;

            // The header says files and/or folders whenever missing directories exist. When only
            // repository files are missing, it mentions files alone.
            if ((missingDirectories.Count > 0) && (missingFilesInRepository.Count > 0))
            {
                headerMessage = Message.Format("The files and/or folders shown in Details are missing from the project.\n\nSee \"Project File Management\" in the Workbench help for more information.");
            }
            else if (missingFilesInRepository.Count > 0)
            {
                headerMessage = Message.Format("The files shown in Details are missing from the project.\n\nSee \"Project File Management\" in the Workbench help for more information.");
            }
            else if (missingDirectories.Count > 0)
            {
                headerMessage = Message.Format("The files and/or folders shown in Details are missing from the project.\n\nSee \"Project File Management\" in the Workbench help for more information.");
            }

            if (string.IsNullOrEmpty(headerMessage))
            {
                return;
            }

            // In the Details, repository files come first under the repair heading, followed by a
            // blank line, and then the items to replace from the file system under their own
            // heading.
            StringBuilder details = new StringBuilder();
            if (missingFilesInRepository.Count > 0)
            {
                details.AppendLine(Message.Format("Files that may be repairable in the Files pane (View > Files):"));
                foreach (string fileName in missingFilesInRepository)
                {
                    details.AppendLine(fileName);
                }
                details.AppendLine();
            }
            if (missingDirectories.Count > 0)
            {
                details.AppendLine(Message.Format("Files or folders that can be replaced using your file system:"));
                foreach (string directory in missingDirectories)
                {
                    details.AppendLine(directory);
                }
            }

            // The dialog goes through the injected factory, which lets other dialog
            // implementations stand in. It has only an OK button, and its result is not used.
            dialogFactory.CreateMessageDialog(
                MessageType.Warning,
                Message.Format("Warning"),
                headerMessage,
                details.ToString(),
                MessageDialogButtons.OK).ShowDialog();

        }

        /// <summary>
        /// Decides whether to offer recovery before opening projectFilePath. Returns true when
        /// nothing is recoverable or the user picks No, the result of FileRecover when the user
        /// picks Yes, and false on Cancel, which makes ProjectOpen stop.
        /// </summary>
        internal static bool ProjectRecoveryHandler(IProtectedContext context, string projectFilePath)
        {
            List<String> filesToDelete;
            List<String> directoriesToDelete;
            List<String> filesToReplace;
            Dictionary<String, Exception> filesFailedToRead;
            Dictionary<String, Exception> directoriesFailedToRead;

            // A false result from the file manager means no recovery applies, and the open goes on
            // as usual.
            if (!FileManager.GetFilesAndDirectoriesToDeleteAndReplaceIfProjectIsRecoverableByUI(projectFilePath, out filesToDelete, out directoriesToDelete, out filesToReplace, out filesFailedToRead, out directoriesFailedToRead))
            {
                return true;
            }

            // Null or empty lists both count as nothing to do. The two failure dictionaries are
            // not checked for null, so the query must always fill them.
            bool hasDirToDelete = ((directoriesToDelete != null) && (directoriesToDelete.Count > 0));
            bool hasFileToDelete = ((filesToDelete != null) && (filesToDelete.Count > 0));
            bool hasFileToReplace = ((filesToReplace != null) && (filesToReplace.Count > 0));
            bool hasFileFailure = filesFailedToRead.Count > 0;
            bool hasDirectoryFailure = directoriesFailedToRead.Count > 0;

            string body;
            // Pending deletions mean files were added or changed since the last save, so the text
            // offers to return to the saved state. With only overwrites pending, the text instead
            // warns of possible corruption. For example, one entry in filesToDelete selects the
            // first wording.
            if (hasDirToDelete || hasFileToDelete)
            {
                // It's safe to say modified  
                body = Message.Format("Files have been added or modified since the project was last saved. "
                  + "Do you want to return the project to its last saved state before opening?{0}"
                  + "If you choose Yes, changes made since the last save may be lost. {0}"
                  + "If you choose No, you will be able to recover your modified files, but the project may become corrupted or otherwise unusable.",
                  Environment.NewLine);
            }
            else
            {
                body = Message.Format("The project {0} may be corrupted and recovery information is available. The project may not operate correctly if not recovered.{1}{1}Do you want to recover the project before opening? (Any changes made since the last save will be lost.)",
                                              Path.GetFileName(projectFilePath), Environment.NewLine);
            }

            //Add in the info if file to read fail. Do not care about failure to delete, since that is obvious enough from messages.
            if (hasFileFailure || hasDirectoryFailure)
            {
                body += Message.Format(
                  "Files (shown in Details) may be in use by other program, or disk is full or the files are read-only. You must make sure these files are not currently in use, disk is not full, and project directory has write permission.{0}",
                  Environment.NewLine);
            }

            StringBuilder detail = new StringBuilder();
            // One header is chosen for the Details: the delete-or-overwrite header when deletions
            // are pending, otherwise the overwrite-only header when there are replacements.
            if (hasDirToDelete || hasFileToDelete)
            {
                detail.AppendLine(Message.Format("These files (or directories) will be deleted or overwritten if you choose to return the project to its last saved state."));
                detail.AppendLine();
            }
            else if (hasFileToReplace)
            {
                detail.AppendLine(Message.Format("These files will be overwritten if you choose to return the project to its last saved state."));
                detail.AppendLine();
            }

            if (hasFileToDelete)
            {
                detail.AppendLine(Message.Format("Files to be deleted:"));
                foreach (String file in filesToDelete)
                {
                    detail.AppendFormat("   {0}{1}", file, Environment.NewLine);
                }
                detail.AppendLine();
            }
            if (hasDirToDelete)
            {
                detail.AppendLine(Message.Format("Directories to be deleted:"));
                foreach (String directory in directoriesToDelete)
                {
                    detail.AppendFormat("   {0}{1}", directory, Environment.NewLine);
                }
                detail.AppendLine();
            }

            // Replacement files get their own indented subheading only when deletion sections come
            // before them. On their own they are listed flat under the overwrite-only header.
            if (hasFileToReplace)
            {
                if (hasDirToDelete || hasFileToDelete)
                {
                    detail.AppendLine(Message.Format("Files to be overwritten:"));
                    foreach (String file in filesToReplace)
                    {
                        detail.AppendFormat("   {0}{1}", file, Environment.NewLine);
                    }
                }
                else
                {
                    foreach (String file in filesToReplace)
                    {
                        detail.AppendFormat("{0}{1}", file, Environment.NewLine);
                    }
                }
            }

            // Only the paths, which are the dictionary keys, are listed; the exceptions stored as
            // values are not shown.
            if (hasFileFailure)
            {
                detail.AppendLine(Message.Format("Files failed to access:"));
                foreach (String file in filesFailedToRead.Keys)
                {
                    detail.AppendFormat("   {0}{1}", file, Environment.NewLine);
                }
            }

            if (hasDirectoryFailure)
            {
                detail.AppendLine(Message.Format("Directories failed to access:"));
                foreach (String directory in directoriesFailedToRead.Keys)
                {
                    detail.AppendFormat("   {0}{1}", directory, Environment.NewLine);
                }
            }

            MessageDialog msgDialog = new MessageDialog(MessageType.Warning,
              null, body, detail.ToString(), MessageDialogButtons.YesNoCancel);
            DialogResult res = msgDialog.ShowDialog();

            // Both Yes and No first keep a crash copy of the most recent session file. Yes then
            // runs the recovery, which may offer Retry. No removes the backup directory and opens
            // the files as they are. Cancel returns false.
            if (DialogResult.Yes == res)
            {
                context.Project.FileManager.CopyAndRenameRecentProjectSessionFileAsCrashFile(projectFilePath);
                return FileRecover(context, projectFilePath);
            }
            else if (DialogResult.No == res)
            {
                context.Project.FileManager.CopyAndRenameRecentProjectSessionFileAsCrashFile(projectFilePath);
                BackupDirectoryRemove(projectFilePath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a new list holding the entries that are not project session files; the input
        /// list is left unchanged. The loop enumerates the original list and removes from the copy,
        /// so duplicates are removed one per iteration and enumeration is not disturbed.
        /// </summary>
        private static List<string> RemoveSessionFilesFromFilesList(string projectFilePath, List<string> files)
        {
            List<string> remainingFiles = new List<string>(files);
            foreach (string f in files)
            {
                if (FileManager.IsProjectSessionFile(projectFilePath, f))
                {
                    remainingFiles.Remove(f);
                }
            }
            return remainingFiles;
        }

        public static bool ProjectLockCheck(string filepath, string action, IProtectedContext context)
        {
            return ProjectLockCheck(new ProductionMessageDialogInteractor(), filepath, action, context);
        }

        /// <summary>
        /// Returns true when filepath has no external lock, or when the user picks Unlock and
        /// ForceUnlock succeeds. Returns false on Cancel, and also when unlocking fails, in which
        /// case an error message event is published. action appears twice in the text: with "open"
        /// it reads "remove the lock and open the project" and "cancel the open operation".
        /// </summary>
        internal static bool ProjectLockCheck(IMessageDialogInteractor interactor, string filepath, string action, IProtectedContext context)
        {
            ProjectLockTool projectLockTool = ProjectLockTool.CheckForExternalProjectLock(filepath);
            if (projectLockTool == null)
                return true;

            StringBuilder bodyMessage = new StringBuilder();
            if (!string.IsNullOrEmpty(projectLockTool.UserName))
            {
                // The locker is shown as user@machine when the machine name is known: user U on
                // machine M gives U@M, and with no machine name just U.
                string username = !string.IsNullOrEmpty(projectLockTool.MachineName)
                        ? string.Format("{0}@{1}", projectLockTool.UserName, projectLockTool.MachineName)
                        : projectLockTool.UserName;
                bodyMessage.Append(Message.Format("Project in use!\n\nThe project was locked by {0} at {1}.", username,
                  projectLockTool.LockTime));
            }
            else
            {
                bodyMessage.Append(Message.Format("Project in use!\n\nThe project was locked at {0}.", projectLockTool.LockTime));
            }

            bodyMessage.Append(Message.Format(" Either the project is currently in use by another Workbench session or was not closed properly in a previous session.\n\nIf you are certain that the project is not currently in use, select Unlock to remove the lock and {0} the project. Otherwise, select Cancel to cancel the {0} operation and keep the project locked.", action));

            var messageDialog = interactor.MessageDialogFactory.CreateMessageDialog(MessageType.Warning,
                                                         null, bodyMessage.ToString(), MessageDialogButtons.OKCancel);
            messageDialog.ChangeOKButtonLabel(Message.Format("Unlock"));
            DialogResult userThought = messageDialog.ShowDialog();

            // Anything other than OK, which is relabelled Unlock, leaves the lock in place and
            // returns false.
            if (userThought != DialogResult.OK)
                return false;

            bool unlocked = projectLockTool.ForceUnlock();
            if (unlocked)
            {
                return true;
            }

            string message = Message.Format("The project could not be unlocked.  Some read-only project files or directories have been detected. You may need to remove any project directory's or file's read-only properties");

            StandardMessageEvent encountered = new StandardMessageEvent(MessageType.Error,
              "ProjectLockReadOnlyError", "OpenProject", message, null, null, null, MessageType.Error);
            context.EventManager.PublishAndWait(encountered);
            return false;
        }

        /// <summary>
        /// Opens filePath in a fixed order: lock check, skipping a reopen of the same unmodified
        /// project, remembering the folder, the default layout, the recovery prompt, collecting
        /// missing items, then OpenCommand. Only a successful open reports missing items, runs the
        /// PostProjectOpenOperations subscribers and adds the path to the recent projects list.
        /// </summary>
        internal static void ProjectOpen(string filePath, bool relaunch)
        {
            IProtectedContext context = UIManager.SafeCommandContext;

            if (!ProjectLockCheck(filePath, Message.Format("open"), context))
                return;

            // Reopening the current project is skipped only when it is unmodified; a modified
            // current project goes through the full open.
            if ((context.Project.FileManager.GetProjectFilePath() == filePath) && !(context.Project.IsModified()))
                return;

            OptionsHelper.SetProjectFileUIFolder(Path.GetDirectoryName(filePath));

            UIManager.ActivateDefaultLayout(Workspace.MainWorkspace, false);

            if (!ProjectRecoveryHandler(context, filePath))
            {
                return;
            }

            Set<string> missingFilesToUse, missingDirsToUse;
            // Missing files and directories are collected from filePath before OpenCommand runs,
            // and are reported only after a successful open.
            FileManager.GetMissingProjectFilesAndDirectories(filePath, out missingFilesToUse, out missingDirsToUse);

            IProgressMonitor progmon = new ProgressMonitor();
            bool succeeded = true;
            using (progmon)
            {
                try
                {
                    OpenCommand.InvokeAndWait(context, progmon, filePath);
                }
                catch (CommandFailedException e)
                {
                    // tolerate situations where an application interrupt occurred during the failed command
                    if (GetRealException<ApplicationInterruptException>(e) != null)
                    {
                        try
                        {
                            ResetCommand.InvokeAndWait(context);
                        }
                        catch (CommandFailedException excp)
                        {
                            UIManager.Instance.PublishException(excp, "", excp.Message);
                        }
                        finally
                        {
                            // publish error event 
                            UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                        }
                        if (relaunch)
                        {
                            // Publish "OpenOperationInterrupted" event.
                            try
                            {
                                UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("OpenOperationInterrupted"));
                            }
                            catch
                            { }
                        }
                        return;
                    }

                    // Clearing succeeded keeps the post-open steps from running even when the
                    // failed-file dialog handled the error and nothing is rethrown.
                    succeeded = false;
                    string failedFileExceptionFormat = Message.Format("An attempt to open the project has failed because files shown in Details may be in use by other program You must make sure these files are not currently in use before proceeding.");
                    bool handled = InvalidFileExceptionHandler(GetRealException<InvalidFileOperationException>(e), failedFileExceptionFormat, null);

                    // The open command puts the read project in place only once its file is read,
                    // so a failed open leaves the open project as it is; the exception is rethrown
                    // unless the file dialog dealt with it.
                    if (!handled)
                        throw;
                }
            }
            if (succeeded)
            {
                MissingFilesAndDirectoriesHandler(context, filePath, missingFilesToUse, missingDirsToUse);
                if (PostProjectOpenOperations != null)
                {
                    PostProjectOpenOperations(context);
                }
                // add to recent projects
                ShellUtil.AddRecentProject(filePath);
            }
        }

        /// <summary>
        /// Open an archived project.
        /// </summary>
        /// <param name="archiveFilePath">Full path name of the archive file.</param>
        /// <param name="targetProjectPath">Target project path to extract to.  It can be null or non-existent.</param>
        /// <param name="overwriteCheck">If true check if target project path exists or not.</param>
        /// <param name="relaunch">If true if this is the relaunch phase of a restore operation</param>
        public static void ProjectArchiveOpen(string archiveFilePath, string targetProjectPath, bool overwriteCheck, bool relaunch)
        {
          // Production dependencies are passed as delegates, so the progress monitor and the
          // layout change are created only when DoProjectArchiveOpen calls them.
          DoProjectArchiveOpen(UIManager.SafeCommandContext, () => new ProgressMonitor(), () => UIManager.ActivateDefaultLayout(Workspace.MainWorkspace, false),
           new ProductionMessageDialogFactory(), archiveFilePath, targetProjectPath, relaunch);
        }

        /// <summary>
        /// Open an archived project.
        /// </summary>
        /// <param name="interactor">The user interactor.</param>
        /// <param name="archiveFilePath">Full path name of the archive file.</param>
        /// <param name="targetProjectPath">Target project path to extract to.  It can be null or non-existent.</param>
        /// <param name="relaunch">If true if this is the relaunch phase of a restore operation</param>
        public static void ProjectArchiveOpen(IUserInteractor interactor, string archiveFilePath, string targetProjectPath, bool relaunch)
        {
          // The interactor supplies the context, the monitor factory, the layout action and the
          // dialog factory, so the same archive-open logic runs with a non-production interactor.
          DoProjectArchiveOpen(interactor.CommandContext, () => interactor.ConstructProgressMonitor(), interactor.ActivateDefaultLayoutWithoutStartup, interactor.MessageDialogFactory,
           archiveFilePath, targetProjectPath, relaunch);
        }

        /// <summary>
        /// Extracts archiveFilePath with UnarchiveCommand into targetProjectPath, which may be
        /// null, under a monitor from the delegate. It then reports missing project items,
        /// computing them from archiveFilePath. An interrupt leads to a reset,
        /// ProjectOperationFailed and, in relaunch mode, UnarchiveOperationInterrupted. Any other
        /// command failure runs both the failed-file dialog and ConditionalResetProject, and the
        /// exception is rethrown only when neither handled it.
        /// </summary>
        private static void DoProjectArchiveOpen(IProtectedContext protectedContext,
          Func<IProgressMonitor> constructProgressMonitor,
          Action activateDefaultLayoutWithoutStartup,
          IMessageDialogFactory dialogFactory, 
          string archiveFilePath, string targetProjectPath, bool relaunch)
        {
            // The archive's folder is remembered first. A non-empty target path then replaces it,
            // so the target's folder ends up as the remembered project folder.
            OptionsHelper.SetProjectFileUIFolder(Path.GetDirectoryName(archiveFilePath));
            if (!string.IsNullOrEmpty(targetProjectPath))
            {
                OptionsHelper.SetProjectFileUIFolder(Path.GetDirectoryName(targetProjectPath));
            }
            activateDefaultLayoutWithoutStartup();
            IProgressMonitor progmon = constructProgressMonitor();
            using (progmon)
            {
                try
                {
                    UnarchiveCommand.InvokeAndWait(protectedContext, progmon, archiveFilePath, targetProjectPath, true);
                    Set<string> missingFilesToUse, missingDirsToUse;
                    FileManager.GetMissingProjectFilesAndDirectories(archiveFilePath, out missingFilesToUse, out missingDirsToUse);
                    MissingFilesAndDirectoriesHandler(protectedContext, archiveFilePath, missingFilesToUse, missingDirsToUse, dialogFactory);
                    return;
                }
                catch (CommandFailedException e)
                {
                    // tolerate situations where an application interrupt occurred during the failed command
                    if (GetRealException<ApplicationInterruptException>(e) != null)
                    {
                        try
                        {
                            ResetCommand.InvokeAndWait(protectedContext);
                        }
                        catch (CommandFailedException excp)
                        {
                            UIManager.Instance.PublishException(excp, "", excp.Message);
                        }
                        finally
                        {
                            // publish error event 
                            UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                        }
                        if (relaunch)
                        {
                            // Publish "UnarchiveOperationInterrupted" event.
                            try
                            {
                                UIManager.Instance.EventManager.PublishAndWait(
                                  new ProjectRelatedEvent("UnarchiveOperationInterrupted"));
                            }
                            catch
                            { }
                        }
                        return;
                    }

                    string failedFileExceptionFormat =
                      Message.Format(
                        "An attempt to open archived project has failed because files shown in Details may be in use by other program You must make sure these files are not currently in use before proceeding.");
                    bool handled = InvalidFileExceptionHandler(GetRealException<InvalidFileOperationException>(e), failedFileExceptionFormat, null);
                    // Both handlers run whatever the other returned, so a project missing its
                    // critical containers is reset even after the failed-file dialog was shown.
                    bool resetted = ConditionalResetProject(protectedContext, e);
                    if (!handled && !resetted)
                        throw;
                }
            }
        }

        /// <summary>
        /// Checks that the project holds at least one container of each of the three listed types.
        /// If all are present it returns false and changes nothing. If any type is missing, it
        /// publishes the original exception, runs ResetCommand (a failed reset is published, not
        /// thrown), publishes ProjectOperationFailed in the finally block, and returns true.
        /// </summary>
        public static bool ConditionalResetProject(IProtectedContext cmdContext, CommandFailedException except)
        {
            string[] criticalContainerTypes =
            {
              "Melmedex.ProjectSchematic.ProjectSchematicAddin:Default", // project schematic
              "Project:FileContainer", // project file container
              "Project:Messages" // project messages
            };

            // The loop stops at the first type with no container, so a single missing type is
            // enough to trigger the reset.
            bool foundContainer = true;
            foreach (string containerType in criticalContainerTypes)
            {
                if (ListOperations.IsEmpty(cmdContext.Project.GetContainersByType(containerType)))
                {
                    foundContainer = false;
                    break;
                }
            }

            if (foundContainer)
                return false;
            // Keep the exception from the ProjectOpenCommand
            UIManager.Instance.PublishException(except, "", except.Message);

            try
            {
                // Try to reset to a usable state
                ResetCommand.InvokeAndWait(cmdContext);
            }
            catch (CommandFailedException excp)
            {
                UIManager.Instance.PublishException(excp, "", excp.Message);
            }
            finally
            {
                // publish error event 
                UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
            }

            return true;
        }

        /// <summary>
        /// Reopens projectPath with OpenCommand, without a progress monitor. For a failed-file
        /// exception the caller's message, extended with an in-use hint, becomes the dialog body.
        /// Any other command failure is rethrown.
        /// </summary>
        internal static void RevertProject(IProtectedContext context, string projectPath, string message)
        {
            try
            {
                OpenCommand.InvokeAndWait(context, projectPath);
            }
            catch (CommandFailedException e)
            {
                message += Message.Format(" You may see files shown in Details in use by other program. You must make sure these files are not currently in use before proceeding.");
                bool handled = InvalidFileExceptionHandler(GetRealException<InvalidFileOperationException>(e), message, null);

                if (!handled)
                  throw;
            }
        }

        /// <summary>
        /// Before resetting, if the default folder for permanent files differs from the one last
        /// recorded, the project UI folder is reset to the new default. Then the default layout is
        /// activated and ResetCommand runs; its exceptions reach the caller.
        /// </summary>
        internal static void ResetProject(IProtectedContext context)
        {
            string newPermFolder = OptionsHelper.GetDefaultFolderForPermanentFiles();
            if (OptionsHelper.LatestDefaultPreferencePermanentFolder != newPermFolder)
            {
                OptionsHelper.ResetProjectUIFolder(newPermFolder);
            }
            UIManager.ActivateDefaultLayout(Workspace.MainWorkspace, false);
            ResetCommand.InvokeAndWait(context);
        }

        internal static bool ProjectSave(GuiOperationContext context, string projectFilePath, bool overwrite)
        {
            return ProjectSave(new ProductionUserInteractor(context), projectFilePath, overwrite);
        }

        /// <summary>
        /// Publishes ProjectSaveRequestedFromUI and waits, so UI handlers can set interruptSave to
        /// stop the save. PreSaveCheck subscribers can veto it next. A project opened from an
        /// archive, with a non-empty ProjectArchiveFilePath, goes to the archive save; otherwise it
        /// goes to a normal save with projectFilePath and overwrite.
        /// </summary>
        internal static bool ProjectSave(IUserInteractor context, string projectFilePath, bool overwrite)
        {
            var ev = new StandardEvent("ProjectSaveRequestedFromUI", "Project", "SaveOperation");
            context.UiEventPublisher.PublishAndWait(ev);
            if (IsSaveInterrupted(ev))
                return false;

            if (!PreSaveCheck(context))
                return false;

            string archiveFilePath = context.CommandContext.Project.FileManager.ProjectArchiveFilePath;
            if (string.IsNullOrEmpty(archiveFilePath))
            {
                // normal project save
                return ProjectNormalSave(context, projectFilePath, overwrite);
            }
            else
            {
                // archived project save
                return ProjectArchiveSave(context.ProductionGuiOperationContext, archiveFilePath, overwrite);
            }
        }

        /// <summary>
        /// Overwrite saves the working project, validates it, shows the archive options and
        /// re-archives to the same archive path. Save a Copy saves and validates, then asks for a
        /// new archive path restricted to standard archive formats before showing the options.
        /// Either way true is returned once the options step is reached, even if the options dialog
        /// is cancelled. Cancel, a failed save or a failed validation returns false.
        /// </summary>
        private static bool ProjectArchiveSave(GuiOperationContext context, string archiveFilePath, bool overwrite)
        {
            string message = Message.Format("You are working in a Workbench archived project. Do you want to overwrite the archive or save it as a copy?");
            var messageDialog = new MessageDialog(MessageType.Information, "Melmedex Workbench",
                   message, MessageDialogButtons.YesNoCancel);

            messageDialog.ChangeYesButtonLabel(Message.Format("Overwrite"));
            messageDialog.ChangeNoButtonLabel(Message.Format("Save a Copy..."));
            DialogResult result = messageDialog.ShowDialog();
            if (result == DialogResult.Yes)
            {
                // Overwrite the archived project
                using (IProgressMonitor monitor = new ProgressMonitor())
                {
                    try
                    {
                        // Any exception from the save shows an error, publishes
                        // ProjectOperationFailed and returns false before any archiving.
                        SaveCommand.InvokeAndWait(context.CommandContext, monitor, null, overwrite);
                    }
                    catch (Exception)
                    {
                        // for overwrite, report errors
                        MessageDialog md = new MessageDialog(MessageType.Error,
                                                                       Message.Format("Failed to overwrite the project archive. Please use \"File->Save As...\" as an alternative and try again. The original project archive is unchanged."));
                        md.ShowDialog();
                        UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                        return false;
                    }
                }
                // ValidateProjectToArchive may itself offer to save again if the project still
                // counts as modified or has no project file.
                if (!ValidateProjectToArchive(context))
                {
                    return false;
                }
                DialogResult userThought = PromptProjectArchiveOptions(context);
                if (userThought == DialogResult.OK)
                {
                    // The three include flags are read from ArchiveSettings after the options
                    // dialog closes with OK. Archive errors are reported inside
                    // ProjectArchiveWithUserOptions, so true is returned either way.
                    ProjectArchiveWithUserOptions(context, archiveFilePath,
                        ArchiveSettings.Instance.GetArchiveOption("UserFiles"),
                        ArchiveSettings.Instance.GetArchiveOption("DPFiles"),
                        ArchiveSettings.Instance.GetArchiveOption("ExternalFiles"));
                }
                return true;
            }
            else if (result == DialogResult.No)
            {
                // Save a copy of the archived project.
                using (IProgressMonitor monitor = new ProgressMonitor())
                {
                    try
                    {
                        SaveCommand.InvokeAndWait(context.CommandContext, monitor, null, overwrite);
                    }
                    catch (Exception)
                    {
                        // for save as a copy, report errors
                        MessageDialog md = new MessageDialog(MessageType.Error,
                                                                       Message.Format("Failed to save a copy of the project archive. Please use \"File->Save As...\" to try again. The original project archive is unchanged."));
                        md.ShowDialog();
                        UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                        return false;
                    }
                }

                if (!ValidateProjectToArchive(context))
                {
                    return false;
                }

                // The path chosen by the user replaces archiveFilePath, so the copy is written to
                // the new archive and the original archive is not touched.
                result = PromptProjectArchiveSaveDialog(context, true, out archiveFilePath);
                if (result == DialogResult.OK)
                {
                    DialogResult userThought = PromptProjectArchiveOptions(context);
                    if (userThought == DialogResult.OK)
                    {
                        ProjectArchiveWithUserOptions(context, archiveFilePath,
                            ArchiveSettings.Instance.GetArchiveOption("UserFiles"),
                            ArchiveSettings.Instance.GetArchiveOption("DPFiles"),
                            ArchiveSettings.Instance.GetArchiveOption("ExternalFiles"));
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves to filePath with overwrite. Failures that are not persistence failures propagate.
        /// A PersistenceException opens a four-choice dialog on the partially saved project. Every
        /// choice except exiting then records the error, publishes ProjectOperationFailed and
        /// returns false. Exiting sets AbortRevertProjectFiles, quits and returns true.
        /// </summary>
        private static bool ProjectNormalSave(IUserInteractor context, string filePath, bool overwrite)
        {
            using (IProgressMonitor progressMonitor = context.ConstructProgressMonitor())
            {
                try
                {
                        SaveCommand.InvokeAndWait(context.CommandContext, progressMonitor, filePath, overwrite);
                }
                catch (CommandFailedException e)
                {
                    // Filter for the persistence exception
                    PersistenceException except = GetRealException<PersistenceException>(e);
                    if (except == null)
                        throw;

                    // Some persistence operations failed, offer usage of failed file info
                    var guictx = context.ProductionGuiOperationContext;

                    string projectFilePath = guictx.Project.FileManager.GetProjectFilePath();
                    string message = Message.Format("The project has been partially saved, but some errors occured during the save. It is recommended that you revert to the last saved project, or at least make a copy of it, because the current project might be corrupted. You can also choose to exit at this time and defer the decision about what to do until the next time you load the project.");

                    // generate the detailed message
                    StringBuilder detailed = new StringBuilder();
                    // The Details hold the top message, then, for each non-null inner exception,
                    // its message, its Details when it is a PersistenceException, and a blank
                    // line.
                    detailed.AppendLine(except.Message);

                    // append the subexceptions if any
                    foreach (Exception subexcp in except.InnerExceptions)
                    {
                        if (subexcp != null)
                        {
                            detailed.AppendLine(subexcp.Message);
                            if (subexcp is PersistenceException)
                            {
                                string details = (subexcp as PersistenceException).Details;
                                if (!string.IsNullOrEmpty(details))
                                    detailed.AppendLine(details);
                            }
                            detailed.AppendLine();
                        }
                    }

                    // The order of the labels fixes the indices checked below: 0 revert, 1 copy, 2
                    // exit, 3 continue. Reordering the labels requires changing those checks too.
                    List<string> labels = new List<string>();
                    // simple fix: revert to last saved or make copy of last saved or abort and decice later
                    labels.Add(Message.Format("Revert to the last saved project"));
                    labels.Add(Message.Format("Make a copy of the last saved project before continuing with the partially saved project"));
                    labels.Add(Message.Format("Exit Workbench and decide later"));
                    // advanced fix: continue with the failed session and leave it to the user
                    labels.Add(Message.Format("Continue with the partially saved project, discarding the last saved project (not recommended)"));

                    MessageDialog md = new MessageDialog(MessageType.Error, "Melmedex Workbench",
                      message, detailed.ToString(), labels, MessageDialogButtonAlignment.Horizontal);

                    // The BeforeClose handler blocks closing through the window frame, so
                    // ShowSingleSelectionDialog returns only after the user has made a choice.
                    md.BeforeClose += msgDialog_BeforeClose;
                    // use the message dialog with the single selection facility
                    int userdecision = md.ShowSingleSelectionDialog();

                    // interpret the decision as the corresponding fixes
                    if (userdecision == 0)
                    {
                      // Reverting reopens the last saved project file through RevertProject, which
                      // shows the failed-file dialog or rethrows.
                      RevertProject(guictx.CommandContext, projectFilePath, Message.Format("An attempt to revert to last saved project has failed."));
                    }
                    else if (userdecision == 1)
                    {
                      string newProjectPath;
                      // If the Copy As dialog is cancelled, nothing is copied and the backup
                      // directory is kept.
                      if (Melmedex.UI.Toolkit.FileDialog.ShowSaveDialog(guictx.Workspace.FrameWindow.Window, OptionsHelper.GetProjectFileUIFolder(),
                                                                     OpenProjectOperation.c_SelectionFilter, (int)FileDialogOptions.None, out newProjectPath,
                                                                     Message.Format("Copy As"), null) == DialogResult.OK)
                      {
                        string failedFileExceptionFormat = Message.Format("An attempt to save copy of last saved project has failed because files shown in Details may be in use by other program. You must make sure these files are not currently in use before proceeding.");
                        OptionsHelper.SetProjectFileUIFolder(Path.GetDirectoryName(newProjectPath));
                        IProgressMonitor progmon = new ProgressMonitor();
                        using (progmon)
                        {
                          try
                          {
                            // Copy unpartial project to new project path
                            CopyCommand.InvokeAndWait(guictx.CommandContext, progmon, projectFilePath, newProjectPath, true, true, true);
                          }
                          catch (CommandFailedException ex)
                          {
                            bool handled = InvalidFileExceptionHandler(GetRealException<InvalidFileOperationException>(ex), failedFileExceptionFormat, null);
                            if (!handled)
                              throw;
                          }
                          // The backup directory is removed after the copy, including after a
                          // failure handled by the dialog. A rethrown failure skips the removal.
                          FileManager.RemoveProjectBackupDirectory(projectFilePath);
                        }
                      }
                    }
                    else if (userdecision == 2)
                    {
                        // The flag is set on the file manager before Quit. This is the only choice
                        // that makes the method return true.
                        guictx.Project.FileManager.AbortRevertProjectFiles = true;
                        UIManager.Instance.Quit();
                        return true;
                    }
                    else if (userdecision == 3)
                    {
                        // Continuing removes the backup directory, so the partially saved project
                        // becomes the only version left.
                        FileManager.RemoveProjectBackupDirectory(projectFilePath);
                    }

                    var encountered = new StandardMessageEvent(Core.Messaging.MessageType.Error,
                      "ProjectOperationFailed", "Project", except.Message, except.StackTrace);
                    UIManager.Instance.ErrorEncountered(encountered);
                    UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SaveAs operation
        /// </summary>
        /// <returns>True if the save was successful, false in case of failure</returns>
        internal static bool ProjectSaveAs(GuiOperationContext context)
        {
            return ProjectSaveAs(new ProductionUserInteractor(context));
        }

        /// <summary>
        /// SaveAs operation
        /// </summary>
        /// <returns>True if the save was successful, false in case of failure</returns>
        internal static bool ProjectSaveAs(IUserInteractor context)
        {
            if (!PreSaveCheck(context))
                return false;

            // Handle save as events
            try
            {
                // Provide the information for the plugin to know it's opening
                var ev = new StandardEvent("ProjectSaveAsRequested", "Project", "SaveAsOperation");

                // ProjectFile is null on an initial save
                ev.AddData("IsInitialSave", context.Project.FileManager.GetProjectFile() == null);

                // pass the event to the UI
                context.UiEventPublisher.PublishAndWait(ev);

                if (IsSaveInterrupted(ev))
                    return false;
            }
            catch (EventPublishFailedException epf)
            {
                foreach (var subex in epf.Errors)
                {
                    if (subex is ApplicationInterruptException)
                        return false; // then application termination was requested
                }

                // rethrow
                throw;
            }
            catch (ApplicationInterruptException) // in case event publication fails with 'only' a cancellation exception
            {
                return false; // then application termination was requested
            }

            string filePath;
            // Only Cancel aborts; any other dialog result continues with the chosen filePath.
            if (context.DialogFactory.ShowSaveDialog(out filePath) == DialogResult.Cancel)
            {
                return false;
            }

            if (ProjectRealSaveAs(context.CommandContext, filePath, () => context.ConstructProgressMonitor()))
            {
                context.UiEventPublisher.PublishAndWait(new StandardEvent("ProjectSaveAsCompleted", "Project", "SaveAsOperation"));
                return true;
            }

            return false;
        }

        /// <summary>
        /// SaveAs operation
        /// </summary>
        /// <returns>True if the save was successful, false in case of failure</returns>
        public static bool ProjectRealSaveAs(IProtectedContext context, string filePath)
        {
            return ProjectRealSaveAs(context, filePath, () => new ProgressMonitor());
        }

        /// <summary>
        /// SaveAs operation
        /// </summary>
        /// <returns>True if the save was successful, false in case of failure</returns>
        internal static bool ProjectRealSaveAs(IProtectedContext context, string filePath, Func<IProgressMonitor> constructProgressMonitor)
        {
            if (!ProjectOverwriteCheck(filePath))
                return false;

            if (!ProjectLockCheck(filePath, Message.Format("save"), context))
                return false;

            string revertProjectPath = string.Empty;
            // Without a project file the project has never been saved, so there is no original to
            // reopen and the discard choice resets the project instead.
            bool initialSave = (context.Project.FileManager.GetProjectFile() == null);
            if (!initialSave)
            {
                //Save the current project path in case of failure for possibility of a successful revert stage.
                revertProjectPath = context.Project.FileManager.GetProjectFilePath();
            }

            // The folder is remembered before saving, so it stays the default even if the save
            // fails.
            OptionsHelper.SetProjectFileUIFolder(Path.GetDirectoryName(filePath));

            IProgressMonitor progmon = constructProgressMonitor();
            using (progmon)
            {
                try
                {
                    SaveCommand.InvokeAndWait(context, progmon, filePath, true);
                    return true;
                }
                catch (CommandFailedException exc)
                {
                    // Filter for the persistence exception
                    PersistenceException except = GetRealException<PersistenceException>(exc);
                    if (except == null)
                        throw;

                    // Some persistence operations failed, offer usage of failed file info
                    string projectFilePath = context.Project.FileManager.GetProjectFilePath();
                    string message = Message.Format("The project has been partially saved, but some errors occurred during the save and the project might be corrupted.");

                    // generate the detailed message
                    StringBuilder detailed = new StringBuilder();
                    detailed.AppendLine(except.Message);

                    // append the subexceptions if any
                    foreach (Exception subexcp in except.InnerExceptions)
                    {
                        if (subexcp != null)
                        {
                            detailed.AppendLine(subexcp.Message);
                            if (subexcp is PersistenceException)
                            {
                                string details = (subexcp as PersistenceException).Details;
                                if (!string.IsNullOrEmpty(details))
                                    detailed.AppendLine(details);
                            }
                            detailed.AppendLine();
                        }
                    }

                    // The index order fixes the decision below: 0 continues with the partial save,
                    // 1 starts a new project or reopens the original, depending on initialSave.
                    List<string> labels = new List<string>();
                    // simple fix: continue with the failed session or revert to last saved
                    labels.Add(Message.Format("Continue with the partially saved, possibly corrupted project"));
                    if (initialSave)
                    {
                        labels.Add(Message.Format("Start a new project, discarding all the changes made to the current project"));
                    }
                    else
                    {
                        labels.Add(Message.Format("Reopen the original project, discarding all the changes made to the current project"));
                    }

                    MessageDialog md = new MessageDialog(MessageType.Error, null,
                      message, detailed.ToString(), labels, MessageDialogButtonAlignment.Horizontal);

                    md.BeforeClose += msgDialog_BeforeClose;
                    // use the message dialog with the single selection facility
                    int userdecision = md.ShowSingleSelectionDialog();

                    // interpret the decision as the corresponding fixes
                    if (userdecision == 0)
                    {
                        FileManager.RemoveProjectBackupDirectory(projectFilePath);
                    }
                    else if (userdecision == 1)
                    {
                        if (initialSave)
                        {
                            ResetProject(context);
                        }
                        else
                        {
                            //Clean up the incomplete project file.
                            RevertProject(context, revertProjectPath, Message.Format("An attempt to revert to original project has failed."));
                        }
                    }

                    BaseMessageEvent encountered = new StandardMessageEvent(Core.Messaging.MessageType.Error,
                      "ProjectOperationFailed", "Project", except.Message, except.StackTrace);
                    UIManager.Instance.ErrorEncountered(encountered);
                    UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                    return false;
                }
            }
        }

        /// <summary>
        /// This event can be subscribed in order to support project save process customization
        /// </summary>
        public static event PreProjectSaveCheckDelegate PreProjectSaveCheck;

        /// <summary>
        /// This delegate can be subscribed in order to support project save process customization
        /// </summary>
        public delegate bool PreProjectSaveCheckDelegate(IUserInteractor context);

        /// <summary>
        /// Calls each PreProjectSaveCheck subscriber in invocation order and stops at the first one
        /// that returns false; later subscribers are not called. With no subscribers the check
        /// passes. Exceptions from a subscriber reach the caller.
        /// </summary>
        public static bool PreSaveCheck(IUserInteractor context)
        {
            if (PreProjectSaveCheck != null)
            {
                // Invoke each subscriber to the PreProjectSaveCheck event
                foreach (var subscriber in PreProjectSaveCheck.GetInvocationList())
                {
                    if (!((PreProjectSaveCheckDelegate)subscriber).Invoke(context))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the project in a fixed order, and each failure shows its own dialog and returns
        /// false. An unsaved or modified project must first be saved through the Save and Proceed
        /// offer. The project file and the project files directory must exist. Files needing repair
        /// only warn, and No stops. Unsaved migration changes stop.
        /// </summary>
        internal static bool ValidateProjectToArchive(GuiOperationContext context)
        {
            if (context.Project == null)
            {
                return false;
            }
            if (context.Project.FileManager.GetProjectFile() == null || context.Project.IsModified())
            {
                if (!OfferToSaveBeforeProceeding(context))
                {
                    return false;
                }
            }
            // Each call sets a different one of the three flags, matching the messages: first the
            // project file, then the project files directory, then the files that may need repair.
            // Only the last call gets the command context.
            if (!context.Project.FileManager.AreProjectFilesOnDisk(true, false, false, null))
            {
                new MessageDialog(MessageType.Error, Message.Format("The project file path does not exist: {0}", context.Project.FileManager.GetProjectFilePath())).ShowDialog();
                return false;
            }
            if (!context.Project.FileManager.AreProjectFilesOnDisk(false, true, false, null))
            {
                new MessageDialog(MessageType.Error, Message.Format("The project files directory does not exist: {0}.", FileManager.GetProjectFilesDirectory(context.Project.FileManager.GetProjectFilePath()))).ShowDialog();
                return false;
            }
            if (!context.Project.FileManager.AreProjectFilesOnDisk(false, false, true, context.CommandContext))
            {
                DialogResult userThought = new MessageDialog(MessageType.Warning, null, Message.Format("The project contains one or more files that need repair. Do you want to export the archive anyway?"), null, MessageDialogButtons.YesNo).ShowDialog();
                if ((userThought == DialogResult.No))
                {
                    return false;
                }
            }
            if (context.Project.HasUnsavedMigrationChanges)
            {
                new MessageDialog(MessageType.Error, Message.Format("The project contains one or more files that have not been saved. Please save the project and try again. (The project has been migrated from a previous version.)")).ShowDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Suggests the current project's file name without its extension as the archive name, so a
        /// project saved as study.ext suggests study; an unsaved project suggests an empty name.
        /// standardArchiveOnly chooses the standard filter instead of the full one, and the dialog
        /// starts in the export archive folder.
        /// </summary>
        internal static DialogResult PromptProjectArchiveSaveDialog(GuiOperationContext context, bool standardArchiveOnly, out string filePath)
        {
            var projectName = new StringBuilder();
            var currentProjectFilePath = context.Project.FileManager.GetProjectFilePath();
            if (!string.IsNullOrEmpty(currentProjectFilePath))
            {
                projectName.Append(Path.GetFileNameWithoutExtension(currentProjectFilePath));
            }
            string filter = (standardArchiveOnly ? ArchiveSettings.Instance.StandardFilter : ArchiveSettings.Instance.Filter);
            return Melmedex.UI.Toolkit.FileDialog.ShowSaveDialog(context.Workspace.FrameWindow.Window,
                                                              OptionsHelper.GetExportArchiveFolder(),
                                                              filter, 0, out filePath, Message.Format("Save Archive"),
                                                              projectName.ToString());
        }

        internal static DialogResult PromptProjectArchiveOptions(GuiOperationContext context)
        {
            return new ArchiveDialog(context).ShowDialog();
        }

        /// <summary>
        /// Archive project with specified user options
        /// </summary>
        /// <param name="context">project operation context</param>
        /// <param name="filePath">archived file path</param>
        /// <param name="includeUserFiles">user files flag</param>
        /// <param name="includeResultFiles">user data point and result files flag</param>
        /// <param name="includeExternalFiles">external files flag</param>
        public static void ProjectArchiveWithUserOptions(GuiOperationContext context, string filePath, bool includeUserFiles, bool includeResultFiles, bool includeExternalFiles)
        {
            // The export folder is taken from the path before it is trimmed. The command then gets
            // the trimmed path.
            OptionsHelper.SetExportArchiveFolder(Path.GetDirectoryName(filePath));
            filePath = filePath.Trim();
            IProgressMonitor progmon = new ProgressMonitor();
            using (progmon)
            {
                try
                {
                  ArchiveCommand.InvokeAndWait(context.CommandContext, progmon, filePath, includeUserFiles, includeResultFiles, includeExternalFiles, false);
                }
                catch (CommandFailedException e)
                {
                    // Only a ProjectArchiveException in the chain is shown and published; other
                    // command failures are rethrown. The method returns nothing, so callers cannot
                    // tell whether the archive succeeded.
                    ProjectArchiveException except = GetRealException<ProjectArchiveException>(e);
                    if (except == null)
                        throw;

                    MessageDialog dialog = new MessageDialog(MessageType.Error, "Melmedex Workbench", except.Message,
                                                             except.Details);
                    dialog.ShowDialog();
                    UIManager.Instance.PublishExceptionAsWarning(except, except.Message);
                    // publish error event
                    UIManager.Instance.EventManager.PublishAndWait(new ProjectRelatedEvent("ProjectOperationFailed"));
                }
            }
        }

        public static bool ProjectOverwriteCheck(string filePath)
        {
            return ProjectOverwriteCheck(new ProductionMessageDialogInteractor(), filePath);
        }

        /// <summary>
        /// Validates a target project path in order: general validity, existence of its parent
        /// directory, project file extension, and confirmation when the file already exists. Each
        /// failure shows an error through the injected factory and returns false. Returns true when
        /// the path passes, or when the user agrees to replace the existing project.
        /// </summary>
        public static bool ProjectOverwriteCheck(IMessageDialogInteractor context, string filePath)
        {
            filePath = FileUtilities.ConvertPathSeparator(filePath);

            string errorMessage;
            if (!Melmedex.Core.FileManagement.FileManager.IsFilePathValid(filePath, out errorMessage))
            {
                context.MessageDialogFactory.CreateMessageDialog(
                  MessageType.Error,
                  errorMessage).ShowDialog();
                return false;
            }

            FileInfo fi = new FileInfo(filePath);
            // verify path input
            DirectoryInfo di = fi.Directory;
            bool directoryNonexistent = false;
            // Walks up from the file's directory to the nearest existing ancestor. Any step upward
            // marks the path as having a missing part, and reaching null means no part of it
            // exists.
            while (di != null && !di.Exists)
            {
                di = di.Parent;
                directoryNonexistent = true;
            }

            if (directoryNonexistent)
            {
                string badPathPart;
                if (di == null) // the whole path is bad
                {
                    badPathPart = filePath;
                }
                else
                {
                    // For C:\a\b\c\p.ext where only C:\a exists, goodpart becomes C:\a\ with
                    // length 5, and the message shows the bad part b\c\p.ext.
                    string goodpart = di.FullName;
                    // A separator is added unless the existing part already ends with one, as a
                    // root like C:\ does, so Substring cuts exactly after the existing prefix.
                    if (!goodpart.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
                        // add directory separator
                        goodpart += Path.DirectorySeparatorChar;
                    badPathPart = filePath.Substring(goodpart.Length);
                }
                // show invalid path message
                errorMessage = Message.Format("Invalid input: {0}\n" +
                                              "Please verify the correct file name or file path was given.",
                                              badPathPart);
                context.MessageDialogFactory.CreateMessageDialog(
                  MessageType.Error,
                  errorMessage).ShowDialog();
                return false;
            }

            // Verify file extension check
            if (!FileTypesContainer.IsValidProjectFile(filePath))
            {
                errorMessage =
                  Message.Format("The project file name {0} is invalid. The project file must " + "have a {1} extension.",
                                 Path.GetFileName(filePath), FileTypesContainer.Project_FileType_Extension);

                context.MessageDialogFactory.CreateMessageDialog(
                  MessageType.Error,
                  errorMessage).ShowDialog();
                return false;
            }

            // verify already exist
            if (File.Exists(filePath))
            {
                string questionMessage;
                // The stronger wording is used when the target's user files directory holds files,
                // since replacing the project deletes them. Only Yes lets the save go on.
                if (FileUtilities.DoesDirectoryContainFiles(FileManager.GetUserFilesDirectory(filePath)))
                {
                    questionMessage = Message.Format("The project {0} already exists, and it contains some user files." +
                                                     " Do you want to replace the project and delete all the existing user files?",
                                                     filePath);
                }
                else
                {
                    questionMessage = Message.Format("The project {0} already exists. Do you want to replace it?", filePath);
                }

                // Show user prompt message
                if (context.MessageDialogFactory.CreateMessageDialog(
                  MessageType.Warning, null, questionMessage, null, MessageDialogButtons.YesNo).ShowDialog() != DialogResult.Yes)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the InnerException chain, starting with the exception itself, and returns the
        /// outermost exception of type T. Returns null when none is found or when exception is
        /// null.
        /// </summary>
        internal static T GetRealException<T>(Exception exception) where T : class
        {
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                if (ex is T)
                    return ex as T;
            }
            return null;
        }

        /// <summary>
        /// Protect the message dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void msgDialog_BeforeClose(object sender, WindowCloseEventArgs args)
        {
            // The sender is expected to be the MessageDialog that subscribed this handler.
            var dialog = (MessageDialog)sender;

            // Only a close that does not come from a dialog button and is not part of closing the
            // application is blocked. Button clicks and application shutdown close the dialog
            // normally.
            if (dialog != null && !dialog.ClosingOnButtonClicked && !args.CloseApplication)
            {
                // The user closed the dialog via the X button, making that action inappropriate
                // for this dialog, for its decision determines the path of execution, which
                // should not be aborted by another.
                string message = Message.Format("Closing the dialog this way is disabled. ");
                message += "\n\n" + Message.Format("Please go back, choose the desired action, and click 'OK'");

                var md = new MessageDialog(MessageType.Warning, "Melmedex Workbench", message);
                md.ChangeOKButtonLabel("Back");
                // The Back notice is shown with the blocked dialog as its owner; setting
                // InterruptClose afterwards keeps that dialog open so the user still has to
                // choose.
                md.ShowDialog(dialog);

                args.InterruptClose = true;
            }
        }

        /// <summary>
        /// Reads the interruptSave value from the event data. Any exception while reading or
        /// casting it, such as a null value cast to bool, counts as not interrupted.
        /// </summary>
        private static bool IsSaveInterrupted(StandardEvent ev)
        {
            try
            {
                return (bool)ev.GetData("interruptSave");
            }
            catch
            {
                return false;
            }
        }
    }
}
