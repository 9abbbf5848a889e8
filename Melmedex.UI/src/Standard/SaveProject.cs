using Melmedex.Core;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Abstract;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.FileManagement.Commands;

namespace Melmedex.UI.Standard
{
    [Published]
    [GuiOperation("Save", ImageName = "saveProject", ShortcutKeys = Melmedex.UI.Toolkit.Keys.Control | Melmedex.UI.Toolkit.Keys.S, IsNestableOperation = false, AllowNestedOperations = true)]
    [MenuEntry("File", Priority=0.4f)]
    [ToolbarButton("Project", Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess,
        Priority = 0.4f, ToolTipText = "Save Project")]
    [Melmedex.UI.Attributes.Visibility (AttributeOptions.UseCallback |
                                    AttributeOptions.InitialVisibilityOn |
                                    AttributeOptions.InitialEnablingOn)]
    [State(OpClass.Save)]
    [EnabledInLicenseTimeoutReadOnlyMode]
    public class SaveProjectOperation : ProductionUserInvokedOperation<AbstractSaveProjectOperation>
    {
        /// <summary>
        /// ctor
        /// </summary>
        [Published]
        public SaveProjectOperation()
            : base()
        {
        }  

        /// <summary>
        /// Invokes the save project operation.
        /// </summary>
        [Published]
        public override void Invoke(GuiOperationContext context)
        {
            base.Invoke(context);
        }

        /// <summary>
        /// guis the item call back.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Only the icon changes in this mode; enabling is still left to the base callback.
            if (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                context.Image = "saveProjectInAIM";
        
            base.GuiItemCallBack(context);
        }
    }

    /// <summary>
    /// An Unregistered version of SaveProject, intended for use by SaveProjectOperation which
    /// when invoked  will determine if a project save/file exists, and then delegate the save work to either
    /// SaveProject or SaveProjectAs
    /// </summary>
    public class AbstractSaveProjectOperation : IUserInvokedOperation
    {
        /// <summary>
        /// Invokes the save project operation.
        /// </summary>
        /// <param name="context">The context.</param>
        public void Invoke(IUserInteractor context)
        {
            // A project that has never been saved has no file, so save-as is run to ask for a
            // location.
            if (context.Project.FileManager.GetProjectFile() == null)
            {
                // If the project has not yet been saved, proceed with save as.
                UIManager.Instance.InvokeOperation(typeof(SaveProjectAsOperation));
            }
            else
            {
                // A saved project is written back to its existing file.
                ProjectOperationUtility.ProjectSave(context, null, true);
            }
        }
    }
}
