using System.Collections.Generic;
using System.IO;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;

using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using Melmedex.UI.Toolkit;
using Melmedex.Core.FileManagement.Commands;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation denotes the contract to move data referenced file(s).
    /// </summary>
    [ContextMenuEntry(Priority = 2.5f)]
    [MenuEntry("Edit", Priority = 2.5f)]
    [Visibility( MelvirenAttributeOptions.InitialVisibilityOff
        | MelvirenAttributeOptions.InitialEnablingOn
        | MelvirenAttributeOptions.UseCallback)]
    [ToggleVisibility(typeof(DataReference))]
    public class MoveFileOperation : GuiOperation
    {
        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            string newPath;
            // It shows the dialog
            DialogResult result = FolderBrowserDialog.ShowFolderBrowserDialog(null, out newPath);
          
            if (result == DialogResult.OK)
            {
                // Copies the selections before any move, so the moves do not change the lists
                // being iterated.
                List<DataReference> dataReferences = new List<DataReference>(context.View.GetSelection<DataReference>().Items);
                // File-table rows and plain path rows are separate selections, and each kind is
                // moved through its own command argument.
                List<string> paths = new List<string>(context.View.GetSelection<string>().Items);
                // move all dataReferences
                foreach(DataReference dataReference in dataReferences)
                    MoveFileCommand.InvokeAndWait(context.CommandContext, dataReference, null, newPath, false);

                //move all paths
                foreach (string path in paths)
                    MoveFileCommand.InvokeAndWait(context.CommandContext, null, path, newPath, false);
            }
        }

        /// <summary>
        /// Determines the initial visibility of the menu entry.
        /// </summary>
        /// <param name="context">Gui item callback</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Hidden by default. The entry appears only in the files view with something selected.
            context.Visible = false;

            if (!(context.View is FilesView))
            {
                // As in current implementation, it allows only within files view
                return;
            }
            // Gets the text
            string txt = Message.Format("Move ");
            UISelection<DataReference> dataReferences = context.View.GetSelection<DataReference>();
            UISelection<string> paths = context.View.GetSelection<string>();
            if (paths.Count > 0 || dataReferences.Count > 0)
            {
                context.Visible = true;
                foreach (DataReference dataReference in dataReferences.Items)
                    txt += DataModelUtils.GetProperty<string>(dataReference,"FileName") + ", ";
                foreach (string path in paths.Items)
                    txt += Path.GetFileName(path) + ", ";

                context.Text = txt + "...";
            }
        }
    }
}
