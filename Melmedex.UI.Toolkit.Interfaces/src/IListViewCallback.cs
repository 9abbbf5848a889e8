/*
 * List view event receiver that adds selection change, column reorder, context menu request, label
 * edit before and after, header click and item comparison. OnItemCompare hands over two items in
 * ListViewItemCompareArgs, whose Result a handler sets.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewCallback : IControlCallback
    {
        void OnSelectedIndexChanged(ListViewSelectedIndexChangedEventArgs args);

        void OnColumnReordered(ListViewColumnReorderedEventArgs args);

        void OnBeforeShowContextMenu(ListViewContextMenuEventArgs args);

        void OnBeforeLabelEdit(LabelEditEventArgs args);

        void OnAfterLabelEdit(LabelEditEventArgs args);

        void OnColumnHeaderClick(ListViewColumnHeaderClickEventArgs args);

        void OnItemCompare(ListViewItemCompareArgs args);
    }
}
