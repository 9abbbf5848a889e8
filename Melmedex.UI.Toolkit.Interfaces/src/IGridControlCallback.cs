/*
 * Grid event receiver that adds OnGridCellItemChanged with its event data.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridControlCallback : IControlCallback
    {
        void OnGridCellItemChanged(GridCellItemChangedEventArgs args);
    }
}
