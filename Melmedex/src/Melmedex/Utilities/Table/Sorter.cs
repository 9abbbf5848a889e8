using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.Utilities.Table
{
    /// <summary>
    /// A class with common static methods for sorting all sorts of tables.
    /// </summary>
    public abstract class Sorter
    {
        /// <summary>
        /// The private constructor on an abstract class means no instance can ever be created. The
        /// class only holds its nested types and the delegate.
        /// </summary>
        private Sorter() { }

        /// <summary>This class represents a column, which is sorted by the sort methods.</summary>
        public class SortedColumn
        {
            private int _colIndex;
            private bool _ascending;

            private Column.ColumnSortingMethod _method = Column.ColumnSortingMethod.saAlphabet;

            /// <summary>Creates a SortedColumn object.</summary>
            /// <param name="colIndex">Column index identifier, wich can be used in Table.GetItem to get actual column values</param>
            /// <param name="ascending">Indicates if the sorting mehod should be ascending (true) or descending (false)</param>
            /// <param name="method">Indicates the sorting method.</param>
            public SortedColumn(int colIndex, bool ascending, Column.ColumnSortingMethod method)
            {
                _colIndex = colIndex;
                _ascending = ascending;
                _method = method;
            }
            /// <summary>Returned value is the column index</summary>
            public int ColumnIndex { get { return _colIndex; } }
            /// <summary>Value indicating if the sorting method should use ascending.</summary>
            public bool Ascending { get { return _ascending; } set { _ascending = value; } }
            /// <summary>Value indicating the sorting method.</summary>
            public Column.ColumnSortingMethod Method { get { return _method; } }
        }

        /// <summary>A row which contains data to be sorted or that is already sorted. This class includes both the original and sorted indexes.</summary>
        public class SortableRow
        {
            /// <summary>The values of the row.</summary>
            protected object[] values;

            /// <summary>
            /// Original index of the row.
            /// </summary>
            public int originalIndex;
            /// <summary>
            /// Index of the row after sorting. First index is 0.
            /// </summary>
            public int sortedIndex;

            /// <summary>
            /// Group name of the row.
            /// </summary>
            protected string _group;

            /// <summary>
            /// Creates a new SortableRow object with a size and original index. SortedIndex is set also set with the same value.
            /// </summary>
            /// <param name="size">number of data elements</param>
            /// <param name="index">original index of the row.</param>
            public SortableRow(int size, int index)
            {
                values = new object[size];
                originalIndex = index;
                sortedIndex = index;
            }

            /// <summary>
            /// Gets or sets the element at the supplied index from the array.
            /// </summary>
            /// <param name="index">The index to start the actual result</param>
            /// <returns>object at the index</returns>
            public object this[int index]
            {
                get
                {
                    return values[index];
                }
                set
                {
                    values[index] = value;
                }
            }

            /// <summary>
            /// Gets or sets the group name.
            /// </summary>
            public string Group
            {
                get
                {
                    return _group;
                }
                set
                {
                    _group = value;
                }
            }

            /// <summary>
            /// Returns the size of the values.
            /// </summary>
            public int Size
            {
                get
                {
                    if (values == null)
                        return 0;

                    return values.Length;
                }
            }
        }

        /// <summary>A basic implementation of the generic IComparer interface for comparing rows and checking for duplicates</summary>
        public class GeneralComparer : IComparer<SortableRow>
        {
            private CompareDelegate _compareDelegate;

            /// <summary>
            /// Creates a new GeneralComparer object with the initial parameters.
            /// </summary>
            /// <param name="columns">An array of column information.</param>
            /// <param name="ascending">A list of booleans indicating sort order for each column.</param>
            /// <param name="compareDelegate">A delegate which can be used indicate what the application layer knows about sorting methods other than the predefined(Alhabetical and Numerical) ones.</param>
            public GeneralComparer(List<SortedColumn> columns, List<bool> ascending, CompareDelegate compareDelegate)
            {
                _columns = columns;
                _ascending = ascending;
                _compareDelegate = compareDelegate;
            }

            /// <summary>An array of column information.</summary>
            protected List<SortedColumn> _columns;
            /// <summary>A list of booleans representing if ascending sorting should be used per column.</summary>
            protected List<bool> _ascending;

            #region IComparer

            /// <summary>
            /// Compares two rows based on the column information given in the constructor. If the only difference is a group information, 
            /// then that is used. If a compare delegate has been provided, then it is used for specially sorted columns.
            /// </summary>
            public int Compare(SortableRow x, SortableRow y)
            {
                if (x == y)
                    return 0;

                // Get either of the rows size
                int n = x.Size > y.Size ? y.Size : x.Size;
                if (n == 0)
                    return 0;	// Must be zero otherwise we could clear a list and it would sort incorrectly

                // Grouping is checked before any column. A row with a group sorts before a row
                // without one, and group names use culture-sensitive string comparison. No
                // column's Ascending flag reverses this.
                int result = 0;

                // Check groups
                if (x.Group != null)
                {
                    if (y.Group == null)
                        result = -1;
                    else
                        result = x.Group.CompareTo(y.Group);
                }
                else if (y.Group != null)
                    result = 1;
                // If group comparison gave us an indication try and return it
                if (result != 0)
                    return result;

                // m is declared outside the loop because the size tie-break below reads
                // _ascending[m]. When every column ties, m equals n (the smaller row size), so
                // _ascending needs an entry at index n whenever the row sizes differ.
                int m;
                // Columns are matched by position: _columns[m] describes row value m. _columns
                // must therefore hold at least n entries.
                for (m = 0; m < n; ++m)
                {
                    SortedColumn sortedColumn = _columns[m];

                    switch (sortedColumn.Method)
                    {
                        case Column.ColumnSortingMethod.saAlphabet:
                            // A null value sorts before any string. A non-null value must be a
                            // string, or the cast throws.
                            if (x[m] == null)
                                result = y[m] == null ? 0 : -1;
                            else if (y[m] == null)
                                result = 1;
                            else
                                result = ((string)x[m]).CompareTo(y[m]);
                            break;
                        case Column.ColumnSortingMethod.saNumeric:
                            // A null value or one whose text is empty counts as missing and sorts
                            // before any number.
                            if (null == x[m] || string.IsNullOrEmpty(x[m].ToString()))
                                result = null == y[m] || string.IsNullOrEmpty(y[m].ToString()) ? 0 : -1;
                            else if (null == y[m] || string.IsNullOrEmpty(y[m].ToString()))
                                result = 1;
                            else
                            {
                                object obj = x[m];

                                // The boxed type of x's value picks the unboxing. y must hold the
                                // same type: an int against a long throws InvalidCastException.
                                // Any type other than int or long is unboxed as double, so a float
                                // or decimal value also throws.
                                result = obj is int ? ((int)obj).CompareTo((int)y[m]) :
                                    obj is long ? ((long)obj).CompareTo((long)y[m]) :
                                    ((double)obj).CompareTo((double)y[m]);
                            }
                            break;
                        // The delegate receives the rows' original indexes and the column's
                        // ColumnIndex, not the position m. Without a delegate, result stays 0 and
                        // the column counts as equal.
                        case Column.ColumnSortingMethod.saUserDefined:
                            // If we don't have a special compare delegate we can not sort these columns
                            if (_compareDelegate != null)
                                result = _compareDelegate(x.originalIndex, y.originalIndex, sortedColumn.ColumnIndex, x[m], y[m]);
                            break;
                        // continue skips the direction check. result is still 0 here, so the next
                        // column decides.
                        case Column.ColumnSortingMethod.saNone:
                            continue;
                    }

                    // If the result is not zero the values which we are trying to compare are different and we can now sort
                    if (result != 0)
                    {
                        // Descending order is applied only by negating the column's result, after
                        // the comparison.
                        if (!sortedColumn.Ascending)
                            result = 0 - result;
                        break;
                    }
                }

                // If the values were equal try and give a winner by comparing array sizes
                if (result == 0)
                {
                    // When all compared columns tie, the longer row sorts after the shorter one in
                    // ascending order. Example: sizes 2 and 3 with equal first two values, and
                    // _ascending[2] true, give 1 for the size-3 row.
                    if (x.Size == y.Size)
                        result = 0;
                    else
                        result = x.Size > y.Size ? (_ascending[m] ? 1 : -1) : (_ascending[m] ? -1 : 1);
                }

                // Result might still be zero, so lets get rid of that
                if (result == 0)
                    result = x.originalIndex.CompareTo(y.originalIndex);

                // Return the result
                return result;
            }
            #endregion
        }

        /// <summary>Delegate to be used with external compare methods </summary>
        /// <param name="row1">Row number of the first data object</param>
        /// <param name="row2">Row number of the second data object</param>
        /// <param name="column">Column number of the data objects</param>
        /// <param name="data1">First data object to be compared</param>
        /// <param name="data2">Second data object to be compared</param>
        /// <returns></returns>
        public delegate int CompareDelegate(int row1, int row2, int column, object data1, object data2);
    }
}
