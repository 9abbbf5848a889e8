/*
 * Columns of a grid. Add takes no argument and returns an IGridColumn, columns are read by index
 * below Count, and Clear empties the list.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridColumnCollection
    {
        int Count
        {
            get;
        }

        object Tag
        {
            get;
            set;
        }

        IGridColumn Add();

        IGridColumn this[int index]
        {
            get;
        }

        void Clear();
    }
}
