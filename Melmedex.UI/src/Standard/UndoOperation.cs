/*
 * Undo bound to Ctrl+Z in the Edit menu and the quick access bar, under the "Framework.UndoRedo"
 * feature. It starts disabled, and its callback enables it and adds the next undo's name to the
 * label.
 */
using Melmedex.Core.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Undo", ImageName = "undo", ShortcutKeys = Keys.Z | Keys.Control)]
    [MenuEntry("Edit", Priority = 10.1F)]
    [ToolbarButton("Framework.QuickAccessBar", Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess, Priority = 2.1F)]
    [Visibility(AttributeOptions.UseCallback | AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOff, Feature = "Framework.UndoRedo")]
    public class UndoOperation : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            // Wait blocks until the undo finishes, so the model is updated when Invoke returns.
            context.CommandContext.InvokeUndo().Wait();
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // The query context is cast with as and used without a check, so it must implement
            // IProtectedContext.
            var queryContext = context.QueryContext as IProtectedContext;
            bool hasUndo = queryContext.CanUndo();
            if (hasUndo)
            {
                var undoName = queryContext.NextUndoName();
                // Appends the name to the label: "Undo" with a next step "Delete Row" becomes
                // "Undo Delete Row".
                context.Text = context.Text + " " + undoName;
            }

            // Enabled follows CanUndo, so with no undo history the entry stays disabled.
            context.Enabled = hasUndo;
        }
    }
}
