using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Locale;
using Melmedex.Core.Persistence;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Archive...", AllowNestedOperations = true, ImageName = "archive")]
    [MenuEntry("File", Priority = 2.3f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class ExportArchiveOperation : GuiOperation
    {
        /// <summary>
        /// Construct the operation.
        /// </summary>
        public ExportArchiveOperation()
        {
        }
        #region GuiOperation
        
        /// <summary>
        /// Invokes the operation, which will attempt to archive the project
        /// </summary>
        /// <param name="context">Context in which this is invoked.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // check if any operation is in progress before proceeding
            if (!ProjectOperationUtility.ValidateProjectToArchive(context))
                return;

            string fileName;
            DialogResult result = ProjectOperationUtility.PromptProjectArchiveSaveDialog(context, false, out fileName);
            // Archiving goes ahead only if both the save dialog and the options dialog return OK.
            if (result == DialogResult.OK)
            {
                // Show the Archive Options dialog
                if (result == ProjectOperationUtility.PromptProjectArchiveOptions(context))
                {
                    // Archive the project based on user selected archive options
                    ProjectOperationUtility.ProjectArchiveWithUserOptions(context, fileName,
                        ArchiveSettings.Instance.GetArchiveOption("UserFiles"),
                        ArchiveSettings.Instance.GetArchiveOption("DPFiles"), 
                        ArchiveSettings.Instance.GetArchiveOption("ExternalFiles"));
                }
            }
        }


        /// <summary>
        /// Provides informational information about the context.
        /// </summary>
        /// <param name="context">GUI Information Context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The entry is hidden with no project open and for a project that was itself opened
            // from an archive.
            if (context.QueryContext.Project == null)
            {
                context.Visible = false;
            }
            else if (IsProjectOpenedFromArchiveQuery.InvokeAndWait(context.QueryContext))
            {
                context.Visible = false;
            }
            else
            {
                context.Visible = true;
            }

            // Disable if the project is updating
            context.Enabled = context.QueryContext.Project != null && !context.QueryContext.Project.Status.IsUpdating;
        }
        #endregion
    }

    /// <summary>
    /// File menu.
    /// </summary>
    [GuiOperation("&File", IsNestableOperation = true)]
    [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.SupportedPre160)]
    [Menu(Priority = 1.0f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [ApplicableView(Workspace = WorkspaceApplicabilityOption.MainWorkspaceOnly)]
    [EnabledInLicenseTimeoutReadOnlyMode]	
    public class FileMenu : Melmedex.UI.Interfaces.IGuiOperationContainer
    {
        /// <summary>
        /// Constructs the operation
        /// </summary>
        [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.SupportedPre160)]
        public FileMenu()
            : base()
        {
        }
        /// <summary>
        /// Handles calls that may modify the control.
        /// </summary>
        /// <param name="context">Gui information context.</param>
        [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.SupportedPre160)]
        public void GuiItemCallBack(GuiInformationContext context)
        {
        }
    }
}
