/*
 * Cells of one grid row, read by index below Count, with a Tag. No adding or clearing is declared
 * here.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridCellCollection
    {
        object Tag
        {
            get;
            set;
        }

        int Count
        {
            get;
        }

        IGridCell this[int index]
        {
            get;
        }
    }
}
