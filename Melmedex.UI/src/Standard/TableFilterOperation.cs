/*
 * Two operations on the "TableHeaderButton" context menu apply or cancel a column filter. Both act
 * only when the source is a Coordinate in row 0, and both unwrap a TabularView to its ActiveTable.
 * Their callbacks start from hidden and open the entry only when the table reports the column as
 * filterable with its filter state set to Enabled. Cancel further requires that the column is
 * already filtered. Apply gets its condition from ColumnFilterDialog; Cancel passes an empty
 * condition.
 */
using Melmedex.UI.Attributes;
using Melmedex.Utilities.Table;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Dialogs;
using static Melmedex.UI.Views.TableModel;

namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    /// <summary>
    /// Starts hidden and enabled; UseCallback leaves the final state to GuiItemCallBack.
    /// </summary>
    [GuiOperation("Apply Filter...", ImageName = "filter")]
    [ContextMenuEntry(Priority = 7.2F, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.UseCallback | AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn)]
    public class TableFilterOperation : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            var cell = context.Source as Coordinate;
            // Only row 0 is handled; any other cell, or a source that is not a Coordinate, returns
            // with no change.
            if ((cell == null) || (cell.Row != 0)) return;
            TableView table = context.View as TableView;
            // A TabularView wraps its tables, so the filter goes to the active inner table.
            if (table is TabularView)
                table = (table as TabularView).ActiveTable;

            string conditionExpression = ColumnFilterDialog.ShowFilterDialog(table, cell.Column);
            // A null result means the dialog gave no condition, and the filter stays as it was.
            if (conditionExpression == null) return;
            table.SetFilter(cell.Column, conditionExpression);
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TableView table = context.View as TableView;
            if (table is TabularView)
                table = (table as TabularView).ActiveTable;
            // With no table or no model the entry is both hidden and disabled.
            if ((table == null) || (table.TableModel == null))
            {
                context.Visible = context.Enabled = false;
                return;
            }

            var cell = context.Source as Coordinate;
            // Off the header row only Visible is cleared; Enabled keeps its prior value.
            if ((cell == null) || (cell.Row != 0))
            {
                context.Visible = false;
                return;
            }

            Melmedex.Utilities.Table.Column.ColumnFilter filter;
            // IsFilterable sets both flags and reports the column's filter state through filter.
            context.Visible = context.Enabled = table.IsFilterable(cell.Column, out filter);
            // A filterable column still stays hidden unless its state is Enabled: IsFilterable
            // true with any other state yields hidden and disabled.
            if (context.Visible)
                context.Visible = context.Enabled = filter == Melmedex.Utilities.Table.Column.ColumnFilter.Enabled;
        }
    }

    /// <summary>
    /// Same header-row and visibility rules as Apply Filter, plus a check that the column already
    /// has a filter.
    /// </summary>
    [GuiOperation("Cancel Filter", ImageName = "cancelFilter")]
    [ContextMenuEntry(Priority = 7.3F, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.UseCallback | AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn)]
    public class CancelTableFilterOperation : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            // Here the table is unwrapped before the cell check; the result is the same as in
            // Apply's Invoke.
            TableView table = context.View as TableView;
            if (table is TabularView)
                table = (table as TabularView).ActiveTable;
            var cell = context.Source as Coordinate;
            if ((cell == null) || (cell.Row != 0)) return;
            // The empty condition is how this operation cancels the column's filter.
            table.SetFilter(cell.Column, string.Empty);
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TableView table = context.View as TableView;
            if (table is TabularView)
                table = (table as TabularView).ActiveTable;
            if ((table == null) || (table.TableModel == null))
            {
                context.Visible = context.Enabled = false;
                return;
            }

            var cell = context.Source as Coordinate;
            if ((cell == null) || (cell.Row != 0))
            {
                context.Visible = false;
                return;
            }

            Melmedex.Utilities.Table.Column.ColumnFilter filter;
            context.Visible = context.Enabled = table.IsFilterable(cell.Column, out filter);
            if (context.Visible)
                context.Visible = context.Enabled = filter == Melmedex.Utilities.Table.Column.ColumnFilter.Enabled;

            // Third gate: the entry shows only for a column that IsFilteredColumn reports as
            // filtered.
            if (context.Visible)
                context.Visible = context.Enabled = table.IsFilteredColumn(cell.Column);
        }
    }
}
