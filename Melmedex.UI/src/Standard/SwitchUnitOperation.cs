/*
 * Base for the numbered "Change Unit" header-menu items of a tabular data table; each subclass
 * picks one candidate from the column quantity's unit list by UnitCandidateIndex. GuiItemCallBack
 * shows an item only for a header cell (row 0) of a TabularDataTableModel column with one shared,
 * non-empty unit and enough candidates, labels it with its candidate and checks it when that is
 * the current unit. Invoke repeats these checks and sets the column's unit. The static
 * _lastNotUsedItem is shared by all subclasses and lets an item with index i show only after an
 * earlier callback left it at i or more.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using TableView = Melmedex.UI.Views.TableView;
using Melmedex.Utilities;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Standard
{
    public abstract class SwitchUnitOperation : GuiOperation
    {
        /// <summary>
        /// To cache last not used item, thus to save performance 
        /// </summary>
        internal static int _lastNotUsedItem = 0;

        /// <summary>
        /// Get the unit candidate index
        /// </summary>
        protected abstract int UnitCandidateIndex { get; }

        /// <summary>
        /// Invoke is called when the custom function is needed to be run.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Only the header row acts; Source must be a table coordinate with Row 0.
            Views.TableModel.Coordinate coordinate = context.Source as Views.TableModel.Coordinate;
            if (null == coordinate || 0 != coordinate.Row) return;

            Views.TableView tableView = context.View as Views.TableView;
            // A TabularView delegates to its active table.
            if (tableView is TabularView)
                tableView = (tableView as TabularView).ActiveTable;
            if (null == tableView)
                return;

            Views.TabularDataTableModel tableModel = tableView.TableModel as Views.TabularDataTableModel;
            if (null == tableModel)
                return;

            Melmedex.Utilities.Table.Column col = new Melmedex.Utilities.Table.Column(coordinate.Column);

            // When SameUnitForColumn is false, or the current unit is empty, nothing changes.
            if (!tableModel.SameUnitForColumn(col))
                return;

            string unitName = tableModel.GetCurrentUnitForColumn(col);
            if (string.IsNullOrEmpty(unitName))
                return;

            if (!tableModel.AllowChangeUnit(col))
                return;


            var variableInfo = tableModel.GetVariableInfo(null, coordinate.Column);
            if (null == variableInfo)
                return;

            ReadOnlyCollection<string> quantityUnits = OptionsHelper.GetQuantityUnits(variableInfo.QuantityType);
            // An index past the end of the quantity's unit list does nothing; with three units,
            // index 3 returns here.
            if ((quantityUnits == null) || (quantityUnits.Count <= UnitCandidateIndex))
                return;

            // Invoke operation
            string unit = OptionsHelper.UseProjectUnit ? OptionsHelper.GetProjectUnit(variableInfo.QuantityType) : quantityUnits[UnitCandidateIndex];

            // With UseProjectUnit set, every index applies the project unit for the quantity
            // rather than its own candidate.
            tableModel.SetUnitForColumn(new Melmedex.Utilities.Table.Column(coordinate.Column), unit);
        }

        /// <summary>
        /// The item call back is to run when the user is clicking on the GUI . It will determine what item should be shown.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            // Gate on the shared counter: index 2 passes only if an earlier callback left the
            // value at 2 or more, as item 1 does when it shows a list candidate. Index 0 passes
            // whenever the value is not negative.
            if (UnitCandidateIndex > _lastNotUsedItem)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            var tableView = context.View as UI.Views.TableView;
            if (tableView is TabularView)
                tableView = (tableView as TabularView).ActiveTable;

            if (null == tableView || null == tableView.TableModel)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            Views.TableModel.Coordinate coordinate = context.Source as Views.TableModel.Coordinate;
            if (null == coordinate || 0 != coordinate.Row)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            Views.TabularDataTableModel tableModel = tableView.TableModel as Views.TabularDataTableModel;
            if (null == tableModel)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            Melmedex.Utilities.Table.Column col = new Melmedex.Utilities.Table.Column(coordinate.Column);

            if (!tableModel.SameUnitForColumn(col))
            {
                context.Visible = context.Enabled = false;
                return;
            }

            string unitName = tableModel.GetCurrentUnitForColumn(col);
            if (string.IsNullOrEmpty(unitName))
            {
                context.Visible = context.Enabled = false;
                return;
            }

            if (!tableModel.AllowChangeUnit(col))
            {
                // A column whose unit cannot be changed is shown checked and labelled with its
                // current unit, and resetting the counter to 0 hides every higher index.
                context.Visible = context.Enabled = true;
                context.Checked = true;
                context.Text = unitName;
                _lastNotUsedItem = 0;
                return;
            }

            var variableInfo = tableModel.GetVariableInfo(null, col.Index);
            if (null == variableInfo)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            ReadOnlyCollection<string> quantityUnits = OptionsHelper.GetQuantityUnits(variableInfo.QuantityType);
            if ((quantityUnits == null) || (quantityUnits.Count <= UnitCandidateIndex))
            {
                context.Visible = context.Enabled = false;
                return;
            }

            context.Visible = context.Enabled = true;
            context.Checked = false;
            // With UseProjectUnit, the item shows the project unit checked and resets the counter,
            // so higher indices hide.
            if (OptionsHelper.UseProjectUnit)
            {
                context.Text = OptionsHelper.GetProjectUnit(variableInfo.QuantityType);
                context.Checked = true;
                _lastNotUsedItem = 0;
            }
            else
            {
                // Display unit name in  Operation Name
                context.Text = quantityUnits[UnitCandidateIndex];

                // Checked when this candidate equals the column's current unit, compared as exact
                // strings.
                if (context.Text == unitName)
                {
                    context.Checked = true;
                }
                // Opens the gate for the next index: item 0 sets 1, letting item 1 through.
                _lastNotUsedItem = UnitCandidateIndex + 1;
            }
        }
    }
}
