/*
 * Shows a TableModel in a GridView and keeps the two in step in both directions. Refresh reads the
 * model events queued for the session and picks one path: a full rebuild, a rebuild that reuses
 * cells, incremental per-cell updates, a filter, sort, busy or UI-state pass, or nothing. Edits,
 * pastes, drags, key presses and button clicks on the grid go through the handlers to
 * AfterCellEdit or the TableModel callbacks. The shared lists _rows and _columns, together with
 * _insertedGroupRows, _sortedIndexes and _sortedIndexToOriginalMapping, are read by every
 * grid-to-model index conversion. For that reason they are rebuilt together in UpdateTable and
 * FillCells, and patched together by the incremental row handlers.
 */
namespace Melmedex.UI.Views
{
    #region Using directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;

    using Melmedex.Core;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.DataSpecs;
    using Melmedex.Core.Events;
    using Melmedex.Core.Locale;
    using Melmedex.Core.Messaging;
    using Melmedex.Core.Units;
    using Melmedex.UI.Toolkit;
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.Utilities;
    using Palette = Melmedex.Utilities.Palette;
    using Melmedex.Utilities.Collections;
    using Melmedex.Utilities.Registry;
    using Melmedex.Utilities.Table;
    using static Melmedex.Utilities.Table.Sorter;
    using Melmedex.UI.Widgets;
    using Image = Melmedex.UI.Toolkit.Image;
    using Color = Melmedex.Utilities.Color;
    using Font = Melmedex.UI.Toolkit.Drawing.Font;
    using Point = Melmedex.UI.Toolkit.Drawing.Point;
    using EventArgs = Melmedex.UI.Toolkit.EventArgs;
    #endregion

    /// <summary>
    /// View for to display table model data in Melmedex.UI.Toolkit.GridView.
    /// </summary>
    public class TableView : View
    {
        #region Constants
        // the value type for the tag property of group cell
        internal const string InternalGroupCellTag = "TableView.GROUPCELL";

        // define the separator for node path and node path and appendix
        internal const string TreePathSeparator = "§";
        /// <summary>
        /// Appended with a repeat counter so that a tree path seen more than once stays a distinct
        /// key. A second data row at "A§x" becomes "A§x$$1", and a third becomes "A§x$$2".
        /// </summary>
        internal const string TreePathAppendixSeparator = "$$";
        // define the separator for tree node roll-over state
        internal const string TreeNodeCollapsedStateSeparator = "\t";

        // define the separator used in sortColumn string
        internal const char SortedColumnSeparator = ';';

        // define the default color of the cell
        public static readonly Color RowLabelColor = Theme.DataLabelBackColor;
        public static readonly Color ColumnLabelColor = Theme.DataHeadingBackColor;
        /// <summary>
        /// This is the only colour here that is not readonly; the ReadOnlyCellColor property
        /// exposes it. SetCellColoring compares cell colours against this value to decide whether a
        /// cell currently looks read-only. Changing it therefore also changes which existing
        /// colours that comparison treats as read-only.
        /// </summary>
        private static Color _readOnlyCellColor = Theme.DataCellReadOnlyBackColor;
        public static readonly Color ReadWriteCellColor = Theme.DataCellEditableBackColor;
        public static readonly Color GroupColor = Palette.Gray;
        /// <summary>
        /// SetCellColoring gives this colour to editable cells whose spec reports the value
        /// undefined, and to editable cells whose expression is an invalid value.
        /// </summary>
        public static readonly Color UnderdefinedColor = Palette.Yellow;
        /// <summary>
        /// Used for cells that are not up to date when their spec is editable, or when a read-only
        /// cell is in the OutOfDateInput state.
        /// </summary>
        public static readonly Color OutOfDateColor = Palette.LightYellow;
        /// <summary>
        /// Used for editable cells whose expression validity is neither Valid nor InvalidValue.
        /// </summary>
        public static readonly Color InvalidSyntaxColor = Palette.Red;
        // Font color of the cells in the new data row.
        public static readonly Color NewDataCellFontColor = Palette.Gray;
        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the constant color Theme.DataCellReadOnlyBackColor.
        /// </summary>
        public static Color ReadOnlyCellColor
        {
            get
            {
                return _readOnlyCellColor;
            }
            // The setter is internal, so code outside the assembly cannot change it. A new value
            // is read the next time SetCellColoring runs for a cell; cells coloured earlier keep
            // the colour they were given.
            internal set
            {
                _readOnlyCellColor = value;
            }
        }

        #endregion

        #region Class Members

        #region Private members

        /// <summary>
        /// Show context on right click.
        /// </summary>
        protected bool _showContextMenu = true;

        /// <summary>
        /// Represents the row filter.
        /// </summary>
        internal TableViewRowFilter RowFilter;

        /// <summary>
        /// The zoom ratio on XAxis.
        /// </summary>
        double _zoomXScale = 1;
        /// <summary>
        /// Rows of the table model.
        /// </summary>
        protected internal List<Row> _rows;
        /// <summary>
        /// Columns of the table model.
        /// </summary>
        protected internal List<Column> _columns;

        /// <summary>
        /// The grid control used to display the table.
        /// </summary>
        private GridView _tableControl;

        /// <summary>
        /// Rows that may be added to the table model by a paste.
        /// </summary>
        private Dictionary<int, Row> _potentialNewRows;

        /// <summary>
        /// Stores the corresponding TableCellInfo and its generated Melmedex.UI.Toolkit.GridViewCell.
        /// </summary>
        Dictionary<TableCellInfo, GridViewCell> _createdCells = new Dictionary<TableCellInfo, GridViewCell>();
        #endregion // Private Members
        /// <summary>
        /// Constructor
        /// </summary>
        public TableView(string name)
            : base(name)

        {
            // Keyed by grid row index. It holds Row objects for pasted rows that lie beyond the
            // grid's last row, and CommitValuesToModel clears it once per committed block.
            _potentialNewRows = new Dictionary<int, Melmedex.Utilities.Table.Row>();
            // Initialize is virtual and runs inside the base constructor chain, so an override
            // runs before any field initialisers or constructor body of a derived class have taken
            // effect.
            Initialize();
        }

        /// <summary>
        /// Initialize the table view.
        /// </summary>
        protected virtual void Initialize()
        {
            // Creates the grid and wires every grid-level handler. AboutToShutDown removes exactly
            // this set, so a handler added here must also be removed there or the grid keeps a
            // reference to this view.
            _tableControl = new GridView();
            _tableControl.BeforeShowContextMenu += _tableControl_BeforeShowContextMenu;
            _tableControl.SelectedCellsChanged += _tableControl_SelectedCellsChanged;
            // The MouseUp handler exists only to open the table-operation menu from header cells,
            // so it is wired only when that option is on. AboutToShutDown checks the same option
            // before unhooking.
            if (OptionsHelper.ShowTableOperations)
            {
                _tableControl.MouseUp += _tableControl_MouseUp;
            }
            _tableControl.MouseDown += _tableControl_MouseDown;

            _tableControl.AfterCellEdit += _tableControl_AfterCellEdit;

            // Enables dropping onto the grid; the DragEnter, DragMove and DragDrop handlers below
            // decide per cell whether a drop is accepted.
            _tableControl.AllowDrop = true;
            _tableControl.CellDrag += _tableControl_CellDrag;
            _tableControl.DragEnter += _tableControl_DragEnter;
            _tableControl.DragMove += _tableControl_DragMove;
            _tableControl.DragDrop += _tableControl_DragDrop;

            _tableControl.MouseDoubleClick += _tableControl_MouseDoubleClick;
            _tableControl.KeyDown += _tableControl_KeyDown;
            _tableControl.CopyRequested += _tableControl_CopyRequested;
            _tableControl.PasteRequested += _tableControl_PasteRequested;
            _tableControl.ColumnWidthChanged += _tableControl_ColumnWidthChanged;
            _tableControl.Zoomed += _tableControl_Zoomed;

            // The grid's flag has the opposite meaning of the option, so wrap-on-edit enabled
            // means NoWrapOnEditing is false.
            _tableControl.NoWrapOnEditing = !OptionsHelper.TableViewNavigateWrapOnEdit;
            // Headers start hidden under the new look and feel. FillHeaders and RestoreState set
            // these flags again on every refresh.
            _tableControl.ColumnHeadersVisible = !OptionsHelper.NewLookAndFeel;
            _tableControl.RowHeadersVisible = !OptionsHelper.NewLookAndFeel;
            // Handing the grid to the base View makes it the visible control of this view.
            this.Control = _tableControl;
	    }
        
        /// <summary>
        /// Releases the refereces after the GridView is done using.
        /// </summary>
        protected internal override void AboutToShutDown()
        {
            // The base shutdown runs first, and then the grid is cleared before its handlers are
            // removed. Clearing first lets ClearGridView unhook per-cell button events and
            // disconnect widgets while the cells still exist.
            base.AboutToShutDown();
            if (_tableControl != null)
            {
                ClearGridView();
                _tableControl.BeforeShowContextMenu -= _tableControl_BeforeShowContextMenu;
                _tableControl.SelectedCellsChanged -= _tableControl_SelectedCellsChanged;
                if (OptionsHelper.ShowTableOperations)
                {
                    _tableControl.MouseUp -= _tableControl_MouseUp;
                }
                _tableControl.MouseDown -= _tableControl_MouseDown;

                _tableControl.AfterCellEdit -= _tableControl_AfterCellEdit;

                _tableControl.CellDrag -= _tableControl_CellDrag;
                _tableControl.DragEnter -= _tableControl_DragEnter;
                _tableControl.DragMove -= _tableControl_DragMove;
                _tableControl.DragDrop -= _tableControl_DragDrop;

                _tableControl.MouseDoubleClick -= _tableControl_MouseDoubleClick;
                _tableControl.KeyDown -= _tableControl_KeyDown;
                _tableControl.CopyRequested -= _tableControl_CopyRequested;
                _tableControl.PasteRequested -= _tableControl_PasteRequested;
                _tableControl.ColumnWidthChanged -= _tableControl_ColumnWidthChanged;
                _tableControl.Zoomed -= _tableControl_Zoomed;
            }
        }

        /// <summary>
        /// Ends cell editing before an operation.
        /// </summary>
        protected internal override void AboutToInvokeOperation(string pseudoname)
        {
            // Before any operation other than selection changes and external operations, an
            // in-progress edit of the focused text cell is ended, so the operation works on
            // committed cell text. Selection-change operations are excluded so that moving the
            // selection does not end an edit through this path.
            if (TableModel != null && _tableControl != null &&
                pseudoname != "Selection Changed" &&
                pseudoname != "TableView.SelectionChanged" &&
                pseudoname != "External Operation")
            {
                GridViewTextCell cell = _tableControl.FocusedCell as GridViewTextCell;
                if (cell != null && cell.IsEditing)
                {
                    cell.EndEdit();
                }
            }
            // The base call runs whether or not an edit was ended.
            base.AboutToInvokeOperation(pseudoname);
        }

        /// <summary>
        /// Abort the widget on focused cell.
        /// </summary>
        protected internal override void OnProjectAboutToReplaceCore()
        {
            // If the focused cell hosts an action widget, it receives a terminate request for any
            // asynchronous process before the project is replaced, so the process is not left
            // waiting on a cell that is about to go away.
            if (GridView.FocusedCell != null)
            {
                IActionWidget w = GridView.FocusedCell.Tag as IActionWidget;
                if (w != null)
                {
                    w.AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Unknown, null);
                }
            }
        }

        ///<summary>
        ///Gets and sets the TableModel property associated with this view.
        ///</summary>
        public TableModel TableModel
        {
            // Uses an "as" cast, so this is null both when no model is set and when the model is
            // some other ViewModel type; most handlers check it for null before use.
            get { return Model as TableModel; }
            set { Model = value; }
        }

        /// <summary>
        /// Update sort invalid state.
        /// </summary>
        protected override void HookViewModel(ViewModel model)
        {
            // Captured before the base call so that the comparison is made against the model that
            // was hooked before this call.
            bool modelChanged = Model != model;
            base.HookViewModel(model);

            // A sort-invalid event is logged only when a different model is hooked. Re-hooking the
            // same model leaves the current sort state alone.
            if (modelChanged)
            {
                // different viewmodel trigger forced update
                LogModelEvent(new ViewModelEvent(TableModelEvent.SORTINVALID, Name));
            }
        }

        /// <summary>
        /// Gets the Melmedex.UI.Toolkit.GridView control used in the table view.
        /// </summary>
        public GridView GridView
        {
            get { return _tableControl; }
        }
        #endregion // Class members

        #region Event handlers
        #region GridView Event Handlers
        #region MouseUp
        /// <summary>
        /// Handles only header cells. The corner cell opens the table-operation menu on a left
        /// click, below its bottom-left corner. A row or column header opens it on a right click at
        /// the mouse position.
        /// </summary>
        private void _tableControl_MouseUp(object sender, MouseEventArgs args)
        {
            GridViewCell cell = _tableControl.GetCellAtPoint(args.Location);
            // Data cells have both start indexes non-negative and are left to other handlers. A
            // row header, for example, has StartColumnIndex -1 and a row index of 0 or more, so it
            // passes this check.
            if (cell == null || cell.StartRowIndex >= 0 && cell.StartColumnIndex >= 0)
            {
                // unless users right click on the corner cell, this event is meant for the table model
                return;
            }

            Point globalPoint;
            TableModel.Coordinate point;
            // Both indexes at -1 identify the corner cell, where the row and column headers meet.
            if (cell.StartColumnIndex == -1 && cell.StartRowIndex == -1)
            {
                // corner cell
                // only respond to left click event
                if (args.Button != MouseButton.Left)
                {
                    return;
                }

                RectangleF cellBounds = cell.Bounds; 
                // The cell's bottom-left corner is converted from world coordinates to control
                // coordinates and then to screen coordinates, so the menu opens directly under the
                // corner cell.
                PointF pt = _tableControl.PointFromWorld(new PointF(cellBounds.Left, cellBounds.Bottom));
                globalPoint = _tableControl.PointToGlobal(Point.Truncate(pt));
            }
            else
            {
                // only respond to right click event
                if (args.Button != MouseButton.Right)
                {
                    return;
                }

                globalPoint = args.GlobalLocation;
            }

            // The coordinate carries raw grid indexes, not model indexes; -1 marks the header
            // axis.
            point = new TableModel.Coordinate(cell.StartRowIndex, cell.StartColumnIndex, null);
            ShowContextMenu("TableOperation", point, _tableControl, globalPoint);
        }
        #endregion

        #region GridView KeyDown
        /// <summary>
        /// The Delete key collects the model row and column of each selected data cell. If the
        /// model accepts the deletion, every selected cell is marked read-only.
        /// </summary>
        private void _tableControl_KeyDown(object sender, KeyEventArgs args)
        {
            // Without a selection, no key is handled here.
            if (_tableControl.SelectedCells.Count == 0)
            {
                return;
            }
            if (args.KeyCode == Keys.Delete && TableModel != null)
            {
                // The event args gather model coordinates, not grid coordinates, through
                // GetRowFromIndex and GetColumnFromIndex.
                TableCellsKeyEventArgs tableArgs = new TableCellsKeyEventArgs(this, args);
                foreach (GridViewCell cell in _tableControl.SelectedCells)
                {
                    // Header cells and a text cell that is being edited are left out, so Delete
                    // while typing acts on the text and not on the whole cell.
                    if (cell != null &&
                        cell.StartColumnIndex != -1 && cell.StartRowIndex != -1 &&
                        !(cell is GridViewTextCell && (cell as GridViewTextCell).IsEditing))
                    {
                        // filter out hidden text cell
                        tableArgs.AddCell(GetRowFromIndex(cell.StartRowIndex).Index, GetColumnFromIndex(cell.StartColumnIndex).Index);
                    }
                }

                // The model is asked only when at least one cell qualified. Its return value alone
                // decides whether the cells are locked afterwards.
                if (tableArgs.SelectedCells.Length != 0 && TableModel.OnCellDeleted(this, tableArgs))
                {
                    // This loop runs over every selected cell, including cells that were filtered
                    // out of the deletion above.
                    foreach (GridViewCell cell in _tableControl.SelectedCells)
                    {
                        if (!cell.ReadOnly)
                        {
                            cell.ReadOnly = true;
                        }
                    }
                }
            }
        }
        #endregion
        #region GridView MouseDoubleClick
        /// <summary>
        /// A left double-click on an editable text cell starts editing. On a tree-styled
        /// first-column cell it can instead toggle the expansion of the group that the row heads.
        /// </summary>
        private void _tableControl_MouseDoubleClick(object sender, MouseEventArgs args)
        {

            if (args.Button != MouseButton.Left)
                return;

            GridViewCell cell = _tableControl.GetCellAtPoint(args.Location);
            // Header cells have a start index of -1 and are ignored.
            if (cell == null || cell.StartColumnIndex == -1 || cell.StartRowIndex == -1)
            {
                return;
            }

            GridViewTextCell textCell = cell as GridViewTextCell;
            if (textCell != null && !cell.ReadOnly)
            {
                RectangleF textBounds = textCell.AvailableTextBounds;
                // On a row that heads no group, a double-click anywhere in the cell starts
                // editing. On a group parent row, only a click inside the text area edits, and a
                // click elsewhere falls through to the expand/collapse logic below.
                if (textBounds.Contains(args.Location.ToPointF()) || _tableControl.GetRowAtPoint(args.Location).AssociatedGroups.ParentOf == null)
                {
                    if (!textCell.IsEditing)
                        textCell.BeginEdit();

                    return;
                }
            }

            // Tree toggling applies only to column 0 of tree-styled cells.
            if (cell.UseTreeStyling)
            {
                // tree style
                if (cell.StartColumnIndex != 0)
                {
                    return;
                }

                // Clicks on the expansion box are left alone here.
                if (cell.ExpansionBoxBounds.Contains(args.Location))
                {
                    return;
                }
                GridViewRow row = _tableControl.GetRowAtPoint(args.Location);
                // AddGroups sets HideExpansionBoxForParent for parents of non-collapsible rows, so
                // those groups are never toggled by a double-click.
                if (row.AssociatedGroups.ParentOf != null && !row.AssociatedGroups.ParentOf.HideExpansionBoxForParent)
                {
                    if (row.AssociatedGroups.ParentOf.IsCollapsed)
                    {
                        row.AssociatedGroups.ParentOf.Expand();
                    }
                    else
                    {
                        row.AssociatedGroups.ParentOf.Collapse();
                    }
                }
            }
        }
        #endregion
        #region GridView MouseDown
        /// <summary>
        /// A single left click on a text cell in the "new data" row starts editing at once when the
        /// grid already has focus.
        /// </summary>
        private void _tableControl_MouseDown(object sender, MouseEventArgs args)
        {
            // only respond to left button event
            if (args.Button != MouseButton.Left)
            {
                return;
            }

            // during refresh, some cells may be changing. Do not respond to mouseDown event
            if (IsBusy)
            {
                // While busy, cells may be replaced during a refresh, so the click is ignored and
                // does not act on a stale cell.
                return;
            }
            GridViewTextCell cell = _tableControl.GetCellAtPoint(args.Location) as GridViewTextCell;
            if (cell == null || cell.StartColumnIndex == -1 || cell.StartRowIndex == -1)
            {
                return;
            }

            if (_tableControl.Focused)
            {
                // AdjustRowIndex returns -1 for an inserted group row, and the rowIndex >= 0 test
                // below excludes that case before _rows is indexed.
                int rowIndex = AdjustRowIndex(cell);
                if (rowIndex >= 0 && _rows != null && _rows[rowIndex].Style == Row.RowStyle.DataEntry)
                {
                    if (!cell.IsEditing || !cell.ReadOnly)
                        cell.BeginEdit();
                }
            }
        }
        #endregion

        #region table cell UI event handler
        /// <summary>
        /// Default behavior of edit button click.
        /// </summary>
        protected void _tableControl_OnEditButtonClick(object sender, EventArgs args)
        {
            // Handles clicks from an edit button or a progress-bar cell. The model computes a new
            // value from the cell's row, column and current text, inside an operation named "Table
            // Edit".
            if (!(sender is GridViewButton) && !(sender is GridViewProgressBarCell))
            {
                return;
            }

            GridViewCell cell = null;
            // A sender that is itself a cell is used directly; a button sender is mapped to the
            // cell that hosts it.
            if (sender is GridViewCell)
            {
                cell = (GridViewCell)sender;
            }
            else if (sender is GridViewButton)
            {
                cell = ((GridViewButton)sender).ParentGridViewCell;
            }
            // The model gets the cell's model row, a Column built from the grid column, and the
            // current text. The cell text is written back only when the returned value differs.
            void ApplyEditButtonClick()
            {
                string newValue = TableModel.OnEditButtonClick(GetRowFromIndex(cell.StartRowIndex), GetColumnFromIndex(cell.StartColumnIndex), cell.Text);
                if (newValue != cell.Text)
                {
                    cell.Text = newValue;
                }
            };
            InvokeOperation("Table Edit", ApplyEditButtonClick);
        }
        /// <summary>
        /// Default behavior of icon button click.
        /// </summary>
        protected void _tableControl_OnIconButtonClick(object sender, EventArgs args)
        {
            // Only button senders are handled. HookCellEvent attaches this handler only for
            // IconTableCellInfo cells, so the cell's Tag is expected to be an IconCellWidget when
            // the cast below runs.
            if (!(sender is GridViewButton))
            {
                return;
            }

            GridViewCell cell = ((GridViewButton)sender).ParentGridViewCell;
            TableModel.OnIconButtonClick(GetRowFromIndex(cell.StartRowIndex), GetColumnFromIndex(cell.StartColumnIndex), ((IconCellWidget)cell.Tag).CellData as TableCellInfo);
        }

        /// <summary>
        /// Handles the button in a column-header cell of the table's first row by opening the
        /// "TableHeaderButton" context menu under the button.
        /// </summary>
        protected void _tableControl_OnHeaderEditButtonClick(object sender, EventArgs args)
        {
            GridViewCell cell = null;
            if (sender is GridViewCell)
            {
                cell = (GridViewCell)sender;
            }
            else if (sender is GridViewButton)
            {
                cell = ((GridViewButton)sender).ParentGridViewCell;
            }
            // Clicks that cannot be traced back to a cell do nothing.
            if (cell == null)
            {
                return;
            }

            // Only grid row 0 is treated as the header row here, matching HookCellEvent, which
            // wires this handler only for row 0.
            if (cell.StartRowIndex == 0)
            {
                // row header
                // trigger context menu
                TableModel.Coordinate point = new TableModel.Coordinate(AdjustRowIndex(cell.StartRowIndex), cell.StartColumnIndex, cell.StartRowIndex, cell.StartColumnIndex, this);
                RectangleF cellBounds = cell.Bounds;
                // The menu is anchored at the bottom of the cell, a fixed distance left of its
                // right edge, so it opens under the header button rather than at the cell's left
                // side.
                PointF pt = _tableControl.PointFromWorld(new PointF(cellBounds.Right - 22, cellBounds.Bottom));
                Point pointOnGlobal = _tableControl.PointToGlobal(Point.Truncate(pt));
                ShowContextMenu("TableHeaderButton", point, _tableControl, pointOnGlobal);
            }
        }
        #endregion

