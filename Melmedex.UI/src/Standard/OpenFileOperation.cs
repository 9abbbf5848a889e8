using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Core.FileManagement.Commands;

using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Abstract;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;


using Melmedex.Utilities;
using System.IO;
using Melmedex.Core.Events;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation denotes the contract to open data referenced file.
    /// </summary>
    /// <example><para>It is used in the framework as:</para>
    /// <code>
    /// [GuiOperation("Open File")]
    /// [Visibility(MelvirenAttributeOptions.InitialVisibilityOff | MelvirenAttributeOptions.InitialEnablingOn | MelvirenAttributeOptions.UseCallback)]
    /// [ToggleVisibility(typeof(Melmedex.Core.DataModel.DataReference))]
    /// [ApplicableView("Files")]
    /// </code>
    /// </example>
    [GuiOperation("Open File")]
    [Visibility(MelvirenAttributeOptions.InitialVisibilityOff | MelvirenAttributeOptions.InitialEnablingOn | MelvirenAttributeOptions.UseCallback)]
    [ToggleVisibility(typeof(DataReference))]
    [ApplicableView("Files")]
    public class OpenFileOperation : GuiOperation
    {
        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            foreach (DataReference dataReference in context.View.GetSelection<DataReference>().Items)
            {
                // The opens run asynchronously, so the loop does not wait for one file to open
                // before starting the next.
                OpenFileCommand.InvokeAsync(context.CommandContext, dataReference, null, false);
            }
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

            // An empty string means there is no file-reference selection to show, so the entry
            // stays hidden.
            string description = DataModelUtils.DetermineDataModelSelectionString(context.View.GetSelection<DataReference>(), "FileReference", "FileName", "Multiple");
            // Sets the visibility
            if (description != string.Empty)
            {
                context.Visible = true;
                context.Text = Message.Format("Open ") + description + "...";
            }            
        }
    }
}
