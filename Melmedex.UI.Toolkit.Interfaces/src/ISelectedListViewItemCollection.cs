namespace Melmedex.UI.Toolkit.Interfaces
{
    /// <summary>
    /// The selected items of a list view, read only.
    /// </summary>
    public interface ISelectedListViewItemCollection : IToolkitList<IListViewItem>, ITag
    {
    }
}
