/*
 * One grid column with Text and two object-typed properties, Tag and UIObject.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridColumn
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
    }
}
