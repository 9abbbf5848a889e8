/*
 * Shows tabular data in a grid, with an optional filter grid above it in a vertical split
 * container. The constructor puts the filter view's control and the base grid control into the
 * splitter, then makes the splitter the view's control. On each Refresh the filter view runs
 * first. It reads the master's TabularDataTableModel, binds that model's filter table, and sets
 * the master's FilterViewVisible, which collapses or shows the splitter's first panel. ActiveTable
 * reports the filter view only while it is shown and its grid has focus.
 */
using System;

using System.Drawing.Design;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Graphics;
using Melmedex.Core.Units;

using EventArgs = Melmedex.UI.Toolkit.EventArgs;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// View that renders the TabularModel in a tabular view.
    /// </summary>
    [Melmedex.UI.Attributes.RegisterView(ViewName, ViewCategory.TabularData)]
    public class TabularView : UI.Views.TableView, Abstract.IUserInteractionTabularView
    {
        /// <summary>
        /// Name of this view type.
        /// </summary>
        public const string ViewName="TabularDataView";
        public const string FilterViewName = "TabularDataView:Filter";

        /// <summary>
        /// Split container containing filter view if enabled
        /// </summary>
        protected VSplitContainer _splitContainer;

        /// <summary>
        /// Tabular data filter view
        /// </summary>
        internal TabularViewFilter _filterView;

        /// <summary>
        /// Creates a tabular view instance
        /// </summary>
        /// <param name="name"></param>
        public TabularView(string name)
            : base(name)
        {
            // The filter view is created before the split container because its control fills the
            // first panel.
            _filterView = new TabularViewFilter(this);
            _splitContainer = new VSplitContainer();
            _splitContainer.SetPanel1(_filterView.Control, false);
            // Control still refers to the base grid control here. It is replaced by the splitter
            // only afterwards, so reversing these steps would place the splitter inside itself.
            _splitContainer.SetPanel2(Control, false);
            // The filter panel starts collapsed, and Refresh later decides whether to show it.
            FilterViewVisible = false;
            Control = _splitContainer;
            ChildControls.Add(_filterView.Control);
            ChildControls.Add(GridView);
            // The handler is removed again in AboutToShutDown.
            _splitContainer.GotFocus += new EventDelegate(_splitContainer_GotFocus);

        }

        /// <summary>
        /// When the splitter gets focus while the filter panel is hidden, focus is passed on to the
        /// main grid.
        /// </summary>
        private void _splitContainer_GotFocus(object sender, EventArgs args)
        {
            if (!_filterView.Visible)
            {
                GridView.Focus();
            }
        }

        /// <summary>
        /// Gets the text for the View menu.
        /// </summary>
        public override string ViewMenuText
        {
            get { return Message.Format("Table"); }
        }

        /// <summary>
        /// Gets the default text to display on the table's tab.
        /// </summary>
        protected override string DefaultTabText
        {
            get
            {
                return Message.Format("Table of");
            }
        }





        /// <summary>
        /// Makes columns autosize except for columns with stored widths
        /// </summary>
        /// <param name="columns"></param>
        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            // Stored widths are taken to cover the leading columns. With 3 stored widths and 5
            // columns, only columns 3 and 4 are resized to contents. Without a TableViewUIState,
            // every column is resized.
            base.AssignColumnProperties(columns);
            TableViewUIState state = Model.UIState as TableViewUIState;
            int maxIndex = 0;
            if (state != null)
            {
                maxIndex = state.ColumnWidth.Count;
            }
            for (int i = maxIndex; i < columns.Count; i++)
            {
                columns[i].ResizeToContents();
            }
        }


        protected internal override void AboutToShutDown()
        {
            base.AboutToShutDown();
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in the constructor.
            _splitContainer.GotFocus -= new EventDelegate(_splitContainer_GotFocus);
        }


        internal TableView FilterView
        {
            get { return _filterView; }
        }


        /// <summary>
        /// Invoked to synchronize UI with data.
        /// </summary>
        public override void Refresh()
        {
            // The filter view refreshes first because its Refresh sets FilterViewVisible from the
            // current model before the main grid refreshes.
            _filterView.Refresh();            
            base.Refresh();
        }
        internal bool FilterViewVisible
        {
            get { return !_splitContainer.Panel1Collapsed; }
            set
            {
                // The setter does nothing when the panel is already in the requested state: true
                // with the panel expanded, or false with it collapsed.
                if (value != _splitContainer.Panel1Collapsed) return;
                _splitContainer.Panel1Collapsed = !value;
                // A border line is drawn only while the filter panel is shown.
                if (value) _splitContainer.BorderStyle = BorderStyle.BorderLine;
                else _splitContainer.BorderStyle = BorderStyle.None;
            }
        }




        /// <summary>
        /// Gets the selected table, which might have been the master table or the filter table.
        /// </summary>
        public TableView ActiveTable
        {
            get
            {
                // The main grid wins when it has focus. The filter view is returned only when it
                // is visible and its own grid is focused, and in every other case the master view
                // is returned.
                if (GridView.Focused) return this;
                if (FilterViewVisible && _filterView.GridView.Focused)
                {
                    return _filterView;
                }
                return this;
            }
        }
    }




    /// <summary>
    /// Grid in the master view's first split panel that shows the filter table of the master's
    /// TabularDataTableModel and decides whether that panel is shown.
    /// </summary>
    internal class TabularViewFilter : TableView
    {
        TabularView _masterView;
        TabularDataFilterTableModel _filterTable;

        public TabularViewFilter(TabularView owner)
            : base(owner.Name + ":Filter")
        {
            _masterView = owner;
            GridView.NavigateOnEditing = false;
        }

        /// <summary>
        /// Tells the filter table which filter row is active. It is -1 when nothing is selected,
        /// and otherwise the first selected range's start row after AdjustRowIndex. Nothing happens
        /// before a filter table has been bound by Refresh.
        /// </summary>
        protected override void DoSelectedCellChanged(object sender, GridView.SelectedGridViewCellCollection selectedCells)
        {
            base.DoSelectedCellChanged(sender, selectedCells);
            if (_filterTable == null) return;
            if (selectedCells.Count == 0)
            {
                _filterTable.SetActiveFilteringRow(-1);
                return;
            }
            int selectedRow = AdjustRowIndex(selectedCells[0].StartRowIndex);
            _filterTable.SetActiveFilteringRow(selectedRow);
        }

        public override void Refresh()
        {
            // A model that is not a TabularDataTableModel, or one without a filter table, hides
            // the panel and skips the base refresh.
            if (!(_masterView.TableModel is TabularDataTableModel))
            {
                _masterView.FilterViewVisible = false;
                return;
            }
            _filterTable = (_masterView.TableModel as TabularDataTableModel).FilterTableModel;
            if (_filterTable == null)
            {
                _masterView.FilterViewVisible = false;
                return;
            }
            // The filter table is bound as this view's model even if the panel ends up hidden.
            TableModel = _filterTable;
            // Visibility follows ShowFilterTable only when the filter table is in use and has
            // something to show. The base refresh still runs when ShowFilterTable is false, so the
            // hidden grid stays current.
            if ((_masterView.TableModel as TabularDataTableModel).UseFilterTable && _filterTable.HasFilterToShow)
            {
                _masterView.FilterViewVisible = (_masterView.TableModel as TabularDataTableModel).ShowFilterTable;
            }
            else
            {
                _masterView.FilterViewVisible = false;
                return;
            }
            base.Refresh();
        }

        public override void UnhookViewModel(ViewModel model)
        {
            // Any model other than a TabularDataFilterTableModel is ignored, so the base unhook
            // runs only for that type.
            if (!(model is TabularDataFilterTableModel)) return;
            base.UnhookViewModel(model);
        }
    }
}
