/*
 * Presents a menu's entries both as a typed list and as the non-generic IList. It keeps no list of
 * its own: every operation goes to the owner's native ToolStripItemCollection. A wrapper is turned
 * into its native item on the way in, and the native item's Tag is read on the way out. Adding or
 * inserting sets a menu item's Owner to this menu, and removing clears it. Only MenuEntity
 * wrappers are accepted.
 */
using Melmedex.UI.Toolkit.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents the entries (items, submenus and separators) of a menu; they are kept in the
    /// menu's native item collection, each native item's Tag holding its wrapper.
    /// </summary>
    public class MenuEntityCollection : IMenuEntityCollection
    {
        private Menu _owner;

        public MenuEntityCollection(Menu owner)
        {
            _owner = owner;
        }

        private ToolStripItemCollection Items
        {
            // The collection is read on each use, so it always reflects the menu's current native
            // items.
            get { return _owner.InternalToolStripItemCollection; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { throw new NotSupportedException(); }
        }

        public void Add(IMenuEntity item)
        {
            MenuEntity entity = ConvertIMenuEntityToSWFMenuEntity(item);
            Items.Add(entity.InternalToolStripItem);
            SetOwner(entity, _owner);
        }

        int IList.Add(object obj)
        {
            IMenuEntity item = ConvertObjectToIMenuEntity(obj);
            Add(item);
            // The non-generic Add must return the new index; IndexOf finds it at the last
            // position.
            return IndexOf(item);
        }

        public void AddRange(IEnumerable<IMenuEntity> items)
        {
            // The null check runs before the loop, so a null argument fails before anything is
            // added. A wrong-typed item partway through leaves the earlier items added.
            if (items == null)
                throw new ArgumentNullException("items");

            foreach (IMenuEntity item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// An index outside the collection appends, as MenuBarMenuCollection does.
        /// </summary>
        public void Insert(int index, IMenuEntity item)
        {
            // With Count 3, Insert(7, x) and Insert(-1, x) both add x at index 3, and an index
            // equal to Count also appends through Add.
            if (index < 0 || index >= Count)
            {
                Add(item);
                return;
            }
            MenuEntity entity = ConvertIMenuEntityToSWFMenuEntity(item);
            Items.Insert(index, entity.InternalToolStripItem);
            SetOwner(entity, _owner);
        }

        void IList.Insert(int index, object obj)
        {
            Insert(index, ConvertObjectToIMenuEntity(obj));
        }

        public void Remove(IMenuEntity item)
        {
            MenuEntity entity = ConvertIMenuEntityToSWFMenuEntity(item);
            Items.Remove(entity.InternalToolStripItem);
            SetOwner(entity, null);
        }

        void IList.Remove(object obj)
        {
            Remove(ConvertObjectToIMenuEntity(obj));
        }

        public void RemoveAt(int index)
        {
            // The Tag is read before removal. A Tag that is not a MenuEntity gives null, and
            // SetOwner then does nothing.
            MenuEntity entity = Items[index].Tag as MenuEntity;
            Items.RemoveAt(index);
            SetOwner(entity, null);
        }

        public void Clear()
        {
            while (Count > 0)
            {
                // Removing from the end means no remaining item shifts. Each removal goes through
                // RemoveAt, so every menu item's owner is cleared.
                RemoveAt(Count - 1);
            }
        }

        public int IndexOf(IMenuEntity item)
        {
            MenuEntity entity = ConvertIMenuEntityToSWFMenuEntity(item);
            return Items.IndexOf(entity.InternalToolStripItem);
        }

        int IList.IndexOf(object obj)
        {
            return IndexOf(ConvertObjectToIMenuEntity(obj));
        }

        public bool Contains(IMenuEntity item)
        {
            MenuEntity entity = ConvertIMenuEntityToSWFMenuEntity(item);
            return Items.Contains(entity.InternalToolStripItem);
        }

        bool IList.Contains(object obj)
        {
            return Contains(ConvertObjectToIMenuEntity(obj));
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                // Each Tag goes through the same conversion, so an item without an IMenuEntity tag
                // throws partway through the copy.
                array.SetValue(ConvertObjectToIMenuEntity(Items[i].Tag), index);
                index = index + 1;
            }
        }

        public IEnumerator<IMenuEntity> GetEnumerator()
        {
            return new ToolStripItemTagEnumerator(Items.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IMenuEntity this[int index]
        {
            get
            {
                ToolStripItem item = Items[index];
                // A Tag of another type gives null here rather than an error, unlike enumeration,
                // which throws.
                return (item == null) ? null : item.Tag as IMenuEntity;
            }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            // Entries cannot be replaced in place; they have to be removed and inserted instead.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Only menu items record the menu that holds them.
        /// </summary>
        private static void SetOwner(MenuEntity entity, Menu owner)
        {
            MenuItem menuItem = entity as MenuItem;
            if (menuItem != null)
            {
                menuItem.Owner = owner;
            }
        }

        /// <summary>
        /// Rejects null with ArgumentNullException and any IMenuEntity that is not a MenuEntity
        /// with ArgumentException.
        /// </summary>
        private static MenuEntity ConvertIMenuEntityToSWFMenuEntity(IMenuEntity iItem)
        {
            if (iItem == null)
                throw new ArgumentNullException("iItem");
            MenuEntity entity = iItem as MenuEntity;
            if (entity == null)
                throw new ArgumentException("Type mismatch. Incorrect menu entity type.");
            return entity;
        }

        private static IMenuEntity ConvertObjectToIMenuEntity(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            IMenuEntity itemObj = obj as IMenuEntity;
            if (itemObj == null)
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            return itemObj;
        }

        private class ToolStripItemTagEnumerator : TagEnumerator<ToolStripItem, IMenuEntity>
        {
            public ToolStripItemTagEnumerator(IEnumerator enumerator)
                : base(enumerator)
            { }

            protected override IMenuEntity ConvertIncomingToOutgoing(ToolStripItem obj)
            {
                // A null native item yields null; a non-null item whose Tag is not an IMenuEntity
                // throws.
                if (obj == null)
                    return null;

                IMenuEntity entity = obj.Tag as IMenuEntity;
                if (entity == null)
                    throw new ArgumentException("Type mismatch. Incorrect object Interface");
                return entity;
            }
        }
    }
}
