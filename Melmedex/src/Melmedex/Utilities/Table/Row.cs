using System;

namespace Melmedex.Utilities.Table
{
    /// <summary>
    /// A class to represent a row in a CSV file in, a TableReport ...
    /// </summary>
    public sealed class Row : IEquatable<Row>
    {
        /// <summary>
        /// A class to represent a row in a CSV file in, a TableReport ...
        /// </summary>
        /// <param name="index">the row index since the data are generally loaded in other container
        /// (of type table) with an indexer (of type array or list)
        /// </param>
        public Row(Int32 index) : this(null, index){ }
        /// <summary>
        /// A class to represent a row in a CSV file in, a TableReport ...
        /// </summary>
        /// <param name="index">the row index</param>
        public Row(string header, Int32 index)
        {
            Header = header;
            Index = index;
        }
        /// <summary>
        /// A class to represent a row in a CSV file in, a TableReport ...
        /// </summary>
        /// <param name="index">the row index</param>
        public Row(string header, Int32 index, Row.RowStyle style)
        {
            Header = header;
            Index = index;
            _style = style;
        }

        /// <summary>
        /// The colum header
        /// </summary>
        public string Header { get { return _headerText; } set { _headerText = value; } }

        /// <summary>
        /// A value of -1 means no index has been assigned yet.
        /// </summary>
        Int32 _rowIndex = -1;

        /// <summary>
        /// The row index withing the table (report)
        /// </summary>
        public Int32 Index { get { return _rowIndex; } set { _rowIndex = value; } }

        /// <summary>
        /// defines the row style (e.g. header row, normal row...)
        /// </summary>
        public RowStyle Style { get { return _style; } set { _style = value; } }
        // A predefined set of styles is used instead of the direct access on the style renderers

        public Object Tag { get { return _tag; } set { _tag = value; } }

        private string _headerText;
        private object _tag;

        #region Implementation of IEquatable
        /// <summary>
        /// Tag is compared by reference, and Header by string value. GetHashCode is not overridden,
        /// so equal rows can fall into different hash buckets.
        /// </summary>
        public bool Equals(Row other)
        {
            if (other == null)
                return false;

            // All four fields must match; the order of the checks only affects how soon a mismatch
            // returns.
            if (_rowIndex != other._rowIndex)
                return false;
            if (_style != other._style)
                return false;
            if (_tag != other._tag)
                return false;
            if (_headerText != other._headerText)
                return false;
            
            return true;
        }

        /// <summary>
        /// Two nulls are equal; null against a row is unequal. A non-null left side falls through
        /// to Equals, which handles a null right side.
        /// </summary>
        public static bool operator ==(Row a, Row b)
        {
            if (object.ReferenceEquals(a, null))
            {
                if (object.ReferenceEquals(b, null))
                    return true;

                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(Row a, Row b)
        {
            // Defined through == so the two operators always agree.
            return !(a == b);
        }
        #endregion //IEquatable

        /// <summary>
        /// String-based Rows styles. The names after ReadOnly are other names the table views give
        /// these styles (a header row, the unit row, a data row, the new-data row).
        /// </summary>
        public enum RowStyle
        {
            rsHeader,
            rsUnit,
            rsNormal,
            rsUnSortedNormal,
            rsNewData,
            rsOther,
            InputRow,
            ReadOnly,
            HeaderRow = rsHeader, Header = rsHeader, ColumnHeader = rsHeader, Custom = rsHeader, Default = rsHeader, InEditable = rsHeader,
            UnitRow = rsUnit, LargeStyle = rsUnit,
            DataRow = rsNormal, HeaderColumn = rsNormal, Grouped = rsNormal, Info = rsNormal,
            NewData = rsNewData, DataEntry = rsNewData, Footer = rsNewData, Click = rsNewData
        }

        private RowStyle _style = RowStyle.rsNormal;
    }
}
