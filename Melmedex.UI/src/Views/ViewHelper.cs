/*
 * Collects helpers and small classes for the table views: turning tab- and newline-separated text
 * into a cell matrix and back, mapping selected grid cells to model coordinates, expanding or
 * checking grouped rows, finding and refreshing views across all workspaces, and caching styled
 * fonts. On the copy path, GridViewCellLocationComparison first sorts the selected cells row by
 * row, then column by column. CopyPlainText then joins them with tabs and CRLF and relies on that
 * order. Sorting uses SortComparer over SortableRow slots and the text and numeric comparers over
 * TableCellInfo display text. Column filters are stored as strings of the form method:value,
 * optionally prefixed with '!', and CreateFilterOperator turns one into a FilterOperator whose
 * FilteredOut tells whether a cell text fails the test.
 */
namespace Melmedex.UI.Views
{
    using Melviren.TabularData;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.Locale;
    using Melmedex.UI.Toolkit;
    using Melmedex.UI.Toolkit.WebBrowser;
    using Melmedex.UI.Widgets;
    using Melmedex.UI.Workspaces;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Table;
    using static Melmedex.Utilities.Table.Column;
    using static Melmedex.Utilities.Table.Sorter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using FontStyle = Melmedex.UI.Toolkit.Drawing.FontStyle;

    /// <summary>
    /// Holds no state apart from the _fonts cache, which every UpdateFontStyle call reads and
    /// fills.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// The two factors are reciprocal: 1.25 * 0.8 = 1.0, so one zoom in followed by one zoom
        /// out restores the original scale.
        /// </summary>
        internal const double ZoomInFactor = 1.25;
        internal const double ZoomOutFactor = 0.8;

        /// <summary>
        /// Any text with a line break (Environment.NewLine, so CRLF on Windows and LF elsewhere) or
        /// a tab counts as multi-cell input; "12.5" does not, "1\t2" does.
        /// </summary>
        public static bool IsCellMatrix(string value) => (value.Contains(Environment.NewLine) || value.Contains("\t"));

