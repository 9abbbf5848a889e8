/*
 * Expands or collapses every group in a grouped table view or a toolbox view: ExpandAll and
 * CollapseAll share one Invoke, and the subclass only flips the ToExpand property. In a table view
 * every grid row is visited, and each row heading a group with a visible expansion box is expanded
 * or collapsed. The callback turns the entry on for a table view with group processing enabled and
 * a grouping column at index zero or above, or for any toolbox view; otherwise it leaves the entry
 * in its initial hidden, disabled state.
 */
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Expand All", ShortcutKeys = Keys.Control | Keys.Q, IsNestableOperation = true)]
    [ContextMenuEntry(Priority = 800.0f)]
    [ToolbarButton("Standard", Location = ToolbarItemBaseAttribute.ToolBarLocation.Explorer)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
    public class ExpandAll : GuiOperation
    {
        #region Construction and Destruction

        public ExpandAll()
        {
        }

        /// <summary>
        /// Chooses the direction in Invoke; CollapseAll overrides it to return false.
        /// </summary>
        protected virtual bool ToExpand { get { return true; } }

        #endregion Construction and Destruction

        public override void Invoke(GuiOperationContext context)
        {
            if (context.View == null)
                return;

            TableView tableView = context.View as TableView;
            if (tableView != null)
            {
                GridViewRowCollection rows = tableView.GridView.Rows;
                for (int i = 0; i < rows.Count; ++i)
                {
                    GridViewRow row = rows[i];
                    // A non-null ParentOf marks the row as the head of a group; groups whose
                    // expansion box is hidden for the parent are skipped.
                    if (row.AssociatedGroups.ParentOf != null &&
                        !row.AssociatedGroups.ParentOf.HideExpansionBoxForParent)
                    {
                        if (ToExpand)
                        {
                            row.AssociatedGroups.ParentOf.Expand();
                        }
                        else
                        {
                            row.AssociatedGroups.ParentOf.Collapse();
                        }
                    }
                }
            }
            else
            {
                ToolboxView toolboxView = context.View as ToolboxView;
                if (toolboxView != null)
                {
                    if (ToExpand)
                    {
                        toolboxView.ExpandAllGroups();
                    }
                    else
                    {
                        toolboxView.CollapseAllGroups();
                    }
                }
            }
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Visible and Enabled are only ever set to true here, so for any other view they stay
            // at the values set by the attributes.
            if (context.View != null && context.View is TableView)
            {
                TableView tableView = context.View as TableView;

                if (tableView.TableModel != null &&
                    tableView.ProcessGroups &&
                    tableView.TableModel.GroupByColumn >= 0)
                {
                    context.Visible = context.Enabled = true;
                }
            }
            else if (context.View != null && context.View is ToolboxView)
            {
                context.Visible = context.Enabled = true;
            }
        }
    }

    [GuiOperation("Collapse All", ShortcutKeys = Keys.Control | Keys.Q, IsNestableOperation = true)]
    [ContextMenuEntry(Priority = 800.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
    public class CollapseAll : ExpandAll
    {
        /// <summary>
        /// The only difference from ExpandAll: every group that Invoke visits is collapsed instead
        /// of expanded.
        /// </summary>
        protected override bool ToExpand { get { return false; } }
    }
}
