using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using static Melmedex.UI.Views.TableModel;

namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    /// <summary>
    /// Sort in Ascending order
    /// </summary>
    [GuiOperation("Ascending", ImageName = "sortAToZ", IsNestableOperation = true)]
    [Preferences("SortAToZ", AttributePreferences.Checkable)]
    [ContextMenuEntry(Priority = 5.2f, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class ColumnSortOperationAtoZ : ColumnSortOperationBase
    {
        /// <summary>
        /// Forms the correct sorting string for the respective derived classes
        /// </summary>
        /// <param name="coord">The coordinate on the column header</param>
        /// <returns>The string to be used for sorting</returns>
        protected override string GetSortedColumns(Coordinate coord)
        {
            // The bare column index is the ascending sort string, for example "3".
            return coord.Column + "";
        }

        /// <summary>
        /// Determines if this operation should be visible and/or enabled for given object context.
        /// </summary>
        /// <param name="context">Defined the context of the column sort operation</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {
            base.GuiItemCallBack(context);

            if (context.Visible)
            {
                var view = context.View as TableView;

                if (view is TabularView)
                {
                    view = (view as TabularView).ActiveTable;
                }

                var coord = context.Source as Coordinate;

                // The base class set Visible only when the view and a header coordinate exist, so
                // both are non-null here.
                context.Checked = view.IsSortedByAscending(coord.Column);
            }
            
        }
    }
}
