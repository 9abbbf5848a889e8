using System;

namespace Melmedex.Utilities.Table
{
    /// <summary>
    /// A plain settings holder; none of its values are checked for consistency, and an index of -1
    /// means unassigned.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// A class to represent a column in a CSV file in, a TableReport ...
        /// </summary>
        /// <param name="index">the column index</param>
        public Column(Int32 index) : this(null, index) { }
        /// <summary>
        /// A class to represent a column in a CSV file in, a TableReport ...
        /// </summary>
        /// <param name="index">the column index</param>
        public Column(string header, Int32 index)
        {
            Header = header;
            Index = index;
        }

        /// <summary>
        /// The colum header
        /// </summary>
        public string Header { get { return _headerText; } set { _headerText = value; } }
        Int32 _columnIndex = -1;
        /// <summary>
        /// The column index withing the table (report)
        /// </summary>
        public Int32 Index { get { return _columnIndex; } set { _columnIndex = value; } }

        /// <summary>
        /// A column filter: None, standard or user-defined
        /// </summary>
        public ColumnFilter Filter { get { return _filter; } set { _filter = value; } }

        /// <summary>
        /// Is this column sortable ?
        /// </summary>
        public Boolean IsSortable { get { return _supportSort; } set { _supportSort = value; } }

        /// <summary>
        /// The sorting method: alphabet, numeric or user-defined? (delegate)
        /// </summary>
        public ColumnSortingMethod SortingMethod { get { return _sortMethod; } set { _sortMethod = value; } }
        /// <summary>
        /// The comparator that can be used in the sorting comparisons ...
        /// </summary>
        protected System.IComparable Comparator { get { return _comparator; } set { _comparator = value; } }

        /// <summary>
        /// Sorting defaults to alphabetic, but IsSortable defaults to false, so the method has no
        /// effect until sorting is enabled.
        /// </summary>
        Column.ColumnSortingMethod _sortMethod = ColumnSortingMethod.saAlphabet;

        /// <summary>
        /// defines the style of the text within the column, header, normal or for other purposes 
        /// </summary>
        public ColumnStyle Style { get { return _style; } set { _style = value; } }

        /// <summary>
        /// Grouping needs sorting as well: setting IsGroupable to true still reads false while
        /// IsSortable is false.
        /// </summary>
        public Boolean IsGroupable { get { return IsSortable && _isGroupable; } set { _isGroupable = value; } }

        public string GroupLabel { get { return _groupLabel; } set { _groupLabel = value; } }
        
        /// <summary>
        /// Columns start hidden; a caller must set Visible to true to show them.
        /// </summary>
        public Boolean Visible { get { return _visible; } set { _visible = value; } }

        // if this column has unit, the second row with unit should use column style
        public Boolean HasUnit { get { return _hasUnit; } set { _hasUnit = value; } }
        
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// String-based Column styles
        /// </summary>
        public enum ColumnStyle
        {
            csHeader,
            csNormal,
            rsOther,
            Group,
            ReadOnly,
            RowHeader = csHeader, RowLabelColumn = csHeader
        }

        /// <summary>
        /// Column sorting methods: by alphabet, by numeric or a user-delegate      
        /// </summary>
        public enum ColumnSortingMethod
        {
            saNone,
            saAlphabet,
            saNumeric,
            saUserDefined,
            None = saNone, Alphabetic = saAlphabet, NonAlphabetic = saNumeric, Custom = saUserDefined,
            NormalComparison = saNumeric, CaseInsensitiveTupleComparison = saAlphabet, CaseInsensitiveNomalComparison = saAlphabet
        }
        /// <summary>
        /// No filtering or standard filtering or user-defined filtering; the table models' other names
        /// stand for one of these three.
        /// </summary>
        public enum ColumnFilter
        {
            None,
            Standard,
            UserDefined,
            Off = None, Nothing = None,
            Enabled = Standard, Discrete = Standard, Text = Standard, FILTER_NUMERIC = Standard,
            List = UserDefined
        }

        protected string _groupLabel = string.Empty;
        protected bool _isGroupable = false;
        private string _headerText;
        private ColumnStyle _style = ColumnStyle.csNormal;
        private bool _supportSort = false;
        private System.IComparable _comparator;
        private object _tag = null;
        private bool _hasUnit = false;
        /// <summary>
        /// The default is false, so a new column is not visible.
        /// </summary>
        private Boolean _visible = false;
        private ColumnFilter _filter = ColumnFilter.None; 
    }
}
