namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Interface to pass to the ListBoxSortEvent.  The view will get
    /// Compare() calls to get the sorted order of each ListBoxItem.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute]
    public interface IListViewItemSorter
    {
        /// <summary>
        /// In the standard case of sorting in ascending order, this
        /// method should return &gt;0, 0, and &lt;0 to determine
        /// color order.  Note that ListBox treats this value as being
        /// unidirectional, so the numeric value direction will need to 
        /// be inverted to sort in descending order.
        /// </summary>
        /// <param name="itemA"></param>
        /// <param name="itemB"></param>
        /// <returns></returns>
        [Melmedex.Utilities.Sdk.PublishedAttribute]
        int Compare(ListViewItem itemA, ListViewItem itemB);
    }
}
