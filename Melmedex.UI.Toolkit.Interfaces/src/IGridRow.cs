/*
 * One grid row with Text, Tag and UIObject, plus an IGridCellCollection of its cells read by
 * index.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridRow
    {
        string Text
        {
            get;
            set;
        }

        object Tag
        {
            get;
            set;
        }

        object UIObject
        {
            get;
            set;
        }

        IGridCellCollection Cells
        {
            get;
        }
    }
}
