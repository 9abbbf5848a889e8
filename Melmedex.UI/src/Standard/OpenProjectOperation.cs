/*
 * Opens a project, an archive or a script picked from one open dialog. OpenProjectOperation holds
 * the menu and toolbar attributes and the project filter string. AbstractOpenProjectOperation does
 * the work: it shows the dialog, then routes the chosen path by its name to archive restore, to
 * the script runner, or to DoOpenProject, which lets the user handle unsaved changes before
 * opening.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;
using Melmedex.Core.Events;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Abstract;
using Melmedex.Core.DataModel;
using Melmedex.Core.Scripting.Commands;
using Melmedex.Utilities;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Opens a project or an archive.
    /// </summary>
    /// <example><para>It is used in the framework as:</para>
    /// <code>
    /// [GuiOperation("Open...", ShortcutKeys = Keys.Control|Keys.O, AllowNestedOperations = true)]
    /// [MenuEntry("File", Priority = 0.1f)]
    /// [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    /// </code>
    /// </example>
	[GuiOperation("Open...", ImageName = "openProject", ShortcutKeys = Melmedex.UI.Toolkit.Keys.Control | Melmedex.UI.Toolkit.Keys.O, AllowNestedOperations = true, IsNestableOperation = false)]
	[ApplicableView(Workspace = WorkspaceApplicabilityOption.MainWorkspaceOnly)]
	[ToolbarButton(Priority = 0.1f, ToolTipText = "Open Project, Archive or Script", Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess)]

    [MenuEntry("File", Priority = 0.1f)]
    [State(OpClass.Close)]
    [Visibility(MelvirenAttributeOptions.InitialVisibilityOn | MelvirenAttributeOptions.InitialEnablingOn)]
    public class OpenProjectOperation : ProductionUserInvokedOperation<AbstractOpenProjectOperation>
    {
        /// <summary>
        /// The extension pattern appears twice in c_SelectionFilter, once as display text and once
        /// as the match pattern.
        /// </summary>
        private static readonly string c_projectFileFilter = "*" + FileTypesContainer.Project_FileType_Extension;
        /// <summary>
        /// Static initializers run in textual order, so c_projectFileFilter must stay declared
        /// above this field or it would still be null here.
        /// </summary>
        public static readonly string c_SelectionFilter = Message.Format(@"Project Files (") + c_projectFileFilter + @")|" + c_projectFileFilter;
    }

   
    /// <summary>
    /// The class implements the contract to open an existing project.
    /// </summary>
    public class AbstractOpenProjectOperation : IUserInvokedOperation
    {
        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public void Invoke(IUserInteractor context)
        {
            string newPath;
            // The path's name alone decides what happens next, so the chosen filter position is
            // ignored.
            int selectedIndex; // not needed here       

            // Index 0 preselects the first filter pair, the combined Workbench entry built by
            // GetFileDialogFilter.
            DialogResult result = context.DialogFactory.ShowOpenDialog(OptionsHelper.GetProjectFileUIFolder(context.CommandContext),
                GetFileDialogFilter(), 0, out newPath, out selectedIndex);

            if (result == DialogResult.OK)
            {
                // The archive check comes before the script check, so a name that passes both is
                // restored as an archive.
                if (ArchiveSettings.Instance.IsArchiveFilename(newPath))
                {
                    AbstractImportArchiveOperation.RestoreArchive(context, newPath);
                }
                else if (newPath.ToLowerInvariant().EndsWith(".wbjn") || newPath.ToLowerInvariant().EndsWith(".py"))
                {
                    // The extension test above lowercases the path first, so a file named "Run.PY"
                    // also runs as a script.
                    RunScriptFileGui.DoRunScript(context.ProductionGuiOperationContext, newPath);
                }
                else
                {
                    // Any other file is treated as a project, including one picked through an
                    // all-files filter.
                    DoOpenProject(context.ProductionGuiOperationContext, newPath);
                }
            }
        }

        public static void DoOpenProject(GuiOperationContext context, string newPath)
        {
            // process any unsaved project stuff
            if (false == ProjectOperationUtility.ModifiedProjectHandler(context, Message.Format("open a new project")))
            {
                // A false result means the unsaved-project handling did not clear the way, so the
                // current project is left open.
                return;
            }

            ProjectOperationUtility.ProjectOpen(newPath, true);
        }

		public string GetFileDialogFilter()
        {
            string projectFileFilter = Message.Format(@"Workbench Files") + @" (*.wbpj;*.wbpz;*.wbjn)|*.wbpj;*.wbpz;*.wbjn";
            // Each joined piece is already a "description|pattern" pair, so joining with "|" keeps
            // descriptions and patterns alternating as the dialog expects.
            string wbdFilterString = projectFileFilter + "|" + 
                                     OpenProjectOperation.c_SelectionFilter + "|" +
                                     ArchiveSettings.Instance.StandardFilter + "|" +
                                     RunScriptFileGui.c_FileFilter;

            // fix abuse of c# verbatim string literals: "(*)|*"
            return wbdFilterString.Replace(@"(*)|*", @"(*.*)|*.*");
        }
    }
}
