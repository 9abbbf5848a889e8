/*
 * Provides one shared table model with no rows or columns, where no cell has data and no cell can
 * be written, shown under the no-data label. The instance is created on the first read of
 * Instance. Its private constructor fills the static row and column lists.
 */
using System.Collections.Generic;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
    public class NullTableModel : TableModel
    {
        private static List<Row> _rows;
        private static List<Column> _cols;

        private NullTableModel()
        {
            _rows = new List<Row>();
            _cols = new List<Column>();
        }

        private static NullTableModel _instance;

        public static NullTableModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NullTableModel();
                }
                return _instance;
            }
        }

        public override List<Row> GetRows()
        {
            return _rows;
        }

        public override List<Column> GetColumns()
        {
            return _cols;
        }

        public override TableCellInfo GetCellData(Row row, Column column)
        {
            return null;
        }

        public override bool SetCellValue(Row row, Column column, string value)
        {
            // Every write is refused, so SetRangeValue, which routes through SetCellValue, reports
            // no update here.
            return false;
        }

        public override string Label
        {
            get
            {
                // The getter ignores anything passed to the setter and always returns the no-data
                // text.
                return View.NoData;
            }
            set
            {
                base.Label = value;
            }
        }
    }
}
