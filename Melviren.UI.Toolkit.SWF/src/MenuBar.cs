using Melmedex.UI.Toolkit.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Menu bar widget for enabling a visual menu system in an application
    /// </summary>
    public class MenuBar : Control, IMenuBar
    {
        private MenuStrip _menuStrip;
        private MenuBarMenuCollection _menuCollection;
        private IMenuBarCallback _callbackObj;
        /// <summary>
        /// Remembers the last enabled state requested while visible, so Show and the Visible setter
        /// can restore it; hiding forces the strip disabled without touching this flag.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// Menu Bar constructor
        /// </summary>
        public MenuBar()
        {
            _menuStrip = new InternalMenuBar();
            _menuStrip.RenderMode = ToolStripRenderMode.System;
            _menuStrip.BackColor = SystemColors.Control;
            _menuStrip.Dock = DockStyle.Top;
            // Lets code holding only the native strip find this wrapper.
            _menuStrip.Tag = this;
            // Created after the strip, because every collection member reads the strip through the
            // owner.
            _menuCollection = new MenuBarMenuCollection(this);

            // Runs after the strip exists, since InternalSWFControl returns it.
            InitializeControl();
        }

        /// <summary>
        /// Gets a <see cref="IMenuBarMenuCollection"/> containing menus associated with MenuBar.
        /// </summary>
        public IMenuBarMenuCollection Items
        {
            get { return _menuCollection; }
        }

        /// <summary>
        /// Get or sets a boolean indicating if the Menu Bar is visibility
        /// </summary>
        public override bool Visible
        {
            get { return _menuStrip.Visible; }
            set
            {
                _menuStrip.Visible = value;
                // A hidden strip is always disabled; showing it re-enables it only when the last
                // requested enabled state was true.
                if (_isEnabled)
                    _menuStrip.Enabled = value;
                else
                    _menuStrip.Enabled = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Menu Bar is enabled.
        /// </summary>
        public override bool Enabled
        {
            get { return _menuStrip.Enabled; }
            set
            {
                // Enabling while hidden is ignored and the strip stays disabled; only a change
                // made while visible updates the remembered state. For example, Enabled = true on
                // a hidden bar leaves it disabled after Show if it was disabled before.
                if (_menuStrip.Visible)
                {
                    _menuStrip.Enabled = value;
                    if (value)
                        _isEnabled = true;
                    else
                        _isEnabled = false;
                }
                else
                    _menuStrip.Enabled = false;
            }
        }

        /// <summary>
        /// Makes the control not visible
        /// </summary>
        public override void Hide()
        {
            _menuStrip.Hide();
            // Keeps the rule that a hidden strip is never enabled, matching the Visible setter.
            _menuStrip.Enabled = false;
        }

        /// <summary>
        /// Make the control visible
        /// </summary>
        public override void Show()
        {
            _menuStrip.Show();
            // Restores the enabled state remembered from the last Enabled change made while
            // visible.
            if (!_isEnabled)
                _menuStrip.Enabled = false;
            else
                _menuStrip.Enabled = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Only the native strip is disposed; the menus it holds go with it as its items.
            _menuStrip.Dispose();
        }

        /// <summary>
        /// Stores the object returned as ControlCallbackObj; null is accepted and simply clears it.
        /// </summary>
        public void SetCallbackObject(IMenuBarCallback obj)
        {
            _callbackObj = obj;
        }

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _menuStrip; }
        }

        internal MenuStrip InternalMenuStrip
        {
            get { return _menuStrip; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        /// <summary>
        /// Represents a collection of Menu objects that appear in the menu control
        /// </summary>
        public class MenuBarMenuCollection : IMenuBarMenuCollection
        {
            #region PrivateClassVariables

            private MenuBar _owner;

            #endregion PrivateClassVariables
            
            #region Constructors

            public MenuBarMenuCollection(MenuBar owner)
            {
                _owner = owner;
            }

            #endregion Constructors

            #region PublicMethods

            /// <summary>
            /// Gets the number of items in the collection
            /// </summary>
            public int Count
            {
                get { return _owner.InternalMenuStrip.Items.Count; }
            }

            #region IList Specifc Members

            bool System.Collections.ICollection.IsSynchronized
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
                // No sync root is offered; callers that need locking must supply their own object.
                get { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Adds a item to the MenuBarMenuCollection.
            /// </summary>
            /// <param name="item">The item to be added to the end of the MenuBarMenuCollection</param>
            public void Add(IMenu item)
            {
                Menu menu = ConvertIMenuToSWFMenu(item);
                _owner.InternalMenuStrip.Items.Add(menu.InternalToolStripItem);
            }

            /// <summary>
            /// Adds a item to the MenuBarMenuCollection.
            /// </summary>
            /// <param name="obj">The item to be added to the end of the MenuBarMenuCollection</param>
            int IList.Add(object obj)
            {
                IMenu iMenu = ConvertObjectToIMenu(obj);
                Add(iMenu);
                // The index is looked up after adding instead of being taken as Count - 1, and is
                // -1 if the native add did not keep the item.
                return IndexOf(iMenu);
            }

            /// <summary>
            /// Adds a range of items to the MenuBarMenuCollection
            /// </summary>
            /// <param name="items">The items to be added to the end of the MenuBarMenuCollection</param>
            public void AddRange(IEnumerable<IMenu> items)
            {
                if (items == null)
                    throw new ArgumentNullException("items");

                // Suspends layout so adding many menus lays out the strip once. If an item throws,
                // ResumeLayout is not reached and the strip stays suspended.
                _owner.InternalMenuStrip.SuspendLayout();
                foreach (IMenu item in items)
                {
                    Add(item);
                }
                _owner.InternalMenuStrip.ResumeLayout();
            }

            /// <summary>
            /// Inserts an item into the MenuBarMenuCollection at the specified index
            /// </summary>
            /// <param name="index">The zero-based index at which item should be inserted</param>
            /// <param name="item">The item to be inserted into the MenuBarMenuCollection</param>
            public void Insert(int index, IMenu item)
            {
                // An index that is negative or at or past Count appends instead of throwing, so
                // Insert(Count, m) and Insert(-1, m) both add at the end.
                if (index < 0 || index >= Count)
                {
                    Add(item);
                    return;
                }
                Menu menu = ConvertIMenuToSWFMenu(item);
                _owner.InternalMenuStrip.Items.Insert(index, menu.InternalToolStripItem);
            }

            /// <summary>
            /// Inserts an item into the MenuBarMenuCollection at the specified index
            /// </summary>
            /// <param name="index">The zero-based index at which item should be inserted</param>
            /// <param name="obj">The item to be inserted into the MenuBarMenuCollection</param>
            void IList.Insert(int index, object obj)
            {
                IMenu iMenu = ConvertObjectToIMenu(obj);
                Insert(index, iMenu);
            }

            /// <summary>
            /// Removes a specific menu from the MenuBarMenuCollection
            /// </summary>
            /// <param name="item">The item to remove from the MenuBarMenuCollection</param>
            public void Remove(IMenu item)
            {
                Menu menu = ConvertIMenuToSWFMenu(item);
                _owner.InternalMenuStrip.Items.Remove(menu.InternalToolStripItem);
            }

            /// <summary>
            /// Removes a specific menu from the MenuBarMenuCollection
            /// </summary>
            /// <param name="obj">The item to remove from the MenuBarMenuCollection</param>
            void IList.Remove(object obj)
            {
                IMenu iMenu = ConvertObjectToIMenu(obj);
                Remove(iMenu);
            }

            /// <summary>
            /// Removes a specific menu from the MenuBarMenuCollection
            /// </summary>
            /// <param name="index">The zero-based index of the menu to remove</param>
            public void RemoveAt(int index)
            {
                // The index is not checked here; out-of-range values fail in the native item
                // collection.
                _owner.InternalMenuStrip.Items.RemoveAt(index);
            }

            /// <summary>
            /// Removes all menus from the MenuBarMenuCollection
            /// </summary>
            public void Clear()
            {
                _owner.InternalMenuStrip.Items.Clear();
            }

            /// <summary>
            /// Searches for the specified item in the MenuBarMenuCollection and returns its index
            /// </summary>
            /// <param name="item">The item to search for</param>
            /// <returns>The zero-based index of the first occurence of item within the MenuBarMenuCollection if found; otherwise, -1 </returns>
            public int IndexOf(IMenu item)
            {
                Menu menu = ConvertIMenuToSWFMenu(item);
                return _owner.InternalMenuStrip.Items.IndexOf(menu.InternalToolStripItem);
            }

            /// <summary>
            /// Searches for the specific object in the MenuBarMenuCollection and returns its index
            /// </summary>
            /// <param name="obj">The item to search for</param>
            /// <returns>The zero-based index of the first occurence of item within the MenuBarMenuCollection if found; otherwise, -1 </returns>
            int IList.IndexOf(object obj)
            {
                IMenu iMenu = ConvertObjectToIMenu(obj);
                return IndexOf(iMenu);
            }

            /// <summary>
            /// Determines if an item is in the MenuBarMenuCollection
            /// </summary>
            /// <param name="item">The item to locate</param>
            /// <returns>True if item is in the MenuBarMenuCollection, otherwise false</returns>
            public bool Contains(IMenu item)
            {
                Menu menu = ConvertIMenuToSWFMenu(item);
                return _owner.InternalMenuStrip.Items.Contains(menu.InternalToolStripItem);
            }

            /// <summary>
            /// Determines if an item is in the MenuBarMenuCollection
            /// </summary>
            /// <param name="obj">The item to locate</param>
            /// <returns>True if item is in the MenuBarMenuCollection, otherwise false</returns>
            /// <remarks>This API supports the product infrastructure and is not intended to be used directly from your code.</remarks>
            bool IList.Contains(object obj)
            {
                IMenu iMenu = ConvertObjectToIMenu(obj);
                return this.Contains(iMenu);
            }

            /// <summary>
            /// Copies the menus of the MenuBarMenuCollection to an array, starting at the given index
            /// </summary>
            /// <param name="array">The destination array</param>
            /// <param name="index">The zero-based index in the array at which copying begins</param>
            /// <remarks>This API supports the product infrastructure and is not intended to be used directly from your code.</remarks>
            void ICollection.CopyTo(Array array, int index) // explicit interface implementation for ICollection.CopyTo
            {
                // Each item's Tag must be an IMenu or the conversion throws; the array must have
                // room for Count entries from index.
                for (int i = 0; i < Count; i++)
                {
                    array.SetValue(ConvertObjectToIMenu(_owner.InternalMenuStrip.Items[i].Tag), index);
                    index = index + 1;
                }
            }
            #endregion IList Specifc Members

            /// <summary>
            /// Returns an enumerator that can iterate through the MenuBarMenuCollection
            /// </summary>
            /// <returns>An Enumerator for the MenuBarMenuCollection</returns>
            public IEnumerator<IMenu> GetEnumerator()
            {
                // Yields each native item's Tag as an IMenu and throws on an item whose Tag is not
                // one.
                return new ToolStripItemTagEnumerator(_owner.InternalMenuStrip.Items.GetEnumerator());
            }

            #endregion PublicMethods

            #region PrivateMethods

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion PrivateMethods

            #region Properties

            public IMenu this[int index]
            {
                get
                {
                    ToolStripItem item = _owner.InternalMenuStrip.Items[index];
                    // Returns null when the item's Tag is not an IMenu, unlike the enumerator,
                    // which throws.
                    return (item == null) ? null : item.Tag as IMenu;
                }
            }

            object IList.this[int index]
            {
                get { return this[index]; }
                set
                {
                    // Replacing by index is not supported; use RemoveAt followed by Insert.
                    throw new NotSupportedException();
                }
            }

            #endregion Properties

            #region StaticMethods
            /// <summary>
            /// Only the SWF Menu type is accepted, because its native item is what the strip
            /// stores; other IMenu implementations throw.
            /// </summary>
            private static Menu ConvertIMenuToSWFMenu(IMenu iItem)
            {
                if (iItem == null)
                    throw new ArgumentNullException("iItem");
                Menu menu = iItem as Menu;
                if (menu == null)
                    throw new ArgumentException("Type mismatch. Incorrect Menu type.");
                return menu;
            }

            private static IMenu ConvertObjectToIMenu(object obj)
            {
                if (obj == null)
                    throw new ArgumentNullException("obj");
                IMenu itemObj = obj as IMenu;
                if (itemObj == null)
                    throw new ArgumentException("Type mismatch. Incorrect object type.");
                return itemObj;
            }
            #endregion StaticMethods

            private class ToolStripItemTagEnumerator : TagEnumerator<ToolStripItem, IMenu>
            {
                public ToolStripItemTagEnumerator(IEnumerator enumerator)
                    : base(enumerator)
                { }

                protected override IMenu ConvertIncomingToOutgoing(ToolStripItem obj)
                {
                    if (obj == null)
                        return null;

                    IMenu menu = obj.Tag as IMenu;
                    if (menu == null)
                        throw new ArgumentException("Type mismatch. Incorrect object Interface");
                    return menu;
                }
            }
        }
    }
}
