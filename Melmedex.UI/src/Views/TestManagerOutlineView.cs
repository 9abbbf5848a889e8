/*
 * Outline view bound to the TestManager mapping and the static TestManager container. Its row and
 * column sizing is tuned for a one- or two-column layout in the test manager workspace. Its
 * SetTreeContext only records the context, replacing null with the static container, and does not
 * touch the adapter or the mappings itself.
 */
using System.Resources;

using Melmedex.Core.DataModel;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Workspaces;
using Melmedex.Core;
using Melmedex.Core.Commands;


namespace Melmedex.UI.Views
{
    public class TestManagerOutlineView : DataView
    {
        public TestManagerOutlineView(string name)
            : base(name)
        {
            ActiveMapping = "TestManager";
            GridLinesVisible = false;
        }

        protected override void BeforeRefresh()
        {
            base.BeforeRefresh();
            // In the test manager workspace, a single-column grid stops wrapping text.
            if (this.Workspace is TestManagerWorkspace) {
                if (GridView.ColumnCount == 1) {
                    GridView.TextWrapEnabled = false;
                }
            }
        }

        float _column0Width;
        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            base.AssignColumnProperties(columns);

            // Only inside the test manager workspace: a single column uses the Generic grid style,
            // and more columns use the Default style.
            if (Workspace is TestManagerWorkspace) {
                if (GridView.ColumnCount == 1) {
                    GridView.Style = GridViewStyles.Generic;
                } else {
                    GridView.Style = GridViewStyles.Default;
                }
            }

            // Back up column fitting by contents and fitting to the parent horizontally.
            // It is limited by column0Width and column1Width of the preferred sizes in all cells.

            if (TableModel is TreeTableModel)
            {
                float column0Width = 0;
                float column1Width = 0;
                // Finds the widest preferred size among the cells of the first two columns across
                // all rows, then adds 10 for margins. For example, a widest first-column cell of
                // 120 gives a maximum width of 130.
                for (int row = 0; row < GridView.RowCount; row++)
                {
                    float width = 0;
                    if (GridView.ColumnCount > 0)
                    {
                        GridViewCell cell0 = GridView.Cells[row, 0];
                        if (cell0 != null)
                        {
                            width = cell0.GetPreferredSize(true).Width;
                            if (width > column0Width)
                                column0Width = width;
                        }
                    }

                    if (GridView.ColumnCount > 1)
                    {
                        GridViewCell cell1 = GridView.Cells[row, 1];
                        if (cell1 != null)
                        {
                            width = cell1.GetPreferredSize(true).Width;
                            if (width > column1Width)
                                column1Width = width;
                        }
                    }
                }

                column0Width += 10; //-- Leave some space for the cell margins.
                column1Width += 10;
                // With one column, column 0 fills the width. With two, column 0 sizes to all cells
                // between 80 and its measured maximum, and column 1 fills the rest between 46 and
                // its measured maximum. The minimum taken from the preferred width holds only in
                // the one-column case.
                columns[0].AutoSizeMode = GridView.ColumnCount > 1 ? GridViewAutoSizeMode.AllCells : GridViewAutoSizeMode.Fill;
                columns[0].MinimumWidth = columns[0].GetPreferredWidth();
                _column0Width = columns[0].Width;
                if (GridView.ColumnCount > 1)
                {
                    columns[1].AutoSizeMode = GridViewAutoSizeMode.Fill;
                    columns[0].MinimumWidth = 80;
                    columns[0].MaximumWidth = column0Width;
                    columns[1].MinimumWidth = 46; //-- Accommodate "Not Run" to fit in this column.
                    columns[1].MaximumWidth = column1Width;
                    // On the first refresh, empty saved settings are filled with column 0's
                    // current width and a resizable flag, so later refreshes reuse them.
                    if (TableModel.UIState.InitRefresh)
                    {
                        TableViewUIState state = TableModel.UIState as TableViewUIState;
                        if (state.ColumnWidth.Count == 0)
                            state.ColumnWidth.Add(_column0Width);
                        if (state.ColumnResizable.Count == 0)
                            state.ColumnResizable.Add(true);
                    }
                }
            }
        }

        internal override void SetTreeContext(object treeContext)
        {
            // Null is replaced with the static container; unlike the base method, this does not
            // update the adapter.
            if (treeContext == null)
                treeContext = Project.GetStaticContainer("TestManager");
            
            if (object.Equals(treeContext, _treeContext))
            {
                return;
            }
            _treeContext = treeContext;
        }

        protected override void AssignRowProperties(GridViewRowCollection rows)
        {
            base.AssignRowProperties(rows);

            // Rows cannot be resized, and this is applied after the base has set its row
            // properties.
            foreach (GridViewRow row in rows)
            {
                row.Resizable = false;
            }
        }

        public override void UnhookViewModel(ViewModel model)
        {
            // Same rule as in DataView: the adapter stays while it is the only model and is hooked
            // again when nothing is left.
            if (_models.Count == 1 && model == _treeTableAdapter)
                return; //ignore attempts to remove, we will create this if needed
            base.UnhookViewModel(model);
            if (_models.Count == 0 && _treeTableAdapter != null)
                HookViewModel(_treeTableAdapter);
        }
    }
}
