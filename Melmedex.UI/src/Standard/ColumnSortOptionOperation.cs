using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using static Melmedex.UI.Views.TableModel;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI.Standard
{
    using Coordinate = Melmedex.UI.Views.TableModel.Coordinate;
    /// <summary>
    /// Open a modal dialog for the user to specify the sort settings
    /// </summary>
    [GuiOperation("Sort Settings...", IsNestableOperation = true)]
    [ContextMenuEntry(Priority = 5.4f, ContextMenuName = "TableHeaderButton")]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    public class ColumnSortOptionOperation : ColumnSortOperationBase
    {

        /// <summary>
        /// Invoke the resort operation
        /// </summary>
        /// <param name="context">Defined the context of the column sort operation</param>
        public override void Invoke(GuiOperationContext context)
        {
            // This overrides the base Invoke, so it runs from any cell, not only row 0.
            var view = context.View as TableView;

            if (view is TabularView)
            {
                view = (view as TabularView).ActiveTable;
            }

            if (view == null)
            {
                return;
            }

            string sortString = string.Empty;
            // The sort applies only when the dialog returns true; the dialog fills sortString
            // through ref.
            if (SortSettingsDialog.Show(view, ref sortString))
            {
                view.SetSortedColumn(sortString);
            }
        }

        /// <summary>
        /// Forms the correct sorting string for the respective derived classes
        /// </summary>
        /// <param name="coord">The coordinate on the column header</param>
        /// <returns>The string to be used for sorting</returns>
        protected override string GetSortedColumns(Coordinate coord)
        {
            // Null makes the base Invoke skip sorting.
            return null;
        }
    }
}
