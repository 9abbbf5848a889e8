using System;
using Melmedex.Core;
using Melmedex.Core.Locale;
using Melmedex.Core.Units;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.Utilities.Registry;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Workspaces;
using Melmedex.Core.Events;
using Melmedex.Math;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataModel;
using Melmedex.UI.Views.Property;

using Message = Melmedex.Core.Locale.Message;
using RectangleF = System.Drawing.RectangleF;
using System.Drawing;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// PropertyView to display properties of selected design objects.
    /// </summary>
    [RegisterView(ViewName, ViewCategory.Other)]
    public class PropertyView : TableView, IHelpHandler
    {
        /// <summary>
        /// Name for the property view.
        /// </summary>
        public const string ViewName = "Property";
        #region Construction
         static PropertyView()
         {
         }

        /// <summary>
        /// Create a PropertyView with specified name.
        /// </summary>
        /// <param name="name">Unique name of the PropertyView</param>
        public PropertyView(string name)
             :this(name, true)
        {
        }

        /// <summary>
        /// Internal constructor that lets callers skip hooking the shared workspace model when they
        /// will supply their own model afterwards.
        /// </summary>
        internal PropertyView(string name, bool useDefaultTableModel) :
            base(name)
        {
            // With development options hidden, records without a spec show an empty label instead
            // of the development text. The label is static, so this affects every record.
            if (!OptionsHelper.ShowDevelopmentOptions)
            {
                PropertyRecord.NoSpecLabel = string.Empty;
            }
            // Rows are grouped, which is why the header row sits at index 0 and the data rows
            // start further down.
            this.ProcessGroups = true;
            if (useDefaultTableModel)
                HookDefaultModel(); // we need to hook up the model after the grib has been created so that the columns
                                    // information can be taken in account
        }
        #endregion

        #region Property modification
        /// <summary>
        /// This function provides a chance for the view to prepare for a shut down.
        /// </summary>
        protected internal override void AboutToShutDown()
        {
            // need to make sure that the property panel model won't try to re-save the state
            if (Name == ViewName && DataReferenceTableModel.GetInstance(Workspace) != null)
            {
                // Clearing the workspace instance stops the property panel model from saving its
                // state again after shutdown. This only applies to the main view named ViewName.
                DataReferenceTableModel.SetInstanceForWorkspace(Workspace, null);
            }

            // The instance must be detached before the base shutdown, so that base shutdown does
            // not save through it.
            base.AboutToShutDown();
        }
        #endregion

        #region properties

        /// <summary>
        /// Text to be shown on the view menu item.
        /// </summary>
        public override string ViewMenuText
        {
            get
            {
                return Message.Format("Properties");
            }
        }

        protected override string DefaultTabText
        {
            get
            {
                return Message.Format("Properties of");
            }
        }

        protected override void AssignRowProperties(GridViewRowCollection rows)
        {
            base.AssignRowProperties(rows);
            if (rows.Count > 0)
            {
                // Row 0 is the header row. It stays in the collection but is shown only when the
                // option asks for it.
                rows[0].Visible = OptionsHelper.ShowHeaderRowInPropertyView;
            }
        }

        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            base.AssignColumnProperties(columns);
            AssignColumnPropertiesBasedOnTableModel(this.TableModel, GridView, columns);
        }

        /// <summary>
        /// Column layout assumed for a DataReferenceTableModel: 0 is the name, 1 is the value, 2 is
        /// the secondary name text and 3 is the parameter checkbox. The columns collection must
        /// hold at least four columns, or the indexing throws.
        /// </summary>
        internal static void AssignColumnPropertiesBasedOnTableModel(TableModel model, GridView gridView, GridViewColumnCollection columns)
        {
            if (model is DataReferenceTableModel)  // fix a column size problem
            {
                bool shouldShowSecondaryTextColumn = false;   // show secondary column only when the information is necessary
                // The scan starts at row 2, so the leading rows are skipped. A single non-empty
                // cell in column 2 that does not span other columns is enough to reveal that
                // column.
                for (int rowIndex = 2; rowIndex < gridView.RowCount; rowIndex++)
                {
                    GridViewCell cell = gridView.Cells[rowIndex, 2];
                    // A cell with ColumnSpan above 1 belongs to a merged row such as a group
                    // title, not to the secondary text. Such cells must not reveal the column.
                    if (cell != null && cell.ColumnSpan == 1 && !String.IsNullOrEmpty(cell.Text))
                    {
                        shouldShowSecondaryTextColumn = true;
                        break;
                    }
                }

                bool shouldShowParameterColumn = false; // show parameter column only when there is a parameter can be show
                // When parameters are turned off in the options, the column stays hidden without a
                // scan.
                if (OptionsHelper.ShowParametersInPropertyView)
                {
                    for (int rowIndex = 0; rowIndex < gridView.RowCount; rowIndex++)
                    {
                        GridViewCell cell = gridView.Cells[rowIndex, 3];
                        // A checkbox cell in column 3 is what marks a parameterizable property.
                        if (cell != null && (cell is GridViewCheckBoxCell)) // only show the parameter column when checkbox exist.
                        {
                            shouldShowParameterColumn = true;
                            break;
                        }
                    }
                }

                // using this trick to record if we should size column to content, see TableView.RestoreModelUIState(), doesn't use other methods since those methods will take no effect
                // when we refresh the table, and we don't have a suspend/resume all method for gridview
                bool shouldResizeGivenFirstColumnWidth = shouldShowParameterColumn || shouldShowSecondaryTextColumn;
                // UIState can be null or hold some other type. Both cases are treated as "no saved
                // widths".
                var tableViewState = model.UIState as TableViewUIState;
                if (!shouldResizeGivenFirstColumnWidth)
                {
                    // Column 0 is set to a third of the grid width only when neither optional
                    // column is visible and no width was saved, either because the list is empty
                    // or because entry 0 is -1. For example, an 600-pixel grid gets a 200-pixel
                    // name column. A user-saved width is never overwritten.
                    if (tableViewState == null || (tableViewState.ColumnWidth.Count == 0 || tableViewState.ColumnWidth[0] == -1.0f))
                    {
                        // This width change only marks column 0. It is not a final layout, because
                        // a refresh would undo any other resize.
                        columns[0].Width = 0.33f * gridView.Width;
                    }
                }

                // The value column takes the remaining space but never shrinks below 40.
                columns[1].AutoSizeMode = GridViewAutoSizeMode.Fill;
                columns[1].MinimumWidth = 40f;
                columns[1].Resizable = true;

                // secondary text of property name
                if (shouldShowSecondaryTextColumn)
                {
                    columns[2].Hidden = false;
                    columns[2].ResizeToContents();
                    columns[2].Resizable = true;
                }
                else
                {
                    // MinimumWidth is cleared before Width is set to 0, because otherwise the
                    // minimum would keep the hidden column visible as a strip.
                    columns[2].MinimumWidth = 0f;
                    columns[2].Width = 0;
                    columns[2].Hidden = true;
                }

                columns[3].Resizable = false;
                if (shouldShowParameterColumn)
                {
                    // The parameter column is fixed at 25 wide. Resizing was switched off just
                    // above, so this width holds.
                    columns[3].Width = 25f;
                    columns[3].Hidden = false;
                }
                else
                {
                    // The same order as column 2 applies: clear the minimum first, then set zero
                    // width, then hide.
                    columns[3].MinimumWidth = 0f;
                    columns[3].Width = 0;
                    columns[3].Hidden = true;
                }
            }
            else // treat as a normal tableModel
            {
                var tableViewState = model.UIState as TableViewUIState; // size to content after property grid were re-fitted based on the different viewmodel
                // A normal model sizes its first column to its contents, but only when no width
                // was saved. That saved width survives when the grid is rebuilt for a different
                // view model.
                if (tableViewState == null || (tableViewState.ColumnWidth.Count == 0 || tableViewState.ColumnWidth[0] == -1.0f))
                {
                    columns[0].ResizeToContents();
                }
            }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Refresh the view, hooking up the default model first if no model is set.
        /// </summary>
        public override void Refresh()
        {
            // A view whose model was unhooked, for example at shutdown, gets the shared workspace
            // model again before it redraws.
            if (Model == null)
            {
                HookDefaultModel();
            }

            base.Refresh();
        }


        /// <summary>
        /// Hook up the default table model. To be called after the property grid has been created if the view was created
        /// using the view factory
        /// </summary>
        public void HookDefaultModel()
        {
            // This must run after the grid exists, so the column information can be used.
            // GetInstance may return null after shutdown has cleared it.
            HookViewModel(DataReferenceTableModel.GetInstance(Workspace));
        }
        #endregion

        #region IHelpHandler Members

        public bool HelpRequested(IExecutionContext context)
        {
            // F1 opens the sidebar help for properties. Returning true marks the request as
            // handled, so it is not passed on.
            Melmedex.UI.Help.ShowSidebarHelp(context, "wb2sb_properties", true);
            return true;
        }
        #endregion
    }
}
