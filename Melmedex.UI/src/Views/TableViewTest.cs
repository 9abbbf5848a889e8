/*
 * Shows a view whose table model is a fixed 2×2 grid of text cells, built once in the nested
 * model's constructor and served by row and column index. The view sets its tab text to the
 * view-name constant and installs that model. Edits are reported as accepted but are never stored,
 * so the grid content never changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melviren.TabularData;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Utilities.Table;


namespace Melmedex.UI.Views
{
    public class TableViewTest : TableView
    {
        public const string ViewName = "TableTest";
        public TableViewTest(string name)
            : base(name)
        {
            // Tab text comes from the constant, not from the name passed to the base constructor.
            this.TabText = ViewName;
            this.TableModel = new TestTableModel();
        }

        /// <summary>
        /// Implement a simple TableModel as a test
        /// </summary>
        private class TestTableModel : TableModel
        {
            /// <summary>
            /// Indexed [row, column]. Its sizes match _rows and _columns, so Row.Index and
            /// Column.Index address it directly.
            /// </summary>
            private TableCellInfo[,] _cells;
            private List<Column> _columns;
            private List<Row> _rows;

            /// <summary>
            /// Set up the table with cells
            /// </summary>
            public TestTableModel()
            {
                int rowNb = 2;
                int colNb = 2;

                _columns = new List<Column>();
                for (int i = 0; i < colNb; i++)
                {
                    // The column id is the index as a string, and its Index equals its position in
                    // the list, which GetCellData relies on.
                    Column column = new Column(i.ToString(), i);
                    _columns.Add(column);
                }

                _rows = new List<Row>();
                for (int i = 0; i < rowNb; i++)
                {
                    Row row = new Row(i.ToString(), i);
                    _rows.Add(row);
                }

                _cells = new TableCellInfo[rowNb,colNb];
                for (int row = 0; row < rowNb; row++)
                {
                    for (int col = 0; col < colNb; col++)
                    {
                        StringSpec cellDataSpec = new StringSpec();
                        cellDataSpec.Label = "Cell Text";
                        // The doubled braces print literal braces, so row 1, column 0 gives "Cell
                        // Coordinate {1,0}".
                        string cellValue = string.Format("Cell Coordinate {{{0},{1}}}", row, col);
                        TableCellInfo cellInfo = new TableCellInfo(cellDataSpec, cellValue);
                        _cells[row, col] = cellInfo;
                    }
                }
            }

            public override TableCellInfo GetCellData(Row row, Column column)
            {
                // A row or column whose Index is outside 0..1 throws IndexOutOfRangeException.
                return _cells[row.Index, column.Index];
            }

            public override List<Column> GetColumns()
            {
                return _columns;
            }

            public override List<Row> GetRows()
            {
                return _rows;
            }

            public override string Label
            {
                get { return "Test Model"; }
            }

            public override bool SetCellValue(Row row, Column column, string value)
            {
                // Reports success without changing _cells, so the edited value does not persist.
                return true;
            }
        }
    }
}
