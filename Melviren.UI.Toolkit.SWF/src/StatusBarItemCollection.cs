/*
 * Presents the owning status bar's ToolStrip item list as a list of toolkit status bar items. The
 * collection stores nothing of its own: every member reads or changes
 * _owner.InternalStatusStrip.Items directly, so it always matches the strip. Items coming in must
 * be this library's StatusBarItem, whose InternalToolStripItem is what the strip holds. Items
 * going out are recovered from each ToolStripItem's Tag, which relies on every item wrapper
 * setting Tag to itself. The non-generic IList members first convert their object argument and
 * then call the typed members.
 */
using A = Melmedex.UI.Toolkit.Interfaces;
using S = System.Windows.Forms;
using System;

namespace Melmedex.UI.Toolkit.SWF
{
    public class StatusBarItemCollection : A.IStatusBarItemCollection
    {
        /// <summary>
        /// Supplies InternalStatusStrip to every member; the constructor does not check it, so a
        /// null owner fails with NullReferenceException on first use.
        /// </summary>
        private StatusBar _owner;

        public StatusBarItemCollection(StatusBar owner)
        {
            this._owner = owner;
        }

        #region IStatusBarItemCollection Members

        /// <summary>
        /// Counts the strip's items directly, so any item placed on the strip counts, however it
        /// got there.
        /// </summary>
        public int Count
        {
            get { return this._owner.InternalStatusStrip.Items.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Always throws NotSupportedException, so code that locks on SyncRoot cannot use this
        /// collection.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Conversion throws ArgumentNullException for null and ArgumentException for an
        /// IStatusBarItem of another type; a valid item is appended after the last strip item.
        /// </summary>
        public void Add(A.IStatusBarItem item)
        {
            StatusBarItem swfStatusBarItem = StatusBarItemCollection.ConvertIStatusBarItemToSWFStatusBarItem(item);
            this._owner.InternalStatusStrip.Items.Add(swfStatusBarItem.InternalToolStripItem);
        }

        int System.Collections.IList.Add(object obj)
        {
            A.IStatusBarItem stsBarItem = StatusBarItemCollection.ConvertObjectToIStatusBarItem(obj);
            this.Add(stsBarItem);
            // The index is found by searching after the add rather than by assuming Count - 1.
            return this.IndexOf(stsBarItem);
        }

        public void AddRange(System.Collections.Generic.IEnumerable<A.IStatusBarItem> items)
        {
            // A null sequence is rejected before layout is suspended.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            // Layout is suspended around the loop so the strip lays out once at the end; if one
            // Add throws partway, the items added before it stay on the strip.
            this._owner.InternalStatusStrip.SuspendLayout();
            foreach (A.IStatusBarItem item in items)
            {
                this.Add(item);
            }

            this._owner.InternalStatusStrip.ResumeLayout();
        }

        public void Insert(int index, A.IStatusBarItem item)
        {
            // Out-of-range indexes append instead of throwing. For example, with 3 items,
            // Insert(3, x) and Insert(-1, x) both put x at index 3.
            if (index < 0 || index >= this.Count)
            {
                this.Add(item);
            }
            else
            {
                StatusBarItem swfItem = StatusBarItemCollection.ConvertIStatusBarItemToSWFStatusBarItem(item);
                this._owner.InternalStatusStrip.Items.Insert(index, swfItem.InternalToolStripItem);
            }
        }

        void System.Collections.IList.Insert(int index, object obj)
        {
            A.IStatusBarItem item = StatusBarItemCollection.ConvertObjectToIStatusBarItem(obj);
            this.Insert(index, item);
        }

        public void Remove(A.IStatusBarItem item)
        {
            // Removal also requires a StatusBarItem, so a foreign or null item throws rather than
            // being ignored.
            StatusBarItem swfItem = StatusBarItemCollection.ConvertIStatusBarItemToSWFStatusBarItem(item);
            this._owner.InternalStatusStrip.Items.Remove(swfItem.InternalToolStripItem);
        }

        void System.Collections.IList.Remove(object obj)
        {
            A.IStatusBarItem item = StatusBarItemCollection.ConvertObjectToIStatusBarItem(obj);
            this.Remove(item);
        }

        public void RemoveAt(int index)
        {
            // The index is passed straight to the strip, so range errors come from
            // ToolStripItemCollection.
            this._owner.InternalStatusStrip.Items.RemoveAt(index);
        }

        public void Clear()
        {
            this._owner.InternalStatusStrip.Items.Clear();
        }

        public int IndexOf(A.IStatusBarItem item)
        {
            StatusBarItem swfItem = StatusBarItemCollection.ConvertIStatusBarItemToSWFStatusBarItem(item);
            // Returns the strip's position of the wrapped ToolStripItem, which is -1 when it is
            // not on the strip.
            return this._owner.InternalStatusStrip.Items.IndexOf(swfItem.InternalToolStripItem);
        }

        int System.Collections.IList.IndexOf(object obj)
        {
            A.IStatusBarItem item = StatusBarItemCollection.ConvertObjectToIStatusBarItem(obj);
            return this.IndexOf(item);
        }

        public bool Contains(A.IStatusBarItem item)
        {
            StatusBarItem swfItem = StatusBarItemCollection.ConvertIStatusBarItemToSWFStatusBarItem(item);
            return this._owner.InternalStatusStrip.Items.Contains(swfItem.InternalToolStripItem);
        }

        bool System.Collections.IList.Contains(object obj)
        {
            A.IStatusBarItem item = StatusBarItemCollection.ConvertObjectToIStatusBarItem(obj);
            return this.Contains(item);
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            // Writes one converted Tag per strip item, starting at index and moving forward. A Tag
            // that is null or not an IStatusBarItem throws, and array bounds are checked by
            // Array.SetValue.
            for (int i = 0; i < this.Count; i++)
            {
                array.SetValue(StatusBarItemCollection.ConvertObjectToIStatusBarItem(this._owner.InternalStatusStrip.Items[i].Tag), index);

                index++;
            }
        }

        public System.Collections.Generic.IEnumerator<A.IStatusBarItem> GetEnumerator()
        {
            // Wraps the strip's non-generic enumerator, so each ToolStripItem is turned into its
            // Tag as the loop reaches it.
            return new ToolStripItemTagEnumerator(this._owner.InternalStatusStrip.Items.GetEnumerator());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public A.IStatusBarItem this[int index]
        {
            get
            {
                S.ToolStripItem toolStripItem = this._owner.InternalStatusStrip.Items[index];
                if (toolStripItem == null)
                {
                    return null;
                }

                // A Tag that is not an IStatusBarItem gives null here, whereas CopyTo and the
                // enumerator throw in that case.
                return toolStripItem.Tag as A.IStatusBarItem;
            }
        }

        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            // Items can be changed only through Add, Insert and the Remove members, not by index
            // assignment.
            set { throw new System.NotSupportedException(); }
        }

        #endregion

        #region Private Static

        /// <summary>
        /// Only StatusBarItem exposes the InternalToolStripItem that the strip stores, so null
        /// throws ArgumentNullException and any other implementation throws ArgumentException.
        /// </summary>
        static StatusBarItem ConvertIStatusBarItemToSWFStatusBarItem(A.IStatusBarItem iItem)
        {
            if (iItem == null)
            {
                throw new ArgumentNullException("iItem");
            }

            StatusBarItem swfItem = iItem as StatusBarItem;

            if (!(iItem is StatusBarItem))
            {
                throw new ArgumentException("Type mismatch. Incorrect StatusBarItem type.");
            }

            return swfItem;
        }

        /// <summary>
        /// Applies the same null and type checks to values passed through the non-generic IList
        /// members.
        /// </summary>
        static A.IStatusBarItem ConvertObjectToIStatusBarItem(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            A.IStatusBarItem item = obj as A.IStatusBarItem;

            if (!(obj is A.IStatusBarItem))
            {
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            }

            return item;
        }

        #endregion

        #region ToolStripItemTagEnumerator Class

        /// <summary>
        /// Turns each ToolStripItem into the status bar item held in its Tag. A null item maps to
        /// null, and a non-null item whose Tag is not an IStatusBarItem throws ArgumentException.
        /// </summary>
        class ToolStripItemTagEnumerator : TagEnumerator<S.ToolStripItem, A.IStatusBarItem>
        {
            public ToolStripItemTagEnumerator(System.Collections.IEnumerator enumerator)
                : base(enumerator)
            {
            }

            protected override A.IStatusBarItem ConvertIncomingToOutgoing(S.ToolStripItem obj)
            {
                if (obj == null)
                {
                    return null;
                }

                A.IStatusBarItem statusBarItem = obj.Tag as A.IStatusBarItem;
                if (statusBarItem == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect object Interface");
                }

                return statusBarItem;
            }
        }

        #endregion
    }
}
