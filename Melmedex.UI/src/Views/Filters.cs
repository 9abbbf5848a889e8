/*
 * Decides which rows of a table grid stay visible under per-column filters. The helpers build one
 * FilterOperator per filtered column of the TableModel and walk the grid rows from last to first.
 * Each data row's cell text is tested against every operator and the row's visibility is set to
 * match. Afterwards, group rows whose children are all hidden are hidden too, and hidden cells are
 * deselected. Betweenfilter tests a value against a two-bound range, and UserDefinedFilter hands
 * the test to the model; an operator's Inversed flag flips its verdict.
 */
using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;
using Melmedex.Core.Units;
using Melmedex.Core;
using Melmedex.Utilities.Table;
using System.Globalization;
namespace Melmedex.UI.Views
{
    /// <summary>
    /// Range test with separately inclusive or exclusive bounds. FilteredOut returns true for
    /// values outside the range, and Inversed lets callers hide values inside it instead.
    /// </summary>
    internal class Betweenfilter : FilterOperator
    {
        #region Fields (6)

        /// <summary>
        /// Set once by the constructor: true only when both bounds parsed as numbers, which makes
        /// every later test numeric.
        /// </summary>
        private bool _isNumeric = false;

        protected string _sValue1;

        protected string _sValue2;

        protected double _dValue1;

        protected double _dValue2;

        /// <summary>
        /// When true a value equal to the lower bound passes; when false it is filtered out.
        /// _equal2 does the same for the upper bound.
        /// </summary>
        protected bool _equal1 = false;

        protected bool _equal2 = false;

        #endregion Fields

        #region Constructors (1)

        public Betweenfilter(string value1, string value2, bool equal1, bool equal2) : this(value1, value2, equal1, equal2, false)
        {
        }

        public Betweenfilter(string value1, string value2, bool equal1, bool equal2, bool inversed)
        {
            // The raw inputs are kept so that, if the conversion throws, the empty catch leaves v1
            // and v2 as typed and parsing tries them directly.
            string v1 = value1;
            string v2 = value2;
            try
            {
                v1 = OptionsHelper.ConvertInputDoubleValueString(value1);
                v2 = OptionsHelper.ConvertInputDoubleValueString(value2);
            }
            catch { }

            // Both bounds must parse with the invariant culture for numeric mode. If either fails,
            // both are treated as text: bounds "5" and "abc" give string mode, so a cell "7" is
            // compared as text.
            if (double.TryParse(v1,
                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign
                | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                CultureInfo.InvariantCulture, out _dValue1)
                && double.TryParse(v2,
                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign
                | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                CultureInfo.InvariantCulture, out _dValue2))
            {
                _sValue1 = v1;
                _sValue2 = v2;
                _isNumeric = true;
            }
            else
            {
                // Text bounds are upper-cased here and each tested value is upper-cased in
                // FilteredOut, so string comparison ignores letter case.
                _sValue1 = value1.ToUpperInvariant();
                _sValue2 = value2.ToUpperInvariant();
            }
            _equal1 = equal1;
            _equal2 = equal2;
            this.Inversed = inversed;
        }

        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        public override bool FilteredOut(string value)
        {
            // In numeric mode a value that fails to convert or parse counts as outside the range
            // and is filtered out.
            if (_isNumeric)
            {
                double d;
                string v = value;
                try
                {
                    v = OptionsHelper.ConvertInputDoubleValueString(value);
                }
                catch { }
                if (!double.TryParse(v,
                    NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign
                    | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                    CultureInfo.InvariantCulture, out d))
                {
                    return true;
                }

                if (_equal1)
                {
                    if (d < _dValue1) return true;
                }
                else
                {
                    // An exclusive bound also rejects values that
                    // UnitsManager.AreValuesVirtuallyEqual treats as equal, not only exact
                    // matches. Example: with bounds 10 and 20, a value of 10 is filtered out when
                    // equal1 is false and passes when it is true.
                    if (d < _dValue1 || UnitsManager.AreValuesVirtuallyEqual(d, _dValue1))
                        return true;
                }
                if (_equal2)
                {
                    if (d > _dValue2) return true;
                }
                else
                {
                    if (d > _dValue2 || UnitsManager.AreValuesVirtuallyEqual(d, _dValue2))
                        return true;
                }
            }
            else
            {
                // Text values go through String.CompareTo, which follows the current culture. For
                // the lower bound a result of 1 means the bound sorts after the value; exclusive
                // mode also rejects 0. The upper bound mirrors this with -1. Example: for bounds
                // "B" to "D", "c" becomes "C", the results are -1 and 1, and it passes.
                value = value.ToUpperInvariant();
                int result = 0;
                result = _sValue1.CompareTo(value);
                if (_equal1)
                {
                    if (result == 1) return true;
                }
                else
                {
                    if (result > -1) return true;
                }
                result = _sValue2.CompareTo(value);
                if (_equal2)
                {
                    if (result == -1) return true;
                }
                else
                {
                    if (result < 1) return true;
                }
            }
            return false;
        }

