using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using static Melmedex.UI.Views.TableModel;


namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    /// <summary>
    /// Base class of the column sort operations
    /// </summary>
    public abstract class ColumnSortOperationBase : GuiOperation
    {
        /// <summary>
        /// Forms the correct sorting string for the respective derived classes
        /// </summary>
        /// <param name="coord">The coordinate on the column header</param>
        /// <returns>The string to be used for sorting</returns>
        protected abstract string GetSortedColumns(Coordinate coord);



        /// <summary>
        /// Invoke the resort operation
        /// </summary>
        /// <param name="context">Defined the context of the column sort operation</param>
        public override void Invoke(GuiOperationContext context)
        {
            // A tabular view forwards to its active table; a missing table ends the call.
            var view = context.View as TableView;

            if (view is TabularView)
            {
                view = (view as TabularView).ActiveTable;
            }

            if (view == null)
            {
                return;
            }

            var coord = context.Source as Coordinate;
            // Only header cells (row 0) sort. A null sort string means the subclass does not sort
            // from a cell.
            if (coord != null && coord.Row == 0)
            {
                var sortString = GetSortedColumns(coord);

                if (sortString != null)
                    view.SetSortedColumn(sortString);
            }
        }

        /// <summary>
        /// Determines if this operation should be visible and/or enabled for given object context.
        /// </summary>
        /// <param name="context">Defined the context of the column sort operation</param>
        public override void GuiItemCallBack(GuiInformationContext context)
		{
			// The toolbox functionality view never shows sort entries, even though it is a table
			// view.
			if (!(context.View is TableView) || (context.View as TableView).TableModel == null || context.View is AllToolboxFunctionalityView)
			{
				context.Visible = false;
				return;
			}

            TableView view = context.View as TableView;

            if (view is TabularView)
            {
                view = (view as TabularView).ActiveTable;
            }

            if (view == null || view.TableModel == null)
            {
                context.Visible = context.Enabled = false;
                return;
            }

            var coord = context.Source as Coordinate;

            if (coord == null || coord.Row != 0)
            {
                context.Visible = false;
                return;
            }

            // Sortability is asked of the outer view, not of the active table resolved above.
            context.Visible = (context.View as TableView).IsColumnSortable(coord.Column);
        }
    }
}
