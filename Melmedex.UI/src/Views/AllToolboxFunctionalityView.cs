/*
 * Presents every toolbox entry as a customization table whose first row is an "All" checkbox that
 * mirrors and drives the checkboxes of the other visible rows. The constructor binds an
 * AllToolboxFunctionalityTableModel built around the workspace's Toolbox view, and HookViewModel
 * accepts no other model type. Refresh recomputes the "All" box from the entry rows. AfterCellEdit
 * pushes an edit of the "All" box down to the model for the visible rows only. When the view is
 * hidden, the Toolbox view is told to update its VAF label, so changes made here show up there.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
	[RegisterView(AllToolboxFunctionalityView.ViewName, ViewCategory.Other)]
    public class AllToolboxFunctionalityView : TableView
    {
        public const string ViewName = "AllToolboxFunctionality";

        public AllToolboxFunctionalityView(string name)
            : base(name)
        {
            _tabText = DefaultTabText;
            ProcessGroups = true;
            // The as cast yields null if the view found is not a ToolboxView, and that null is
            // handed to the table model unchanged.
            ToolboxView view = Workspace.GetView("Toolbox", false) as ToolboxView;
            HookViewModel(new AllToolboxFunctionalityTableModel(view));    
        }

        public override string TabText
        {
            get { return DefaultTabText; }
            // Assignments are ignored, so the tab always shows the localized menu text.
            set { }
        }

        public override string ViewMenuText
        {
            get { return Message.Format("Toolbox Customization"); }
        }

        protected override string DefaultTabText
        {
            get { return ViewMenuText; }
        }

        protected override void HookViewModel(ViewModel model)
        {   
            // Only the dedicated table model is hooked and any other model is dropped, because
            // AfterCellEdit later casts TableModel to this type.
            if (!(model is AllToolboxFunctionalityTableModel))
            {
                return;
            }
            base.HookViewModel(model);
        }

        public override void UnhookViewModel(ViewModel model)
        {            
        }

        public override void Refresh()
        {
            base.Refresh();

            // toggle "All" checkbox
            bool uncheckedEntryExists = false;
            // Starts at 1 because row 0 holds the "All" checkbox, and hidden rows are skipped so a
            // filtered-out unchecked entry does not keep "All" cleared. For visible rows 1 to 3
            // with row 2 unchecked, the loop stops at row 2 and "All" becomes unchecked.
            for (int i = 1; i < GridView.RowCount; i++)
            {
                if (GridView.Rows[i].Visible)
                {
                    GridViewCell cell = GridView.Cells[i, 0];
                    if (cell is GridViewCheckBoxCell && !(cell as GridViewCheckBoxCell).Checked)
                    {
                        uncheckedEntryExists = true;
                        break;
                    }
                }               
            }

            // With no visible entries the flag stays false, so "All" ends up checked whenever row
            // 0 has a checkbox cell.
            if (GridView.RowCount > 0 && GridView.ColumnCount > 0 && GridView.Cells[0, 0] is GridViewCheckBoxCell)
            {
                (GridView.Cells[0, 0] as GridViewCheckBoxCell).Checked = !uncheckedEntryExists;
            }            
        }

        protected internal override bool AfterCellEdit(object sender, GridViewCellEditEventArgs args)
        {
            GridViewCell cell = args.Cell;
            // cell is "All" check box, before changing value to true/false, retrieve the row index list which is visible based on filter only   
            if (cell != null && cell.StartRowIndex > 0)
            {
                // Edits below the "All" row are ordinary cell edits handled by the base table.
                return base.AfterCellEdit(sender, args);
            }            
            else if (cell != null && cell.StartRowIndex == 0 && cell.StartColumnIndex == 0)
            {
                // The whole bulk change runs as one "Table Edit" operation. args.Value is read
                // through its string form, so it must read "True" or "False" in any casing, or
                // bool.Parse throws.
                InvokeOperation(
                    "Table Edit",
                    delegate()
                    {
                        List<int> rowIndexList = new List<int>();

                        for (int i = 0; i < GridView.RowCount; i++)
                        {
                            if (GridView.Rows[i].Visible)
                            {
                                // View rows are mapped to model indices, and rows that map to a
                                // negative index have no model entry and are left out.
                                int realIndex = AdjustRowIndex(i);
                                if (realIndex >= 0)
                                {
                                    rowIndexList.Add(realIndex);
                                }
                            }
                        }

                        if (rowIndexList.Count > 0)
                        {
                            (TableModel as AllToolboxFunctionalityTableModel).SelectAll(rowIndexList.ToArray(), bool.Parse(args.Value.ToString()));
                        }                            
                    }
                    );

                // Returning true reports the "All" edit as handled, while null cells and other
                // cells in row 0 fall through to false.
                return true;
            }

            return false;
        }

        public override void SetCellColoring(Row row, Column column, TableCellInfo cellData)
        {
            // The "All" row keeps the base coloring. In other rows only boolean cells in column 0
            // are marked read-write, and this method gives the remaining cells no color.
            if (row.Index == 0)
            {
                base.SetCellColoring(row, column, cellData);
            }
            else if (column.Index == 0 && cellData.Spec is Core.DataSpecs.BooleanSpec)
            {
                cellData.InternalSetBackColor(ReadWriteCellColor);
            }            
        }

        internal override int DefaultGroupByColumn
        {
            // Entries are grouped by column 1, which works together with ProcessGroups being set
            // in the constructor.
            get { return 1; }
        }

        protected internal override void OnVisibilityChange(bool visible)
        {
            base.OnVisibilityChange(visible);
            // Hiding the view is when edits made here are reflected in the toolbox; if no Toolbox
            // view is found, the update is skipped.
            if (!visible)
            {
                // VAF label changes will show immediately in toolbox when its state is modified in view "All Toolbox Functionality"
                ToolboxView toolboxView = Workspace.GetView("Toolbox", false) as ToolboxView;
                if (toolboxView != null)
                {
                    toolboxView.UpdateVAFLabel();
                }
            }
        }
    }
}
