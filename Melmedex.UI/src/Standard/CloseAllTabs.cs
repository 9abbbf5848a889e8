/*
 * Adds a "Close all" entry to the tab strip's context menu. The menu callback shows and enables
 * the item whenever it is raised on a tab control that has a selected tab. Invoke then trims the
 * tab collection down to its first two tabs.
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Closes all tabs beyond the first two
    /// </summary>
    [GuiOperation("Close all")]
    [ContextMenuEntry(Priority = 1.1f, ContextMenuName = "MainUITabs")]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
    public class CloseAllTabs : GuiOperation
    {
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Start hidden and disabled, so each early return below leaves the item unavailable.
            context.Visible = false;
            context.Enabled = false;
            TabControl tabControl = context.Source as TabControl;
            if (tabControl == null)
            {
                return;
            }
            Tab selectedTab = tabControl.SelectedTab;
            if (selectedTab == null)
            {
                return;
            }
            // The number of tabs is not checked, so the item stays enabled even when two or fewer
            // tabs exist; Invoke then removes nothing.
            context.Visible = true;
            context.Enabled = true;
        }
        public override void Invoke(GuiOperationContext context)
        {
            // If the menu came from anything other than a tab control, there is nothing to close.
            TabControl tabControl = context.Source as TabControl;
            // Index 2 is removed repeatedly because each removal shifts the later tabs down. For
            // example, with 5 tabs there are three removals, leaving tabs 0 and 1.
            if (tabControl == null) return;
            //if there are more than two tabs, then close
            while(tabControl.Tabs.Count > 2)
                tabControl.Tabs.RemoveAt(2);
        }
    }
}
