/*
 * One grid cell with Text, a ReadOnly flag, and two object-typed properties, Tag and UIObject, for
 * callers to fill.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridCell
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

        bool ReadOnly
        {
            get;
            set;
        }
    }
}
