/*
 * Rows of a grid. Add takes no argument and returns an IGridRow, rows are read by index below
 * Count, and Clear empties them.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridRowCollection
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

        IGridRow Add();

        IGridRow this[int index]
        {
            get;
        }

        void Clear();
    }
}
