using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using static Melmedex.UI.Views.TableModel;

namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    /// <summary>
    /// Negate previous sort settings
    /// </summary>
    [GuiOperation("Cancel sorting", ImageName="CancelSort16x16", IsNestableOperation = true)]
    [ContextMenuEntry(Priority = 6.5f, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class ColumnSortOperationCancel : ColumnSortOperationBase
    {
        /// <summary>
        /// Forms the correct sorting string for the respective derived classes
        /// </summary>
        /// <param name="coord">The coordinate on the column header</param>
        /// <returns>The string to be used for sorting</returns>
        protected override string GetSortedColumns(Coordinate coord)
        {
            // An empty sort string is passed to SetSortedColumn to clear the sort.
            return string.Empty;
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
                
                // Only sorted columns offer this entry; the base already ensured the view and
                // coordinate are non-null.
                context.Visible = context.Enabled = view.IsSortedColumn(coord.Column);
            }

            
        }
    }
}
