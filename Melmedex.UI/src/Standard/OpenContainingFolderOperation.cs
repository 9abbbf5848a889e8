using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;
using Melmedex.Core.Commands;
using Melmedex.Utilities;
using System.IO;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Open the file's containing folder
    /// </summary>
    /// <example><para>It is used in the framework as:</para>
    /// <code>
    /// [GuiOperation("Open Containing Folder", IsNestableOperation=true)]
    /// [ContextMenuEntry(Priority = 2.9f)]
    /// [MenuEntry("Edit", Priority = 2.9f)]
    /// [Visibility(MelvirenAttributeOptions.InitialVisibilityOff | MelvirenAttributeOptions.InitialEnablingOn | MelvirenAttributeOptions.UseCallback)]
    /// [ToggleVisibility(typeof(Melmedex.Core.DataModel.DataReference))]
    /// </code>
    /// </example>
    [GuiOperation("Open Containing Folder", IsNestableOperation=true)]
    [ContextMenuEntry(Priority = 2.9f)]
    [MenuEntry("Edit", Priority = 2.9f)]
    [Visibility(MelvirenAttributeOptions.InitialVisibilityOff | MelvirenAttributeOptions.InitialEnablingOn | MelvirenAttributeOptions.UseCallback)]
    [ToggleVisibility(typeof(DataReference))]
    public class OpenContainingFolderOperation : GuiOperation
    {
        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            string path = null;
            //Gets the path
            if (context.View.GetSelection<DataReference>().Count > 0)
            {
                // A selected file reference takes precedence over path rows, and only the first
                // item is used.
                path = DataModelUtils.GetProperty<string>(context.View.GetSelection<DataReference>()[0], "Location");
            }
            else
            {
                UISelection<string> paths = context.View.GetSelection<string>();
                if (paths.Count > 0)
                {
                    path = paths[0];
                }
            }
            // Opens the path
            FileSystem.OpenContainingFolder(path);
        }

        /// <summary>
        /// Determines the initial visibility of the menu entry.
        /// </summary>
        /// <param name="context">Gui item callback</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            context.Visible = false;

            if (!(context.View is FilesView))
            {
                // As in current implementation, it allows only within files view
                return;
            }

			// Exclude the button(not the row selection) in table header cell
            if (ViewHelper.IsTableViewHeaderCellButtonClicked(context))
			{
                return;
			}

            UISelection<DataReference> dataReferences = context.View.GetSelection<DataReference>();
            UISelection<string> paths = context.View.GetSelection<string>();
            // Sets this menu item visibility as not more than one item selected.
            if (dataReferences.Count+paths.Count <= 1)
            {
                if (dataReferences.Count == 1 )
                {
                    // Repository files are excluded, and the entry stays hidden for them.
                    if (FilesTableModel.Instance.IsRepositoryFile(dataReferences[0]))
                    {
                        return;
                    }

                    context.Visible = true;
                }
                else if (paths.Count == 1 && File.Exists(paths[0]))
                {
                    context.Visible = true;
                }
            }
        }
    }
}