        /// <summary>
        /// Builds a rectangular matrix of strings. Lines are split on Environment.NewLine with
        /// empty lines dropped, and cells are split on tab. The width is the widest line, and
        /// shorter rows are padded with string.Empty. For "a\tb" + NewLine + "c" the result is 2x2,
        /// with row 0 = a,b and row 1 = c,"". Empty input gives a 0x0 matrix, and a line of only
        /// tabs is kept as a row of empty cells.
        /// </summary>
        public static object[,] ParseCellMatrix(string value)
        {
            string[] lines = value.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            int columnCount = 0;
            // Keeps each line's string[] until the final width is known, which is why the matrix
            // is filled in a second pass.
            List<object> rows = new List<object>();
            foreach (string line in lines)
            {
                // Splitting without options keeps empty cells, so "a\t\tb" gives three cells with
                // an empty middle one.
                string[] cells = line.Split(new char[] { '\t' });
                if (columnCount < cells.Length)
                {
                    columnCount = cells.Length;
                }
                rows.Add(cells);
            }
            object[,] matrix = new object[lines.Length, columnCount];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] rowCells = rows[i] as string[];
                for (int j = 0; j < columnCount; j++)
                {
                    if (j < rowCells.Length)
                    {
                        matrix[i, j] = rowCells[j];
                    }
                    else
                    {
                        matrix[i, j] = string.Empty;
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// Copies rows startRow up to startRow + rowCount - 1 of values, with all columns, into a
        /// new array; a rowCount of -1 means through the last row. For 5 rows, startRow 2 and
        /// rowCount -1, rowCount becomes 3 and rows 2..4 are copied. A range past the end throws
        /// IndexOutOfRangeException from the array access.
        /// </summary>
        internal static object[,] RetrieveInputSlice(object[,] values, int startRow, int rowCount)
        {
            // A request for the whole array returns the same instance, not a copy, so a caller
            // that writes into the result writes into values.
            if (startRow == 0)
            {
                if ((rowCount == -1) || (rowCount == values.GetLength(0)))
                {
                    return values;
                }
            }
            if (rowCount == -1)
            {
                rowCount = values.GetLength(0) - startRow;
            }
            int columnCount = values.GetLength(1);
            object[,] slice = new object[rowCount, columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    slice[i, j] = values[startRow + i, j];
                }
            }
            return slice;
        }

        private static bool IsCsvFormat(string value) => false;

        /// <summary>
        /// Returns a sorted copy of a multi-cell selection, ordered row by row and then column by
        /// column, ready for CopyPlainText; null or a single cell comes back as passed. Because the
        /// cells are sorted in a new list, the caller's array keeps its order. isRectArea is set to
        /// true on every path.
        /// </summary>
        internal static Melmedex.UI.Toolkit.GridViewCell[] ConstructCellMatrixForCopy(Melmedex.UI.Toolkit.GridView view, Melmedex.UI.Toolkit.GridViewCell[] selectedCells, out bool isRectArea)
        {
            isRectArea = true;
            if ((selectedCells != null) && (selectedCells.Length > 1))
            {
                List<Melmedex.UI.Toolkit.GridViewCell> list = new List<Melmedex.UI.Toolkit.GridViewCell>(selectedCells);
                list.Sort(new GridViewCellLocationComparison());
                return list.ToArray();
            }
            return selectedCells;
        }

        /// <summary>
        /// Maps each grid cell to a TableModel.Coordinate. Each coordinate holds both model indices
        /// (the row from view.AdjustRowIndex and the column's Index) and the view's own start row
        /// and column. Passing null cells uses the grid's current selection instead, and the result
        /// has one entry per cell in the same order.
        /// </summary>
        internal static TableModel.Coordinate[] ExtractSelectedCoordinates(TableView view, Melmedex.UI.Toolkit.GridViewCell[] cells)
        {
            if (cells == null)
            {
                cells = view.GridView.SelectedCells.SelectedCellArray();
            }
            TableModel.Coordinate[] coordinateArray = new TableModel.Coordinate[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                Melmedex.UI.Toolkit.GridViewCell cell = cells[i];
                int row = view.AdjustRowIndex(cell.StartRowIndex);
                int index = view.GetColumnFromIndex(cell.StartColumnIndex).Index;
                coordinateArray[i] = new TableModel.Coordinate(row, index, cell.StartRowIndex, cell.StartColumnIndex, view);
            }
            return coordinateArray;
        }

        /// <summary>
        /// Joins cells into tab-separated text with a fixed "\r\n" between rows. Cells must arrive
        /// sorted by row and then column, because a cell whose row is not greater than the last
        /// seen row is taken as the next column. For cells A(0,0), B(0,1), C(1,0) the result is
        /// "A\tB\r\nC".
        /// </summary>
        internal static string CopyPlainText(Melmedex.UI.Toolkit.GridViewCell[] cells)
        {
            // The capacity is only a first guess of about five characters per cell; the builder
            // grows as needed.
            StringBuilder builder = new StringBuilder(cells.Length * 5);
            int lastRow = -1;
            foreach (Melmedex.UI.Toolkit.GridViewCell cell in cells)
            {
                if (cell.StartRowIndex > lastRow)
                {
                    // lastRow starts at -1, so the first cell gets no separator, and a jump of
                    // several rows still adds just one line break.
                    if (lastRow != -1)
                    {
                        builder.Append("\r\n");
                    }
                    lastRow = cell.StartRowIndex;
                }
                else
                {
                    builder.Append("\t");
                }
                WidgetBase tag = cell.Tag as WidgetBase;
                // Integer, real and quantity widgets copy their EditText when it is non-empty,
                // instead of the cell's displayed Text.
                if (((cell is GridViewTextCell) && !string.IsNullOrEmpty(((GridViewTextCell)cell).EditText)) && (tag != null)
                    && (((tag is IntegerCellWidget<int>) || (tag is IntegerCellWidget<uint>)) || ((tag is RealCellWidget<float>) || (tag is RealCellWidget<double>)) || (tag is QuantityCellWidget)))
                {
                    builder.Append(((GridViewTextCell)cell).EditText);
                }
                else
                {
                    builder.Append(cell.Text);
                }
                // A cell spanning columns adds span - 1 extra tabs so later cells of the row stay
                // under their own columns; a span of 3 adds two tabs.
                if (cell.ColumnSpan > 1)
                {
                    for (int i = 1; i < cell.ColumnSpan; i++)
                    {
                        builder.Append("\t");
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Coordinates with Row 0 or below count as header hits. The drop-down marker's (-1, -1)
        /// coordinate also passes this test, so IsTableViewDropDownMarkerClicked has to be checked
        /// first to tell the two apart.
        /// </summary>
        internal static bool IsTableViewHeaderCellButtonClicked(GuiInformationContext context)
        {
            if (((context.View is TableView) && (context.Source is TableModel.Coordinate)) && ((context.Source as TableModel.Coordinate).Row <= 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a coordinate with both Row and Column equal to -1 counts as the marker.
        /// </summary>
        internal static bool IsTableViewDropDownMarkerClicked(GuiInformationContext context)
        {
            if (((context.View is TableView) && (context.Source is TableModel.Coordinate)) && (((context.Source as TableModel.Coordinate).Row == -1) && ((context.Source as TableModel.Coordinate).Column == -1)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An expanded row is returned as is, and a cell without a grid gives null. For a row that
        /// is not expanded, the method climbs the group chain through each group's parent row. It
        /// returns the first parent row that is expanded, or null when the walk reaches a group
        /// with no parent row.
        /// </summary>
        internal static Melmedex.UI.Toolkit.GridViewRow FindLastVisibleRowWithoutExpansion(Melmedex.UI.Toolkit.GridViewCell cell)
        {
            if (cell.ParentGridView == null)
            {
                return null;
            }
            Melmedex.UI.Toolkit.GridViewRow row = cell.ParentGridView.Rows[cell.StartRowIndex];
            if (!row.IsExpanded)
            {
                GridViewGroup memberOf = row.AssociatedGroups.MemberOf;
                while (memberOf != null)
                {
                    if ((memberOf.Parent == null) || memberOf.Parent.IsExpanded)
                    {
                        break;
                    }
                    memberOf = memberOf.Parent.AssociatedGroups.MemberOf;
                }
                return memberOf.Parent;
            }
            return row;
        }

        /// <summary>
        /// Expands every collapsed group from the cell's row up to the top group that has no parent
        /// row, so no group on that chain stays collapsed. Nothing happens for a cell without a
        /// grid or whose own row reports IsExpanded.
        /// </summary>
        internal static void MakeSureCellIsVisible(Melmedex.UI.Toolkit.GridViewCell cell)
        {
            if (cell.ParentGridView != null)
            {
                Melmedex.UI.Toolkit.GridViewRow row = cell.ParentGridView.Rows[cell.StartRowIndex];
                if (!row.IsExpanded)
                {
                    GridViewGroup memberOf = row.AssociatedGroups.MemberOf;
                    while (memberOf != null)
                    {
                        if (memberOf.IsCollapsed)
                        {
                            memberOf.Expand();
                        }
                        // The top group has no parent row; the walk ends there, after that group
                        // has been expanded.
                        if (memberOf.Parent == null)
                        {
                            return;
                        }
                        memberOf = memberOf.Parent.AssociatedGroups.MemberOf;
                    }
                }
            }
        }

        /// <summary>
        /// True only when both the cell's start row and start column have Visible set; a cell not
        /// attached to a grid counts as not visible.
        /// </summary>
        internal static bool IsCellVisible(Melmedex.UI.Toolkit.GridViewCell cell)
        {
            if ((cell.ParentGridView == null) || !cell.ParentGridView.Rows[cell.StartRowIndex].Visible)
            {
                return false;
            }
            if (!cell.ParentGridView.Columns[cell.StartColumnIndex].Visible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops at the first selected DataReference whose Type matches exactly (ordinal,
        /// case-sensitive ==). It reads view.GetSelection, while GetDataEntitySelection reads
        /// view.SelectionManager.
        /// </summary>
        public static bool HasDataEntitySelected(View view, string entityType)
        {
            foreach (DataReference dataReference in view.GetSelection<DataReference>())
            {
                if (dataReference.Type == entityType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The result is a lazy iterator: the selection is read when the result is enumerated, not
        /// when this method is called, and each enumeration reads it again.
        /// </summary>
        public static IEnumerable<DataReference> GetDataEntitySelection(View view, string entityType)
        {
            foreach (DataReference dataReference in view.SelectionManager.GetSelection<DataReference>())
            {
                if (dataReference.Type == entityType)
                {
                    yield return dataReference;
                }
            }
        }

        /// <summary>
        /// A null or empty name matches every view; otherwise the view name must equal viewName.
        /// The name "Property" also matches any view that has an explorer. A matched view with a
        /// model gets a ViewModelEvent.UPDATE notification, and one without a model is only marked
        /// Dirty.
        /// </summary>
        internal static void RefreshView(string viewName)
        {
            foreach (Melmedex.UI.Workspaces.Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                foreach (Melmedex.UI.Views.View view in workspace.Views)
                {
                    if ((string.IsNullOrEmpty(viewName) || (view.Name == viewName)) || ((viewName == "Property") && (UIExplorerManager.GetExplorer(view) != null)))
                    {
                        if (view.Model != null)
                        {
                            view.Model.NotifyObservers(ViewModelEvent.UPDATE);
                            // The continue skips setting Dirty, so a view with a model is notified
                            // but never marked dirty here.
                            continue;
                        }
                        view.Dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator using the same match rule as RefreshView; workspaces and their views are
        /// read only as the result is enumerated.
        /// </summary>
        public static IEnumerable<Melmedex.UI.Views.View> GetAllViews(string viewName)
        {
            foreach (Melmedex.UI.Workspaces.Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                foreach (Melmedex.UI.Views.View view in workspace.Views)
                {
                    if ((string.IsNullOrEmpty(viewName) || (view.Name == viewName)) || ((viewName == "Property") && (UIExplorerManager.GetExplorer(view) != null)))
                    {
                        yield return view;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same match rule as the one-argument overload. With inCurrentLayout true, views
        /// whose InCurrentLayout is false are also skipped; with false it yields the same views as
        /// that overload.
        /// </summary>
        public static IEnumerable<Melmedex.UI.Views.View> GetAllViews(string viewName, bool inCurrentLayout)
        {
            foreach (Melmedex.UI.Workspaces.Workspace workspace in UIManager.Instance.AllWorkspaces)
            {
                foreach (Melmedex.UI.Views.View view in workspace.Views)
                {
                    if (string.IsNullOrEmpty(viewName) || (view.Name == viewName) || ((viewName == "Property") && (UIExplorerManager.GetExplorer(view) != null)))
                    {
                        if (!inCurrentLayout || view.InCurrentLayout)
                        {
                            yield return view;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blanks column 0 of every inserted group row and returns the old texts keyed by row
        /// index, for ResetInsertedGroupRowText to write back. The keys are grid row indices, so
        /// rows must not be added, removed or moved between the two calls, or the texts go back to
        /// the wrong rows.
        /// </summary>
        internal static Dictionary<int, string> ClearInsertedGroupRowText(TableView view)
        {
            Melmedex.UI.Toolkit.GridView gridView = view.GridView;
            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            for (int i = 0; i < gridView.RowCount; i++)
            {
                if (view.IsInsertedGroupRow(i))
                {
                    dictionary[i] = gridView.Cells[i, 0].Text;
                    gridView.Cells[i, 0].Text = string.Empty;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Writes each saved text back to column 0 of its row; an empty dictionary does nothing.
        /// </summary>
        internal static void ResetInsertedGroupRowText(TableView view, Dictionary<int, string> cells)
        {
            Melmedex.UI.Toolkit.GridView gridView = view.GridView;
            foreach (KeyValuePair<int, string> pair in cells)
            {
                gridView.Cells[pair.Key, 0].Text = pair.Value;
            }
        }

        /// <summary>
        /// Groups an ascending list of row indices into runs of consecutive values, yielded lazily
        /// as (start, count) pairs. For 2,3,4,7,9,10 it yields (2,3), (7,1), (9,2): 7 differs from
        /// 2+3, so the first run closes, and 10 equals 9+1, so it extends the last run. An empty
        /// list yields nothing, and a repeated index breaks the run, so 2,2 yields (2,1) twice.
        /// </summary>
        internal static IEnumerable<Pair<int, int>> FindRowIndexBlocks(List<int> ascendRows)
        {
            // A start of -1 marks that no run is open yet; count is the length of the open run.
            int start = -1;
            int count = 0;
            for (int i = 0; i < ascendRows.Count; i++)
            {
                if (start == -1)
                {
                    start = ascendRows[i];
                    count++;
                }
                else if ((start + count) == ascendRows[i])
                {
                    count++;
                }
                else
                {
                    yield return new Pair<int, int>(start, count);
                    start = ascendRows[i];
                    count = 1;
                }
            }
            // The last open run is only yielded here, after the loop, because no later value
            // closes it.
            if (start >= 0)
            {
                yield return new Pair<int, int>(start, count);
            }
        }

        /// <summary>
        /// Combines the four cell flags into one FontStyle and then applies it through the
        /// cached-font overload. For example, bold and italic set give Bold | Italic, and all flags
        /// clear give Regular.
        /// </summary>
        internal static void UpdateFontStyle(TableCellInfo cellData, Melmedex.UI.Toolkit.GridViewCell cell)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (cellData.FontBold)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (cellData.FontItalic)
            {
                fontStyle |= FontStyle.Italic;
            }
            if (cellData.FontStrikeOut)
            {
                fontStyle |= FontStyle.Strikeout;
            }
            if (cellData.FontUnderline)
            {
                fontStyle |= FontStyle.Underline;
            }
            UpdateFontStyle(fontStyle, cell);
        }

        /// <summary>
        /// Does nothing when the cell already has the wanted style. Otherwise the font is looked up
        /// in _fonts under a key of family name, point size and style text joined with no
        /// separator, and is created and stored on a miss. Cells with the same family, size and
        /// style therefore share one Font instance.
        /// </summary>
        internal static void UpdateFontStyle(FontStyle newFontStyle, Melmedex.UI.Toolkit.GridViewCell cell)
        {
            if (newFontStyle != cell.Font.Style)
            {
                string key = cell.Font.FamilyName + cell.Font.PointSize + newFontStyle.ToString();
                if (!_fonts.ContainsKey(key))
                {
                    Melmedex.UI.Toolkit.Drawing.Font font = new Melmedex.UI.Toolkit.Drawing.Font(cell.Font.FamilyName, cell.Font.PointSize, newFontStyle);
                    _fonts[key] = font;
                    cell.Font = font;
                }
                else
                {
                    cell.Font = _fonts[key];
                }
            }
        }

        /// <summary>
        /// Unlike the cell overload, this one skips only when the wanted style is Regular, not when
        /// it equals the item's current style, so asking for Regular never changes an item's font.
        /// It uses the same _fonts cache and key form.
        /// </summary>
        internal static void UpdateFontStyle(FontStyle newFontStyle, GridViewDropDownCell.GridViewDropDownItem item)
        {
            if (newFontStyle != FontStyle.Regular)
            {
                string key = item.Font.FamilyName + item.Font.PointSize + newFontStyle.ToString();
                if (!_fonts.ContainsKey(key))
                {
                    Melmedex.UI.Toolkit.Drawing.Font font = new Melmedex.UI.Toolkit.Drawing.Font(item.Font.FamilyName, item.Font.PointSize, newFontStyle);
                    _fonts[key] = font;
                    item.Font = font;
                }
                else
                {
                    item.Font = _fonts[key];
                }
            }
        }

        internal static Melmedex.UI.Toolkit.GridViewCell GetTargetCell(Melmedex.UI.Toolkit.GridViewCell cell) => 
            cell;

        /// <summary>
        /// Builds a readable property with the given name, tag and value; canWrite sets CanWrite,
        /// and a non-null handler is attached to ValueChanged. Any exception while building is
        /// caught. The result may then be a partly set property, or null if the constructor itself
        /// throws.
        /// </summary>
        public static Toolkit.WebBrowser.Property CreateProperty(string name, object tag, object value, bool canWrite, EventDelegate modifiedHandler)
        {
            Toolkit.WebBrowser.Property property = null;
            try
            {
                property = new Toolkit.WebBrowser.Property();
                property.Name = name;
                property.Value = value;
                property.Tag = tag;
                property.CanRead = true;
                property.CanWrite = canWrite;
                if (modifiedHandler != null)
                {
                    property.ValueChanged += modifiedHandler;
                }
            }
            catch
            {
            }
            return property;
        }

        /// <summary>
        /// An action property has no tag, a value of 0 and is not writable; its handler is attached
        /// as for any other property.
        /// </summary>
        public static Toolkit.WebBrowser.Property CreateActionProperty(string name, EventDelegate modifiedHandler) => 
            CreateProperty(name, null, 0, false, modifiedHandler);

        /// <summary>
        /// Shared by all cells and drop-down items; entries are only ever added here, never
        /// removed.
        /// </summary>
        private static Dictionary<string, Melmedex.UI.Toolkit.Drawing.Font> _fonts = new Dictionary<string, Melmedex.UI.Toolkit.Drawing.Font>();
    }

    /// <summary>
    /// Holds only the nested SortComparer; the private constructor together with abstract keeps it
    /// from being instantiated or subclassed from outside.
    /// </summary>
    internal abstract class TableViewSortHelper
    {
        private TableViewSortHelper()
        {
        }

        /// <summary>
        /// Orders SortableRow values slot by slot, and the first slot that differs decides. Slot i
        /// is compared by the data type of _variables[i] and is reversed when _ascending[i] is
        /// false.
        /// </summary>
        internal class SortComparer : IComparer<SortableRow>
        {
            protected List<IVariableInfo> _variables;
            protected List<bool> _ascending;

            /// <summary>
            /// Both lists are kept by reference, so later changes the caller makes to them change
            /// how this comparer orders rows.
            /// </summary>
            public SortComparer(List<IVariableInfo> variables, List<bool> ascending)
            {
                this._variables = variables;
                this._ascending = ascending;
            }

            public int Compare(SortableRow x, SortableRow y)
            {
                // Only slots present in both rows are compared; sharedSize is the smaller of the
                // two sizes.
                int sharedSize = (x.Size > y.Size) ? y.Size : x.Size;
                int slot = 0;
                for (; slot < sharedSize; slot++)
                {
                    int result = 0;
                    IVariableInfo info = this._variables[slot];
                    bool ascending = this._ascending[slot];
                    // Each stored value is unboxed to the CLR type its DatamType maps to, so a
                    // value boxed as any other type throws InvalidCastException. Real, binary and
                    // date-time values are all expected as boxed doubles. A type not listed leaves
                    // result at 0, so that slot never decides the order.
                    switch (info.DataType)
                    {
                        case DatamType.DatamInt:
                            result = ((int) x[slot]).CompareTo((int) y[slot]);
                            break;

                        case DatamType.DatamUInt:
                            result = ((uint) x[slot]).CompareTo((uint) y[slot]);
                            break;

                        case DatamType.DatamBool:
                            result = ((bool) x[slot]).CompareTo((bool) y[slot]);
                            break;

                        case DatamType.DatamString:
                            result = ((string) x[slot]).CompareTo((string) y[slot]);
                            break;

                        case DatamType.DatamReal:
                        case DatamType.DatamBinary:
                        case DatamType.DatamDateTime:
                            result = ((double) x[slot]).CompareTo((double) y[slot]);
                            break;
                    }
                    if (result != 0)
                    {
                        // For a descending slot the sign is flipped, so 3 against 5 gives -1 when
                        // ascending and 1 when descending.
                        if (!ascending)
                        {
                            return -result;
                        }
                        return result;
                    }
                }
                // When all shared slots tie, the shorter row sorts first under an ascending flag.
                // The flag used is the one at index slot, which here equals the shorter size, so
                // _ascending needs an entry at that index as well.
                if (x.Size == y.Size)
                {
                    return 0;
                }
                if (x.Size <= y.Size)
                {
                    if (!this._ascending[slot])
                    {
                        return 1;
                    }
                    return -1;
                }
                if (!this._ascending[slot])
                {
                    return -1;
                }
                return 1;
            }
        }
    }

    /// <summary>
    /// Orders by display text with string.CompareTo, which uses the current culture's rules rather
    /// than an ordinal comparison.
    /// </summary>
    internal class AlphabetSorter : IComparer<TableCellInfo>
    {
        public int Compare(TableCellInfo x, TableCellInfo y) => 
            x.DisplayText.CompareTo(y.DisplayText);
    }

    /// <summary>
    /// Compares display texts as numbers parsed with the invariant culture (dot as decimal point,
    /// comma for thousands, exponent, sign before or after). Text that does not parse sorts before
    /// any number, and two unparsable texts compare equal, so "abc" against "3" gives -1.
    /// </summary>
    internal class NumericSorter : IComparer<TableCellInfo>
    {
        public int Compare(TableCellInfo x, TableCellInfo y)
        {
            double xValue;
            double yValue;
            if (double.TryParse(x.DisplayText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out xValue))
            {
                if (double.TryParse(y.DisplayText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out yValue))
                {
                    // A strictly smaller x returns -1 before the tolerance check, so EqualAbsolute
                    // only chooses between 0 and 1 when x is not below y.
                    if (xValue < yValue)
                    {
                        return -1;
                    }
                    if (Melmedex.Math.Compare.EqualAbsolute(xValue, yValue))
                    {
                        return 0;
                    }
                    return 1;
                }
                // x is a number and y is not, so x sorts after y.
                return 1;
            }
            if (double.TryParse(y.DisplayText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out yValue))
            {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Orders cells by start row, then by start column. Only the same cell object compares as 0;
    /// two distinct cells with the same start row and column return 1.
    /// </summary>
    internal class GridViewCellLocationComparison : IComparer<Melmedex.UI.Toolkit.GridViewCell>
    {
        public int Compare(Melmedex.UI.Toolkit.GridViewCell x, Melmedex.UI.Toolkit.GridViewCell y)
        {
            if (x != y)
            {
                if (x.StartRowIndex != y.StartRowIndex)
                {
                    if (x.StartRowIndex >= y.StartRowIndex)
                    {
                        return 1;
                    }
                    return -1;
                }
                if (x.StartColumnIndex >= y.StartColumnIndex)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Base for column filters: FilteredOut returns true when a cell text fails the test. The
    /// constructors set Inversed from a leading '!' in the filter string, and the property exposes
    /// it. None of the FilteredOut methods shown here reads it.
    /// </summary>
    internal abstract class FilterOperator
    {
        protected bool _inversed;
        /// <summary>
        /// Built once, on the first read of FilterMethodLabels.
        /// </summary>
        private static string[] _fitlerMethodLabels = null;
        /// <summary>
        /// This one NonFilter instance is returned for every column without a recognised filter, so
        /// all such columns share the same object.
        /// </summary>
        private static NonFilter _nonFilter = new NonFilter();

        protected FilterOperator()
        {
        }

        public abstract bool FilteredOut(string value);
        public bool Inversed
        {
            get => 
                this._inversed;
            set => 
                this._inversed = value;
        }

        /// <summary>
        /// The nine labels are in the same order as the FilterMethod values 0 to 8, so a value cast
        /// to int indexes its label; each label goes through Message.Format with no arguments.
        /// </summary>
        public static string[] FilterMethodLabels
        {
            get
            {
                if (_fitlerMethodLabels == null)
                {
                    _fitlerMethodLabels = new string[] { Message.Format("Begins With", new object[0]), Message.Format("Ends With", new object[0]), Message.Format("Contains", new object[0]), Message.Format("Equals to", new object[0]), Message.Format("Greater than", new object[0]), Message.Format("Greater than or Equals to", new object[0]), Message.Format("Less than", new object[0]), Message.Format("Less than or Equals to", new object[0]), Message.Format("Between", new object[0]) };
                }
                return _fitlerMethodLabels;
            }
        }

        /// <summary>
        /// Splits a filter string of the form [!]Method:value at the first colon. For
        /// "!Contains:abc", isInversed is true, the colon is at index 9, Substring(1, 8) gives
        /// "Contains" and filterValue is "abc". A string without a colon makes Substring throw
        /// ArgumentOutOfRangeException, and an unknown method name gives FilterMethod.None.
        /// </summary>
        public static FilterMethod Parse(string filterString, out string filterValue, out bool isInversed)
        {
            isInversed = filterString.StartsWith("!");
            int index = filterString.IndexOf(":");
            string method = isInversed ? filterString.Substring(1, index - 1) : filterString.Substring(0, index);
            // The value is everything after the first colon, so any further colons stay in it,
            // which the Between form relies on.
            filterValue = filterString.Substring(index + 1);
            if (method != null)
            {
                switch (method)
                {
                    case "BeginWith":
                        return FilterMethod.BeginWith;

                    case "EndWith":
                        return FilterMethod.EndWith;

                    case "Contains":
                        return FilterMethod.Contains;

                    case "Equal":
                        return FilterMethod.Equal;

                    case "GreaterThan":
                        return FilterMethod.GreaterThan;

                    case "GreaterThanOrEqual":
                        return FilterMethod.GreaterThanOrEqual;

                    case "LessThan":
                        return FilterMethod.LessThan;

                    case "LessThanOrEqual":
                        return FilterMethod.LessThanOrEqual;

                    case "Between":
                        return FilterMethod.Between;
                }
            }
            return FilterMethod.None;
        }

        /// <summary>
        /// Reads model.Filters[column] and builds the matching operator. Here the '!' stays part of
        /// the method name, so each method has a plain case and an inverted case. As in Parse, a
        /// filter string without a colon throws. A name that matches no case gives
        /// UserDefinedFilter when the column's filter kind is UserDefined, and the shared NonFilter
        /// otherwise.
        /// </summary>
        internal static FilterOperator CreateFilterOperator(TableModel model, int column)
        {
            ColumnFilter columnFilter;
            string filterString = model.Filters[column];
            int index = filterString.IndexOf(":");
            string method = filterString.Substring(0, index);
            if (method != null)
            {
                switch (method)
                {
                    case "BeginWith":
                        return new BeginWithFilter(filterString.Substring(index + 1));

                    case "!BeginWith":
                        return new BeginWithFilter(filterString.Substring(index + 1), true);

                    case "EndWith":
                        return new EndWithfilter(filterString.Substring(index + 1));

                    case "!EndWith":
                        return new EndWithfilter(filterString.Substring(index + 1), true);

                    case "Contains":
                        return new Containsfilter(filterString.Substring(index + 1));

                    case "!Contains":
                        return new Containsfilter(filterString.Substring(index + 1), true);

                    case "Equal":
                        return new EqualTofilter(filterString.Substring(index + 1));

                    case "!Equal":
                        return new EqualTofilter(filterString.Substring(index + 1), true);

                    case "GreaterThan":
                        // For GreaterThanfilter and LessThanfilter the second argument selects the
                        // or-equal variant and the third the inversion.
                        return new GreaterThanfilter(filterString.Substring(index + 1), false);

                    case "!GreaterThan":
                        return new GreaterThanfilter(filterString.Substring(index + 1), false, true);

                    case "GreaterThanOrEqual":
                        return new GreaterThanfilter(filterString.Substring(index + 1), true);

                    case "!GreaterThanOrEqual":
                        return new GreaterThanfilter(filterString.Substring(index + 1), true, true);

                    case "LessThan":
                        return new LessThanfilter(filterString.Substring(index + 1), false);

                    case "!LessThan":
                        return new LessThanfilter(filterString.Substring(index + 1), false, true);

                    case "LessThanOrEqual":
                        return new LessThanfilter(filterString.Substring(index + 1), true);

                    case "!LessThanOrEqual":
                        return new LessThanfilter(filterString.Substring(index + 1), true, true);

                    // Between values look like [low:high]. For "Between:[1:5]", bounds is "[1:5]",
                    // the next colon splits it into "[1" and "5]", and stripping the brackets
                    // gives 1 and 5. The inversion comes from the leading '!' of the whole string.
                    case "Between":
                    case "!Between":
                    {
                        string bounds = filterString.Substring(index + 1);
                        index = bounds.IndexOf(":");
                        string lowerValue = bounds.Substring(0, index);
                        string upperValue = bounds.Substring(index + 1);
                        // Each bracket is removed only if it is present, so "Between:1:5" gives
                        // the same bounds.
                        if (lowerValue.StartsWith("["))
                        {
                            lowerValue = lowerValue.Remove(0, 1);
                        }
                        if (upperValue.EndsWith("]"))
                        {
                            upperValue = upperValue.Remove(upperValue.Length - 1);
                        }
                        return new Betweenfilter(lowerValue, upperValue, true, true, filterString.StartsWith("!"));
                    }
                }
            }
            if (model.IsFilterableColumn(column, out columnFilter) && (columnFilter == ColumnFilter.UserDefined))
            {
                return new UserDefinedFilter(model, column);
            }
            return _nonFilter;
        }

        public enum FilterMethod
        {
            BeginWith = 0,
            EndWith = 1,
            Contains = 2,
            Equal = 3,
            GreaterThan = 4,
            GreaterThanOrEqual = 5,
            LessThan = 6,
            LessThanOrEqual = 7,
            Between = 8,
            None = -1
        }
    }

    /// <summary>
    /// Filters nothing: every text passes.
    /// </summary>
    internal class NonFilter : FilterOperator
    {
        public override bool FilteredOut(string value) => 
            false;
    }

    internal class BeginWithFilter : FilterOperator
    {
        protected string _value;

        public BeginWithFilter(string value) : this(value, false)
        {
        }

        public BeginWithFilter(string value, bool inversed)
        {
            this._value = value;
            this.Inversed = inversed;
        }

        /// <summary>
        /// Ordinal, case-insensitive prefix test: with a filter of "ab", "ABc" passes and "cab" is
        /// filtered out.
        /// </summary>
        public override bool FilteredOut(string value) => 
            !value.StartsWith(this._value, StringComparison.OrdinalIgnoreCase);
    }

    internal class EndWithfilter : FilterOperator
    {
        protected string _value;

        public EndWithfilter(string value) : this(value, false)
        {
        }

        public EndWithfilter(string value, bool inversed)
        {
            this._value = value;
            this.Inversed = inversed;
        }

        /// <summary>
        /// Ordinal, case-insensitive suffix test; an empty filter value lets every text pass.
        /// </summary>
        public override bool FilteredOut(string value) => 
            !value.EndsWith(this._value, StringComparison.OrdinalIgnoreCase);
    }

    internal class Containsfilter : FilterOperator
    {
        protected string _value;

        public Containsfilter(string value) : this(value, false)
        {
        }

        /// <summary>
        /// The filter value is upper-cased once here, and each cell text is upper-cased with the
        /// invariant culture before the substring test, which makes the test case-insensitive; with
        /// "ab", "xAbY" passes.
        /// </summary>
        public Containsfilter(string value, bool inversed)
        {
            this._value = value.ToUpperInvariant();
            this.Inversed = inversed;
        }

        public override bool FilteredOut(string value) => 
            !value.ToUpperInvariant().Contains(this._value);
    }

    internal class EqualTofilter : FilterOperator
    {
        protected string _value;

        public EqualTofilter(string value) : this(value, false)
        {
        }

        public EqualTofilter(string value, bool inversed)
        {
            this._value = value;
            this.Inversed = inversed;
        }

        /// <summary>
        /// Whole-text match, ordinal and case-insensitive: with a filter of "abc", "ABC" passes and
        /// "abc " does not.
        /// </summary>
        public override bool FilteredOut(string value) => 
            !value.Equals(this._value, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Compares cells against a lower bound, numerically when the filter value parses as a number
    /// and as upper-cased text otherwise; _equal makes the bound inclusive.
    /// </summary>
    internal class GreaterThanfilter : FilterOperator
    {
        private bool _isNumeric;
        protected string _sValue;
        protected double _dValue;
        protected bool _equal;

        public GreaterThanfilter(string value, bool equal) : this(value, equal, false)
        {
        }

        public GreaterThanfilter(string value, bool equal, bool inversed)
        {
            // The value is first passed through OptionsHelper.ConvertInputDoubleValueString, and
            // if that throws, the raw text is parsed instead. Parsing uses the invariant culture
            // with the same styles as NumericSorter.
            string converted = value;
            try
            {
                converted = OptionsHelper.ConvertInputDoubleValueString(value);
            }
            catch
            {
            }
            if (double.TryParse(converted, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out this._dValue))
            {
                this._sValue = converted;
                this._isNumeric = true;
            }
            else
            {
                // A non-numeric filter value leaves _isNumeric false and is stored upper-cased for
                // the text comparison in FilteredOut.
                this._sValue = value.ToUpperInvariant();
            }
            this._equal = equal;
            this.Inversed = inversed;
        }

        public override bool FilteredOut(string value)
        {
            // Text mode uses the culture-sensitive string.CompareTo on upper-cased text. With
            // _equal, a cell is filtered out when it sorts below the filter value; without it,
            // when it sorts below or equal.
            if (!this._isNumeric)
            {
                value = value.ToUpperInvariant();
                if (this._equal)
                {
                    return (this._sValue.CompareTo(value) == 1);
                }
                return (this._sValue.CompareTo(value) > -1);
            }
            string converted = value;
            try
            {
                converted = OptionsHelper.ConvertInputDoubleValueString(value);
            }
            catch
            {
            }
            double number = 0.0;
            // In numeric mode, a cell text that does not parse is always filtered out.
            if (!double.TryParse(converted, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out number))
            {
                return true;
            }
            // With a filter of 10 and _equal set, 12 and 10 pass, 8 is filtered out, and values
            // within UnitsManager's tolerance of 10 also pass. Without _equal, 10 itself is
            // filtered out.
            if (this._equal)
            {
                return (!(number > this._dValue) && !Melmedex.Core.Units.UnitsManager.AreValuesVirtuallyEqual(number, this._dValue));
            }
            return !(number > this._dValue);
        }
    }

    /// <summary>
    /// Mirrors GreaterThanfilter with an upper bound: the same parsing and the same text and
    /// numeric modes, with the comparisons reversed.
    /// </summary>
    internal class LessThanfilter : FilterOperator
    {
        private bool _isNumeric;
        protected string _sValue;
        protected double _dValue;
        protected bool _equal;

        public LessThanfilter(string value, bool equal) : this(value, equal, false)
        {
        }

        public LessThanfilter(string value, bool equal, bool inversed)
        {
            string converted = value;
            try
            {
                converted = OptionsHelper.ConvertInputDoubleValueString(value);
            }
            catch
            {
            }
            if (double.TryParse(converted, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out this._dValue))
            {
                this._sValue = converted;
                this._isNumeric = true;
            }
            else
            {
                this._sValue = value.ToUpperInvariant();
            }
            this._equal = equal;
            this.Inversed = inversed;
        }

        public override bool FilteredOut(string value)
        {
            // Text mode: with _equal, a cell is filtered out when it sorts above the filter value;
            // without it, when it sorts above or equal.
            if (!this._isNumeric)
            {
                value = value.ToUpperInvariant();
                if (this._equal)
                {
                    return (this._sValue.CompareTo(value) == -1);
                }
                return (this._sValue.CompareTo(value) < 1);
            }
            string converted = value;
            try
            {
                converted = OptionsHelper.ConvertInputDoubleValueString(value);
            }
            catch
            {
            }
            double number = 0.0;
            // As in GreaterThanfilter, the cell text is first converted with
            // ConvertInputDoubleValueString.
            if (!double.TryParse(converted, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out number))
            {
                // An unparsable cell text is filtered out, as in GreaterThanfilter.
                return true;
            }
            // With a filter of 10 and _equal set, 8 and 10 pass and 12 is filtered out; without
            // _equal, 10 is filtered out too.
            if (this._equal)
            {
                return (!(number < this._dValue) && !Melmedex.Core.Units.UnitsManager.AreValuesVirtuallyEqual(number, this._dValue));
            }
            return !(number < this._dValue);
        }
    }
}
