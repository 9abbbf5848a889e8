/*
 * Columns of a list view. Add takes no argument and returns a header, IndexOf gives a header's
 * position, and the indexer reads one.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewColumnHeaderCollection
    {
        IListViewColumnHeader Add();

        object Tag
        {
            get;
            set;
        }

        int IndexOf(IListViewColumnHeader item);

        IListViewColumnHeader this[int index]
        {
            get;
        }
    }
}
