/*
 * Wraps one native list-view item, created here through UIFactory or handed in by
 * ListViewItemCollection.Add. Both paths set the native item's Tag to this wrapper. They also give
 * its first subitem a ListViewSubItem wrapper before building the SubItems collection, so
 * collection lookups can map native objects back to toolkit ones. Tag on this class is a separate
 * field for caller data, because the native Tag is taken by that mapping.
 */
using System;
using Melmedex.Utilities.Sdk;
using IListViewItem = Melmedex.UI.Toolkit.Interfaces.IListViewItem;
using IListViewImage = Melmedex.UI.Toolkit.Interfaces.Drawing.IImage;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class ListViewItem : IDisposable
    {
        IListViewItem _listViewItem;
        ListViewSubItemCollection _subItems;
        object _tag;



        [Published]
        public ListViewItem()
        {
            // Both constructors expect the native item to already have a subitem at index 0.
            _listViewItem = UIFactory.newListViewItem();
            _listViewItem.Tag = this;
            // The ListViewSubItem constructor already stores itself in this Tag; the assignment
            // stores that same object.
            _listViewItem.SubItems[0].Tag = new ListViewSubItem(_listViewItem.SubItems[0]);
            _subItems = new ListViewSubItemCollection(_listViewItem.SubItems);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Text is set only after the native item and
        /// its wrappers exist.
        /// </summary>
        [Published]
        public ListViewItem(string text) : this()
        {
            _listViewItem.Text = text;
        }

        internal ListViewItem(IListViewItem listViewItem)
        {
            _listViewItem = listViewItem;
            _listViewItem.Tag = this;
            _listViewItem.SubItems[0].Tag = new ListViewSubItem(_listViewItem.SubItems[0]);
            _subItems = new ListViewSubItemCollection(_listViewItem.SubItems);
        }

        [Published]
        public string Text
        {
            get { return _listViewItem.Text; }
            set { _listViewItem.Text = value; }
        }

        [Published]
        public Melmedex.UI.Toolkit.Drawing.Font Font
        {
            // Each read builds a new Font wrapper; setting null throws NullReferenceException at
            // value.InternalObject.
            get { return new Melmedex.UI.Toolkit.Drawing.Font(_listViewItem.Font); }
            set { _listViewItem.Font = value.InternalObject; }
        }

        /// <summary>
        /// Caller data only; it is kept apart from the native Tag, which must keep pointing at this
        /// wrapper.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        [Published]
        public Image Image
        {
            get
            {
                // Returns the Image wrapper found in the native image's Tag, or null when there is
                // no image or the Tag holds something else.
                IListViewImage img = _listViewItem.Image;
                if (img == null) return null;
                return img.Tag as Image;
            }
            // Null clears the native image, unlike the Font setter, which does not accept null.
            set { _listViewItem.Image = value == null ? null : value.InternalImage; }
        }

        [Published]
        public ListViewSubItemCollection SubItems
        {
            get { return _subItems; }
        }

        [Published]
        public bool IsSelected
        {
            get { return _listViewItem.Selected; }
            set { _listViewItem.Selected = value; }
        }

        [Published]
        public void BeginEdit()
        {
            _listViewItem.BeginEdit();
        }

        ///<summary>
        /// If specific item is placed at somewhere out side the 
        /// visableitems of the view, calling this function ensures
        /// the item to be visible in the view.
        /// </summary>
        [Published]
        public virtual void MakeItemVisible()
        {
            _listViewItem.EnsureVisible();
        }

        [Published]
        public void Dispose()
        {
            // Disposes the native item; the wrapper keeps its reference to it afterwards.
            _listViewItem.Dispose();
        }

        
        /// <summary>
        /// Lets the collections hand the native item to native calls.
        /// </summary>
        internal IListViewItem InternalObject
        {
            get { return _listViewItem; }
        }
    }
}
