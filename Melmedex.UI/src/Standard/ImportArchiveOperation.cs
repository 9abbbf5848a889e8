using System.Collections.Generic;
using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Locale;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Queries;
using Melmedex.UI.Abstract;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Restore Archive...", AllowNestedOperations = true, ImageName="archive")]
    [MenuEntry("File", Priority = 2.5f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn)]
    public class ImportArchiveOperation : ProductionUserInvokedOperation<AbstractImportArchiveOperation>
    {
        /// <summary>
        /// Constructor of ImportArchiveOperation.
        /// </summary>
        public ImportArchiveOperation() : base()
        {
        }
    }

    public class AbstractImportArchiveOperation : IUserInvokedOperation
    {
        /// <summary>
        /// Invokes the operation
        /// </summary>
        /// <param name="context">Context in which this is invoked.</param>
        public void Invoke(IUserInteractor context)
        {
            string filePath;
            int filterIndex;
            // The dialog opens in the project folder and uses the archive filter, starting at the
            // first filter entry.
            DialogResult result = context.DialogFactory.ShowOpenDialog(OptionsHelper.GetProjectFileUIFolder(context.CommandContext), ArchiveSettings.Instance.MixedFilter, 0, out filePath, out filterIndex, Message.Format("Select Archive to Restore"), null);
            if (DialogResult.Cancel == result)
            {
                return;
            }

            if (DialogResult.OK == result)
            {
                RestoreArchive(context, filePath);
            }
        }

        /// <summary>
        /// Restores extracted archive file setting the new Project Name and Location
        /// </summary>
        /// <param name="context">User interactor</param>
        /// <param name="filepath">File path of Archive to Restore</param>
        public static void RestoreArchive(IUserInteractor context, string filepath)
        {
            // An archive is restorable only when it holds exactly one project; otherwise the user
            // is warned and asked to extract it by hand.
            List<string> projectList = GetProjectNamesFromArchiveQuery.InvokeAndWait(context.CommandContext, filepath);

            // restoration of archive requires that the archive contains exactly one project (only one wbdp file)
            if (projectList.Count != 1)
            {
                string fileName = Path.GetFileName(filepath);
                string message = Message.Format("The file {0} is not a standard Workbench project archive. Please extract the archive manually by using an unzip utility, and then open the project file directly.", fileName);
                MessageDialog messageDlg = new MessageDialog(Melmedex.Core.Messaging.MessageType.Warning, message);
                messageDlg.ShowDialog();
                return;
            }

            string savePath;
            // The save dialog defaults to the archive's folder and to the single project name
            // found in it.
            DialogResult result = context.DialogFactory.ShowSaveDialog(Path.GetDirectoryName(filepath), OpenProjectOperation.c_SelectionFilter, 0, out savePath, null, projectList[0], false);
            if (DialogResult.OK == result)
            {
                // check possible overwrite
                if (!ProjectOperationUtility.ProjectOverwriteCheck(context, savePath))
                    return;

                // check project lock
                string archiveMessage = Message.Format("restore an archive");
                // The overwrite, lock and modified project checks run in this order, and any
                // refusal stops the restore before anything is extracted.
                if (!ProjectOperationUtility.ProjectLockCheck(context, savePath, archiveMessage, context.CommandContext))
                    return;

                // check modified project
                if (!ProjectOperationUtility.ModifiedProjectHandler(context, archiveMessage))
                    return;

                // Restore the archive at the user specified directory
                ProjectOperationUtility.ProjectArchiveOpen(context, filepath, savePath, true);
            }
        }
    }
}
