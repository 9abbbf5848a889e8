/*
 * Redoes the next undone command from the Edit menu, from Ctrl+Y, or from the quick access bar,
 * and labels the item with that command's name.
 */
using Melmedex.Core.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using System;

namespace Melmedex.UI.Standard {
    [GuiOperation("Redo", ShortcutKeys = (Keys.Control | Keys.Y), ImageName="redo")]
    [MenuEntry("Edit", Priority = 10.2f)]
    [ToolbarButton("Framework.QuickAccessBar", Priority = 2.2f, Location = ToolbarItemBaseAttribute.ToolBarLocation.QuickAccess)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback, Feature = "Framework.UndoRedo")]
    public class RedoOperation : GuiOperation {
        public RedoOperation() {
        }

        public override void Invoke(GuiOperationContext context) {
            // Wait blocks this call until the redo task completes.
            context.CommandContext.InvokeRedo().Wait();
        }

        public override void GuiItemCallBack(GuiInformationContext context) {
            // The query context is cast with as, and the next line calls it without a null check.
            Melmedex.Core.Commands.IProtectedContext ctxt = context.QueryContext as Melmedex.Core.Commands.IProtectedContext;
            bool canRedo = ctxt.CanRedo();
            if (canRedo) {
                String name = ctxt.NextRedoName();
                // The next redo name is appended to the label, so "Redo" with a name N becomes
                // "Redo N". The item is disabled when nothing can be redone.
                context.Text = context.Text + " " + name;
            }
            context.Enabled = canRedo;
        }
    }
}