        #region column resize
        /// <summary>
        /// Reports the resized column's grid index to the table's UI state, and then always calls
        /// the virtual hook, even when there is no model.
        /// </summary>
        private void _tableControl_ColumnWidthChanged(object sender, GridViewColumnWidthChangedEventArgs args)
        {
            if (TableModel != null && TableModel.UIState != null)
            {
                // A column that the grid no longer contains gives -1 and is not reported.
                int columnIndex = _tableControl.Columns.IndexOf(args.Column);
                if (columnIndex >= 0)
                {
                    (TableModel.UIState as TableViewUIState).OnColumnResized(columnIndex, false);
                }
            }
            OnColumnWidthChanged(sender, args);
        }

        /// <summary>
        /// Sub class may override this method to respond to column width changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected virtual void OnColumnWidthChanged(object sender, GridViewColumnWidthChangedEventArgs args)
        {
        }
        #endregion
        #region drag and drop
        /// <summary>
        /// Starts a drag from a cell. If the cell can be copied, the drag carries the copy data.
        /// Otherwise it carries the object behind the cell, so the drop target can move it.
        /// </summary>
        private void _tableControl_CellDrag(object sender, ItemDragEventArgs args)
        {
            GridViewCell cell = args.Item as GridViewCell;
            // Cells without a Tag carry nothing and cannot be dragged.
            if (cell == null || cell.Tag == null)
            {
                return;
            }

            Melmedex.UI.Toolkit.DataObject dataObject = new Melmedex.UI.Toolkit.DataObject();
            string copyText;
            ClipboardOption copyOption = GetCopyOption(args.Item, out copyText);
            // The comparison uses the numeric order of ClipboardOption: values at or above
            // DefaultFormat mean copying is offered. The drag uses copy data only when OnCopy also
            // fills the data object.
            if (copyOption >= ClipboardOption.DefaultFormat && OnCopy(args.Item, dataObject, false))
            {
                // drag to copy
                _tableControl.DoDragDrop(dataObject, DragDropEffects.All);
                return;
            }

            // drag to move
            object data;
            if (cell.Tag is WidgetBase)
            {
                bool wrapperChanges = false;
                // The model may return a different wrapper object for the cell. When it reports a
                // change, the widget's Tag is replaced so that later drags and selections reuse
                // the new object.
                object tag = TableModel.GetSelectedObject(new Row(AdjustRowIndex(cell)), new Column(cell.StartColumnIndex), (cell.Tag as WidgetBase).Tag, out wrapperChanges);
                if (wrapperChanges)
                {
                    (cell.Tag as WidgetBase).Tag = tag;
                }
                data = tag;
            }
            else
            {
                data = cell.Tag;
            }

            // A cell whose resolved object is null starts no drag.
            if (data == null)
            {
                return;
            }
            dataObject.SetData(data);
            _tableControl.DoDragDrop(dataObject, DragDropEffects.All);
        }

        private void _tableControl_DragDrop(object sender, DragEventArgs args)
        {
            if (TableModel != null)
            {
                // The drop location arrives in screen coordinates and is converted to client
                // coordinates before the cell lookup.
                Point point = _tableControl.PointToClient(args.GlobalLocation);

                GridViewCell cell = _tableControl.GetCellAtPoint(point);
                OnDrop(args, cell);
            }
            else
            {
                // Without a TableModel, every drop is refused.
                args.Effect = DragDropEffects.None;
            }
        }

        private void _tableControl_DragMove(object sender, DragEventArgs args)
        {
            if (TableModel != null)
            {
                Point point = _tableControl.PointToClient(args.GlobalLocation);

                GridViewCell cell = _tableControl.GetCellAtPoint(point);
                // The effect is decided by IsDropEnabled, which subclasses may override; by
                // default the model decides through OnDragMove.
                IsDropEnabled(args, cell);
            }
            else
            {
                args.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Sub View class can override this method to disable drop
        /// </summary>
        /// <param name="args"></param>
        /// <param name="targetCell"></param>
        protected virtual void IsDropEnabled(DragEventArgs args, GridViewCell targetCell)
        {
            // A pointer outside any cell is still reported to the model, with a null row and
            // column, so the model can set the effect for empty space.
            if (targetCell == null)
            {
                TableModel.OnDragMove(args, this, null, null);
            }
            else
            {
                TableModel.OnDragMove(args, this, GetRowFromIndex(targetCell.StartRowIndex), GetColumnFromIndex(targetCell.StartColumnIndex));
            }
        }

        /// <summary>
        /// Sub View class can override this method to disable drop
        /// </summary>
        /// <param name="args"></param>
        /// <param name="targetCell"></param>
        protected virtual void OnDrop(DragEventArgs args, GridViewCell targetCell)
        {
            // Dropping outside a cell is refused without asking the model.
            if (targetCell == null)
            {
                args.Effect = DragDropEffects.None;
                return;
            }

            TableModel.OnDragDrop(args, this, GetRowFromIndex(targetCell.StartRowIndex), GetColumnFromIndex(targetCell.StartColumnIndex));
        }

        private void _tableControl_DragEnter(object sender, DragEventArgs args)
        {
            TableModel model = TableModel;
            if (model != null)
            {
                Point point = _tableControl.PointToClient(args.GlobalLocation);

                GridViewCell cell = _tableControl.GetCellAtPoint(point);
                // Entering over empty grid space is refused before the model is asked.
                if (cell == null)
                {
                    args.Effect = DragDropEffects.None;
                    return;
                }

                // The model's return value decides; a refusal sets the effect to None.
                if (!model.OnDragEnter(args, this, GetRowFromIndex(cell.StartRowIndex), GetColumnFromIndex(cell.StartColumnIndex)))
                {
                    args.Effect = DragDropEffects.None;
                    return;
                }
            }
            else
            {
                args.Effect = DragDropEffects.None;
            }
        }
        #endregion
        #region context menu
        /// <summary>
        /// Shows the general context menu unless the click is on the corner cell. The MouseUp
        /// handler covers the corner cell with a left click.
        /// </summary>
        private void _tableControl_BeforeShowContextMenu(object sender, GridViewContextMenuEventArgs args)
        {
            if (_showContextMenu)
            {
                GridViewCell cell = _tableControl.GetCellAtPoint(args.Location);
                // The menu is suppressed only when both start indexes are negative, which is the
                // corner cell; a null cell still shows the menu.
                if ((cell == null || cell.StartRowIndex >= 0 || cell.StartColumnIndex >= 0))
                {
                    ShowContextMenu(_tableControl);
                }
            }
        }
        #endregion
        #region cell edit
        /// <summary>
        /// Null values and edits that the grid already cancelled pass through unchanged. Otherwise
        /// the grid's edit is cancelled whenever AfterCellEdit reports that nothing was modified,
        /// so the grid does not keep text the model rejected.
        /// </summary>
        private void _tableControl_AfterCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            if (args.Value == null)
            {
                return;
            }
            if (args.CancelEdit)
            {
                return;
            }

            args.CancelEdit = !AfterCellEdit(sender, args);
        }

        /// <summary>
        /// Update table model with the new changed value. 
        /// In cell edit event handler
        /// Copy clip board event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns>True if the model was modified</returns>
        protected internal virtual bool AfterCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            // Turns the typed or pasted text into a matrix and walks it from the focused cell.
            // Each position is validated against its widget, consecutive matrix rows that map to
            // consecutive model rows are grouped into blocks, and each block is committed through
            // CommitValuesToModel inside a "Table Edit" operation.
            GridViewCell invokingCell = args.Cell;
            object value = args.Value;

            // A proxy cell is redirected to the cell that actually holds its value, so the edit
            // lands on the real target.
            invokingCell = ViewHelper.GetTargetCell(invokingCell); // maybe modify a widget from attached cell

            // A read-only target makes the whole edit a no-op.
            if (invokingCell.ReadOnly)
            {
                // can't modify read only cell
                return false;
            }

            // A string that ViewHelper recognises as a cell matrix becomes a two-dimensional
            // array. Anything else becomes a 1×1 array, so the rest of the method handles single
            // edits and pastes the same way.
            string newVal = OptionsHelper.ConvertInputObjectToString(value);
            object[,] values = null;
            if (ViewHelper.IsCellMatrix(newVal))
            {
                // we have cell matrix
                values = ViewHelper.ParseCellMatrix(newVal);
            }
            else
            {
                values = new object[1, 1];
                values[0, 0] = newVal;
            }

            // With one value, the edit starts at the invoking cell even when several cells are
            // selected. With several values and several selected cells, it starts at the first
            // selected cell.
            GridViewCell cellWithFocus = invokingCell;
            if (_tableControl.SelectedCells.Count > 1 && values.Length > 1)
            {
                // we only allow select multiple cells to paste a single value. When we do paste multiple values, we want the first cell to be focused
                // the focused cell will be used to determine where to paste to.
                cellWithFocus = _tableControl.SelectedCells[0];
            }

            int startRow = cellWithFocus.StartRowIndex;
            int startCol = cellWithFocus.StartColumnIndex;

            // The first dimension counts matrix rows and the second counts columns; a 2×3 paste
            // gives rowCount 2 and colCount 3.
            int rowCount = values.GetLength(0);
            int colCount = values.GetLength(1);

            // A merged cell spans several matrix positions. Recording each processed cell means
            // only its first position is written; the others are set to null.
            Set<GridViewCell> processedCells = new Set<GridViewCell>();
            int cellsToProcessCount = 0;

            // After a matrix row has been processed in the "new data" row, this turns true. All
            // later matrix rows then skip the grid and are validated against the widgets cached
            // from that row, which is how a paste with more rows than the grid has can append
            // rows.
            bool beyondNewDataRow = false;
            // Keyed by grid column index; filled only while a "new data" row is processed.
            Dictionary<int, WidgetBase> newDataWidgets = new Dictionary<int, WidgetBase>();

            /* 
             * we want to submit cells of one model row as a whole.
             * cellsToProcessCount records the total number of cells to submit
             * startBlockCell is the cell in the block with minimum column index and blockStartInModel is the model row index it maps
             * startBlockRow is the logical row in the value matrix the block starts
             * blockEndInModel is the number of cells in the block
             */
            int blockStartInValue = -1;
            // Worked example: matrix rows map to model rows 4, 5 and 7. Row 0 starts a block with
            // start 4 and end 5. Row 1 (model 5) matches the end, which becomes 6. Row 2 (model 7)
            // does not match, so a block of 6 − 4 = 2 value rows starting at value row 0 is
            // committed, and a new block starts at model row 7.
            int blockStartInModel = -1;
            int blockEndInModel = -1;
            GridViewCell startBlockCell = null;

            // Each commit is written as CommitValuesToModel(...) || hasModified, with the call
            // first, so every block is committed even after an earlier block has already set this
            // flag.
            bool hasModified = false;

            // Runs as the body of the "Table Edit" operation. It reads and updates the locals
            // above, and the outer method's return value reads hasModified as this body left it.
            void CommitEditedValues()
            {
                try
                {
                    // One bit per matrix position, at index i * colCount + j; in a 2×3 matrix,
                    // position (1,2) is bit 5. A bit is set only when that position's value was
                    // accepted for commit.
                    BitArray modifableInput = new BitArray(rowCount * colCount, false);
                    for (int i = 0; i < rowCount; i++)
                    {
                        bool newDataRow = false;
                        int modelRow = -1;
                        for (int j = 0; j < colCount; j++)
                        {
                            // Positions inside the grid are handled against real cells until a
                            // "new data" row has been passed. Positions beyond the grid's edge go
                            // to the cached-widget branch below.
                            if (!beyondNewDataRow && startRow + i < _tableControl.RowCount && startCol + j < _tableControl.ColumnCount)
                            {
                                // current value is contained in the table view
                                GridViewCell cell = _tableControl.Cells[startRow + i, startCol + j];
                                // skip merged cell
                                if (processedCells.Contains(cell))
                                {
                                    values[i, j] = null;
                                    continue;
                                }
                                // Marking the cell before it is processed makes later positions
                                // covered by the same merged cell take the null path above.
                                processedCells.Add(cell);

                                // process cell
                                if (modelRow == -1)
                                {
                                    // The model row is resolved once per matrix row, from its
                                    // first processed cell. An inserted group row gives -1, which
                                    // never counts as a "new data" row and never starts a block of
                                    // its own.
                                    modelRow = AdjustRowIndex(cell);
                                }

                                // determine if the cell resides in a new data row
                                if (modelRow >= 0)
                                {
                                    if (startBlockCell == null)
                                    {
                                        startBlockCell = cell;
                                    }
                                    // A "new data" row is one whose model row has the DataEntry
                                    // style. Everything edited there is cached and triggers
                                    // beyondNewDataRow after the matrix row ends.
                                    newDataRow = _rows[modelRow].Style == Row.RowStyle.DataEntry;
                                }

                                if (newDataRow)
                                {
                                    // we need to cache the widget because when the row gets added to the table model, 
                                    // the corresponding gridview will be update and the old widget may be replaced
                                    newDataWidgets[startCol + j] = cell.Tag as WidgetBase;
                                }

                                // check read only
                                // for a paste action, the focused cell may be readonly but still want to be cut
                                bool readOnly = cell.ReadOnly;
                                // A read-only cell is still written when it is not the first
                                // matrix position, or when the invoking cell hosts an action
                                // widget, provided it is not in a header row. For example, in a
                                // 2×2 paste started on an editable cell, a read-only cell at (0,1)
                                // is treated as writable, while a read-only cell at (0,0) is
                                // rejected.
                                if (readOnly)
                                {
                                    if (i > 0 || j > 0 || invokingCell.Tag is IActionWidget)
                                    {
                                        if (modelRow < 0 || _rows[modelRow].Style != Row.RowStyle.HeaderRow)
                                        {
                                            readOnly = false;
                                        }
                                    }
                                }

                                string cellValue = values[i, j] as string;
                                // Rejected and unchanged positions are not dropped. They are
                                // wrapped in ExceptionalCellEdit objects that keep the attempted
                                // value and the current text, so the block keeps its shape when it
                                // is passed to the model.
                                if (readOnly)
                                {
                                    values[i, j] = new ExceptionalCellEdit(ExceptionalCellEdit.ExceptionType.CellReadonly, cellValue, cell.Text);
                                }
                                else if ((!(cell is GridViewTextCell) && cell.Text == cellValue)
                                    || (cell is GridViewTextCell && (cell as GridViewTextCell).EditText == cellValue))
                                {
                                    // not changed
                                    values[i, j] = new ExceptionalCellEdit(ExceptionalCellEdit.ExceptionType.SameValue, cellValue, cell.Text);
                                }
                                else
                                {
                                    ValidationException ex;
                                    // Validation may rewrite cellValue into the widget's stored
                                    // form through GetValueFromDisplay, and the rewritten value is
                                    // the one committed.
                                    if (!IsNewValueAcceptable(cell, ref cellValue, out ex))
                                    {
                                        // A thrown validation error is shown to the user and ends
                                        // the whole commit. Blocks already committed stay
                                        // committed, and later blocks are not processed.
                                        if (ex != null)
                                        {
                                            if (OptionsHelper.ShowDevelopmentOptions)
                                            {
                                                // let some internal user know the deatails for development
                                                UIManager.Instance.PublishException(ex, "Table Edit", ex.Message);
                                            }
                                            else
                                            {
                                                MessageBox.Show(Workspace.FrameWindow.Window, ex.Message, "Melmedex Workbench", MessageBoxType.Warning, MessageBoxButtons.OK);
                                            }
                                            return;
                                        }
                                        // A value rejected without an exception is only marked
                                        // SpecValidationFailed, and processing continues with the
                                        // next position.
                                        values[i, j] = new ExceptionalCellEdit(ExceptionalCellEdit.ExceptionType.SpecValidationFailed, values[i, j] as string, cell.Text);
                                    }
                                    else
                                    {
                                        values[i, j] = cellValue;
                                        // Only accepted positions count towards
                                        // cellsToProcessCount, which decides whether a finished
                                        // block is sent to the model at all.
                                        modifableInput.Set(i * colCount + j, true);
                                        cellsToProcessCount++;
                                    }
                                }

                                // Block bookkeeping happens only at column 0. A matrix row whose
                                // first position was skipped as a merged duplicate therefore does
                                // not start or extend a block.
                                if (j == 0) // for the first column, reset the block start data
                                {
                                    if (blockStartInModel == -1)
                                    {
                                        // only the first time it goes here
                                        blockStartInModel = modelRow;
                                        blockEndInModel = modelRow + 1;
                                        startBlockCell = cell;
                                        blockStartInValue = i;
                                    }
                                    else if (modelRow != blockEndInModel)
                                    {
                                        // starts a new data block
                                        if (cellsToProcessCount > 0)
                                        {
                                            // The slice starts at the block's first value row and
                                            // spans as many value rows as model rows in the block;
                                            // the final block below passes -1 instead of a count.
                                            object[,] block = ViewHelper.RetrieveInputSlice(values, blockStartInValue, blockEndInModel - blockStartInModel);
                                            hasModified = CommitValuesToModel(startBlockCell, block) || hasModified;
                                        }

                                        blockStartInModel = modelRow;
                                        blockEndInModel = modelRow + 1;
                                        startBlockCell = cell;
                                        blockStartInValue = i;
                                        // The new block starts with a count of one, for the
                                        // position being processed now.
                                        cellsToProcessCount = 1;
                                    }
                                    else
                                    {
                                        // A model row directly after the current block end extends
                                        // the block by one row.
                                        blockEndInModel++;
                                    }
                                }
                            }
                            else
                            {
                                // validate against cached newDataWidgets
                                string cellValue = values[i, j] as string;
                                // Positions beyond the grid are checked only when a widget was
                                // cached for their column. Columns without a cached widget are
                                // accepted unchanged, and a thrown error is shown but does not end
                                // the commit here.
                                ValidationException ex;
                                if (newDataWidgets.ContainsKey(startCol + j) && !IsNewValueAcceptable(newDataWidgets[startCol + j], ref cellValue, out ex))
                                {
                                    if (ex != null)
                                    {
                                        if (OptionsHelper.ShowDevelopmentOptions)
                                        {
                                            // let some internal user know the deatails for development
                                            UIManager.Instance.PublishException(ex, "Table Edit", ex.Message);
                                        }
                                        else
                                        {
                                            MessageBox.Show(Workspace.FrameWindow.Window, ex.Message, "Melmedex Workbench", MessageBoxType.Warning, MessageBoxButtons.OK);
                                        }
                                    }
                                    // There is no cell at this position, so the current text
                                    // recorded alongside the rejected value is empty.
                                    values[i, j] = new ExceptionalCellEdit(ExceptionalCellEdit.ExceptionType.SpecValidationFailed, values[i, j] as string, string.Empty);
                                }
                                else
                                {
                                    // Accepted values beyond the grid are committed as given;
                                    // there is no real cell to compare against.
                                    values[i, j] = cellValue;
                                    modifableInput.Set(i * colCount + j, true);
                                    cellsToProcessCount++;
                                }
                            }
                        }

                        // The flag is raised only after the whole matrix row is processed, so
                        // every column of the "new data" row itself still goes through the in-grid
                        // branch.
                        if (newDataRow)
                        {
                            beyondNewDataRow = true;
                            newDataRow = false;
                        }
                    }

                    // commit the last block
                    if (blockStartInModel != -1 && cellsToProcessCount > 0)
                    {
                        // Commits the block still open after the loop. The -1 length takes every
                        // remaining value row from the block start.
                        object[,] block = ViewHelper.RetrieveInputSlice(values, blockStartInValue, -1);
                        hasModified = CommitValuesToModel(startBlockCell, block) || hasModified;

                        // When the edited cell starts the final block and the model changed
                        // something, the grid's pending value is replaced by the cell's text after
                        // the commit, so the grid shows the model's version, such as a
                        // unit-converted value.
                        if (hasModified && args.Cell == startBlockCell)
                        {
                            // cell value to be committed is changed by table model
                            args.Value = startBlockCell.Text;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Unexpected exceptions are reported and not rethrown, so the caller still
                    // gets whatever hasModified holds at that point.
                    UIManager.Instance.SignalUnexpectedException(e);
                }
            };
            InvokeOperation("Table Edit", CommitEditedValues);
            // A read-only focus cell makes the result false even after a successful commit, which
            // makes the grid cancel its own pending edit of that cell.
            return (!cellWithFocus.ReadOnly && hasModified);
        }

        /// <summary>
        /// Calls in AfterCellEdit to actually update the model.
        /// </summary>
        /// <param name="cell">starting cell of the value block</param>
        /// <param name="values">values to commit</param>
        /// <returns>true if anyone change the value</returns>
        protected bool CommitValuesToModel(GridViewCell cell, object[,] values)
        {
            // Commits one block whose top-left position is the given cell. It returns false when
            // the model rejects the values, when the block holds only exceptional values, or when
            // the model's setter fails.
            Row row = GetRowFromIndex(cell.StartRowIndex);
            Column column = GetColumnFromIndex(cell.StartColumnIndex);
            // The model may reject the whole block before any values are converted.
            if (!TableModel.ValidateNewValue(row, column, values))
            {
                return false;
            }

            // This model option decides whether a range is addressed by one Row/Column pair per
            // position, which allows rows that do not exist yet, or by a start row and column plus
            // a string matrix.
            bool usingRowReferenceInsteadOfIndex = (TableModel.Options & TableModelOptions.toSetRangeValueUsingRowReferenceInsteadOfIndex) == TableModelOptions.toSetRangeValueUsingRowReferenceInsteadOfIndex;
            string[,] vals = new string[values.GetLength(0), values.GetLength(1)];
            List<CellInsertionValue> cellValues = new List<CellInsertionValue>();
            // Clearing per block means GetRowFromIndexWithReference hands out the same Row object
            // for a beyond-grid row index only within this block.
            _potentialNewRows.Clear();

            // Stays false when every position in the block is an ExceptionalCellEdit, which means
            // nothing new is committed.
            bool containsString = false; // data block may be ExceptionalCellEdit only
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    ExceptionalCellEdit exceptionalValue = values[i, j] as ExceptionalCellEdit;
                    if (exceptionalValue != null)
                    {
                        // An exceptional position still fills its slot with its ValueToCommit, so
                        // the block sent to the model stays rectangular.
                        vals[i, j] = exceptionalValue.ValueToCommit;
                        if (usingRowReferenceInsteadOfIndex)
                        {
                            cellValues.Add(GetCellInsertionValue(cell.StartRowIndex + i, cell.StartColumnIndex + j, exceptionalValue.ValueToCommit));
                        }
                    }
                    else if (values[i, j] == null || values[i, j] is string)
                    {
                        // Null entries, such as skipped merged positions, count as strings too, so
                        // a block of merged duplicates still reaches the model.
                        vals[i, j] = values[i, j] as string;
                        if (usingRowReferenceInsteadOfIndex)
                        {
                            cellValues.Add(GetCellInsertionValue(cell.StartRowIndex + i, cell.StartColumnIndex + j, values[i, j] as string));
                        }
                        containsString = true;
                    }
                }
            }

            if (!containsString)
            {
                return false;
            }

            bool succeeded = false;
            // Any block larger than one cell goes through SetRangeValue; a single position uses
            // SetCellValue.
            if (values.GetLength(0) > 1 || values.GetLength(1) > 1)
            {
                if (usingRowReferenceInsteadOfIndex)
                {
                    succeeded = TableModel.SetRangeValue(cellValues);
                }
                else
                {
                    succeeded = TableModel.SetRangeValue(row, column, vals);
                }
            }
            else
            {
                succeeded = TableModel.SetCellValue(row, column, vals[0, 0]);
            }

            // After a successful commit, a cell still attached to a grid has its widgets updated
            // with the committed values. Its tree path is then updated in case the group-by column
            // changed.
            if (succeeded && cell.ParentGridView != null)
            {
                UpdateGridViewCell(cell, values);

                UpdateRowByPath(cell, vals);
            }

            return succeeded;
        }

