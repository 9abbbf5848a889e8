/*
 * Items of a list view: an IToolkitList with a Tag, an argument-free Add and indexed read.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewItemCollection : IToolkitList<IListViewItem>, ITag
    {
        IListViewItem Add();

        IListViewItem this[int index]
        {
            get;
        }
    }
}