        #endregion Methods
    }

    /// <summary>
    /// Delegates the test to the TableModel for its column; with no model, nothing is filtered out.
    /// </summary>
    internal class UserDefinedFilter : FilterOperator
    {
        private TableModel _model;
        private int _column = -1;

        public UserDefinedFilter(TableModel model, int column)
        {
            _model = model;
            _column = column;
        }

        public override bool FilteredOut(string value)
        {
            if (_model == null)
                return false;
            return _model.IsValueFilteredOut(_column, value);
        }

    }

    /// <summary>
    /// Holder for static methods; the private constructor keeps it from being instantiated.
    /// </summary>
    internal abstract class TableViewFilterHelper
    {
        private TableViewFilterHelper()
        {
        }

        internal static void FilterTableView(TableView view, List<Row> rows)
        {
            TableModel model = view.TableModel;
            // With no filters the grid is left as it is, unlike ReFilterTableView, which also
            // shows rows again.
            if (model.Filters.Count == 0)
            {
                return;
            }
            // operators[i] tests column columns[i]; the row loop depends on the two lists staying
            // in step.
            List<int> columns = new List<int>(model.Filters.Keys);
            List<FilterOperator> operators = new List<FilterOperator>();
            foreach (int i in columns)
            {
                operators.Add(FilterOperator.CreateFilterOperator(model, i));
            }
            GridView gridView = view.GridView;
            GridViewRowCollection gridViewRows = gridView.Rows;
            GridViewCellCollection gridViewCells = gridView.Cells;

            // Going from last to first settles the rows below a group cell before that group cell
            // checks its children.
            for (int gridViewRow = gridView.RowCount - 1; gridViewRow >= 0; gridViewRow--)
            {
                // Hidden rows are skipped, so this pass only hides rows and never shows one again.
                if (!gridViewRows[gridViewRow].Visible)
                {
                    continue;
                }
                GridViewCell cell = gridViewCells[gridViewRow, 0];
                if (cell.UseTreeStyling && cell.Tag is string && cell.Tag.ToString() == "TableView.GROUPCELL")
                {
                    //Hide the group cell if all child rows/groups are filtered out
                    bool visible = false;
                    foreach (GridViewRow childRow in gridViewRows[gridViewRow].AssociatedGroups.ParentOf.Children)
                    {
                        if (childRow.Visible)
                        {
                            visible = true;
                            break;
                        }
                    }
                    if (!visible)
                    {
                        gridViewRows[gridViewRow].Visible = false;
                    }
                    continue;
                }
                
                // Grid row numbers are mapped to indices into rows before the style check; only
                // data rows are filtered.
                int rowIndex = view.AdjustRowIndex(gridViewRow);

                if (rows[rowIndex].Style != Row.RowStyle.DataRow)
                {
                    continue;
                }

                // A row is hidden at the first operator where FilteredOut differs from Inversed.
                // Example: an inverted 10 to 20 filter and a cell "15" give FilteredOut false, so
                // the row is hidden.
                for (int i = 0; i < columns.Count; i++)
                {
                    cell = gridViewCells[gridViewRow, columns[i]];
                    if (operators[i].FilteredOut(cell.Text))
                    {
                        if (!operators[i].Inversed)
                        {
                            gridViewRows[gridViewRow].Visible = false;
                            break;
                        }
                    }
                    else if (operators[i].Inversed)
                    {
                        gridViewRows[gridViewRow].Visible = false;
                        break;
                    }
                }

            }
            // Cells are collected first and deselected afterwards, so SelectedCells is not changed
            // while being enumerated.
            List<GridViewCell> cellsToDeselect = new List<GridViewCell>();
            foreach (GridViewCell selected in gridView.SelectedCells)
            {
                if (!ViewHelper.IsCellVisible(selected))
                {
                    cellsToDeselect.Add(selected);
                }
            }
            foreach (GridViewCell selected in cellsToDeselect)
            {
                selected.Selected = false;
            }
        }

