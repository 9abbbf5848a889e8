/*
 * Enumerable sub-items of one list view item, with Count, an argument-free Add, IndexOf and
 * indexed read.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IListViewSubItemCollection : IEnumerable<IListViewSubItem>, ITag
    {
        int Count
        {
            get;
        }

        IListViewSubItem Add();

        int IndexOf(IListViewSubItem subItem);

        IListViewSubItem this[int index]
        {
            get;
        }
    }
}
