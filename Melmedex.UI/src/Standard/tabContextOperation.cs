using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Message = Melmedex.Core.Locale.Message;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation to close a tab context.
    /// </summary>
    [GuiOperation("Close Tab", IsNestableOperation = true)]
    [ContextMenuEntry(ContextMenuName = "TabContext", Priority = 3.2f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class CloseContextOperation : GuiOperation
    {
        #region GuiOperation
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get the tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            if (tabcontext == null) return;
            // System tabs are never closed here. While one is active, the command does nothing.
            if (!tabcontext.IsSystemTabActivated)
            {
                // Close the tab
                tabcontext.InternalClose(tabcontext.CurrentTab);
            }
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TabContextView tabView = context.View as TabContextView;
            TabContext tab = context.Source as TabContext;
            // Returning without setting Visible leaves the entry in its initial hidden state.
            if (tabView == null || tab == null) return;

            // No close entry is offered for a system tab under the cursor.
            if (tab.IsSystemTab) return;

            context.Visible = context.Enabled = true;
        }
        #endregion
    }

    /// <summary>
    /// The operation to close all tabs.
    /// </summary>
    [GuiOperation("Close All", IsNestableOperation = true)]
    [ContextMenuEntry(ContextMenuName = "TabContext", Priority = 5.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class CloseAllContextOperation : GuiOperation
    {
        #region GuiOperation
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get the tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            if (tabcontext == null) return;
            // close all except rerservedSystemtab
            tabcontext.CloseAll();
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TabContextView tabcontextview = context.View as TabContextView;
            if (tabcontextview == null) return;

            // Needs at least two tabs beyond the reserved ones, and no system tab active. E.g.
            // with 2 reserved tabs, TabCount must be 4 or more.
            context.Visible = context.Enabled = tabcontextview.TabCount > tabcontextview.ReservedSystemTabCount + 1 && !tabcontextview.IsSystemTabActivated;
        }
        #endregion
    }

    /// <summary>
    /// The operation to close all other tab contexts.
    /// </summary>
    [GuiOperation("Close Other Tabs", IsNestableOperation = true)]
    [ContextMenuEntry(ContextMenuName = "TabContext", Priority = 3.3f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class CloseAllButThisContextOperation : GuiOperation
    {
        #region GuiOperation
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get the tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            if (tabcontext == null) return;
            // Without a current tab nothing is closed, since there is no tab to keep.
            TabContext currentTab = tabcontext.CurrentTab;
            if (currentTab != null)
            {
                // A copy is enumerated so that closing tabs cannot change the collection being
                // looped over.
                foreach (TabContext tab in new List<TabContext>(tabcontext.Tabs))
                {
                    if (tab != currentTab && tab != tabcontext.ProjectTabContext && tab != tabcontext.HomeTabContext) // close all tabs which are not this tab, not project and not home
                        tabcontext.InternalClose(tab);
                }
            }
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TabContextView tabcontextview = context.View as TabContextView;
            TabContext tab = context.Source as TabContext;
            if (tabcontextview == null || tab == null) return;

            // && binds tighter than ||. The entry shows with two or more extra tabs, or with
            // exactly one while a system tab is active, so that single user tab can still be
            // closed. E.g. with 2 reserved: TabCount 4+, or 3 with a system tab active.
            context.Visible = context.Enabled =
                tabcontextview.TabCount > tabcontextview.ReservedSystemTabCount + 1 ||
                tabcontextview.TabCount == tabcontextview.ReservedSystemTabCount + 1 && tabcontextview.IsSystemTabActivated;
        }
        #endregion
    }

    /// <summary>
    /// The operation to duplicate the tab context.
    /// </summary>
    [GuiOperation("Duplicate This Tab", IsNestableOperation = true, ImageName = "openTab")]
    [ContextMenuEntry(ContextMenuName = "TabContext", Priority = 2.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class DuplicateTabContext : GuiOperation
    {
        #region GuiOperation
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get the tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            // The home tab is never duplicated, which matches the callback hiding the entry for
            // it.
            if (tabcontext == null || tabcontext.CurrentTab == tabcontext.HomeTabContext) return;
            tabcontext.Duplicate(tabcontext.CurrentTab);
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            if (!OptionsHelper.EnableAdvancedTabOperations) { context.Visible = context.Enabled = false; return; }

            TabContextView tabcontextview = context.View as TabContextView;
            TabContext tab = context.Source as TabContext;
            if (tabcontextview == null || tab == null) return;

            // Shown for every tab except the home tab.
            context.Visible = context.Enabled = tab != tabcontextview.HomeTabContext;
        }
        #endregion
    }

    /// <summary>
    /// The operation to rename the tab using the context menu.
    /// </summary>
    [GuiOperation("Rename", IsNestableOperation = true, ImageName = "rename")]
	[ContextMenuEntry(ContextMenuName = "TabContext", Priority = 6.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class RenameTabContext : GuiOperation
    {
        #region GuiOperation
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Get the tab context view
            TabContextView tabcontext = context.Workspace.GetView("TabContext") as TabContextView;
            // Nothing to rename while a system tab is active or no tab is current. The label
            // changes only on confirm, when the new text is non-empty and differs from the
            // displayed text. It is not trimmed.
            if (tabcontext == null || tabcontext.IsSystemTabActivated || tabcontext.CurrentTab == null) return;
            // Get the new label
            string newlabel = string.Empty;
            // Show the input dialog
            if (TextEntryDialog.Show(Message.Format("Rename"),
                Message.Format("New label"), tabcontext.CurrentTab.Label, out newlabel)
                && tabcontext.CurrentTab.DisplayedText != newlabel
                && !string.IsNullOrEmpty(newlabel))
            {
                // Change the tab label
                tabcontext.InternalUpdateTab(tabcontext.CurrentTab, newlabel, tabcontext.CurrentTab.Tooltip, tabcontext.CurrentTab.Icon, true);
            }
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // With advanced tab operations switched off, the entry is always hidden and disabled.
            if (!OptionsHelper.EnableAdvancedTabOperations) { context.Visible = context.Enabled = false; return; }

            TabContextView tabcontextview = context.View as TabContextView;
            // Returning early leaves the entry hidden. This happens when no tab is under the
            // cursor or the current tab is a system tab.
            if (tabcontextview == null || tabcontextview.TabUnderCursor == null || tabcontextview.CurrentTab.IsSystemTab) return;
            // If it is a user tab, return true
            context.Visible = context.Enabled = true;
        }
        #endregion
    }

    /// <summary>
    /// The operation to move the selected tab to new window or to next window.
    ///   </summary>
    [GuiOperation("Move to Next Window", IsNestableOperation = true)]
    [ContextMenuEntry(ContextMenuName = "TabContext", Priority = 10.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback | AttributeOptions.BetaOperation)]
    public class MoveTabToNextWorkspace : GuiOperation
    {
        /// <summary>
        /// True only while the CreateWindow call in Invoke runs.
        /// </summary>
        internal static bool IsMovingTab = false;
        #region GuiOperation
        /// <summary>
        /// Invokes the specified gui operation context.
        /// </summary>
        /// <param name="context">The gui operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            bool isNext = false;
            // With a single window there is nowhere to move the tab, so a second window is opened
            // first from the main workspace's name.
            if (UIManager.Instance.AllWorkspaces.Count() == 1)
            {
                IsMovingTab = true;
                UIManager.Instance.CreateWindow(Workspace.MainWorkspace.Name);
                IsMovingTab = false;
            }

            TabContextView tabContextView = context.Workspace.GetView("TabContext") as TabContextView;
            // Defaults to the first workspace, so a tab in the last window wraps round to the
            // first. E.g. with windows A, B, C, a tab in B goes to C and one in C goes to A.
            Workspace nextWS = UIManager.Instance.AllWorkspaces.First();
            foreach (Workspace ws in UIManager.Instance.AllWorkspaces)
            {
                if (isNext) { nextWS = ws; break; }
                if (ws == tabContextView.Workspace) isNext = true;

            }
            TabContext tab = tabContextView.CurrentTab;
            TabContextView tabView = nextWS.GetView("TabContext") as TabContextView;
            tabView.MoveTabFrom(tab, tabContextView);
        }

        /// <summary>
        /// The call back for the gui information.
        /// </summary>
        /// <param name="context">The gui information context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TabContextView tabcontextview = context.View as TabContextView;
            // Any failed check leaves the entry in its initial hidden state, including advanced
            // tab operations being off.
            if (tabcontextview == null || tabcontextview.TabUnderCursor == null || tabcontextview.CurrentTab == null || tabcontextview.CurrentTab.IsSystemTab || !OptionsHelper.EnableAdvancedTabOperations) return;
            context.Visible = context.Enabled = true;
            // The text matches what Invoke will do: with one window, it opens a new window before
            // moving the tab.
            if (UIManager.Instance.AllWorkspaces.Count() == 1)
            {
                context.Text = Message.Format("Open in New Window");
                return;
            }
            context.Text = Message.Format("Move to Next Window");

        }
        #endregion
    }
}