        /// <summary>
        /// Visits every row, hidden ones too, so rows that pass the current filters are shown
        /// again. With no filters every data row becomes visible, and group cells follow their
        /// children.
        /// </summary>
        internal static void ReFilterTableView(TableView view, List<Row> rows)
        {
            TableModel model = view.TableModel;
            List<int> columns = new List<int>(model.Filters.Keys);
            List<FilterOperator> operators = new List<FilterOperator>();
            foreach (int i in columns)
            {
                operators.Add(FilterOperator.CreateFilterOperator(model, i));
            }
            GridView gridView = view.GridView;
            GridViewRowCollection gridViewRows = gridView.Rows;
            GridViewCellCollection gridViewCells = gridView.Cells;

            for (int gridViewRow = gridView.RowCount - 1; gridViewRow >= 0; gridViewRow--)
            {
                GridViewCell cell = gridViewCells[gridViewRow, 0];
                if (cell.UseTreeStyling && cell.Tag is string && cell.Tag.ToString() == "TableView.GROUPCELL")
                {
                    //Hide the group cell if all child rows/groups are filtered out
                    bool groupCellVisible = false;
                    foreach (GridViewRow childRow in gridViewRows[gridViewRow].AssociatedGroups.ParentOf.Children)
                    {
                        if (childRow.Visible)
                        {
                            groupCellVisible = true;
                            break;
                        }
                    }
                    // Unlike FilterTableView, a group cell is shown again if any child is visible;
                    // Visible is written only on change.
                    if (gridViewRows[gridViewRow].Visible != groupCellVisible)
                    {
                        gridViewRows[gridViewRow].Visible = groupCellVisible;
                    }

                    continue;
                }
                
                int rowIndex = view.AdjustRowIndex(gridViewRow);

                if (rows[rowIndex].Style != Row.RowStyle.DataRow)
                {
                    continue;
                }

                bool filteredOut = false;
                for (int i = 0; i < columns.Count; i++)
                {
                    cell = gridViewCells[gridViewRow, columns[i]];
                    if (operators[i].FilteredOut(cell.Text))
                    {
                        if (!operators[i].Inversed)
                        {
                            filteredOut = true;
                            break;
                        }
                    }
                    else if (operators[i].Inversed)
                    {
                        filteredOut = true;
                        break;
                    }
                }
                // Equality means the row is in the wrong state, filtered yet visible or passing
                // yet hidden, so only then is Visible set to !filteredOut.
                if (filteredOut == gridViewRows[gridViewRow].Visible)
                {
                    gridViewRows[gridViewRow].Visible = !filteredOut;
                }
            }
            
            List<GridViewCell> cellsToDeselect = new List<GridViewCell>();
            foreach (GridViewCell selected in gridView.SelectedCells)
            {
                if (!ViewHelper.IsCellVisible(selected))
                {
                    cellsToDeselect.Add(selected);
                }
            }
            foreach (GridViewCell selected in cellsToDeselect)
            {
                selected.Selected = false;
            }
        }
    }
}