        /// <summary>
        /// Builds one position of a row-referenced range. A row or column lookup that throws
        /// ArgumentOutOfRangeException produces an object with index -1 instead of failing the
        /// paste.
        /// </summary>
        private CellInsertionValue GetCellInsertionValue(int rowIndex, int columnIndex, string value)
        {
            Row row;
            try
            {
                // Rows beyond the grid come back as reusable Row objects from _potentialNewRows,
                // so every column of one new pasted row shares a single Row.
                row = GetRowFromIndexWithReference(rowIndex);
            }
            catch (ArgumentOutOfRangeException)
            {
                row = new Row(-1);
            }

            Column column;
            try
            {
                column = GetColumnFromIndex(columnIndex);
            }
            catch (ArgumentOutOfRangeException)
            {
                column = new Column(-1);
            }

            return new CellInsertionValue(row, column, value);
        }

        /// <summary>
        /// Reports slider movement to the model as a string, through OnCellValueChanging; it does
        /// not go through AfterCellEdit.
        /// </summary>
        internal void _tableControl_SliderValueChanged(object sender, GridViewSliderCellValueChangedEventArgs args)
        {
            GridViewSliderCell cell = sender as GridViewSliderCell;
            if (cell == null)
            {
                return;
            }

            TableModel model = TableModel;
            if (model != null)
            {
                model.OnCellValueChanging(GetRowFromIndex(cell.StartRowIndex), GetColumnFromIndex(cell.StartColumnIndex), args.CurrentValue.ToString());
            }
        }

        /// <summary>
        /// Determines if the new value is acceptable. 
        /// If new value is valid, it may be converted (unit conversion) into new value format.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="newVal"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        private bool IsNewValueAcceptable(GridViewCell cell, ref string newVal, out ValidationException ex)
        {
            // A cell whose Tag is not a WidgetBase passes a null widget, which the overload below
            // accepts without change.
            return IsNewValueAcceptable(cell.Tag as WidgetBase, ref newVal, out ex);
        }

        /// <summary>
        /// Returns true and leaves the value untouched when there is no widget or no spec.
        /// Otherwise the widget's CanAccept decides, and an accepted value is converted from its
        /// displayed form.
        /// </summary>
        private bool IsNewValueAcceptable(WidgetBase widget, ref string newVal, out ValidationException ex)
        {
            bool succeeded = true;
            ex = null;
            if (widget != null && widget.Spec != null)
            {
                // A read-only spec on an editable cell skips validation; the value is accepted
                // unchanged after a console message.
                if (widget.Spec.IsReadOnly)
                {
                    Console.WriteLine("Editable cell with readonly spec encountered. Skipping validation");
                }
                else
                {
                    try
                    {
                        succeeded = widget.CanAccept(widget.Spec, newVal);
                        if (succeeded)
                        {
                            // The conversion runs only after acceptance, so a rejected value is
                            // never converted.
                            newVal = widget.GetValueFromDisplay(newVal);
                        }
                    }
                    catch (ValidationException e)
                    {
                        // Only ValidationException is captured into the out parameter; other
                        // exceptions propagate to the caller.
                        ex = e;
                        succeeded = false;
                    }
                }
            }
            return succeeded;
        }
        #endregion

        #region Zoom
        internal double ZoomScale
        {
            get { return _zoomXScale; }
        }

        /// <summary>
        /// Zoom steps multiply, so _zoomXScale holds the total zoom since the last reset; two steps
        /// of 1.25 give 1.5625. Steps taken while no model is set are not recorded.
        /// </summary>
        void _tableControl_Zoomed(object sender, ZoomedEventArgs args)
        {
            if (TableModel != null)
            {
                _zoomXScale *= args.CurrentXScale;
            }
        }

        /// <summary>
        /// Reset zoom to 1.
        /// </summary>
        internal void ResetZoom()
        {
            // Zooming by the reciprocal undoes the total in one step, for example 1 / 1.5625 =
            // 0.64, which brings the grid back to a scale of 1.
            _tableControl.Zoom(1 / _zoomXScale);
            _zoomXScale = 1;
        }
        #endregion
        #endregion // GridView Event Handlers


