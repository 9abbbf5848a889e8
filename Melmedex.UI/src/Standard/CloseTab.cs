/*
 * Adds a "Close" entry to the tab strip's context menu, which removes the selected tab. The
 * callback greys the item out, while still showing it, for the tabs titled "All" and "Home
 * (Beta)".
 */
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;


namespace Melmedex.UI.Standard
{
	/// <summary>
	/// Closes the selected tab
	/// </summary>
	[GuiOperation("Close")]
	[ContextMenuEntry(Priority = 1.0f,ContextMenuName = "MainUITabs")]
	[Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
	public class CloseTab : GuiOperation
	{
	    public override void GuiItemCallBack(GuiInformationContext context)
	    {
	        // Hidden and disabled by default, so a source that is not a tab control, or a control
	        // with no selection, shows no item.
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
			// The match is exact and case-sensitive against the tab's display text, so a renamed
			// tab loses this protection.
			if (selectedTab.Text == "All" || selectedTab.Text == "Home (Beta)")
			{
				context.Visible = true;
				// Visible but disabled, so the entry appears greyed out rather than missing.
				context.Enabled = false;
				return;
			}
			context.Visible = true;
			context.Enabled = true;
        }
		public override void Invoke(GuiOperationContext context)
		{
			TabControl tabControl = context.Source as TabControl;
			if (tabControl == null) return;
			// The selection is read again at invoke time rather than taken from the callback, and
			// a missing selection is a silent no-op.
			Tab selectedTab = tabControl.SelectedTab;
			if (selectedTab == null)
			{
				return;
			}
			tabControl.Tabs.Remove(selectedTab);
            
		}
	}
}
