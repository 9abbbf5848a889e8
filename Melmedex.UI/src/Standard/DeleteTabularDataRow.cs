/*
 * Deletes the table rows under the selected grid cells of a tabular data view. Invoke resolves the
 * table to work on, collects distinct row indices that the model allows deleting, sorts them in
 * descending order and removes each run of consecutive rows with one DeleteRow call, so deleting a
 * row never shifts rows still waiting to be deleted. Certain model types are wrapped in a
 * BeginSetBulkValue/EndSetBulkValue bracket, and observers get a single UPDATE event only if some
 * deletion succeeded. GuiItemCallBack resolves the table the same way and shows the entry when at
 * least one selected cell permits deletion.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;


namespace Melmedex.UI.Standard
{
    [GuiOperation("Delete Row", ShortcutKeys = Toolkit.Keys.ControlKey | Toolkit.Keys.Delete, ImageName = "delete")]
    [ContextMenuEntry(Priority = 11.0f - 0.5f)]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOff | AttributeOptions.UseCallback)]
    [ApplicableView("TabularDataView")]
    public class DeleteTabularDataRow : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            TableView tableView = context.View as TableView;

            // A TabularView is a TableView holding several tables; its active table is the one
            // acted on.
            TabularView tabularView = tableView as TabularView;
            if (tabularView != null)
                tableView = tabularView.ActiveTable;

            if (tableView == null)
                return;

            TableModel tableModel = tableView.TableModel;

            if (tableModel == null)
                return;

            // Sort the selection rows in descending order, so that deletion can be operated from the last to the first.
            List<int> selected = new List<int>();
            bool notifyObservers = false;
            foreach (Toolkit.GridViewCell cell in tableView.GridView.SelectedCells)
            {
                // The grid cell's row is converted to the row index that is passed to the model.
                int currentInnerRow = tableView.AdjustRowIndex(cell);
                int column = cell.StartColumnIndex;

                if (tableModel.IsOperationSupported(TableModelOptions.toAllowDeleteRow, new Utilities.Table.Row(currentInnerRow), new Utilities.Table.Column(cell.StartColumnIndex)))
                {
                    // Several selected cells in one row yield that row only once.
                    if (!selected.Contains(currentInnerRow))
                        selected.Add(currentInnerRow);
                }
            }

            if (selected.Count == 0)
            {
                return;
            }

            selected.Sort();
            selected.Reverse();

            // The bulk bracket is used for a TabularDataTableModel when more than one row is
            // deleted, and for a TabularDataFilterTableModel when any row is.
            if ((selected.Count > 1 && tableModel is TabularDataTableModel) ||
                (selected.Count > 0 && tableModel is TabularDataFilterTableModel))
            {
                (tableModel as TabularDataTableModel).BeginSetBulkValue(null);
            }

            // rowFrom is the highest row of the current run and current the row that would extend
            // it. Example with selected [9, 8, 7, 4]: 8 and 7 extend the run, leaving current 6; 4
            // does not, so DeleteRow(Row(7), 9 - 6 = 3) removes rows 7 to 9 and a new run starts
            // at 4 with current 3.
            int rowFrom = selected[0];
            int current = rowFrom - 1;

            for (int i = 1; i < selected.Count; ++i)
            {
                if (current == selected[i])
                    --current;
                else
                {
                    // Every successful deletion sets notifyObservers, including the final DeleteRow
                    // call.
                    if (tableModel.DeleteRow(new Utilities.Table.Row(current + 1), rowFrom - current))
                        notifyObservers = true;
                    rowFrom = selected[i];
                    current = rowFrom - 1;
                }
            }

            // Deletes the final run, which the loop never flushes; in the example,
            // DeleteRow(Row(4), 1).
            if (tableModel.DeleteRow(new Utilities.Table.Row(current + 1), rowFrom - current))
                notifyObservers = true;

            // The same condition as above, so EndSetBulkValue is paired with the earlier
            // BeginSetBulkValue.
            if ((selected.Count > 1 && tableModel is TabularDataTableModel) ||
                (selected.Count > 0 && tableModel is TabularDataFilterTableModel))
            {
                (tableModel as TabularDataTableModel).EndSetBulkValue(null);
            }

            if (!notifyObservers)
                return;

            tableModel.NotifyObservers(TableModelEvent.UPDATE);
        }

        public override void GuiItemCallBack(GuiInformationContext context)
        {
            TableView tableView = context.View as TableView;

            TabularView tabularView = tableView as TabularView;
            if (tabularView != null)
                tableView = tabularView.ActiveTable;

            if (tableView == null ||
                tableView.TableModel == null)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            // When the menu is opened over a cell coordinate, the entry is hidden and its enabling
            // is left unchanged.
            if (context.Source is TableModel.Coordinate)
            {
                context.Visible = false;
                return;
            }

            TableModel tableModel = tableView.TableModel;

            // The model must allow row deletion overall, and then at least one selected cell's row
            // must allow it too.
            if ((tableModel.Options & TableModelOptions.toAllowDeleteRow) ==
                   TableModelOptions.toAllowDeleteRow)
            {
                foreach (Toolkit.GridViewCell cell in tableView.GridView.SelectedCells)
                {
                    int currentInnerRow = tableView.AdjustRowIndex(cell);
                    int column = cell.StartColumnIndex;

                    if (tableModel.IsOperationSupported(TableModelOptions.toAllowDeleteRow, new Utilities.Table.Row(currentInnerRow), new Utilities.Table.Column(cell.StartColumnIndex)))
                    {
                        context.Visible = context.Enabled = true;
                        return;
                    }
                }
            }

            context.Visible = context.Enabled = false;
        }
    }
}