        #region Helpers for conversion
        /// <summary>
        /// Maps model coordinates to grid coordinates and returns the grid cell there. Any
        /// exception, such as an index out of range, gives null.
        /// </summary>
        public GridViewCell GetGridCellByModelCoord(int rowIndex, int colIndex)
        {
            try
            {
                return _tableControl.Cells[GetGridRowFromModelRow(rowIndex), GetGridColumnFromModelColumn(colIndex)];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the grid view row index of a model row.
        /// </summary>
        /// <param name="rowIndexInModel"></param>
        /// <returns></returns>
        protected int GetGridRowFromModelRow(int rowIndexInModel)
        {
            // in case there's sorting, get row number in unsorted table
            int sortedRowIndex = rowIndexInModel;
            // Worked example: model row 2 is shown at sorted position 5, and group rows sit at
            // grid rows 0 and 4. The sorted position 5 is then moved down by the two group rows
            // above it, giving grid row 7.
            if (IsSortApplied && _sortedIndexes.ContainsKey(rowIndexInModel))
            {
                sortedRowIndex = _sortedIndexes[rowIndexInModel].sortedIndex;
            }

            int gridRowIndex = sortedRowIndex;
            if (_groups != null && _groups.Count > 0)
            {
                // Counts the group rows that sit above a data row at this sorted position; see
                // NumPreceedingGroupsUsingModelIndex.
                gridRowIndex += NumPreceedingGroupsUsingModelIndex(sortedRowIndex);
            }

            return gridRowIndex;
        }

        /// <summary>
        /// Gets the grid view index wrt model index.
        /// </summary>
        /// <param name="colIndexInModel"></param>
        /// <returns></returns>
        protected int GetGridColumnFromModelColumn(int colIndexInModel)
        {
            // Columns are never reordered or inserted, so grid and model column indexes are the
            // same.
            return colIndexInModel;
        }

        /// <summary>
        /// Replaces a row or column header cell with the model Row or Column it stands for, so the
        /// clipboard logic in the base class sees model objects; other sources pass through
        /// unchanged.
        /// </summary>
        private object CheckForTableHeader(object source)
        {
            // row/column header
            if (source is GridViewRowHeaderCell)
            {
                source = GetRowFromIndex((source as GridViewRowHeaderCell).StartRowIndex);
            }
            else if (source is GridViewColumnHeaderCell)
            {
                source = GetColumnFromIndex((source as GridViewColumnHeaderCell).StartColumnIndex);
            }

            return source;
        }

        /// <summary>
        /// Gets the row associated with the grid row index.
        /// </summary>
        /// <param name="gridRowIndex"></param>
        /// <returns></returns>
        protected Row GetRowFromIndex(int gridRowIndex)
        {
            // Negative indexes and indexes above RowCount give a Row with index -1 and do not
            // throw.
            if (gridRowIndex < 0 || gridRowIndex > _tableControl.RowCount)
            {
                return new Row(-1);
            }

            // An inserted group row has no model row, so it also gives a Row with index -1.
            if (IsInsertedGroupRow(gridRowIndex))
            {
                return new Row(-1);
            }

            // Converts to a model index, removing group rows and sort order, before _rows is
            // indexed.
            int modelRow = AdjustRowIndex(gridRowIndex);
            return _rows[modelRow];
        }

        /// <summary>
        /// Returns existing row or a potential new row (when new data row be added to the table model). 
        /// The new row is guaranteed to be reused if another row with greater index is requested before the row is processed.
        /// </summary>
        /// <param name="gridRowIndex"></param>
        /// <returns></returns>
        protected Row GetRowFromIndexWithReference(int gridRowIndex)
        {
            // Rows beyond the last grid row are created once per grid index and then reused.
            // Pasting three rows starting at grid row 9 of a 10-row grid therefore yields Row(10)
            // and Row(11), each shared by every column of its row until the next block clears the
            // map.
            if (gridRowIndex < 0 || gridRowIndex > _tableControl.RowCount - 1)
            {
                if (!_potentialNewRows.ContainsKey(gridRowIndex))
                {
                    _potentialNewRows.Add(gridRowIndex, new Row(gridRowIndex));
                }
                return _potentialNewRows[gridRowIndex];
            }

            if (IsInsertedGroupRow(gridRowIndex))
            {
                return new Row(-1);
            }

            // Existing rows resolve the same way as in GetRowFromIndex.
            int modelRow = AdjustRowIndex(gridRowIndex);
            return _rows[modelRow];
        }

        /// <summary>
        /// Gets the Column associated with the grid column index. 
        /// </summary>
        protected internal Column GetColumnFromIndex(int gridColumnIndex)
        {
            // Builds a new Column each time, not the one in _columns, carrying the grid column's
            // Tag and header text. A negative (header) index yields a bare Column.
            Column column = new Column(gridColumnIndex);
            if (gridColumnIndex >= 0)
            {
                GridViewColumn gridColumn = _tableControl.Columns[gridColumnIndex];
                column.Tag = gridColumn.Tag;
                column.Header = gridColumn.Text;
            }

            return column;
        }

        /// <summary>
        /// Gets the model row index based on the cell's grid row index.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        internal int AdjustRowIndex(GridViewCell cell)
        {
            return AdjustRowIndex(cell.StartRowIndex);
        }

        /// <summary>
        /// Gets the model index using the grid view index. It returns -1 if gridViewIndex row is a group row.
        /// </summary>
        /// <param name="gridRowIndex"></param>
        /// <returns></returns>
        internal int AdjustRowIndex(int gridRowIndex)
        {
            // Converts a grid row index to a model row index. Header indexes (negative) pass
            // through, an inserted group row gives -1, and other rows lose the group rows above
            // them and are then mapped back through the sort order.
            if (gridRowIndex < 0)
            {
                return gridRowIndex;
            }

            if (IsInsertedGroupRow(gridRowIndex))
            {
                // it is a group row
                return -1;
            }

            // adjust index for preceeded group rows
            int modelRow = gridRowIndex - NumPreceedingGroups(gridRowIndex);

            // Worked example: with group rows at grid 0 and 4, grid row 6 becomes 6 − 2 = 4. An
            // index past the end of _rows is returned without the sort mapping.
            if (modelRow > _rows.Count)
            {
                return modelRow;
            }

            if (IsSortApplied)
            {
                // GetUnsortedRow maps a displayed position back to the model row shown there, and
                // returns the position itself when no mapping exists.
                modelRow = GetUnsortedRow(modelRow);
            }

            return modelRow;
        }

        /// <summary>
        /// Gets the model column index based on the grid view column index.
        /// </summary>
        /// <param name="gridColIndex"></param>
        /// <returns></returns>
        internal int AdjustColumnIndex(int gridColIndex)
        {
            return gridColIndex;
        }

        /// <summary>
        /// Scans every grid row until one converts back to the given model row, so each call costs
        /// one AdjustRowIndex per row until a match. It returns -1 when the row is not shown.
        /// </summary>
        internal int GetViewRowIndex(int tableRowIndex)
        {
            if (tableRowIndex < 0)
            {
                return tableRowIndex;
            }

            for (int i = 0; i < GridView.RowCount; i++)
            {
                if (AdjustRowIndex(i) == tableRowIndex)
                {
                    return i;
                }
            }

            return -1;
        }

        internal static string GetColumnLabel(int colIndex)
        {
            // The label comes entirely from IDManager's index-to-letters conversion.
            return IDManager.GetAlphabeticLabelFromIndex(colIndex);
        }
        #endregion // helpers for converstion

        #region GridView event handlers
        #region selection
        ///<summary>
        /// Table Selection only take effect after an update.
        ///</summary>
        private GridViewSelectedCellsChangedEventArgs _selectedCellChangedArgs;

        /// <summary>
        /// While a refresh is running, only the latest selection change is kept in
        /// _selectedCellChangedArgs; earlier ones are dropped. The DuringRefresh setter replays it
        /// when the refresh ends.
        /// </summary>
        internal void _tableControl_SelectedCellsChanged(object sender, GridViewSelectedCellsChangedEventArgs args)
        {
            if (DuringRefresh)
            {
                _selectedCellChangedArgs = args;
                return;
            }
            // Outside a refresh, the change is processed at once.
            GridViewSelectedCellsChanged(sender, args.SelectedCells);
        }

        private void SelectedCellChangedAfterUpdate()
        {
            if (_selectedCellChangedArgs != null)
            {
                // The deferred change is replayed with afterRefresh set, so it runs directly
                // instead of as a new operation, and the stored args are then cleared so the
                // replay happens only once.
                GridViewSelectedCellsChanged(this, _selectedCellChangedArgs.SelectedCells, true);
                _selectedCellChangedArgs = null;
            }
        }

        internal void GridViewSelectedCellsChanged(object sender, GridView.SelectedGridViewCellCollection selectedCells, bool afterRefresh=false)
        {
            if (afterRefresh)
            {
                DoSelectedCellChanged(sender, selectedCells);
            }
            else
            {
                void ChangeSelectedCells() { DoSelectedCellChanged(sender, selectedCells); };
                // Runs as the "TableView.SelectionChanged" operation. AboutToInvokeOperation
                // excludes that name, so a selection change does not end an edit in progress.
                InvokeOperation("TableView.SelectionChanged", ChangeSelectedCells, false);
            }
            
        }

        /// <summary>
        /// Converts the selected cells into table coordinates and into the objects behind them.
        /// Those objects are sorted into data references, data-container references and other
        /// objects, and all of them are published as the view's selection.
        /// </summary>
        protected virtual void DoSelectedCellChanged(object sender,GridView.SelectedGridViewCellCollection selectedCells)
        {
            try
            {
                List<TableModel.Coordinate> coordinates = new List<TableModel.Coordinate>();
                HashSet<DataReference> dataRefs = new HashSet<DataReference>();
                HashSet<DataContainerReference> dcRefs = new HashSet<DataContainerReference>();
                HashSet<object> nonDataRefs = new HashSet<object>();
                foreach (GridViewCell cell in selectedCells)
                {
                    // Header cells keep their negative index, and group rows give -1, in the
                    // coordinate's model-row part.
                    int row = AdjustRowIndex(cell);
                    Row tableRow = new Row(row);
                    coordinates.Add(new TableModel.Coordinate(row, cell.StartColumnIndex, cell.StartRowIndex, cell.StartColumnIndex, this));

                    if (cell.Tag is WidgetBase && (cell.Tag as WidgetBase).Tag != null)
                    {
                        bool wrapperChanges = false;
                        // As with dragging, the model may swap the widget's wrapper object, and
                        // the widget's Tag is then updated.
                        object tag = TableModel.GetSelectedObject(tableRow, new Column(cell.StartColumnIndex), (cell.Tag as WidgetBase).Tag, out wrapperChanges);
                        if (wrapperChanges)
                        {
                            (cell.Tag as WidgetBase).Tag = tag;
                        }

                        List<object> selectedObjects = new List<object>();
                        // A TagBag contributes each of its values as a separate selected object.
                        if (tag is TagBag)
                        {
                            selectedObjects.AddRange((tag as TagBag).Values);
                        }
                        else
                        {
                            selectedObjects.Add(tag);
                        }

                        // Each object goes into exactly one set, checked in order: DataReference,
                        // then DataContainerReference, then any other non-null object. The hash
                        // sets drop duplicates when several cells share an object.
                        foreach (object selectedObject in selectedObjects)
                        {
                            DataReference reference = selectedObject as DataReference;
                            if (reference != null)
                            {
                                dataRefs.Add(reference);
                            }
                            else
                            {
                                DataContainerReference dcRef = selectedObject as DataContainerReference;
                                if (dcRef != null)
                                {
                                    dcRefs.Add(dcRef);
                                }
                                else
                                {
                                    if (selectedObject != null)
                                    {
                                        nonDataRefs.Add(selectedObject);
                                    }
                                }
                            }
                        }
                    }
                }

                // All four selections are set inside one selection-change transaction.
                using (SelectionChangeTransaction)
                {
                    SetSelection(nonDataRefs);
                    SetSelection(dcRefs);
                    SetSelection(dataRefs);
                    SetSelection(coordinates);
                }
                // Under this option every discrete selection is assigned twice over: first all
                // empty categories, then all non-empty ones. Every clear therefore happens before
                // any new non-empty value is assigned.
                if (OptionsHelper.EnableR12SelectionModel)
                {
                    if (dcRefs.Count == 0)
                    {// All EvtSelChange are sent in the method SetSelection, but new EvtSelChange needs to be 
                        //sent in this method, otherwise it may be blocked by OS.
                        GetDiscreteSelection<Melmedex.Core.DataModel.ProjectSystem.DataContainerReference>().Items =
                            new List<Core.DataModel.ProjectSystem.DataContainerReference>(dcRefs);
                    }
                    if (dataRefs.Count == 0)
                    {
                        GetDiscreteSelection<Melmedex.Core.DataModel.DataReference>().Items =
                            new List<Core.DataModel.DataReference>(dataRefs);
                    }
                    if (nonDataRefs.Count == 0)
                    {
                        GetDiscreteSelection<Object>().Items = new List<object>(nonDataRefs);
                    }
                    if (coordinates.Count == 0)
                    {
                        GetDiscreteSelection<TableModel.Coordinate>().Items = coordinates;
                    }

                    if (dcRefs.Count > 0)
                    {
                        GetDiscreteSelection<Melmedex.Core.DataModel.ProjectSystem.DataContainerReference>().Items =
                        new List<Core.DataModel.ProjectSystem.DataContainerReference>(dcRefs);
                    }
                    if (dataRefs.Count > 0)
                    {
                        GetDiscreteSelection<Melmedex.Core.DataModel.DataReference>().Items =
                            new List<Core.DataModel.DataReference>(dataRefs);
                    }
                    if (nonDataRefs.Count > 0)
                    {
                        GetDiscreteSelection<Object>().Items = new List<object>(nonDataRefs);
                    }
                    if (coordinates.Count > 0)
                    {
                        GetDiscreteSelection<TableModel.Coordinate>().Items = coordinates;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is published as an event and waited on, and the proxy redirection
                // below still runs.
                EventManager.FrameworkInstance.PublishAndWait(
                MessageExtractor.GetEventForException(ex, Message.Format("TablePane:Exception during Table Selection")));
            }

            // When exactly one cell is selected and it is a proxy, its target cell is selected as
            // well.
            if (selectedCells.Count == 1)
            {
                GridViewCell target = ViewHelper.GetTargetCell(selectedCells[0]); // if attached, it will select the target cell
                if (target != selectedCells[0])
                {
                    // the cell was a proxy
                    target.Select(true);
                }
            }
        }

        protected override void RefireSelectionEvent()
        {
            // Republishes the grid's current selection through the normal path, as a new
            // operation.
            GridViewSelectedCellsChanged(null, _tableControl.SelectedCells, false);
        }
        #endregion

        #region clipboard
        protected void _tableControl_CopyRequested(object sender, GridViewCopyRequestedEventArgs args)
        {
            Melmedex.UI.Toolkit.DataObject dataObject = new Melmedex.UI.Toolkit.DataObject();
            // OnCopy fills the data object; only a handled copy replaces the system clipboard
            // contents.
            args.Handled = OnCopy(this, dataObject, false);
            if (args.Handled)
            {
                Toolkit.Clipboard.SetDataObject(dataObject);
            }
        }

        protected void _tableControl_PasteRequested(object sender, GridViewPasteRequestedEventArgs args)
        {
            // OnPaste also returns true when pasting is not supported or is disabled, so those
            // requests are marked handled without any paste.
            if (OnPaste(this, Toolkit.Clipboard.GetDataObject()))
            {
                args.Handled = true;
            }
        }
        #endregion
        #endregion

        #endregion // event handlers

        #region View members
        protected internal override ClipboardOption GetCopyOption(object source, out string text)
        {
            // Header sources become model rows or columns before the base class decides the
            // option.
            source = CheckForTableHeader(source);
            switch (base.GetCopyOption(source, out text))
            {
                case ClipboardOption.NotSupported:
                    return ClipboardOption.NotSupported;

                case ClipboardOption.Disabled:
                    return ClipboardOption.Disabled;

                case ClipboardOption.DefaultFormat:
                    // The default format is offered only when something is selected. A single
                    // selected cell whose target has empty text counts as no selection, and in
                    // either case NotSupported is returned.
                    bool hasSelection = GridView.SelectedCells.Count > 0;
                    if (GridView.SelectedCells.Count == 1 && string.IsNullOrEmpty(ViewHelper.GetTargetCell(GridView.SelectedCells[0]).Text))
                    {
                        hasSelection = false;
                    }

                    if (!hasSelection)
                    {
                        return ClipboardOption.NotSupported;
                    }

                    return ClipboardOption.DefaultFormat;

                case ClipboardOption.UserDefinedOnly:
                    return ClipboardOption.UserDefinedOnly;

                case ClipboardOption.UserDefinedAndDefault:
                    return ClipboardOption.UserDefinedAndDefault;
            }

            // Any value not listed above also yields NotSupported.
            return ClipboardOption.NotSupported;
        }

        protected override object GetClipboardOperationTarget()
        {
            // The clipboard operation targets the model coordinates of the current selection.
            return ViewHelper.ExtractSelectedCoordinates(this, null);
        }

        protected internal override bool CopyDefaultContents(Melmedex.UI.Toolkit.DataObject dataObj, bool isCut)
        {
            bool isInputSliceConsecutive;
            // The selected cells are laid out as a matrix and written as plain text; this method
            // reports success in every case.
            string buff = ViewHelper.CopyPlainText(ViewHelper.ConstructCellMatrixForCopy(_tableControl, GridView.SelectedCells.SelectedCellArray(), out isInputSliceConsecutive));
            dataObj.SetText(buff);
            return true;
        }
        protected internal override ClipboardOption GetCutOption(object source, out string text)
        {
            source = CheckForTableHeader(source);
            // A cut needs a copyable selection and is refused in the default format as soon as any
            // selected cell is read-only.
            ClipboardOption option = GetCopyOption(source, out text);
            if (option == ClipboardOption.DefaultFormat)
            {
                foreach (GridViewCell cell in GridView.SelectedCells)
                {
                    if (cell.ReadOnly)
                    {
                        return ClipboardOption.NotSupported;
                    }
                }
            }

            return option;
        }
        protected internal override ClipboardOption GetPasteOption(object source, out string text)
        {
            source = CheckForTableHeader(source);

            // The default format is reduced when the first selected cell's target is read-only
            // (NotSupported), or when the clipboard holds no text (Disabled).
            ClipboardOption option = base.GetPasteOption(source, out text);
            if (option == ClipboardOption.DefaultFormat && GridView.SelectedCells.Count > 0)
            {
                if (ViewHelper.GetTargetCell(GridView.SelectedCells[0]).ReadOnly)
                {
                    option = ClipboardOption.NotSupported;
                }
                else
                {
                    try
                    {
                        // Reading the clipboard can throw ExternalException. That case is logged
                        // and treated as Disabled rather than being raised to the caller.
                        if (!Toolkit.Clipboard.GetDataObject().ContainsText())
                        {
                            option = ClipboardOption.Disabled;
                        }
                    }
                    catch (ExternalException e)
                    {
                        LogService.Debug("GetPasteOption: Failed to query clipboard: {0}", e.Message);
                        option = ClipboardOption.Disabled;
                    }
                }
            }

            return option;
        }
        protected internal override bool OnPaste(object source, Melmedex.UI.Toolkit.DataObject dataObj)
        {
            source = CheckForTableHeader(source);

            string text;
            // A default-format paste is turned into an edit of the first selected cell, so it goes
            // through AfterCellEdit's matrix, validation and block logic. The text is taken from
            // the system clipboard, not from dataObj.
            switch (GetPasteOption(source, out text))
            {
                case ClipboardOption.NotSupported:
                case ClipboardOption.Disabled:
                    // Returning true marks the request handled even though nothing is pasted.
                    return true;
                case ClipboardOption.DefaultFormat:
                    if (Melmedex.UI.Toolkit.Clipboard.GetDataObject().ContainsText())
                    {
                        GridViewCellEditEventArgs args = new GridViewCellEditEventArgs(GridView.SelectedCells[0], Melmedex.UI.Toolkit.Clipboard.GetDataObject().GetText());
                        return AfterCellEdit(GridView, args);
                    }
                    break;
                case ClipboardOption.UserDefinedOnly:
                    return TableModel.PasteFromClipboard(new TableModelClipboardOperationArgs(this, source, dataObj, GetClipboardOperationTarget() as TableModel.Coordinate[], false));
                case ClipboardOption.UserDefinedAndDefault:
                    // The model's own paste is tried first, and the plain-text edit runs only when
                    // the model did not handle it and the clipboard has text.
                    if (!TableModel.PasteFromClipboard(new TableModelClipboardOperationArgs(this, source, dataObj, GetClipboardOperationTarget() as TableModel.Coordinate[], false))
                        && Melmedex.UI.Toolkit.Clipboard.GetDataObject().ContainsText())
                    {
                        GridViewCellEditEventArgs args = new GridViewCellEditEventArgs(GridView.SelectedCells[0], Melmedex.UI.Toolkit.Clipboard.GetDataObject().GetText());
                        return AfterCellEdit(GridView, args);
                    }
                    break;
            }

            // Cases that reach this point pasted nothing and report false.
            return false;
        }
        #endregion

        #region grouping
        /// <summary>
        /// Dictionary containing the group name to the rows pairs.
        /// </summary>
        Dictionary<string, List<GridViewRow>> _groups = new Dictionary<string, List<GridViewRow>>();

        /// <summary>
        /// Grid row indexes of the inserted group rows.
        /// </summary>
        List<int> _insertedGroupRows = new List<int>();
        /// <summary>
        /// Works with the unnumbered _groups (group path to member rows) and _insertedGroupRows
        /// (grid indexes of inserted header rows). This set holds rows whose cell info is not
        /// collapsible; AddGroups hides the expansion box of a group whose parent row is in it.
        /// </summary>
        Set<GridViewRow> _nonCollapsibleRows = new Set<GridViewRow>();
        /// <summary>
        /// Maps a tree path to its grid row, for data rows at "group§text" and for inserted group
        /// header rows at their group name. FillCells creates it afresh, and
        /// GetAdditionalUIStateArgument hands it to the UI state.
        /// </summary>
        Dictionary<string, GridViewRow> _rowByPath;
        /// <summary>
        /// Maps each grid row to the group paths it belongs to; AddGroups walks it row by row to
        /// build the groups in display order.
        /// </summary>
        Dictionary<GridViewRow, List<string>> _groupNameByRow;
        /// <summary>
        /// AddGroups does nothing and CreateCell skips ManageCellGroup unless this is set.
        /// </summary>
        bool _processGroups;
        // Represents the repeat occurance for each group. This is used to determine the correct tree path.
        Dictionary<string, int> _groupNameRepeatCounter = new Dictionary<string, int>();
        Dictionary<int, string> _groupableColumns = new Dictionary<int, string>();

        /// <summary>
        /// Holds the single separator character so that string.Split can cut a path into its
        /// levels.
        /// </summary>
        char[] TreePathSeparatorArray = new char[] { TreePathSeparator[0] };

        /// <summary>
        /// If set, the rows are grouped according to this value
        /// </summary>
        public bool ProcessGroups
        {
            get { return _processGroups; }
            set { _processGroups = value; }
        }

        /// <summary>
        /// Method to regulate the group name. Each level of the group path that occurs more than once
        /// gets a path appendix to prevent duplicate group names.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        private string RegulateGroupName(string groupName)
        {
            // Rebuilds a group path level by level. Each prefix that has a repeat count gets "$$n"
            // appended before the next level is added.
            if (string.IsNullOrEmpty(groupName))
            {
                return groupName;
            }

            // Worked example: with "A" counted once, "A§B" gives "A", then "A$$1", then "A$$1§B",
            // so rows under the duplicate "A" land in a separate group.
            string[] words = groupName.Split(TreePathSeparatorArray);
            string result = string.Empty;
            foreach (string item in words)
            {
                if (result != string.Empty)
                {
                    result = result + TreePathSeparator + item;
                }
                else
                {
                    result = item;
                }
                if (_groupNameRepeatCounter.ContainsKey(result))
                {
                    result = result + TreePathAppendixSeparator + _groupNameRepeatCounter[result];
                }
            }

            return result;
        }

        /// <summary>
        /// Method to determine if the target cell belongs to group box. If yes, the cell information will be added to group.
        /// </summary>
        /// <param name="cellData"></param>
        /// <param name="cell"></param>
        private void ManageCellGroup(TableCellInfo cellData, GridViewCell cell)
        {
            // Runs from CreateCell for the group-by column. For each grid row the cell spans, it
            // records the row's group, its tree path and, for extra spanned rows, their membership
            // under the first row.
            Melmedex.Core.DataSpecs.DataSpec spec = cellData.Spec;
            // Cells without a spec take no part in grouping.
            if (spec == null)
            {
                return;
            }

            // process group and grouping
            string modelRowPath = null;
            int gridRowIndex = cell.StartRowIndex;

            for (int i = gridRowIndex; i < gridRowIndex + cell.RowSpan; i++)
            {
                GridViewRow gridViewRow = _tableControl.Rows[i];
                // A row already registered by an earlier cell is skipped, so only the first cell
                // seen for a row decides its group.
                if (!_groupNameByRow.ContainsKey(gridViewRow))
                {
                    if (!cellData.IsCollapsible)
                    {
                        _nonCollapsibleRows.Add(gridViewRow);
                    }
                    // Cells with an empty group name still record their own path below, but join
                    // no group.
                    string groupName = RegulateGroupName(spec.Group);
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        // The full regulated name is checked again for repeats, so a whole-name
                        // duplicate also gets an appendix.
                        if (_groupNameRepeatCounter.ContainsKey(groupName))
                        {
                            groupName = groupName + TreePathAppendixSeparator + _groupNameRepeatCounter[groupName];
                        }

                        List<GridViewRow> gridViewRows;
                        if (!_groups.TryGetValue(groupName, out gridViewRows))
                        {
                            gridViewRows = new List<GridViewRow>();
                            _groups.Add(groupName, gridViewRows);
                        }
                        if (!gridViewRows.Contains(gridViewRow))
                        {
                            gridViewRows.Add(gridViewRow);
                        }
                        // this row row belongs to these groups
                        _groupNameByRow[gridViewRow] = new List<string>();
                        _groupNameByRow[gridViewRow].Add(groupName);
                    }

                    // save row by path for tree style
                    if (i == gridRowIndex)
                    {
                        // current cell is the 1st row. Show on tree parent row
                        modelRowPath = string.IsNullOrEmpty(groupName) ? cellData.DisplayText : groupName + TreePathSeparator + cellData.DisplayText;
                        // Worked example: group "A" and text "x" give "A§x". A second such row
                        // raises the counter to 1 and becomes "A§x$$1", and a third becomes
                        // "A§x$$2".
                        if (_rowByPath.ContainsKey(modelRowPath))
                        {
                            if (_groupNameRepeatCounter.ContainsKey(modelRowPath))
                            {
                                _groupNameRepeatCounter[modelRowPath]++;
                            }
                            else
                            {
                                _groupNameRepeatCounter[modelRowPath] = 1;
                            }

                            modelRowPath = modelRowPath + TreePathAppendixSeparator + _groupNameRepeatCounter[modelRowPath];
                        }
                        // The spanned cell's first row becomes the tree node for this path;
                        // AddGroups later makes it the parent of that path's group.
                        _rowByPath[modelRowPath] = gridViewRow;
                    }
                    else if (OptionsHelper.CollapseAssociatedCellsWithTreeNode)
                    {
                        // there may be other cells that depend on this cell
                        List<GridViewRow> gridViewRows;
                        // Under this option, the extra rows of a multi-row cell join a group keyed
                        // by the first row's path, so collapsing the first row also hides them.
                        if (!_groups.TryGetValue(modelRowPath, out gridViewRows))
                        {
                            gridViewRows = new List<GridViewRow>();
                            _groups.Add(modelRowPath, gridViewRows);
                        }
                        if (!gridViewRows.Contains(gridViewRow))
                        {
                            gridViewRows.Add(gridViewRow);
                        }
                        if (!_groupNameByRow.ContainsKey(gridViewRow))
                        {
                            _groupNameByRow[gridViewRow] = new List<string>();
                        }
                        _groupNameByRow[gridViewRow].Add(modelRowPath);
                    }
                }
            }
        }

        /// <summary>
        /// Add new rows to tableControl and group all _groups.
        /// </summary>
        protected void AddGroups()
        {
            // Inserts header rows for groups that have no existing parent row and builds the
            // parent-child group structure on the grid. It does nothing unless ProcessGroups is
            // set.
            if (!ProcessGroups)
            {
                return;
            }

            // The inserted list is rebuilt here. Callers remove any previous group rows before
            // calling, as RefreshForIncrementalUpdateEvents and the refresh paths do.
            _insertedGroupRows.Clear();

            // hide row label column if grouping is enabled
            if (GroupByColumn >= 0 && GridView.Columns.Count > 0)
            {
                GridView.Columns[0].Style = GridViewColumnStyle.None;
            }

            // Every newly inserted group header row becomes a child of this top-level group.
            GridViewGroup groupTop = new GridViewGroup(null);
            List<string> groupNames = new List<string>();
            // the rows are supposed to be ordered in the order of path strings; e.g. group -> A, B, C these strings need to be ordered A, B, C
            for (int i = 0; i < _tableControl.Rows.Count && _groups.Count > groupNames.Count; i++)
            {
                GridViewRow gridViewRow = _tableControl.Rows[i];
                if (_groupNameByRow.ContainsKey(gridViewRow))
                {
                    // this row belongs to a group
                    foreach (string groupName in _groupNameByRow[gridViewRow])
                    {
                        // Empty names, groups with no remaining rows and groups already built are
                        // skipped. The loop condition above also stops the scan once every group
                        // has been built.
                        if (string.IsNullOrEmpty(groupName) || _groups[groupName].Count == 0 || groupNames.Contains(groupName))
                        {
                            continue;
                        }

                        GridViewRow parentRow = null;
                        // A group whose path is already a data row's path (a tree node) uses that
                        // row as its parent, and no header row is inserted.
                        if (_rowByPath.ContainsKey(groupName))
                        {
                            parentRow = _rowByPath[groupName];
                        }
                        else
                        {
                            int insertedIndex = -1;
                            // The header row goes at the first visible child's index, lowered by
                            // any later child that sits above it.
                            foreach (GridViewRow child in _groups[groupName])
                            {
                                // find out where to insert the group parent
                                if (insertedIndex == -1)
                                {
                                    // first child
                                    insertedIndex = _tableControl.Rows.IndexOf(child);
                                    if (!child.Visible) {
                                        insertedIndex = -1;
                                    }
                                }
                                else
                                {
                                    int childIndex = _tableControl.Rows.IndexOf(child);
                                    if (childIndex < insertedIndex)
                                    {
                                        insertedIndex = childIndex;
                                    }
                                }
                            }

                            // no children has visible
                            if (insertedIndex == -1)
                                continue;

                            // now insert group row
                            parentRow = _tableControl.Rows.InsertAt(insertedIndex);
                            // The grid index is recorded at insertion time. IsInsertedGroupRow,
                            // AdjustRowIndex and the counting helpers read this list, and
                            // NumPreceedingGroups treats it as ascending.
                            _insertedGroupRows.Add(insertedIndex);
                            GridViewTextCell cell = new GridViewTextCell(groupName);
                            cell.TextAlignment = Melmedex.UI.Toolkit.Alignment.MiddleLeft;
                            cell.TabStop = false;
                            if (OptionsHelper.NewLookAndFeel)
                            {
                                ViewHelper.UpdateFontStyle(Melmedex.UI.Toolkit.Drawing.FontStyle.Bold, cell);
                                cell.ForeColor = Melmedex.Utilities.Palette.Black;
                                cell.BackColor = TableView.ReadWriteCellColor;
                            }
                            else
                            {
                                cell.BackColor = GroupColor;
                                cell.ForeColor = Palette.White;
                            }
                            cell.ReadOnly = true;
                            cell.Tag = InternalGroupCellTag;
                            // The header cell spans every column from column 0, so the row shows
                            // the group name across the full width.
                            _tableControl.Cells.SetCell(insertedIndex, 0, 1, _tableControl.ColumnCount, cell);

                            // save the inserted group row
                            _rowByPath.Add(groupName, parentRow);

                            // this parent row belongs to top group
                            groupTop.Children.Add(parentRow);
                        }

                        // retrieve the associated group
                        GridViewGroup parentGroup = parentRow.AssociatedGroups.ParentOf;
                        // A parent that already heads a group keeps its group object; only
                        // children no longer in this group are removed from it before the current
                        // members are added.
                        if (parentGroup == null)
                        {
                            parentGroup = new GridViewGroup(parentRow);
                        }
                        else
                        {
                            List<GridViewRow> childrenToRemove = new List<GridViewRow>();
                            foreach (GridViewRow child in parentGroup.Children)
                            {
                                if (!_groups[groupName].Contains(child))
                                {
                                    childrenToRemove.Add(child);
                                }
                            }

                            foreach (GridViewRow child in childrenToRemove)
                            {
                                parentGroup.Children.Remove(child);
                            }
                        }

                        // add children to group
                        foreach (GridViewRow row in _groups[groupName])
                        {
                            parentGroup.Children.Add(row);
                        }
                        // A parent row registered as non-collapsible heads a group whose expansion
                        // box is hidden, so the group cannot be collapsed from the tree.
                        if ( _nonCollapsibleRows.Contains(parentRow))
                        {
                            parentGroup.HideExpansionBoxForParent = true; // in tree view
                        }

                        // record the processed group name
                        groupNames.Add(groupName);
                    }
                }
            }
        }

        /// <summary>
        /// Remove all group rows that are inserted to Melmedex.UI.Toolkit.GridView without updating _rows.
        /// </summary>
        private void RemoveGroupsFromGridView()
        {
            // Detaches the grid groups from their parents and deletes the inserted header rows,
            // leaving data rows and _rows untouched.
            if (_groups == null || _groups.Count == 0)
            {
                return;
            }

            for (int i = _tableControl.Rows.Count - 1; i >= 0; i--)
            {
                GridViewRow row = _tableControl.Rows[i];
                GridViewGroup group = row.AssociatedGroups.ParentOf;
                if (group != null && i != _tableControl.Rows.Count - 1) // hack to retain last group, which is top group
                {
                    group.Parent = null;
                }
            }

            // Rows are removed in reverse order of insertion. With an ascending list this deletes
            // from the bottom up, so the lower recorded indexes stay valid while rows above them
            // still exist.
            _insertedGroupRows.Reverse();
            int rowsRemoved = 0;
            foreach (int index in _insertedGroupRows)
            {
                _tableControl.Rows.RemoveAt(index);
                rowsRemoved++;
            }

            _insertedGroupRows.Clear();
        }

        /// <summary>
        /// Gets if the row at a grid view index is a group row.
        /// </summary>
        /// <param name="gridRowIndex"></param>
        /// <returns></returns>
        protected internal bool IsInsertedGroupRow(int gridRowIndex)
        {
            // Returns false whenever no groups exist, even if inserted indexes are still recorded.
            if (_groups == null || _groups.Count == 0)
            {
                return false;
            }

            return _insertedGroupRows.Contains(gridRowIndex);
        }

        /// <summary>
        /// Gets the number of all inserted group rows before the row at the grid view index.
        /// </summary>
        /// <param name="gridRowIndex"></param>
        /// <returns></returns>
        private int NumPreceedingGroups(int gridRowIndex)
        {
            if (_groups == null || _groups.Count == 0)
            {
                return 0;
            }

            IsInsertedGroupRow(gridRowIndex);

            // Counts recorded group rows at or above the given grid row. With rows [0, 4], grid
            // row 4 gives 2 and grid row 3 gives 1.
            for (int i = 0; i < _insertedGroupRows.Count; i++)
            {
                if (_insertedGroupRows[i] > gridRowIndex)
                {
                    return i;
                }
            }

            return _insertedGroupRows.Count;
        }

        /// <summary>
        /// Utility to get the number of all inserted group rows including parent nodes (but not the last parent node)
        /// </summary>
        /// <param name="modelRowIndex">The row index in the model's coordinate system</param>
        /// <returns></returns>
        private int NumPreceedingGroupsUsingModelIndex(int modelRowIndex)
        {
            // Converts a sorted data position to the number of group rows above it.
            // _insertedGroupRows[i] − i is the number of data rows above the i-th group row.
            if (_groups == null || _groups.Count == 0)
            {
                return 0;
            }

            for (int i = 0; i < _insertedGroupRows.Count; i++)
            {
                // Worked example: with group rows [0, 4], the thresholds are 0 and 3. Position 2
                // gives 3 <= 0 false and 3 <= 3 true, so the result is 1 and the row sits at grid
                // row 3.
                if (modelRowIndex + 1 <= _insertedGroupRows[i] - i)
                {
                    return i;
                }
            }

            return _insertedGroupRows.Count;
        }

        /// <summary>
        /// Update the row's path to a new one after the row's group name has bee modified. This method should not be called when the row is removed or added.
        /// </summary>
        private void UpdateRowByPath(GridViewCell cell, string[,] values)
        {
            // Runs only when the edited block covers the group-by column, since only that column's
            // text forms a row's tree path.
            if (GroupByColumn < cell.StartColumnIndex || GroupByColumn >= cell.StartColumnIndex + values.GetLength(1))
            {
                // the change will not affect the group name
                return;
            }

            // cell group changes
            int groupCellIndexInValue = GroupByColumn - cell.StartColumnIndex;
            // groupCellIndexInValue is the group column's offset inside the block; group column 2
            // in a block starting at column 1 gives offset 1.
            for (int r = 0; r < values.GetLength(0); r++)
            {
                // maintain _rowByPath
                GridViewRow row = _tableControl.Rows[cell.StartRowIndex + r];
                // Renaming stops at the first edited row that heads no group; only tree parent
                // rows have paths to maintain.
                if (row.AssociatedGroups.ParentOf == null)
                {
                    // this is not a parent node
                    break;
                }

                string oldPath = string.Empty;
                foreach (KeyValuePair<string, GridViewRow> pair in _rowByPath)
                {
                    if (pair.Value == row)
                    {
                        oldPath = pair.Key;
                        break;
                    }
                }

                // Only the last level of the path is replaced: "A§x$$1" edited to "y" keeps "A§"
                // and becomes "A§y", which drops the old appendix.
                int lastSeparatorIndex = oldPath.LastIndexOf(TreePathSeparator[0]);
                int appendixIndex = oldPath.LastIndexOf(TreePathAppendixSeparator);
                string newPath = null;
                if (lastSeparatorIndex >= 0)
                {
                    newPath = oldPath.Substring(0, lastSeparatorIndex + 1);
                }
                newPath = newPath + values[r, groupCellIndexInValue];
                // If the new path is already taken, the row is placed among the rows already named
                // that way by grid position, and their appendixes are shifted to make room.
                if (_rowByPath.ContainsKey(newPath))
                {
                    int position = -1;

                    // find out the insert position
                    int numRows = _groupNameRepeatCounter.ContainsKey(newPath) ? _groupNameRepeatCounter[newPath] + 1 : 1;

                    // The row's slot is the first existing row of the same name that sits below it
                    // in the grid, or the end of the sequence when none does.
                    for (int i = 0; i < numRows; i++)
                    {
                        GridViewRow sameNameRow = null;
                        if (i == 0)
                        {
                            sameNameRow = _rowByPath[newPath];
                        }
                        else
                        {
                            sameNameRow = _rowByPath[newPath + TreePathAppendixSeparator + i];
                        }
                        if (sameNameRow.Index > row.Index)
                        {
                            // find the position
                            position = i;
                            break;
                        }
                    }
                    if (position == -1)
                    {
                        // insert last
                        position = numRows;
                    }

                    // shift path appendix
                    for (int i = numRows - 1; i >= position; i--)
                    {
                        // Appendixes are shifted from the last one down, so each rename targets a
                        // key that is already free. The base name itself moves to "$$1".
                        if (i == 0)
                        {
                            ReplaceGroupName(newPath, newPath + TreePathAppendixSeparator + "1");
                        }
                        else
                        {
                            ReplaceGroupName(newPath + TreePathAppendixSeparator + i, newPath + TreePathAppendixSeparator + (i + 1));
                        }
                    }

                    // Worked example: "A§y" and "A§y$$1" exist and the edited row sits between
                    // them. Position 1 moves "A§y$$1" to "$$2", and the edited row takes "A§y$$1".
                    if (position > 0)
                    {
                        newPath = newPath + TreePathAppendixSeparator + position;
                    }
                }

                // replace path of this row
                ReplaceGroupName(oldPath, newPath);

                // update path occurence
                if (_groupNameRepeatCounter.ContainsKey(oldPath) || appendixIndex > 0)
                {
                    // The old name's base path and, from its appendix, the row's position in the
                    // old sequence. The later rows then move down one step to close the gap.
                    string processedPath = appendixIndex > 0 ? oldPath.Substring(0, appendixIndex) : oldPath;
                    int startRepeat = 0;
                    if (appendixIndex > 0)
                    {
                        startRepeat = int.Parse(oldPath.Substring(appendixIndex + TreePathAppendixSeparator.Length));
                    }
                    // Worked example: the row was "A§x$$1" and "A§x" has three repeats. "A§x$$2"
                    // becomes "$$1" and "A§x$$3" becomes "$$2"; a row at position 1 would move its
                    // name to the bare base path.
                    for (int j = startRepeat + 1; j < _groupNameRepeatCounter[processedPath] + 1; j++)
                    {
                        if (j == 1)
                        {
                            // shift path appendix
                            ReplaceGroupName(processedPath + TreePathAppendixSeparator + j, processedPath);
                        }
                        else
                        {
                            ReplaceGroupName(processedPath + TreePathAppendixSeparator + j, processedPath + TreePathAppendixSeparator + (j - 1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replace the old path with new path. The method replaces the old path and all paths that has the old path as base path.
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        private void ReplaceGroupName(string oldPath, string newPath)
        {
            // Iterates over a copy of the keys because the dictionary is changed inside the loop.
            // It renames the exact path and every path below it, so renaming "A" to "B" turns
            // "A§x" into "B§x" but leaves "AB" alone.
            foreach (string key in new List<string>(_rowByPath.Keys))
            {
                if (key == oldPath || key.StartsWith(oldPath + TreePathSeparator))
                {
                    string tempPath = key.Replace(oldPath, newPath);
                    _rowByPath.Add(tempPath, _rowByPath[key]);
                    _rowByPath.Remove(key);
                }
            }
        }

        /// <summary>
        /// Clean up for group if row is removed.
        /// </summary>
        /// <param name="row"></param>
        private void RemoveRowFromGrouping(Row row)
        {
            // Removes a deleted row's grid row from the first group that holds it, and drops its
            // tree path and its group-name entry.
            if (_groups == null || _groups.Count == 0)
            {
                return;
            }

            // The grid row is found through the sort order and the group rows.
            int gridRowIndex = GetGridRowFromModelRow(row.Index);
            if (gridRowIndex < 0)
            {
                return;
            }

            GridViewRow gridViewRow = _tableControl.Rows[gridRowIndex];

            // group rows to be removed
            foreach (KeyValuePair<string, List<GridViewRow>> pair in _groups)
            {
                // A row is removed from at most one group; the loop stops at the first match.
                if (pair.Value.Contains(gridViewRow))
                {
                    pair.Value.Remove(gridViewRow);
                    break;
                }
            }

            // Update _rowByPath
            string deletedPath = null;
            foreach (KeyValuePair<string, GridViewRow> pair in _rowByPath)
            {
                if (pair.Value == gridViewRow)
                {
                    deletedPath = pair.Key;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(deletedPath))
            {
                _rowByPath.Remove(deletedPath);
            }

            // remove deleted row key
            if (_groupNameByRow.ContainsKey(gridViewRow))
            {
                _groupNameByRow.Remove(gridViewRow);
            }
        }

        /// <summary>
        /// Place the new row in the right group branch.
        /// </summary>
        /// <param name="row"></param>
        private void AddNewRowToGrouping(Row row)
        {
            // Looks up the grid row for the added row's model index, after the same group-presence
            // and range checks as RemoveRowFromGrouping.
            if (_groups == null || _groups.Count == 0)
            {
                return;
            }

            int gridRowIndex = GetGridRowFromModelRow(row.Index);
            if (gridRowIndex < 0)
            {
                return;
            }

            GridViewRow gridViewRow = _tableControl.Rows[gridRowIndex];
        }
        #endregion // grouping

        #region View helper methods
        /// <summary>
        /// Refresh the content and properties of the GridView control based on the associated TableModel.
        /// </summary>
        public override void Refresh()
        {
            // Consumes the events queued for this refresh and runs the first matching path. A
            // table update or a cell change rebuilds, incremental events patch cells, and then a
            // preference change, a filter change, a resort, a busy toggle and a UI-state change
            // are checked in that order. AfterRefresh closes each path.
            BeforeRefresh();

            this.EventsForRefreshSession = ExtractCurrentEvents(true);
            TableModel tableModel = TableModel;
            if (tableModel == null)
            {
                // Without a model, the grid is emptied and the tab text updated, and the queued
                // events are not looked at.
                RefreshForNoModel();
                AfterRefresh();
                return;
            }

            // A label change only updates the tab text; the method continues, so label changes
            // combine with any other path.
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    if (evt.Name == "TableModelLabelChange")
                    {
                        OnTabTextModified();
                    }
                }
            }
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    // A single UPDATE event for this view or its model makes every other event in
                    // the session irrelevant: the table is rebuilt from scratch.
                    if (evt.Name == TableModelEvent.UPDATE)
                    {
                        RefreshForTableUpdateEvent();
                        AfterRefresh();
                        return;
                    }
                }
            }
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    if (evt.Name == TableModelEvent.CELLCHANGE)
                    {
                        // A CELLCHANGE event rebuilds rows and cells without clearing the grid
                        // first, so cells whose structure still matches are reused.
                        RefreshForCellChangeEvent(tableModel, evt);
                        AfterRefresh();
                        return;
                    }
                }
            }
            // Incremental events are applied whenever neither rebuild path ran, and the checks
            // below may then run further refreshes on top.
            RefreshForIncrementalUpdateEvents();
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    if (evt.Name == ViewModelEvent.PREFERENCECHANGE)
                    { // Note that some preferenceChanges may not involve the DataEntryStyle and ErrorStringDisplayStyle
                        RefreshForPreferenceChangeEvent();
                        AfterRefresh();
                        return;
                    }
                }
            }
            
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    if (evt.Name == TableModelEvent.VIEWFILTERCHANGE)
                    {
                        RefreshForReFilterEvent();
                        AfterRefresh();
                        // A filter change refreshes the filter, closes the refresh, and then
                        // rebuilds the cells in sorted order.
                        RefreshForResortEvent();
                        return;
                    }
                }
            }
            // Outside the filter path, a resort runs when NeedResort finds a new model, a
            // sort-invalid event or sort data out of step with the data rows.
            if (NeedResort())
            {
                RefreshForResortEvent();
            }


            int busyStateChangeCount = 0;
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    if (evt.Name == ViewModelEvent.BUSYSTATECHANGE)
                    {
                        busyStateChangeCount += 1;
                    }
                }
            }
            // Busy-state events come in on/off pairs. Only an odd count means the state actually
            // flipped, so turning busy on and off in one session does nothing here.
            if (busyStateChangeCount % 2 == 1)
            {
                RefreshForBusyStateChange();
                AfterRefresh();
                return;
            }
            foreach (ViewModelEvent evt in this.EventsForRefreshSession)
            {
                if (evt.Source == Name || evt.Source == tableModel.Name)
                {
                    if (evt.Name == ViewModelEvent.UISTATECHANGE)
                    {
                        RefreshForUIStatusChange();
                        AfterRefresh();
                        return;
                    }
                }
            }
            // Reached when no event asked for more than the incremental pass.
            AfterRefresh();

        }

        /// <summary>
        /// Reapplies wrap and grid-line settings before any refresh path runs.
        /// </summary>
        protected override void BeforeRefresh()
        {
            base.BeforeRefresh();

            if (GridView != null)
            {
                GridView.TextWrapEnabled = OptionsHelper.EnableTextWrap;
                // With grid lines shown under the new look and feel, borders are light gray; with
                // the older look, the border colour is left unchanged. Hidden grid lines take the
                // grid's background colour, and SetCellColoring paints cell backgrounds the same
                // way.
                if (GridLinesVisible)
                {
                    if (OptionsHelper.NewLookAndFeel)
                    {
                        GridView.CellBorderColor = Melmedex.Utilities.Palette.LightGray;
                    }
                }
                else
                {
                    GridView.CellBorderColor = GridView.BackColor;
                }
            }
        }

        private void RefreshForNoModel()
        {
            try
            {
                // Each refresh path brackets its work with BeginUpdate/SuspendLayout and undoes
                // them in finally, so an exception cannot leave the grid frozen.
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                RemoveGroupsFromGridView();
                ClearGridView();

                OnTabTextModified();
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        private void RefreshForTableUpdateEvent()
        {
            // The model may veto the refresh; the view is then closed out without touching the
            // grid.
            if (!Model.BeforeRefresh(null))
            {
                AfterRefresh();
                return;
            }

            try
            {
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                // UI state is saved before the grid is cleared and restored after the rebuild. The
                // newhook flag tells RestoreState whether a different model was hooked since the
                // last refresh.
                SaveUIState(false);

                ClearGridView();
                // Worked out before UpdateTable, which is where the refresh records the model it
                // used.
                bool newhook = LastRefreshedModel != TableModel;
                UpdateTable(false);
                RestoreState(newhook);
                OnTabTextModified(); // unconditionally call
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        private void RefreshForCellChangeEvent(TableModel model, ViewModelEvent tableModelEvent)
        {
            try
            {
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                SaveUIState(false);
                // Only the inserted group rows are removed, not the cells, so CreateCell can
                // update cells that still match instead of replacing them; AddGroups then
                // reinserts group rows.
                RemoveGroupsFromGridView();
                bool newhook = LastRefreshedModel != model;
                UpdateTable(false);
                RestoreState(newhook);
                OnTabTextModified(); // unconditionally call
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        private void RefreshForIncrementalUpdateEvents()
        {
            // handle cell change event
            // stack the cell update event, update event and structural change events
            // rule out some events with same effects
            Stack<ViewModelEvent> stack = BuildCellUpdateEventStack(this.EventsForRefreshSession.ToArray());

            // count by structure change event
            int numStructureEvents = 0;
            // Counts the events in the reduced stack by kind, to decide whether patching is
            // cheaper than a rebuild.
            int numExceptionalCells = 0;
            int numCellUpdateEvents = 0;

            // A Stack enumerates from the most recently pushed event, but the order does not
            // matter for counting.
            foreach (ViewModelEvent evt in stack)
            {
                if (evt is AddTableRowEvent || evt is DeleteTableRowEvent)
                {
                    ++numStructureEvents;
                }
                else
                {
                    ++numCellUpdateEvents;
                }
            }

            // don't even try if too much work is involved - refresh entire table
            if ((double)numCellUpdateEvents >
                (double)_tableControl.RowCount * (double)_tableControl.ColumnCount * 0.6
                || (double)numStructureEvents > (double)_tableControl.RowCount * 0.6
                || (double)numExceptionalCells > (double)_tableControl.ColumnCount * 0.6)
            {
                // Worked example: a 10×5 grid (50 cells) switches to a full rebuild above 30 cell
                // events, or above 6 row insertions and deletions.
                RefreshForTableUpdateEvent();
                AfterRefresh();
                return;
            }

            if (stack.Count > 0)
            {
                try
                {
                    // Recorded before the events are applied, because row events can change
                    // whether a sort is in effect.
                    bool oldSortApplied = IsSortApplied;
                    _tableControl.BeginUpdate();
                    _tableControl.SuspendLayout();

                    // Group rows are removed first, so while events are applied the grid indexes
                    // equal sorted data positions; AddGroups rebuilds the groups afterwards.
                    RemoveGroupsFromGridView();
                    // apply cell changes
                    foreach (ViewModelEvent tableEvent in stack.ToArray())
                    {
                        // Stack<T>.ToArray returns items in pop order, so the events are applied
                        // from the last pushed back to the first.
                        if (tableEvent is DeleteTableRowEvent)
                        {
                            ProcessRowDeleteEvent(tableEvent);
                        }
                        else if (tableEvent is AddTableRowEvent)
                        {
                            ProcessRowAddEvent(tableEvent);
                        }
                        else if (tableEvent is UpdateTableCellEvent)
                        {
                            UpdateTableCellEvent updateCellEvent = tableEvent as UpdateTableCellEvent;
                            // Cell events with a negative row or column are skipped.
                            if (updateCellEvent.Row >= 0 && updateCellEvent.Column >= 0)
                            {
                                RefreshSingleCell(Model as TableModel, updateCellEvent);
                            }
                        }
                        else if (tableEvent is UpdateCellEventWithoutIndex)
                        {
                            UpdateCellEventWithoutIndex updateCellEvent = tableEvent as UpdateCellEventWithoutIndex;
                            RefreshCellWithoutIndex(Model as TableModel, updateCellEvent);
                        }
                    }
                    AddGroups();
                    // If the events left the table unsorted, a full cell rebuild restores model
                    // order.
                    if (oldSortApplied && !IsSortApplied)
                    {
                        // no longer sorted, need restore order
                        RefreshForResortEvent();
                    }
                }
                finally
                {
                    _tableControl.ResumeLayout();
                    _tableControl.EndUpdate();
                }
            }
        }

        private void ProcessRowAddEvent(ViewModelEvent rowEvent)
        {
            AddTableRowEvent addRowEvent = rowEvent as AddTableRowEvent;
            
            if (addRowEvent == null)
            {
                return;
            }

            // An event row with a negative index is appended and given the last index; otherwise
            // it is inserted at its own index in _rows.
            Row row = addRowEvent.Row;
            if (row.Index < 0)
            {
                _rows.Add(row);
                row.Index = _rows.Count - 1;
            }
            else
            {
                _rows.Insert(row.Index, row);
            }

            // insert a row
            int gridRowIndex = GetGridRowFromModelRow(row.Index);

            GridViewRow gvr = null;
            // A grid index outside the current rows appends the new grid row instead of inserting
            // it.
            if (gridRowIndex >= 0 && gridRowIndex < _tableControl.Rows.Count)
            {
                gvr = _tableControl.Rows.InsertAt(gridRowIndex);
            }
            else
            {
                gvr = _tableControl.Rows.Add();
            }

            // The row's real position is read back after insertion, because an appended row may
            // sit elsewhere than the computed index.
            gridRowIndex = gvr.Index;

            if (gridRowIndex >= 0 && _tableControl.RowHeadersVisible)
            {
                gvr.Text = row.Header;
                // Rows after the new one keep custom header text; only numeric texts that match
                // the compared value are rewritten.
                for (int i = gridRowIndex + 1; i < _tableControl.Rows.Count; i++)
                {
                    GridViewRow gvrow = _tableControl.Rows[i];
                    if (gvrow.Text == (gvrow.Index + 1).ToString())
                    {
                        gvrow.Text = (gvrow.Index + 2).ToString();
                    }
                }
            }

            // update following rows
            for (int i = row.Index + 1; i < _rows.Count; i++)
            {
                Row theRow = _rows[i];
                // A model row whose header is its own 0-based index keeps that link: Index 5 with
                // Header "5" becomes Index 6 with Header "6". Rows with other headers only shift
                // their index.
                if (theRow.Header == theRow.Index.ToString())
                {
                    theRow.Header = (++theRow.Index).ToString();
                }
                else
                {
                    theRow.Index++;
                }
            }

            // The sort and grouping bookkeeping is updated only after _rows and the grid agree on
            // the new row.
            AddNewRowToSorted(row);
            AddNewRowToGrouping(row);
        }

        private void ProcessRowDeleteEvent(ViewModelEvent rowEvent)
        {
            DeleteTableRowEvent deleteRowEvent = rowEvent as DeleteTableRowEvent;
            if (deleteRowEvent == null)
            {
                return;
            }

            // The grid row is found through the sort order; a row that is not shown leaves both
            // the grid and _rows untouched.
            int gridRowIndex = GetGridRowFromModelRow(deleteRowEvent.RowIndex);
            if (gridRowIndex >= 0)
            {
                _tableControl.Rows.RemoveAt(gridRowIndex);
                // Numeric row-header texts after the removed row are pulled down by one, so the
                // visible numbering has no gap.
                if (_tableControl.RowHeadersVisible)
                {
                    for (int i = gridRowIndex; i < _tableControl.Rows.Count; i++)
                    {
                        GridViewRow gvr = _tableControl.Rows[i];
                        if (gvr.Text == (gvr.Index + 2).ToString())
                        {
                            gvr.Text = (gvr.Index + 1).ToString();
                        }
                    }
                }

                // update _rows
                Row deletedRow = _rows[deleteRowEvent.RowIndex]; // save for quick access
                // The Row object is kept so the sort and grouping cleanup below can still read its
                // index.
                _rows.RemoveAt(deleteRowEvent.RowIndex);

                for (int i = deleteRowEvent.RowIndex; i < _rows.Count; i++)
                {
                    Row row = _rows[i];
                    // Mirror of the insert case: Index 6 with Header "6" becomes Index 5 with
                    // Header "5".
                    if (row.Header == row.Index.ToString())
                    {
                        row.Header = (--row.Index).ToString();
                    }
                    else
                    {
                        row.Index--;
                    }
                }

                RemoveRowFromSorted(deletedRow);
                RemoveRowFromGrouping(deletedRow);
            }
        }

        /// <summary>
        /// builds a stack of cell update events using heuristic rules
        /// </summary>
        internal Stack<ViewModelEvent> BuildCellUpdateEventStack(IEnumerable<ViewModelEvent> events)
        {
            // Turns a session's model events into an ordered stack of row insertions, row
            // deletions and single-cell updates, and drops events whose effect is cancelled or
            // repeated.
            Set<Row> added = new Set<Row>();
            Set<Row> deleted = new Set<Row>();
            Set<Row> rowWithoutIndex = new Set<Row>();
            // The first pass notes which Row objects are added, deleted, or updated without an
            // index, so the passes below can spot pairs that cancel out.
            foreach (ViewModelEvent viewModelEvent in events)
            {
                if (viewModelEvent is AddTableRowEvent)
                {
                    AddTableRowEvent addRowEvent = viewModelEvent as AddTableRowEvent;
                    added.Add(addRowEvent.Row);
                }
                else if (viewModelEvent is DeleteTableRowEvent)
                {
                    DeleteTableRowEvent deleteRowEvent = viewModelEvent as DeleteTableRowEvent;
                    deleted.Add(deleteRowEvent.Row);
                }
                else if (viewModelEvent is UpdateRowEventWithoutIndex)
                {
                    UpdateRowEventWithoutIndex rowEvent = viewModelEvent as UpdateRowEventWithoutIndex;
                    rowWithoutIndex.Add(rowEvent.Row);
                }
            }

            // cleanup invalid update events
            List<ViewModelEvent> cleanedEvents = new List<ViewModelEvent>();
            // The second pass drops an add and a delete of the same Row object, because together
            // they leave the table unchanged. It also drops row updates that carry a known index,
            // and index-less row updates for rows that are being added or deleted or that have no
            // index.
            foreach (ViewModelEvent viewModelEvent in events)
            {
                if (viewModelEvent is AddTableRowEvent)
                {
                    AddTableRowEvent addRowEvent = viewModelEvent as AddTableRowEvent;
                    if (deleted.Contains(addRowEvent.Row))
                    {
                        // add remove above cancel each other
                        continue;
                    }
                }
                else if (viewModelEvent is DeleteTableRowEvent)
                {
                    DeleteTableRowEvent deleteRowEvent = viewModelEvent as DeleteTableRowEvent;
                    if (added.Contains(deleteRowEvent.Row))
                    {
                        // add remove above cancel each other
                        continue;
                    }
                }
                else if (viewModelEvent is UpdateTableRowEvent)
                {
                    // no need to process if we know the row index
                    if ((viewModelEvent as UpdateTableRowEvent).Row >= 0)
                    {
                        continue;
                    }
                }
                else if (viewModelEvent is UpdateRowEventWithoutIndex)
                {
                    // remove the row if the row may be removed laster.
                    UpdateRowEventWithoutIndex rowEvent = viewModelEvent as UpdateRowEventWithoutIndex;
                    if (deleted.Contains(rowEvent.Row) || added.Contains(rowEvent.Row) || rowEvent.Row.Index < 0)
                    {
                        continue;
                    }
                }
                cleanedEvents.Add(viewModelEvent);
            }

            // replace some events with UpdateCellEvents
            // e.g. AddTableRowEvent to UpdateCellEvents
            List<ViewModelEvent> cellUpdateEvents = new List<ViewModelEvent>();

            // The row bound for column updates includes rows about to be added, so updates also
            // reach cells of new rows.
            int numRows = _rows.Count;
            int numColumns = _columns.Count;
            foreach (ViewModelEvent viewModelEvent in cleanedEvents)
            {
                // these added rows will be dealt with
                if (viewModelEvent is AddTableRowEvent)
                {
                    numRows++;
                }
            }

            // The third pass expands row, column and region events into single-cell events. An
            // added row becomes one index-less cell event per column, followed by the add itself.
            foreach (ViewModelEvent viewModelEvent in cleanedEvents)
            {
                if (viewModelEvent is DeleteTableRowEvent)
                {
                    cellUpdateEvents.Add(viewModelEvent);
                }
                else if (viewModelEvent is AddTableRowEvent)
                {
                    AddTableRowEvent addRowEvent = viewModelEvent as AddTableRowEvent;
                    if (addRowEvent != null)
                    {
                        foreach (Column column in _columns)
                        {
                            UpdateCellEventWithoutIndex cellEvent = new UpdateCellEventWithoutIndex(Model as TableModel,
                                addRowEvent.Row, column);
                            cellUpdateEvents.Add(cellEvent);
                        }
                    }
                    cellUpdateEvents.Add(viewModelEvent);
                }
                else if (viewModelEvent is UpdateTableCellEvent)
                {
                    cellUpdateEvents.Add(viewModelEvent);
                }
                else if (viewModelEvent is UpdateTableRowEvent)
                {
                    UpdateTableRowEvent updateRowEvent = viewModelEvent as UpdateTableRowEvent;
                    // A row update covers columns from StartCol (negative meaning 0) up to, but
                    // not including, EndCol, where EndCol -1 means through the last column.
                    for (int i = updateRowEvent.StartCol < 0 ? 0 : updateRowEvent.StartCol;
                        (i < updateRowEvent.EndCol || updateRowEvent.EndCol == -1) &&
                        (i < numColumns); i++)
                    {
                        UpdateTableCellEvent cellEvent = new UpdateTableCellEvent(Model as TableModel,
                            updateRowEvent.Row, i);
                        cellUpdateEvents.Add(cellEvent);
                    }
                }
                else if (viewModelEvent is UpdateRowEventWithoutIndex)
                {
                    UpdateRowEventWithoutIndex updateRowEvent = viewModelEvent as UpdateRowEventWithoutIndex;
                    // An index-less row update becomes one cell event per listed column, followed
                    // by the row event itself so it can take part in index shifting later.
                    foreach (Column column in updateRowEvent.Columns)
                    {
                        UpdateCellEventWithoutIndex cellEvent = new UpdateCellEventWithoutIndex(Model as TableModel,
                            updateRowEvent.Row, column);
                        cellUpdateEvents.Add(cellEvent);
                    }
                    cellUpdateEvents.Add(updateRowEvent);
                }
                else if (viewModelEvent is UpdateTableColumnEvent)
                {
                    UpdateTableColumnEvent updateColumnEvent = viewModelEvent as UpdateTableColumnEvent;
                    // A column update covers rows from StartRow (negative meaning 0) up to, but
                    // not including, EndRow, where EndRow -1 means through the last row, including
                    // rows still being added.
                    for (int i = updateColumnEvent.StartRow < 0 ? 0 : updateColumnEvent.StartRow;
                        (i < updateColumnEvent.EndRow || updateColumnEvent.EndRow == -1)
                        && (i < numRows); i++)
                    {
                        UpdateTableCellEvent cellEvent = new UpdateTableCellEvent(Model as TableModel,
                            i, updateColumnEvent.Column);
                        cellUpdateEvents.Add(cellEvent);
                    }
                }
                else if (viewModelEvent is UpdateColumnEventWithoutIndex)
                {
                    UpdateColumnEventWithoutIndex updateColumnEvent = viewModelEvent as UpdateColumnEventWithoutIndex;
                    // A column event without a row list is given the full _rows list; this changes
                    // the event object itself.
                    if (updateColumnEvent.Rows == null)
                    {
                        updateColumnEvent.Rows = _rows;
                    }
                    foreach (Row row in updateColumnEvent.Rows)
                    {
                        // skip changing adding/deleting rows
                        if (deleted.Contains(row) || added.Contains(row))
                        {
                            continue;
                        }
                        UpdateCellEventWithoutIndex cellEvent = new UpdateCellEventWithoutIndex(Model as TableModel,
                            row, updateColumnEvent.Column);
                        cellUpdateEvents.Add(cellEvent);
                        // Each row also gets an index-less row event, unless the session already
                        // had one for that row, so its index can be kept up to date later.
                        if (!rowWithoutIndex.Contains(row)) // do not refresh a row twice
                            cellUpdateEvents.Add(new UpdateRowEventWithoutIndex(Model as TableModel, row, null));
                    }
                }
                else if (viewModelEvent is UpdateTableRegionEvent)
                {
                    UpdateTableRegionEvent updateRegionEvent = viewModelEvent as UpdateTableRegionEvent;
                    // Each cell of the region becomes a single cell update event.
                    for (int r = updateRegionEvent.StartRow; r < updateRegionEvent.EndRow; r++)
                    {
                        // Worked example: rows 1 to 3 and columns 0 to 2 (ends excluded) give four
                        // cell events: (1,0), (1,1), (2,0) and (2,1).
                        for (int c = updateRegionEvent.StartColumn; c < updateRegionEvent.EndColumn; c++)
                        {
                            UpdateTableCellEvent cellEvent = new UpdateTableCellEvent(Model as TableModel, r, c);
                            cellUpdateEvents.Add(cellEvent);
                        }
                    }
                }
            }

            // now process the ordered events, (obey the ordering invariant - remove the last update for targeted event, rule out), and reorient following events
            Set<ViewModelEvent> updatedSet = new Set<ViewModelEvent>();
            // The final pass replays the events in order. Row deletions and insertions adjust the
            // indexes of events already queued, updates to a deleted row are dropped, and repeated
            // cell updates are removed.
            Stack<ViewModelEvent> finalEvents = new Stack<ViewModelEvent>();
            for (int i = 0; i < cellUpdateEvents.Count; i++)
            {
                ViewModelEvent tableEvent = cellUpdateEvents[i];
                if (tableEvent is DeleteTableRowEvent)
                {
                    // Several queued events can share one Row object, so savedRows makes each
                    // Row's index shift happen only once per deletion.
                    Set<Row> savedRows = new Set<Row>();
                    DeleteTableRowEvent deleteRowEvent = tableEvent as DeleteTableRowEvent;
                    List<ViewModelEvent> removedEvents = new List<ViewModelEvent>();
                    foreach (ViewModelEvent viewModelEvent in finalEvents)
                    {
                        if (viewModelEvent is UpdateTableCellEvent)
                        {
                            UpdateTableCellEvent cellEvent = viewModelEvent as UpdateTableCellEvent;
                            // Worked example: deleting row 3 moves a queued update of row 5 to row
                            // 4 and drops the update of row 3, while row 2 is unaffected.
                            if (cellEvent.Row > deleteRowEvent.RowIndex)
                            {
                                cellEvent.Row--;
                            }
                            else if (cellEvent.Row == deleteRowEvent.RowIndex)
                            {
                                // remove the update to a data row that will be deleted later
                                removedEvents.Add(cellEvent);
                            }
                        }
                        else if (viewModelEvent is AddTableRowEvent)
                        {
                            AddTableRowEvent addRowEvent = viewModelEvent as AddTableRowEvent;
                            if (savedRows.Add(addRowEvent.Row) && addRowEvent.Row.Index > deleteRowEvent.Row.Index)
                            {
                                addRowEvent.Row.Index--;
                            }
                        }
                        else if (viewModelEvent is UpdateRowEventWithoutIndex)
                        {
                            UpdateRowEventWithoutIndex updateRowEvent = viewModelEvent as UpdateRowEventWithoutIndex;
                            if (savedRows.Add(updateRowEvent.Row) && updateRowEvent.Row.Index > deleteRowEvent.Row.Index)
                            {
                                updateRowEvent.Row.Index--;
                            }
                        }
                    }
                    savedRows.Clear();
                    if (removedEvents.Count > 0)
                    {
                        // ToArray returns the items top first, so pushing from the end of the
                        // array back to the start rebuilds the stack in its original order without
                        // the removed events.
                        ViewModelEvent[] remaining = finalEvents.ToArray();
                        finalEvents.Clear();
                        for (int k = remaining.Length - 1; k >= 0; k--)
                        {
                            ViewModelEvent candidate = remaining[k];
                            if (!removedEvents.Exists(e => object.ReferenceEquals(e, candidate)))
                            {
                                finalEvents.Push(candidate);
                            }
                        }
                    }
                    finalEvents.Push(tableEvent);
                }
                else if (tableEvent is AddTableRowEvent)
                {
                    AddTableRowEvent addRowEvent = tableEvent as AddTableRowEvent;

                    // An insertion with a known index moves every queued row and cell event below
                    // it down by one.
                    if (addRowEvent.RowIndex > -1)  // above row is inserted, adjust index of following rows
                    {
                        Set<Row> savedRows = new Set<Row>();
                        foreach (ViewModelEvent viewModelEvent in finalEvents)
                        {
                            if (viewModelEvent is UpdateRowEventWithoutIndex)
                            {
                                UpdateRowEventWithoutIndex updateRowEvent = viewModelEvent as UpdateRowEventWithoutIndex;
                                if (savedRows.Add(updateRowEvent.Row) && updateRowEvent.Row.Index > addRowEvent.Row.Index)
                                {
                                    updateRowEvent.Row.Index++;
                                }
                            }
                            else if (viewModelEvent is AddTableRowEvent)
                            {
                                AddTableRowEvent aRowEvent = viewModelEvent as AddTableRowEvent;
                                if (savedRows.Add(aRowEvent.Row) && aRowEvent.Row.Index > addRowEvent.Row.Index)
                                {
                                    aRowEvent.Row.Index++;
                                }
                            }
                            else if (viewModelEvent is DeleteTableRowEvent)
                            {
                                DeleteTableRowEvent dRowEvent = viewModelEvent as DeleteTableRowEvent;
                                if (savedRows.Add(dRowEvent.Row) && dRowEvent.Row.Index > addRowEvent.Row.Index)
                                {
                                    dRowEvent.Row.Index++;
                                }
                            }
                            else if (viewModelEvent is UpdateTableCellEvent)
                            {
                                UpdateTableCellEvent cellEvent = viewModelEvent as UpdateTableCellEvent;
                                if (cellEvent.Row > addRowEvent.RowIndex)
                                {
                                    cellEvent.Row++;
                                }
                            }
                        }
                        savedRows.Clear();
                    }
                    // do not remove duplicate cell events
                    finalEvents.Push(tableEvent);
                }
                else if (tableEvent is UpdateTableCellEvent)
                {
                    // A cell update is pushed only if an equal event has not been pushed already;
                    // the set uses the events' own equality.
                    if (updatedSet.Add(tableEvent as UpdateTableCellEvent))
                    {
                        finalEvents.Push(tableEvent);
                    }
                }
                else if (tableEvent is UpdateCellEventWithoutIndex)
                {
                    if (updatedSet.Add(tableEvent as UpdateCellEventWithoutIndex))
                    {
                        finalEvents.Push(tableEvent);
                    }
                }
            }

            return finalEvents;
        }

        private void RefreshSingleCell(TableModel model, UpdateTableCellEvent cellEvent)
        {
            // Indexed cell events look up the current Row and Column in _rows and _columns, so
            // those lists must already reflect earlier row events in the same pass.
            Row row = _rows[cellEvent.Row];
            Column column = _columns[cellEvent.Column];
            // Colouring runs on the cell data before the cell is created, so the new widget picks
            // up the colours.
            TableCellInfo cellData = model.GetCellData(row, column);
            SetCellColoring(row, column, cellData);
            CreateCell(row, column, cellData);
        }

        private void RefreshCellWithoutIndex(TableModel model, UpdateCellEventWithoutIndex cellEvent)
        {
            // Index-less events carry their own Row and Column objects, so later index shifts on
            // those objects are already reflected.
            Row row = cellEvent.Row;
            Column column = cellEvent.Column;
            TableCellInfo cellData = model.GetCellData(row, column);
            SetCellColoring(row, column, cellData);
            CreateCell(row, column, cellData);
        }

        private void RefreshForReFilterEvent()
        {
            try
            {
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                // need to update header filter image
                if (_rows.Count > 0 && _rows[0].Style == Row.RowStyle.HeaderRow)
                {
                    // In a table whose first model row is a header row, the button image of each
                    // sortable, unit-bearing or filterable column's header cell is refreshed to
                    // match its new sort and filter state.
                    for (int j = 0; j < _tableControl.ColumnCount; j++)
                    {
                        if (_columns[j].HasUnit || _columns[j].IsSortable || _columns[j].Filter != Column.ColumnFilter.None)
                        {
                            GridViewButtonCell cell = _tableControl.Cells[0, j] as GridViewButtonCell;
                            if (cell != null)
                            {
                                cell.Buttons[0].Image = UIManager.Instance.ImageLibrary[GetDefaultColumnHeaderImage(j)];
                            }
                        }
                    }
                }

                // The filter helper then re-applies the filters to the rows.
                TableViewFilterHelper.ReFilterTableView(this, _rows);
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        private void RefreshForPreferenceChangeEvent()
        {
            try
            {
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                SaveUIState(false);
                RemoveGroupsFromGridView();

                // Rows and columns are kept and only the cells are rebuilt, so options such as
                // colours and display styles are applied again.
                UpdateTable(true);

                RestoreState(false);
                OnTabTextModified();
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        private void RefreshForBusyStateChange()
        {
            // Cells are locked for busy state only under this option; otherwise busy changes leave
            // the grid alone.
            if (!OptionsHelper.DisableUIWithBackgroundTransaction)
            {
                // cells are only locked in busy state when this option is enabled
                return;
            }

            try
            {
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                // Read once so every cell in the loop sees the same state.
                bool busy = IsBusy;
                GridViewCell cell;
                GridViewCellCollection cells = _tableControl.Cells;
                for (int i = 0; i < _tableControl.RowCount; i++)
                {
                    for (int j = 0; j < _tableControl.ColumnCount; j++)
                    {
                        cell = cells[i, j];
                        WidgetBase widget = cell == null ? null : cell.Tag as WidgetBase;
                        if (widget != null)
                        {
                            if (busy)
                            {
                                // set busy
                                if (!cell.ReadOnly && !widget.AllowEditInBusyState)
                                {
                                    // Only cells that were editable and that disallow editing
                                    // while busy are locked. The widget flag records that this
                                    // code locked them.
                                    cell.ReadOnly = true;
                                    cell.ForeColor = Color.lighter(cell.ForeColor, 0.5f);
                                    widget.UIObjectModifiedForBusyState = true;
                                }
                            }
                            else
                            {
                                // When busy ends, only cells that this code locked are unlocked,
                                // so cells that are read-only for other reasons stay read-only.
                                if (cell.ReadOnly && widget.UIObjectModifiedForBusyState)
                                {
                                    widget.UIObjectModifiedForBusyState = false;
                                    cell.ReadOnly = false; // need restore back to original state
                                    cell.ForeColor = Color.darker(cell.ForeColor, 0.5f);
                                }
                            }
                            // Every widget is told the current state, whether or not its cell was
                            // changed.
                            widget.InBusyState = busy;
                        }
                    }
                }
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        private void RefreshForUIStatusChange()
        {
            try
            {
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                RestoreState(false);
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }

        protected override void LockControlForRefresh()
        {
            base.LockControlForRefresh();
            // Locks the grid in the same order as the refresh paths; ReleaseControlForRefresh
            // undoes it in reverse order.
            _tableControl.BeginUpdate();
            _tableControl.SuspendLayout();
        }
        protected override void ReleaseControlForRefresh()
        {
            base.ReleaseControlForRefresh();
            _tableControl.ResumeLayout();
            _tableControl.EndUpdate();
        }

        protected internal override bool DuringRefresh
        {
            get
            {
                return base.DuringRefresh;
            }
            set
            {
                // Nothing happens unless the value actually changes. When a refresh ends, the
                // selection change deferred during it is replayed.
                if (DuringRefresh != value)
                {
                    base.DuringRefresh = value;
                    if (!DuringRefresh)
                    {
                        // if there is a selection model, send the changed event
                        SelectedCellChangedAfterUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Clears everything in the view.
        /// </summary>
        protected void ClearGridView()
        {
            // Every cell position is unhooked and has its widget disconnected before the grid is
            // cleared, so no button handler or widget keeps pointing at a removed cell.
            GridViewCell cell;
            GridViewCellCollection cells = _tableControl.Cells;
            for (int i = 0; i < _tableControl.RowCount; i++)
            {
                for (int j = 0; j < _tableControl.ColumnCount; j++)
                {
                    cell = cells[i, j];
                    UnHookCellEvent(cell);
                    if (cell != null)
                    {
                        WidgetBase widget = cell.Tag as WidgetBase;
                        if (widget != null)
                        {
                            widget.DisconnectCell();
                        }
                    }
                }
            }

            // Group data and group row indexes are cleared with the grid; FillCells builds the
            // path maps again.
            _tableControl.Clear();
            _groups.Clear();
            _groupNameRepeatCounter.Clear();
            this._insertedGroupRows.Clear();
        }

        /// <summary>
        /// Update table from the assoicated table model.
        /// </summary>
        private void UpdateTable(bool cellsOnly)
        {
            // Rebuilds the grid from the model. When cellsOnly is false, it also reloads rows and
            // columns, resizes the grid and fills the headers; it then fills cells, groups,
            // filters and row properties, and renumbers the headers.
            TableModel model = TableModel;
            if (model == null)
            {
                // Without a model, the pending resort request is dropped.
                _resort = false;
                return;
            }

            if (!cellsOnly)
            {
                // Null lists from the model become empty lists, so later code can index and count
                // them safely.
                _rows = TableModel.GetRows();
                if (_rows == null)
                {
                    _rows = new List<Row>();
                }

                _columns = TableModel.GetColumns();
                if (_columns == null)
                {
                    _columns = new List<Column>();
                }
            }

            // NeedResort is asked before CreateSortedColumns replaces the sort list, so it still
            // sees the previous sort state. FillCells reads the result to decide whether to
            // collect sort values and sort.
            _resort = NeedResort();
            CreateSortedColumns(_columns, model.SortedColumns);

            if (!cellsOnly)
            {
                // The grid is sized to the model's rows and columns before headers and cells are
                // written by index.
                _tableControl.RowCount = _rows.Count;
                _tableControl.ColumnCount = _columns.Count;

                FillHeaders(_rows, _columns);
            }
            FillCells(_rows, _columns);

            // Group rows are added only after all cells exist, because ManageCellGroup gathers
            // group membership while the cells are being created.
            AddGroups();
            if (RowFilter != null)
            {
                RowFilter.PostProcessGridView(GridView);
            }

            // Row properties are assigned after group rows are inserted, so group rows can be told
            // apart from data rows.
            AssignRowProperties(_tableControl.Rows);
            AssignColumnProperties(_tableControl.Columns);

            if (!cellsOnly)
            {
                // Headers are renumbered after group rows have been inserted, so the numbers
                // follow the final grid order.
                FillAllRowHeadersWithNumeric();
            }

            // The resort request is cleared only at the end, because AssignRowProperties still
            // calls NeedResort and needs to see it.
            _resort = false;
        }

        /// <summary>
        /// Primary function to create cells using target cell information
        /// </summary>
        public virtual void FillCells(List<Melmedex.Utilities.Table.Row> rows, List<Melmedex.Utilities.Table.Column> columns)
        {
            // marks the positions already covered by spanned cells
            BitArray visitedData = new BitArray(rows.Count * columns.Count, false);

            // Grouping maps and per-refresh caches start empty; CreateCell, through
            // ManageCellGroup, fills them as the cells are created.
            _rowByPath = new Dictionary<string, GridViewRow>();
            _groupNameByRow = new Dictionary<GridViewRow, List<string>>();
            _groups.Clear();
            _groupNameRepeatCounter.Clear();

            _nonCollapsibleRows.Clear();

            _createdCells.Clear();

            _insertedGroupRows.Clear();

            // cleanup the sort order for cell style manipulation, new sort order will be constructed later
            if (_resort)
            {
                // Sort data is cleared only when resorting; AddValueToSortedItem repopulates it
                // during the first pass below.
                _sortedIndexes.Clear();
                _originalIndexes.Clear();
                _sortedIndexToOriginalMapping.Clear();
            }

            TableModel model = TableModel;

            // we need to use an array of TableCellInfo to delay the creation of cells to make sure that we do not miss filtered cells
            TableCellInfo[,] cellsData = new TableCellInfo[rows.Count, columns.Count];

            // First pass: cell data is gathered for every position not covered by a span.
            // Row.Index and Column.Index must match their list positions, because they index the
            // arrays and the bit set.
            foreach (Row row in rows)
            {
                foreach (Column column in columns)
                {
                    // Each position uses bit row × columnCount + column. With 4 columns, a cell at
                    // (1,2) spanning 2×2 marks bits 6, 7, 10 and 11, so those positions are never
                    // asked for data.
                    if (!visitedData.Get(row.Index * columns.Count + column.Index))
                    {
                        TableCellInfo cellData = model.GetCellData(row, column);
                        if (cellData != null)
                        {
                            // A cell whose span would pass the table's edge is skipped with a
                            // console message and is not stored, so no grid cell is created for
                            // it.
                            if (cellData.RowSpan + row.Index > rows.Count)
                            {
                                Console.WriteLine("TableCellInfo at this position exceeds table row length");
                                continue;
                            }
                            if (cellData.ColSpan + column.Index > columns.Count)
                            {
                                Console.WriteLine("TableCellInfo at this position exceeds table column length");
                                continue;
                            }

                            cellsData[row.Index, column.Index] = cellData;

                            // Sort values are collected in this pass because SortTable needs every
                            // row's values before any cell is placed.
                            if (_resort)
                            {
                                AddValueToSortedItem(row, column, cellData);
                            }

                            // Cells are coloured before creation, so widgets pick up their colours
                            // when they are built.
                            SetCellColoring(row, column, cellData);

                            for (int i = 0; i < cellData.RowSpan; i++)
                            {
                                for (int j = 0; j < cellData.ColSpan; j++)
                                {
                                    visitedData.Set((row.Index + i) * columns.Count + (column.Index + j), true);
                                }
                            }
                        }
                    }
                }
            }

            if (_resort)
            {
                // Sorting runs after all values are collected and before any cell is created,
                // because CreateCell places cells through GetGridRowFromModelRow, which reads the
                // sort order.
                SortTable();
            }

            if (RowFilter != null)
            {
                // The filter is opened around cell creation because CreateCell reports column-0
                // cells to it.
                RowFilter.BeginFilter();
            }

            foreach (Row row in rows)
            {
                foreach (Column column in columns)
                {
                    if (cellsData[row.Index, column.Index] != null)
                    {
                        CreateCell(row, column, cellsData[row.Index, column.Index]);
                    }
                }

                // only show the row being sorted
                Row sortedRow = row;
                // Visibility is set on the grid row where this model row is shown after sorting.
                if (IsSortApplied && _sortedIndexes.ContainsKey(row.Index))
                {
                    // need sort
                    sortedRow = rows[_sortedIndexes[row.Index].sortedIndex];
                }
                // Rows are shown when there is no RowFilter and hidden when there is one, before
                // any later filter pass.
                GridView.Rows[sortedRow.Index].Visible = RowFilter == null;
            }

            // now set proxy widgets based on the TableCellInfo.TargetCell
            foreach (TableCellInfo cellInfo in cellsData)
            {
                // Proxies are linked only after every cell exists, because a proxy's target may be
                // created later than the proxy. _createdCells maps each cell info to its grid cell
                // and is cleared once linking is done.
                if (cellInfo != null && cellInfo.TargetCell != null && !object.ReferenceEquals(cellInfo, cellInfo.TargetCell))
                {
                    // cellInfo is a proxy
                    GridViewCell gridCell = _createdCells[cellInfo];
                    GridViewCell targetGridCell = _createdCells[cellInfo.TargetCell];
                    if (gridCell.Tag is WidgetBase)
                    {
                        (gridCell.Tag as WidgetBase).TargetWidget = targetGridCell.Tag as WidgetBase;
                    }
                }
            }
            _createdCells.Clear();

            if (RowFilter != null)
            {
                RowFilter.EndFilter();
            }
        }

        /// <summary>
        /// Primary function to create cell. To customize any view, writes in inherited virtual function(s).
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cellData"></param>
        public virtual void CreateCell(Melmedex.Utilities.Table.Row row, Melmedex.Utilities.Table.Column column, TableCellInfo cellData)
        {
            // Missing cell data, row or column is a no-op, which lets callers pass lookups through
            // unchecked.
            if (cellData == null || row == null || column == null)
            {
                return;
            }

            // Grid coordinates come from the sort order and the group rows; columns map one to
            // one.
            int gridRowIndex = GetGridRowFromModelRow(row.Index);
            int gridColIndex = GetGridColumnFromModelColumn(column.Index);

            GridViewCell cell = _tableControl.Cells[gridRowIndex, gridColIndex];
            // An existing cell is updated in place unless its structure no longer matches the cell
            // data; otherwise a new cell and widget are built.
            if (cell == null || GridCellOutOfSync(cellData, cell))
            {
                // if the cell is of a type that can be reused by overwriting the Tag property, we don't want to drop it
                bool headerCellButton = false;
                // The first model row, when it is a header row, gets a header button image for
                // sortable, unit-bearing or filterable columns. The image name comes from
                // GetDefaultColumnHeaderImage.
                if (row.Style == Row.RowStyle.HeaderRow && row.Index == 0)
                {
                    if (column.IsSortable || column.HasUnit || column.Filter != Column.ColumnFilter.None)
                    {
                        headerCellButton = true;
                        string imageName = GetDefaultColumnHeaderImage(column.Index);
                        cellData.ButtonImage = UIManager.Instance.ImageLibrary[imageName];
                    }
                }

                // If the position is covered by another cell's span, the new cell goes to that
                // span's start. Its old button handlers are removed so they cannot fire for a cell
                // that is being replaced.
                if (cell != null)
                {
                    // reuse the cell's start coordinate
                    gridRowIndex = cell.StartRowIndex;
                    gridColIndex = cell.StartColumnIndex;
                    UnHookCellEvent(cell);
                }

                // The factory returns the widget and hands back the new grid cell through the out
                // parameter. A null widget leaves the grid unchanged.
                WidgetBase widget = WidgetFactory.Instance.CreateCellWidget(cellData, this, out cell);
                if (widget != null)
                {
                    CreateCellPostProcess(row, column, cellData, cell, widget);

                    if (headerCellButton)
                    {
                        // manually change the cell style to avoid show button cell
                        cell.Style = GridViewCellStyle.Normal;
                    }

                    // hook evetnt handlers
                    HookCellEvent(row, column, cellData, cell, widget);

                    if (cell != null)
                    {
                        // The cell is placed with its row and column spans, covering the positions
                        // that FillCells marked as visited.
                        _tableControl.Cells.SetCell(gridRowIndex, gridColIndex, cellData.RowSpan, cellData.ColSpan, cell);
                    }
                }
            }
            else
            {
                // A reused cell keeps the handlers it was given when created; only its widget data
                // and post-processing are refreshed.
                WidgetFactory.Instance.UpdateCellWidget(cellData, cell);
                CreateCellPostProcess(row, column, cellData, cell, cell.Tag as WidgetBase);
            }
            // Recorded so that FillCells can link proxy widgets to their targets once all cells
            // exist.
            _createdCells[cellData] = cell;

            // update filter
            // note that, the cell does not exist in the gridview but the content will be filtered
            if (RowFilter != null && column.Index == 0)
            {
                // Only column-0 cells feed the row filter, passing the object behind the widget
                // and the grid row the cell starts on.
                object tag = cell.Tag is WidgetBase ? (cell.Tag as WidgetBase).Tag : null;
                RowFilter.FilterItem(tag, _tableControl.Rows[cell.StartRowIndex]);
            }

            // Only the group-by column's cells shape the tree; ManageCellGroup records them for
            // AddGroups.
            if (ProcessGroups && column.Index == GroupByColumn)
            {
                ManageCellGroup(cellData, cell);
            }
        }

        /// <summary>
        /// Update gridview cell widget with the new value
        /// </summary>
        /// <param name="invokingCell"></param>
        /// <param name="newValue"></param>
        protected virtual void UpdateGridViewCell(GridViewCell invokingCell, object[,] newValue)
        {
            // Writes committed values into the widgets of the block's area, starting from the
            // given cell. It stops at the grid's edges and skips "new data" rows and exceptional
            // values.
            if (invokingCell.ParentGridView == null)
            {
                return;
            }

            int gridRowIndex = invokingCell.StartRowIndex;
            int gridColIndex = invokingCell.StartColumnIndex;

            for (int i = 0; i < newValue.GetLength(0); i++)
            {
                if (i + gridRowIndex >= GridView.RowCount)
                {
                    break;
                }
                // "New data" rows are not written here.
                if (GetRowFromIndex(i + gridRowIndex).Style == Row.RowStyle.DataEntry)
                {
                    continue;
                }

                for (int j = 0; j < newValue.GetLength(1); j++)
                {
                    if (j + gridColIndex >= GridView.ColumnCount)
                    {
                        break;
                    }

                    // we need the cell explicitly here
                    GridViewCell gridCell = GridView.Cells[i + gridRowIndex, j + gridColIndex];
                    if (gridCell != null && gridCell.Tag is WidgetBase)
                    {
                        // Rejected or unchanged positions keep their current display.
                        if (!(newValue[i, j] is ExceptionalCellEdit))
                        {
                            (gridCell.Tag as WidgetBase).SetValue(newValue[i, j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the default header image
        /// </summary>
        protected string GetDefaultColumnHeaderImage(int columnIndex)
        {
            // Worked example: a column sorted descending and filtered gives "sortZToA12x12Filter".
            // A column neither sorted nor filtered gives "columnHeader".
            string imageName = "columnHeader";
            if (this.TableModel.IsSortedColumn(columnIndex))
            {
                if (this.TableModel.IsSortByAscending(columnIndex))
                {
                    imageName = "sortAToZ12x12";
                }
                else
                {
                    imageName = "sortZToA12x12";
                }
            }

            if (IsFilteredColumn(columnIndex))
            {
                imageName += "Filter";
            }

            return imageName;
        }

        /// <summary>
        /// Performs post process after the cell being created. Put stuff here so that the user can choose to override CreateCell and call the default action.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cellData"></param>
        /// <param name="cell"></param>
        /// <param name="widget"></param>
        protected void CreateCellPostProcess(Row row, Column column, TableCellInfo cellData, GridViewCell cell, WidgetBase widget)
        {
            // Header and input rows centre their text unless the cell uses tree styling, which
            // keeps its own alignment.
            if (row.Style == Row.RowStyle.HeaderRow || row.Style == Row.RowStyle.InputRow)
            {
                if (cell is GridViewTextCell && !cell.UseTreeStyling)
                {
                    (cell as GridViewTextCell).TextAlignment = Alignment.MiddleCenter;
                }
            }

            // A quantity widget is given a unit only when the cell data supplies a display unit.
            if (widget is QuantityCellWidget && !string.IsNullOrEmpty(cellData.DisplayUnit))
            {
                // not always accurate, only bother displaying the unit if it might add some value.
                (widget as QuantityCellWidget).Unit = cellData.DisplayUnit;
            }
            // The two dropdown kinds mark their default item when the cell asks for that render
            // style.
            if (widget is DropDownCellWidget && cellData.RenderStyle == TableCellInfo.CellRenderStyle.Dropdown_HighlightDefault)
            {
                (widget as DropDownCellWidget).MarkDefaultItem();
            }
            else if (widget is BooleanDropDownCellWidget && cellData.RenderStyle == TableCellInfo.CellRenderStyle.Dropdown_HighlightDefault)
            {
                (widget as BooleanDropDownCellWidget).MarkDefaultItem();
            }

            // Applies the busy-state lock at creation time with the same rules as
            // RefreshForBusyStateChange, so cells created during a busy period start locked. The
            // cell's Tag must be a WidgetBase here.
            if (OptionsHelper.DisableUIWithBackgroundTransaction && IsBusy)
            {
                if (!cell.ReadOnly && !cellData.CanEditDuringBusy)
                {
                    cell.ReadOnly = true;
                    cell.ForeColor = Color.lighter(cell.ForeColor, 0.5f);
                    (cell.Tag as WidgetBase).UIObjectModifiedForBusyState = true;
                }
                (cell.Tag as WidgetBase).InBusyState = true;
            }
            else
            {
                (cell.Tag as WidgetBase).InBusyState = false;
            }

            // Debug details are added to the tooltip only when development options are on.
            if (OptionsHelper.ShowDevelopmentOptions)
            {
                UpdateDebuggingInfoOnTooltipText(cellData, cell);
            }
        }

        /// <summary>
        /// For debug purpose
        /// </summary>
        /// <param name="cellData"></param>
        /// <param name="cell"></param>
        internal static void UpdateDebuggingInfoOnTooltipText(TableCellInfo cellData, GridViewCell cell)
        {
            // Appends a debug block to the cell's tooltip, or to its text when the tooltip is
            // empty. It lists display text, cell type, tag, padding, minimum size and, for a cell
            // in a grid, its row's height data.
            string cellValue = "\nCell value: " + cellData.DisplayText;
            string cellTag = "\nCell Tag: " + cellData.Tag;
            string cellType = "\nCell type: " + cell.GetType().Name;
            string cellPadding = "\nCell Padding: Left:" + cell.Padding.Left +
                       ", Right:" + cell.Padding.Right +
                       ", Top:" + cell.Padding.Top +
                       ", Bottom:" + cell.Padding.Bottom;
            string cellMinSize = "\nCell MinSize: Width:" + cell.GetMinSize().Width +
                                ", Height:" + cell.GetMinSize().Height;
            string rowHeight = string.Empty;
            string rowMinHeight = string.Empty;
            string rowHeaderBounds = string.Empty;
            if (cell.ParentGridView != null)
            {
                rowHeight = "\nRow Height: " + cell.ParentGridView.Rows[cell.StartRowIndex].Height;
                rowMinHeight = "\nRow MinHeight: " + cell.ParentGridView.Rows[cell.StartRowIndex].MinimumHeight;
                rowHeaderBounds = "\nRowHeader Bounds : " + cell.ParentGridView.Rows[cell.StartRowIndex].HeaderCell.Bounds;
            }

            string origToolTipText = cell.ToolTipText;
            if (string.IsNullOrEmpty(origToolTipText))
            {
                origToolTipText = cell.Text;
            }

            cell.ToolTipText = origToolTipText + "\n==========Debug Info==========" + cellValue + cellType + cellTag +
                                     cellPadding + cellMinSize + rowHeight + rowMinHeight + rowHeaderBounds;
        }

        protected internal override void OnBusyChange()
        {
            // The model is told about the busy change as a BUSYSTATECHANGE event, which Refresh
            // then counts.
            if (TableModel != null)
            {
                TableModel.NotifyObservers(ViewModelEvent.BUSYSTATECHANGE);
            }
            base.OnBusyChange();
        }

        /// <summary>
        /// To customize action to event, overwrite in inherit view class.
        /// </summary>
        protected void HookCellEvent(Row row, Column column, TableCellInfo cellData, GridViewCell cell, WidgetBase widget)
        {
            // The first-row header button of a sortable, unit-bearing or filterable column opens
            // the header menu. Other button cells with an edit button get the edit handler, unless
            // they host an action widget.
            if (cell is GridViewButtonCell && row.Style == Row.RowStyle.HeaderRow && row.Index == 0 &&
                (column.IsSortable || column.HasUnit || column.Filter != Column.ColumnFilter.None))
            {
                (cell as GridViewButtonCell).Buttons[0].Click += _tableControl_OnHeaderEditButtonClick;
            }
            else if (cell is GridViewButtonCell && cellData.ShowEditButton && !(widget is IActionWidget)) // only processes the edit button for non-action cells
            {
                (cell as GridViewButtonCell).Buttons[0].Click += _tableControl_OnEditButtonClick;
            }
            // Icon cells are expected to be button cells; their first button reports icon clicks
            // to the model.
            if (cellData is IconTableCellInfo)
            {
                (cell as GridViewButtonCell).Buttons[0].Click += _tableControl_OnIconButtonClick;
            }
            if (cell is GridViewSliderCell)
            {
                (cell as GridViewSliderCell).ValueChanged += _tableControl_SliderValueChanged;
            }
            if (cell is GridViewProgressBarCell)
            {
                (cell as GridViewProgressBarCell).ButtonClicked += _tableControl_OnEditButtonClick;
            }
        }

        /// <summary>
        /// Un-hook event handler for a reusable cell
        /// </summary>
        /// <param name="cell"></param>
        protected void UnHookCellEvent(GridViewCell cell)
        {
            // button cell with default button is hooked with 2 event handlers
            if (cell is GridViewButtonCell)
            {
                (cell as GridViewButtonCell).Buttons[0].Click -= _tableControl_OnHeaderEditButtonClick;
                (cell as GridViewButtonCell).Buttons[0].Click -= _tableControl_OnEditButtonClick;
            }
            // Removes the handlers that HookCellEvent adds to button, slider and progress-bar
            // cells, so a cell being replaced no longer calls back into this view.
            if (cell is GridViewSliderCell)
            {
                (cell as GridViewSliderCell).ValueChanged -= _tableControl_SliderValueChanged;
            }
            if (cell is GridViewProgressBarCell)
            {
                (cell as GridViewProgressBarCell).ButtonClicked -= _tableControl_OnEditButtonClick;
            }
        }

        /// <summary>
        /// Determines if the target cell and the gridCell are already out of sync in terms of structure.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="gridCell"></param>
        /// <returns></returns>
        protected bool GridCellOutOfSync(TableCellInfo cell, GridViewCell gridCell)
        {
            // A cell is out of sync when its spans differ, when its widget type does not fit the
            // spec, or when needing an edit button differs from being a button cell. Any one of
            // these forces CreateCell to build a new cell.
            if (cell.RowSpan != gridCell.RowSpan ||
                cell.ColSpan != gridCell.ColumnSpan ||
                !WidgetFactory.Instance.WidgetTypeMatched(cell.Spec, gridCell.Tag as WidgetBase) ||
                (cell.ShowEditButton) != (gridCell is GridViewButtonCell))
            {
                return true;
            }

            return false;
        }

        private void FillAllRowHeadersWithNumeric()
        {
            // Renumbers row headers 1-based by grid position. Numeric text that disagrees is
            // rewritten, empty text is filled, and other text is kept: "1", "5", "x", "" become
            // "1", "2", "x", "4".
            for (int i = 1; i <= _tableControl.Rows.Count; i++)
            {
                int rowIndex = 0;
                GridViewRow row = _tableControl.Rows[i - 1];
                if (!int.TryParse(row.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out rowIndex))
                {
                    if (string.IsNullOrEmpty(row.Text))
                    {
                        _tableControl.Rows[i - 1].Text = i.ToString();
                    }
                }
                else if (rowIndex != i)
                {
                    row.Text = i.ToString();
                }
            }
        }

        private bool _gridLinesVisible = true;
        protected internal bool GridLinesVisible
        {
            get { return _gridLinesVisible; }
            // Marks the view dirty only when the value actually changes, so the grid lines are
            // redrawn on the next refresh.
            set
            {
                if (value == _gridLinesVisible)
                {
                    return;
                }
                _gridLinesVisible = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// Coloring the cell background if needed
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="cellData"></param>
        public virtual void SetCellColoring(Row row, Column column, TableCellInfo cellData)
        {
            // Sets the cell data's colours and icons in a fixed order. Later rules overwrite
            // earlier ones, so validity problems take precedence over staleness, staleness over
            // undefined values, and undefined values over the plain read-only or editable colour.
            if (cellData == null || row == null)
            {
                return;
            }

            // With grid lines hidden, every cell first takes the grid's background colour; later
            // rules may still change it.
            if (!GridLinesVisible)
            {
                cellData.InternalSetBackColor(GridView.BackColor);
            }

            // Colour-valued cells keep whatever colour they show and skip every rule below.
            if (cellData.Spec is RgbColorSpec || cellData.Spec is HSVColorSpec)
            {
                return;
            }

            // Header rows get the column label colour and nothing else.
            if (row.Style == Row.RowStyle.HeaderRow)
            {
                cellData.InternalSetBackColor(ColumnLabelColor);
                return;
            }

            if (!cellData.IsBackColorExplicitlySet)
            {
                if (cellData.Spec == null)
                {
                    // no spec, readonly
                    cellData.InternalSetBackColor(ReadOnlyCellColor);
                }
                else if (cellData.DisplayText != null) // The display text may be null sometimes.
                {
                    // A colour that contradicts the spec's read-only flag is corrected. An
                    // editable spec showing the read-only colour switches to ReadWriteCellColor;
                    // other custom colours are left alone.
                    if (cellData.Spec.IsReadOnly && cellData.BackColor != ReadOnlyCellColor ||
                        !cellData.Spec.IsReadOnly && cellData.BackColor == ReadOnlyCellColor)
                    {
                        // may be changed by the table
                        cellData.InternalSetBackColor(cellData.Spec.IsReadOnly ? ReadOnlyCellColor : TableView.ReadWriteCellColor);
                    }
                }
            }

            // do we have undefined cell text
            // call table model
            if (cellData.BackColor == ReadWriteCellColor || cellData.BackColor == UnderdefinedColor)
            {
                // Only cells showing the editable colour or the undefined colour are checked for
                // an undefined value. Edit arguments, when present, supply the spec and value to
                // check, dynamic option specs are skipped, and any failure leaves the colour as it
                // was.
                try
                {
                    DataSpec spec = cellData.Spec;
                    object value = cellData.DisplayText;
                    if (cellData.EditInfo != null && cellData.EditInfo.EditArgs is PropertyEditActionArgs)
                    {
                        spec = (cellData.EditInfo.EditArgs as PropertyEditActionArgs).Spec;
                        value = (cellData.EditInfo.EditArgs as PropertyEditActionArgs).CurrentValue;
                    }
                    if (!(spec is DynamicOptionSpec) && spec.IsValueUndefined(value))
                    {
                        cellData.InternalSetBackColor(UnderdefinedColor);
                    }
                }
                catch (Exception)
                {
                    // ignore any possible exception
                }
            }

            // The "New Data" row shows different font color.
            if (row.Style == Row.RowStyle.DataEntry)
            {
                // Cells in the "new data" row use a distinct font colour.
                cellData.InternalSetForeColor(NewDataCellFontColor);
            }

            // A cell that is not up to date is tinted when its spec is editable. A read-only one
            // instead gets a state icon, and some states also blank its text.
            if (!cellData.UpToDate)
            {
                if (!cellData.Spec.IsReadOnly)
                {
                    cellData.InternalSetBackColor(OutOfDateColor);
                }
                else
                {
                    switch (cellData.State)
                    {
                        case TableCellInfo.CellState.OutOfDate:
                            cellData.Image = UIManager.Instance.ImageLibrary["lightningYellow"];
                            break;
                        case TableCellInfo.CellState.OutOfDateInput:
                            cellData.InternalSetBackColor(OutOfDateColor);
                            break;
                        case TableCellInfo.CellState.Unfulfilled:
                            cellData.DisplayText = string.Empty;
                            cellData.Image = UIManager.Instance.ImageLibrary["unfulfilled"];
                            break;
                        case TableCellInfo.CellState.NeverSolved:
                            cellData.DisplayText = string.Empty;
                            cellData.Image = UIManager.Instance.ImageLibrary["lightningYellow"];
                            break;
                        case TableCellInfo.CellState.Pending:
                            cellData.Image = UIManager.Instance.ImageLibrary["pending"];
                            break;
                        case TableCellInfo.CellState.NeverSolvedAndFailed:
                            cellData.DisplayText = string.Empty;
                            cellData.Image = UIManager.Instance.ImageLibrary["updateFailed-UpdateRequired"];
                            break;
                        case TableCellInfo.CellState.Failed:
                            cellData.Image = UIManager.Instance.ImageLibrary["updateFailed-UpdateRequired"];
                            break;
                        case TableCellInfo.CellState.Interrupted:
                            cellData.Image = UIManager.Instance.ImageLibrary["partiallyGenerated"];
                            break;
                    }
                }
            }

            // An invalid value shows the undefined colour, or the "unfulfilled" icon when
            // read-only. Any other invalid expression shows the syntax-error colour, or the
            // "attentionRequired" icon when read-only.
            if (cellData.ExpressionValidity != TableCellInfo.CellExpression.Valid)
            {
                if (!cellData.Spec.IsReadOnly)
                {
                    if (cellData.ExpressionValidity == TableCellInfo.CellExpression.InvalidValue)
                    {
                        cellData.InternalSetBackColor(UnderdefinedColor);
                    }
                    else
                    {
                        cellData.InternalSetBackColor(InvalidSyntaxColor);
                    }
                }
                else
                {
                    if (cellData.ExpressionValidity == TableCellInfo.CellExpression.InvalidValue)
                    {
                        cellData.Image = UIManager.Instance.ImageLibrary["unfulfilled"];
                    }
                    else
                    {
                        cellData.Image = UIManager.Instance.ImageLibrary["attentionRequired"];
                    }
                }
            }
        }

        #region view state
        protected internal override object GetAdditionalUIStateArgument()
        {
            // Passes the current path-to-row map along with the saved UI state.
            return _rowByPath;
        }
        protected override void RestoreState(bool newhook)
        {
            base.RestoreState(newhook);
            // Header visibility is decided after the base state restore, and it overrides
            // FillHeaders' choice: headers show only under the older look with the show-headers
            // option on.
            GridView.ColumnHeadersVisible = !OptionsHelper.NewLookAndFeel && OptionsHelper.ShowTableHeaders;
            GridView.RowHeadersVisible = !OptionsHelper.NewLookAndFeel && OptionsHelper.ShowTableHeaders;
        }
        #endregion view state
        #region View registry

        protected internal override void InitFromRegistry(RegistryKey viewKey)
        {
            base.InitFromRegistry(viewKey);

            if (viewKey != null)
            {
                // load zoom
                double zoom = UIRegistry.GetRegistryDoubleValueSilently(viewKey, "Zoom", _zoomXScale);
                // A stored zoom other than 1 is applied to the grid.
                if (zoom != 1)
                {
                    _tableControl.Zoom(zoom);
                }
                // Assigned after zooming, so the field holds the loaded value, and ResetZoom later
                // divides by exactly that value.
                _zoomXScale = zoom;
            }
        }

        protected internal override void SaveToRegistry(RegistryKey viewKey)
        {
            base.SaveToRegistry(viewKey);
            // The accumulated zoom is written under "Zoom", which InitFromRegistry reads back.
            if (viewKey != null)
            {
                // save zoom after table loaded
                viewKey.SetValue("Zoom", _zoomXScale);
            }
        }
        #endregion // View registry

        #region Property assignment
        /// <summary>
        /// Method to set all generic row properties.
        /// </summary>
        protected virtual void AssignRowProperties(GridViewRowCollection rows)
        {
            // Setting row properties
            for (int i = 0; i < rows.Count; i++)
            {
                // Inserted group rows cannot be resized.
                if (IsInsertedGroupRow(i))
                {
                    rows[i].Resizable = false;
                }
                else
                {
                    // Rows in a table of some other kind resolve to model rows so their style can
                    // be checked; an index of -1 skips the style checks.
                    int modelRowIndex = AdjustRowIndex(i);
                    if (modelRowIndex >= 0)
                    {
                        // Header rows cannot be resized and skip the rule at the end of the loop.
                        if (_rows[modelRowIndex].Style == Row.RowStyle.HeaderRow)
                        {
                            rows[i].Resizable = false;
                            continue;
                        }
                        else
                        {
                            for (int j = 0; j < _tableControl.ColumnCount; j++)
                            {
                                if (_tableControl.Cells[i, j] is GridViewSliderCell)
                                {
                                    // Data and "new data" rows holding a slider cell are sized to
                                    // fit their content.
                                    if (_rows[modelRowIndex].Style == Row.RowStyle.DataRow ||
                                        _rows[modelRowIndex].Style == Row.RowStyle.DataEntry)
                                    {
                                        rows[i].ResizeToContents();
                                    }
                                }
                            }
                        }
                    }
                    // Other rows are resizable only when row headers, where the resize handle
                    // lives, are shown.
                    rows[i].Resizable = GridView.RowHeadersVisible;
                }
            }

            // hide those rows that cannot pass the filter
            if (this.TableModel.Filters.Count > 0)
            {
                // Runs before UpdateTable clears the resort flag, so it sees this update's
                // decision. A resort re-applies the filters from scratch; otherwise the existing
                // filters are applied.
                if (NeedResort())
                {
                    // re-applying filter will create some cells, actualy this creation is logically part of the UpdateTable() call, 
                    // but here it is called later to to resorting condition which depends on the result of UpdateTable() 
                    TableViewFilterHelper.ReFilterTableView(this, _rows);
                }
                else
                {
                    TableViewFilterHelper.FilterTableView(this, _rows);
                }
            }
        }

        /// <summary>
        /// Set generic columns properties
        /// </summary>
        protected virtual void AssignColumnProperties(GridViewColumnCollection columns)
        {
        }
        
        // fill row and column header text
        private void FillHeaders(List<Row> rows, List<Column> columns)
        {
            // Copies row and column header texts and tags to the grid, freezes the leading header
            // and input rows, and shows each header band only when it has text.
            bool hasRowHeaderText = false;
            bool hasColumnHeaderText = false;
            int frozenRowAdded = 0;
            foreach (Row row in rows)
            {
                // The "new data" row is labelled "*".
                if (row.Style == Row.RowStyle.DataEntry)
                {
                    row.Header = "*";
                }

                GridViewRow gvr = _tableControl.Rows[row.Index];
                gvr.Text = row.Header;
                gvr.Tag = row.Tag;
                if (!hasRowHeaderText && row.Header != null)
                {
                    hasRowHeaderText = true;
                }
                if (row.Style == Row.RowStyle.HeaderRow || row.Style == Row.RowStyle.InputRow)
                {
                    // Only an unbroken run of header or input rows from the top is frozen. Styles
                    // Header, Input, Data, Header freeze rows 0 and 1 but not row 3.
                    if (row.Index == frozenRowAdded)
                    {
                        gvr.Frozen = true;
                        frozenRowAdded++;
                    }
                }
            }

            foreach (Column column in columns)
            {
                GridViewColumn gvcol = _tableControl.Columns[column.Index];
                gvcol.Text = column.Header;
                gvcol.Tag = column.Tag;
                if (!hasColumnHeaderText && column.Header != null)
                {
                    hasColumnHeaderText = true;
                }
            }

            // A header band shows only when some header has text, the other dimension is not
            // empty, and the new look is off.
            _tableControl.RowHeadersVisible = hasRowHeaderText && columns.Count != 0 && !OptionsHelper.NewLookAndFeel;
            _tableControl.ColumnHeadersVisible = hasColumnHeaderText && rows.Count != 0 && !OptionsHelper.NewLookAndFeel;
        }
        #endregion // Property assignment
        #region sorting
        /// <summary>
        /// ordered list of column index,sorted.
        /// </summary>
        private List<SortedColumn> _sortedColumns = new List<SortedColumn>();

        /// <summary>
        /// Allowed sorted columns
        /// </summary>
        private List<int> _sortableColumns = new List<int>();

        /// <summary>
        /// list of column sort order, parallel to _sortedColumn.
        /// </summary>
        private List<bool> _sortAscending = new List<bool>();

        /// <summary>
        /// Indicates that the table needs to be sorted again.
        /// </summary>
        private bool _resort;

        /// <summary>
        /// Sets the sorted columns on the table model and schedules a resort.
        /// </summary>
        /// <param name="sortedColumns"></param>
        internal void SetSortedColumn(string sortedColumns)
        {
            // Sets _resort before the model's sort string changes, so the next UpdateTable
            // rebuilds the sort data. The unnumbered fields above hold the parsed sorted columns,
            // the sortable column indexes, the parallel ascending flags and the resort flag.
            if (TableModel != null)
            {
                _resort = true;
                this.TableModel.SortedColumns = sortedColumns;
            }
        }

        /// <summary>
        /// list of row index, for sorting, parallel to _sortedIndexes
        /// </summary>
        private List<int> _originalIndexes = new List<int>();

        /// <summary>
        /// map of modelRow index to sort information. this field is built during update table.
        /// </summary>
        Dictionary<int, SortableRow> _sortedIndexes = new Dictionary<int, SortableRow>();

        /// <summary>
        /// map of sortValues array index to unsorted table row, this field is built during sorting is done
        /// </summary>
        Dictionary<int, int> _sortedIndexToOriginalMapping = new Dictionary<int, int>();

        /// <summary>
        /// Performs the sorting
        /// </summary>
        protected void SortTable()
        {
            // Orders the data rows by the sorted columns and assigns each the display slot of a
            // row in original order, so non-data rows keep their positions.
            if (!IsSortApplied)
            {
                return;
            }

            List<SortableRow> sortableRows = new List<SortableRow>();
            Dictionary<SortableRow, int> originalIndexByRow = new Dictionary<SortableRow, int>();
            // _originalIndexes lists the data rows in the order their sort values were added;
            // _sortedIndexes holds each row's values and display slot.
            foreach (int i in _originalIndexes)
            {
                sortableRows.Add(_sortedIndexes[i]);
                originalIndexByRow.Add(_sortedIndexes[i], i);
            }
            // now sort
            sortableRows.Sort(new GeneralComparer(_sortedColumns, _sortAscending, TableModel.Compare));

            // assign the sorted positions and map them to the original rows
            for (int i = 0; i < sortableRows.Count; i++)
            {
                // Worked example: rows 1, 2 and 3 with values 30, 10 and 20, sorted ascending,
                // come out as 2, 3, 1. They take slots 1, 2 and 3, and the mapping becomes {1→2,
                // 2→3, 3→1}.
                SortableRow modelRow = sortableRows[i];
                modelRow.sortedIndex = _originalIndexes[i];
                // _sortedIndexToOriginalMapping maps a display slot to the model row shown there;
                // AdjustRowIndex reads it through GetUnsortedRow.
                _sortedIndexToOriginalMapping[modelRow.sortedIndex] = originalIndexByRow[modelRow];
            }
        }

        /// <summary>
        /// Tells if it needs to do a resort.
        /// </summary>
        protected bool NeedResort()
        {
            // A pending request stays set until UpdateTable clears it. Otherwise a resort is
            // needed for a new model, for a "TableSortInvalid" event, or when the sort data does
            // not cover exactly the current data rows.
            if (_resort)
            {
                return _resort;
            }

            ViewModel model = Model;
            // Any model other than the one last refreshed needs a resort.
            _resort = LastRefreshedModel != model;
            if (!_resort)
            {
                foreach (ViewModelEvent evt in this.EventsForRefreshSession)
                {
                    if (evt.Source == Name || (model != null && evt.Source == model.Name))
                    {
                        if (evt.Name == "TableSortInvalid")
                        {
                            _resort = true;
                            break;
                        }
                    }
                }
            }

            // check the integrity of sort order anyway
            if (!_resort && IsSortApplied)
            {
                // Only DataRow rows are counted, because AddValueToSortedItem records sort data
                // only for them.
                int modelRowsLen = 0;
                foreach (Row protoRow in _rows)
                {
                    if (protoRow.Style == Row.RowStyle.DataRow)
                    {
                        ++modelRowsLen;
                    }
                }
                _resort = (_sortedIndexes.Count != modelRowsLen);
            }
            return _resort;
        }

        /// <summary>
        /// Resort the column if needed.
        /// </summary>
        protected void Resort(Row row, Column column, string value)
        {
        }

        /// <summary>
        /// Removes a row from the sorted table
        /// </summary>
        protected void RemoveRowFromSorted(Row row)
        {
            // Removes a deleted model row from the sort data and closes the gaps it leaves, both
            // in model indexes and in display slots.
            if (!IsSortApplied || row == null)
            {
                return;
            }

            int modelRowIndex = row.Index;

            if (_originalIndexes.Contains(modelRowIndex))
            {
                _originalIndexes.Remove(modelRowIndex);
            }

            // shift original index after removing the row
            List<int> orderedIndexes = new List<int>();
            // Model indexes above the deleted row move down by one.
            foreach (int index in _originalIndexes)
            {
                if (index > modelRowIndex)
                {
                    orderedIndexes.Add(index - 1);
                }
                else
                {
                    orderedIndexes.Add(index);
                }
            }
            _originalIndexes = orderedIndexes;

            int sortedIndex = _sortedIndexes.Count; // in case it's a new row associated to no record, it is sorted last
            if (_sortedIndexes.ContainsKey(modelRowIndex))
            {
                sortedIndex = _sortedIndexes[modelRowIndex].sortedIndex;
                _sortedIndexes.Remove(modelRowIndex);
            }

            // shift sortedOrder index and add sorted order
            Dictionary<int, SortableRow> sortedIndexes = new Dictionary<int, SortableRow>();
            Dictionary<int, int> newMapping = new Dictionary<int, int>();
            // Worked example: rows 1, 2 and 3 sit in slots 3, 1 and 2, and row 2 is deleted. Row 1
            // moves to slot 2, and row 3 becomes row 2 in slot 1, giving the mapping {2→1, 1→2}.
            foreach (KeyValuePair<int, SortableRow> pair in _sortedIndexes)
            {
                if (pair.Value.sortedIndex > sortedIndex)
                {
                    pair.Value.sortedIndex--;
                }
                if (pair.Key > modelRowIndex)
                {
                    sortedIndexes.Add(pair.Key - 1, pair.Value);
                    newMapping.Add(pair.Value.sortedIndex, pair.Key - 1);
                }
                else
                {
                    sortedIndexes.Add(pair.Key, pair.Value);
                    newMapping.Add(pair.Value.sortedIndex, pair.Key);
                }
            }
            _sortedIndexes = sortedIndexes;
            _sortedIndexToOriginalMapping = newMapping;
        }

        /// <summary>
        /// Adds a new row to the sorted table
        /// </summary>
        protected void AddNewRowToSorted(Row row)
        {
            // Puts a newly inserted row into the sort data without resorting. The row takes the
            // slot equal to its model index plus the number of group rows, and later rows shift to
            // make room.
            if (!IsSortApplied)
            {
                return;
            }

            int modelRowIndex = row.Index;
            // Adds every recorded group row, not only the ones above this row.
            int gridRowIndex = modelRowIndex + _insertedGroupRows.Count;

            _originalIndexes.Add(modelRowIndex);

            // shift index and add sorted order
            Dictionary<int, SortableRow> sortedIndexes = new Dictionary<int, SortableRow>();
            Dictionary<int, int> newMapping = new Dictionary<int, int>();
            foreach (KeyValuePair<int, SortableRow> pair in _sortedIndexes)
            {
                if (pair.Value.sortedIndex > gridRowIndex)
                {
                    pair.Value.sortedIndex++;
                }
                if (pair.Value.originalIndex > modelRowIndex)
                {
                    pair.Value.originalIndex++;
                }

                // Model indexes at or after the insertion point move up by one, because the new
                // row now owns that index.
                if (pair.Key >= modelRowIndex)
                {
                    sortedIndexes.Add(pair.Key + 1, pair.Value);
                    newMapping.Add(pair.Value.sortedIndex, pair.Key + 1);
                }
                else
                {
                    sortedIndexes.Add(pair.Key, pair.Value);
                    newMapping.Add(pair.Value.sortedIndex, pair.Key);
                }
            }

            // put the new row last first, do this to save cost for comparison, since most new data rows can not match any currently existing columns
            SortableRow newRow = new SortableRow(_sortedColumns.Count, modelRowIndex);
            // The new row gets its slot directly, and the mapping entry for that slot points back
            // to it.
            newRow.sortedIndex = gridRowIndex;
            sortedIndexes[modelRowIndex] = newRow;
            _sortedIndexes = sortedIndexes;

            newMapping[gridRowIndex] = modelRowIndex;
            _sortedIndexToOriginalMapping = newMapping;
        }

        /// <summary>
        /// Remove this column
        /// </summary>
        protected void RemoveColumnFromSorted(Column columnToRemove)
        {
            // The model's sort list changes first, and the local sort columns are then parsed
            // again from it.
            this.TableModel.RemoveColumnFromSorted(columnToRemove, false);
            // changed the model directly, schedule a resort
            this.CreateSortedColumns(_columns, TableModel.SortedColumns);
        }

        protected void AddColumnToSorted(Column columnToAdd)
        {
            this.TableModel.AddColumnToSorted(columnToAdd, false);
            // changed the model directly, schedule a resort
            this.CreateSortedColumns(_columns, TableModel.SortedColumns);
        }

        /// <summary>
        /// put a cell's value into the sorted table. This method gets called only when _resort is set - typically after an update table.
        /// </summary>
        protected void AddValueToSortedItem(Row row, Column column, TableCellInfo cell)
        {
            // Records one cell's sort value in its row's sort data. Only data rows in sorted
            // columns count.
            if (!IsSortApplied || row.Style != Row.RowStyle.DataRow)
            {
                return;
            }

            int sortedColumnIndex = GetSortedColumnIndex(column.Index);
            if (sortedColumnIndex < 0)
            {
                return; // uninteresting cell
            }

            // A row's first sorted cell creates its sort data, one slot per sorted column, and
            // lists the row in _originalIndexes.
            SortableRow sortableRow = null;
            if (_sortedIndexes.ContainsKey(row.Index))
            {
                sortableRow = _sortedIndexes[row.Index];
            }
            else
            {
                sortableRow = new SortableRow(_sortedColumns.Count, row.Index);
                _sortedIndexes.Add(row.Index, sortableRow);
                _originalIndexes.Add(row.Index);
                // Gives the new row a mapping entry at its initial slot until SortTable rewrites
                // the mapping.
                _sortedIndexToOriginalMapping[sortableRow.sortedIndex] = row.Index; // provide a default mapping for new added rows
            }

            // populate it
            if (cell == null)
            {
                // A missing cell sorts as an empty string.
                sortableRow[sortedColumnIndex] = string.Empty;
                return;
            }

            // Sorting methods not listed below leave the slot unset.
            switch (_sortedColumns[sortedColumnIndex].Method)
            {
                default:
                    return;
                case Column.ColumnSortingMethod.Alphabetic:
                    sortableRow[sortedColumnIndex] = cell.DisplayText;
                    break;
                case Column.ColumnSortingMethod.NonAlphabetic:
                    // is this a boolean/double/Quantity cell?
                    double result = 0;
                    // Quantities sort by their numeric value, and text that cannot be parsed as a
                    // quantity sorts as null.
                    if (cell.Spec is QuantitySpec)
                    {
                        // Quantity is good for all these stuffs
                        Quantity q = null;
                        if (Quantity.TryParse(cell.DisplayText, out q))
                        {
                            sortableRow[sortedColumnIndex] = q.Value;
                        }
                        else
                        {
                            sortableRow[sortedColumnIndex] = null;
                        }
                    }
                    else if (double.TryParse(cell.DisplayText,
                        NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                        NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowThousands |
                        NumberStyles.AllowExponent,
                        CultureInfo.InvariantCulture, out result))
                    {
                        // Plain numbers are parsed with the invariant culture and allow signs,
                        // thousands separators and exponents, so "1,234.5" sorts as 1234.5 and
                        // "abc" as null.
                        sortableRow[sortedColumnIndex] = result;
                    }
                    else
                    {
                        sortableRow[sortedColumnIndex] = null;
                    }
                    break;
                case Column.ColumnSortingMethod.Custom:
                    // Custom columns sort by whatever the model returns for the cell.
                    sortableRow[sortedColumnIndex] = this.TableModel.QueryCellData(column.Index, cell);
                    break;
            }
        }

        /// <summary>
        /// given a grid row index, look up sort mapping to get the row no. from unsorted table, may return same value as input.
        /// </summary>
        protected int GetUnsortedRow(int rowIndex)
        {
            // A display slot with no mapping is treated as an unsorted row and returned unchanged.
            int result;
            if (!_sortedIndexToOriginalMapping.TryGetValue(rowIndex, out result))
            {
                return rowIndex; // nothing mapped
            }
            return result;
        }

        #region external api
        internal bool IsColumnFreezable(int gridColumnIndex)
        {
            // Only row label columns can be frozen; an index past the end gives false.
            return _columns != null && _columns.Count > gridColumnIndex && _columns[gridColumnIndex].Style == Column.ColumnStyle.RowLabelColumn;
        }

        internal bool IsColumnSortable(int colIndex)
        {
            // Reads the list built by CreateSortedColumns from the columns' IsSortable flags.
            return _sortableColumns.Contains(colIndex);
        }

        internal bool IsSortedColumn(int colIndex)
        {
            // The local sort list is checked first because it may hold columns not yet committed
            // to the model; the model answers otherwise.
            foreach (SortedColumn col in _sortedColumns)
            {
                // sortedColumns are not yet committed to table model
                if (col.ColumnIndex == colIndex)
                {
                    return true;
                }
            }

            return this.TableModel.IsSortedColumn(colIndex);
        }

        internal bool IsSortedByAscending(int colIndex)
        {
            foreach (SortedColumn col in _sortedColumns)
            {
                // sortedColumns are not yet commited to the table model
                if (col.ColumnIndex == colIndex)
                {
                    return col.Ascending;
                }
            }

            return this.TableModel.IsSortByAscending(colIndex);
        }

        /// <summary>
        /// takes a table column index and returns an index into the sort order when the table is being sorted.
        /// </summary>
        protected virtual int GetSortedColumnIndex(int colIndex)
        {
            // Returns the column's position in the local sort order, or else the model's answer; a
            // negative result makes AddValueToSortedItem ignore the cell.
            for (int i = 0; i < _sortedColumns.Count; i++)
            {
                if (_sortedColumns[i].ColumnIndex == colIndex)
                {
                    return i;
                }
            }

            return this.TableModel.GetColumnSortedIndex(colIndex);
        }

        /// <summary>
        /// Called during update session, it sanitizes the columns to be sorted, and generates corresponds _sortedColumns and _sortAscending
        /// </summary>
        protected void CreateSortedColumns(List<Column> columns, string sortedColumns)
        {
            // Rebuilds the sortable column list, and parses the sort string into sorted columns
            // with parallel ascending flags.
            if (_sortedColumns != null)
            {
                _sortedColumns.Clear();
                _sortAscending.Clear();
            }
            else
            {
                _sortedColumns = new List<SortedColumn>();
                _sortAscending = new List<bool>();
            }

            _sortableColumns.Clear();
            foreach (Column protoCol in columns)
            {
                if (protoCol.IsSortable)
                {
                    _sortableColumns.Add(protoCol.Index);
                }
            }

            // overwrite with user defined sorted columns
            string[] sortColumns = sortedColumns.Split(SortedColumnSeparator);
            // Worked example: "2-;0;3+" sorts by column 2 descending, then column 0 and column 3
            // ascending. Empty and non-numeric entries are skipped.
            for (int i = 0; i < sortColumns.Length; i++)
            {
                bool ascending = true;
                string sortIndex = sortColumns[i];
                if (sortIndex.Trim()==string.Empty)
                { continue; }

                // A trailing "-" means descending and a trailing "+" means ascending; with no
                // suffix, ascending is the default.
                if (sortColumns[i].EndsWith("-"))
                {
                    ascending = false;
                    sortIndex = sortColumns[i].Substring(0, sortColumns[i].Length - 1);
                }
                else if (sortColumns[i].EndsWith("+"))
                {
                    sortIndex = sortColumns[i].Substring(0, sortColumns[i].Length - 1);
                }
                int sortedCol;
                if (int.TryParse(sortIndex,
                  NumberStyles.Integer, CultureInfo.InvariantCulture, out sortedCol))
                {
                    // A column is kept only if it exists, is sortable and has a sorting method
                    // other than None.
                    if (columns.Count > sortedCol && columns[sortedCol].IsSortable
                        && columns[sortedCol].SortingMethod != Column.ColumnSortingMethod.None)
                    {
                        _sortedColumns.Add(new SortedColumn(sortedCol, ascending, columns[sortedCol].SortingMethod));
                        _sortAscending.Add(ascending);
                    }
                }
            }
        }

        protected bool IsSortApplied
        {
            get
            {
                // Sorting is in effect exactly when at least one sorted column survived parsing.
                return _sortedColumns != null && _sortedColumns.Count > 0;
            }
        }

        internal bool IsFilterable(int columnIndex, out Column.ColumnFilter filter)
        {
            if (TableModel != null)
            {
                return TableModel.IsFilterableColumn(columnIndex, out filter);
            }
            // Without a model, no column is filterable.
            filter = Melmedex.Utilities.Table.Column.ColumnFilter.None;
            return false;
        }

        internal bool IsFilteredColumn(int columnIndex)
        {
            // Without a model, no column counts as filtered.
            return TableModel != null && TableModel.IsFilteredColumn(columnIndex);
        }

        internal void SetFilter(int columnIndex, string filter)
        {
            if (TableModel != null)
            {
                TableModel.SetFilter(columnIndex, filter);
            }
        }
        #endregion
        #endregion

        #region Groups
        internal virtual int GroupByColumn
        {
            // The group-by column is stored on the model, not on the view.
            get { return TableModel.GroupByColumn; }
            set { TableModel.GroupByColumn = value; }
        }

        internal virtual int DefaultGroupByColumn
        {
            // The first column is the default group-by column.
            get { return 0; }
        }
        #endregion groups

        private void RefreshForResortEvent()
        {
            try
            {
                // Rebuilds only the cells, keeping rows and columns, so the new sort order is
                // applied while the UI state is saved and restored around the rebuild.
                _tableControl.BeginUpdate();
                _tableControl.SuspendLayout();

                SaveUIState(false);
                ClearGridView();

                UpdateTable(true);

                RestoreState(false);
            }
            finally
            {
                _tableControl.ResumeLayout();
                _tableControl.EndUpdate();
            }
        }
        #endregion
    }
}
