using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using static Melmedex.UI.Views.TableModel;

namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    /// <summary>
    /// Sort in Descending order
    /// </summary>
    [GuiOperation("Descending", ImageName = "sortZToA", IsNestableOperation = true)]
    [Preferences("SortZToA", AttributePreferences.Checkable)]
    [ContextMenuEntry(Priority = 5.3f, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class ColumnSortOperationZtoA : ColumnSortOperationBase
    {
        /// <summary>
        /// Forms the correct sorting string for the respective derived classes
        /// </summary>
        /// <param name="coord">The coordinate on the column header</param>
        /// <returns>The string to be used for sorting</returns>
        protected override string GetSortedColumns(Coordinate coord)
        {
            // A trailing "-" marks descending, for example column 3 gives "3-".
            return coord.Column+"-";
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

                // The column must also be sorted, because IsSortedByAscending alone being false
                // doesn't mean a descending sort.
                context.Checked = view.IsSortedColumn(coord.Column) && !view.IsSortedByAscending(coord.Column);
            }
            
        }
    }
}
