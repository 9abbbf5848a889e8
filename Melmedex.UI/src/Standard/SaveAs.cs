using Melmedex.Utilities.Sdk;
using Melmedex.UI.Abstract;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [Published]
    [GuiOperation("Save As...", ImageName = "saveAs", IsNestableOperation=false, AllowNestedOperations=true)]
    [MenuEntry("File", Priority=0.5f )]
    [ToolbarButton(Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess,
        Priority = 0.5f, ToolTipText = "Save Project As...")]
    [ApplicableView(Workspace = WorkspaceApplicabilityOption.MainWorkspaceOnly)]
    [Melmedex.UI.Attributes.Visibility(AttributeOptions.UseCallback |
                                    AttributeOptions.InitialVisibilityOn |
                                    AttributeOptions.InitialEnablingOn)]
    [EnabledInLicenseTimeoutReadOnlyMode]
    public class SaveProjectAsOperation : ProductionUserInvokedOperation<AbstractSaveProjectAsOperation>
    {
        /// <summary>
        /// ctor
        /// </summary>
        [Published]
        public SaveProjectAsOperation()
            : base()
        {
        }

        /// <summary>
        /// Invokes the save project as operation.
        /// </summary>
        [Published]
        public override void Invoke(GuiOperationContext context)
        {
            // The base class handles invocation and hands the work to
            // AbstractSaveProjectAsOperation.
            base.Invoke(context);
        }

        /// <summary>
        /// guis the item call back.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // cannot save during update
            context.Enabled = !context.QueryContext.Project.Status.IsUpdating;
        }
    }

    /// <summary>
    /// An unregistered version of SaveProjectAs, intended for use by SaveProjectAsOperation.
    /// </summary>
    public class AbstractSaveProjectAsOperation : IUserInvokedOperation
    {
        /// <summary>
        /// Invokes the save project as operation.
        /// </summary>
        /// <param name="context">The context.</param>
        public void Invoke(IUserInteractor context)
        {
            // Shared save-as logic; the abstract type is not registered as a menu operation.
            ProjectOperationUtility.ProjectSaveAs(context);
        }
    }
}
