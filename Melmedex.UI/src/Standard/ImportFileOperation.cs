/*
 * Import entry for the File menu and toolbar, shown only for the Project tab in the main
 * workspace; the invoke behaviour comes from the generic base class bound to
 * AbstractImportFileOperation, and this class only adds the enabling rule.
 */
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.Core.Persistence;
using Melmedex.Core.Project;
using Melmedex.UI.Abstract;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Import...", AllowNestedOperations = true, ImageName = "import")]
    [ToolbarButton(Priority = 2.1f, ToolTipText = "Import into Project...")]
    [MenuEntry("File", Priority = 2.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    [ApplicableView(TabSourceType = "Project", Workspace = WorkspaceApplicabilityOption.MainWorkspaceOnly)]
    public class ImportFileOperation : ProductionUserInvokedOperation<AbstractImportFileOperation>
    {
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Enables the entry only while the project status is not updating, and leaves
            // visibility to the attribute's initial setting.
            context.Enabled = !context.QueryContext.Project.Status.IsUpdating;
        }
    }
}
