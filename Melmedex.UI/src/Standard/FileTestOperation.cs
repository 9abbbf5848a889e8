/*
 * Prints the identifiers of the data references selected in a view to the console, one per line
 * after a fixed heading, while the visibility callback keeps the File menu and context menu
 * entries hidden.
 */
using Melmedex.UI.Attributes;
using Melmedex.Core.DataModel;
using System.Text;
using System;

namespace Melmedex.UI.Standard
{
    [GuiOperation("File Test")]
    [MenuEntry("File")]
    [ContextMenuEntry()]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    [ToggleVisibility(typeof(DataReference))]
    [ApplicableView(ViewName = "Files")]
    public class FileTestOperation : GuiOperation
    {
        public FileTestOperation()
            : base()
        {

        }

        public override void Invoke(GuiOperationContext context)
        {
            StringBuilder stringBuilder = new StringBuilder("List of selected data references");

            // Walks every item of the view's current DataReference selection; an empty selection
            // prints only the heading.
            foreach (DataReference dataRef in context.View.GetSelection<DataReference>().Items)
            {
                stringBuilder.AppendLine(dataRef.DataIdentifier.ToString());
            }

            System.Console.WriteLine(stringBuilder.ToString());
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Sets visibility to false on every callback whatever the selection, so the entries
            // stay hidden even though the callback is consulted.
            context.Visible = false;
        }
    }
}
