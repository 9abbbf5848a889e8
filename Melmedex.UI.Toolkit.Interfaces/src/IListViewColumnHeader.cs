/*
 * One list view column with text and its horizontal alignment, width, visibility and a Tag.
 * VisibleIndex is read-only and can differ from the position that
 * IListViewColumnHeaderCollection.IndexOf returns.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewColumnHeader
    {
        object Tag
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }

        HorizontalAlignment TextAlign
        {
            get;
            set;
        }

        int Width
        {
            get;
            set;
        }

        int VisibleIndex
        {
            get;
        }

        bool Visible
        {
            get;
            set;
        }
    }
}
