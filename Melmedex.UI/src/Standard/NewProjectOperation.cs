using Melmedex.Core.Commands;
using Melmedex.Core.Locale;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.UI.Attributes;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// A new project which launches templates contents.
    /// </summary>
    /// <example><para>It is used in the framework as:</para>
    /// <code>
    /// [GuiOperation("New", ShortcutKeys = Keys.Control|Keys.N, AllowNestedOperations = true, IsNestableOperation=false, ImageName="newProject")]
    /// [ApplicableView(Workspace=WorkspaceApplicabilityOption.MainWorkspaceOnly)]
    /// [ToolbarButton(Priority = 0.0f, ToolTipText = "New Project", Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess)]
    /// [MenuEntry("File", Priority = 0.0f)]
    /// [State(OpClass.Close)]
    /// [Visibility(AttributeOptions.InitialVisibilityOn|AttributeOptions.InitialEnablingOn)]
    /// public class NewProjectOperation : GuiOperation
    /// {
    /// }
    /// </code>
    /// </example>
    [GuiOperation("New", ImageName = "newProject", ShortcutKeys = Melmedex.UI.Toolkit.Keys.Control | Melmedex.UI.Toolkit.Keys.N, AllowNestedOperations = true, IsNestableOperation = false)]
    [ApplicableView(Workspace = WorkspaceApplicabilityOption.MainWorkspaceOnly)]
    [ToolbarButton(Priority = 0.0f, ToolTipText = "New Project", Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess)]
    [MenuEntry("File", Priority = 0.0f)]
    [State(OpClass.Close)]
    [Visibility(MelvirenAttributeOptions.InitialVisibilityOn | MelvirenAttributeOptions.InitialEnablingOn)]
    public class NewProjectOperation : GuiOperation
    {
        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // process any unsaved project stuff
            if(   false == ProjectOperationUtility.ModifiedProjectHandler(context, Message.Format("create a new project"))
                )
            {
                return;
            }

            // Resets only after the unsaved-changes step has succeeded.
            ProjectOperationUtility.ResetProject(context.CommandContext);
        }
    }
}
