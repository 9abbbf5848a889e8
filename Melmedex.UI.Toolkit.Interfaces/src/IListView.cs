/*
 * Multi-column list control with column headers, items that hold sub-items, and the selection
 * exposed as indices or as items. Flags cover multi-select, clickable and reorderable headers,
 * context menu events, label editing and check boxes. Sorting is configured through Sorting,
 * SortingEnabled and ComparisonCallbackEnabled, and events go to an IListViewCallback.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListView : IControl, System.IDisposable, ITag
    {
        IListViewColumnHeaderCollection Columns
        {
            get;
        }

        IListViewItemCollection Items
        {
            get;
        }

        ISelectedListViewIndicesCollection SelectedIndices
        {
            get;
        }

        ISelectedListViewItemCollection SelectedItems
        {
            get;
        }

        bool MultiSelect
        {
            get;
            set;
        }

        bool HeaderClickable
        {
            get;
            set;
        }

        bool AreColumnsReorderable
        {
            get;
            set;
        }

        bool ContextMenuEventsEnabled
        {
            get;
            set;
        }

        bool LabelEdit
        {
            get;
            set;
        }

        bool CheckBoxes
        {
            get;
            set;
        }

        IListViewItem FocusedItem
        {
            get;
        }

        SortOrder Sorting
        {
            get;
            set;
        }

        bool SortingEnabled
        {
            get;
            set;
        }

        bool ComparisonCallbackEnabled
        {
            get;
            set;
        }

        IListViewItem GetItemAt(Point pt);

        /// <summary>
        /// Takes a column index and a SortOrder. AutoResizeColumn below also takes a column index.
        /// </summary>
        void Sort(int col, SortOrder sortOrder);

        void AutoResizeColumn(int col);

        void SetCallbackObject(IListViewCallback obj);
    }
}
