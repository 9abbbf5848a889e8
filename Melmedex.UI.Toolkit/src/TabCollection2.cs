using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a collection of Tab2's used by a TabControl2.
    /// All properties and methods are public so TabCollection2 can be used by anyone, but it's actually
    /// tied to a given TabControl2, closely, and is used by that control only
    /// </summary>
    public class TabCollection2 : IToolkitList<Tab2>, ICollection<Tab2>, IList<Tab2>
    {
        #region [Member Variables]

        /// <summary>
        /// The TabControl2 that uses this TabCollection2
        /// </summary>
        private TabControl2 _tabControl;

        /// <summary>
        /// The contained Tab2s
        /// </summary>
        protected List<Tab2> _tabs;
        #endregion

        #region [Constructor]
        /// <summary>
        /// Constructor is internal so it is only accessible within this namespace.
        /// </summary>
        /// <param name="tabControl"></param>
        internal TabCollection2(TabControl2 tabControl)
        {
            _tabControl = tabControl;
            _tabs = new List<Tab2>();
        }

        #endregion

        #region [Public Implementation]

        /// <summary>
        /// Returns the number of Tab2s in this collection
        /// </summary>
        public int Count
        {
            get
            {
                return _tabs.Count;
            }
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
            get { return ((ICollection)_tabs).SyncRoot; }
        }

        /// <summary>
        /// Adds an existing Tab2 to this collection
        /// </summary>
        /// <param name="tab"></param>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public void Add(Tab2 tab)
        {
            CheckAndHandleParentTabControl(tab);

            // Added at the end; the parent is set afterwards so layout measures the tab with this
            // control's font.
            _tabs.Add(tab);
            tab.SetParentTabControl(_tabControl);
            _tabControl.LayoutTabHeaders();
            _tabControl.Invalidate();
        }

        /// <summary>
        /// Adds a new Tab2 to this collection
        /// </summary>
        /// <param name="text">The text that will display on the tab for the new Tab2</param>
        /// <exception cref="System.OverflowException" />
        public Tab2 Add(string text)
        {
            Tab2 tab = new Tab2(text);
            this.Add(tab);
            return tab;
        }

        int IList.Add(object obj)
        {
            Tab2 tab = ConvertObjectToTab(obj);
            Add(tab);

            // Re-reads the index because the tab may have been moved out of an earlier position in
            // this collection.
            return this.IndexOf(tab);
        }

        /// <summary>
        /// Add multiple tabs to the end of the collection.
        /// </summary>
        /// <param name="tabs">The tabs to add to collection. The ienumerable collection should not be null.</param>
        /// <exception cref="System.ArgumentNullException" />
        public void AddRange(IEnumerable<Tab2> tabs)
        {
            foreach (var tab in tabs.ToList())
            {
                this.Add(tab);
            }
        }

        /// <summary>
        /// Inserts an existing Tab2 into this collection, at the specified index
        /// </summary>
        /// <param name="index">The index at which to insert</param>
        /// <param name="tab">The Tab2 to insert</param>
        /// <exception cref="System.ArgumentException" />
        public virtual void Insert(int index, Tab2 tab)
        {
            if (index < 0 || index > _tabs.Count - (_tabs.Contains(tab) ? 1 : 0))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            CheckAndHandleParentTabControl(tab);

            // Index is applied after any existing entry of the same tab was removed, so positions
            // after it shift down by one.
            _tabs.Insert(index, tab);
            tab.SetParentTabControl(_tabControl);
            _tabControl.LayoutTabHeaders();
            _tabControl.Invalidate();
        }

        /// <summary>
        /// Inserts a new Tab2 into this collection
        /// </summary>
        /// <param name="index">The index at which to insert</param>
        /// <param name="text">The text that will display on the tab for the new Tab2</param>
        public Tab2 Insert(int index, string text)
        {
            Tab2 tab = new Tab2(text);
            Insert(index, tab);
            return tab;
        }

        void IList.Insert(int index, object obj)
        {
            Tab2 tab = ConvertObjectToTab(obj);
            Insert(index, tab);
        }

        /// <summary>
        /// Removes a specified Tab2 from this collection
        /// </summary>
        /// <param name="tab">The Tab2 to remove</param>
        public virtual void Remove(Tab2 tab)
        {
            // The index is captured before removal because Index returns -1 once the tab is
            // detached.
            int removingTabIndex = tab.Index;
            _tabs.Remove(tab);

            tab.SetParentTabControl(null);

            // Scroll offset is validated first so the re-layout does not start from a position
            // past the last tab.
            this._tabControl.ValidateScrollIndexOffset();
            // Tab headers need to be re-positioned.
            _tabControl.LayoutTabHeaders();
            _tabControl.Invalidate();

            // if we removed currently selected tab the sellect another one if possible 
            // or null in other case
            if (_tabControl.SelectedTab == tab)
            {
                if (_tabControl.Tabs.Count > 0)
                {
                    // The left neighbour is preferred, e.g. removing the selected tab at index 2
                    // selects the tab now at 1; removing index 0 selects the new first tab.
                    if (removingTabIndex > 0)
                    {
                        _tabControl.SelectedTab = _tabs[removingTabIndex - 1];
                    }
                    else
                    {
                        _tabControl.SelectedTab = _tabs[0];
                    }
                }
                else
                {
                    _tabControl.SelectedTab = null;
                }
            } 
        }

        void IList.Remove(object obj)
        {
            Tab2 tab = ConvertObjectToTab(obj);
            this.Remove(tab);
        }

        /// <summary>
        /// Removes the Tab2 at the specified index
        /// </summary>
        /// <param name="index">The index at which to remove the contained Tab2</param>
        public void RemoveAt(int index)
        {
            this.Remove(this[index]);
        }

        /// <summary>
        /// Clears the contained Tab2s
        /// </summary>
        public void Clear()
        {
            // The tabs are copied first because detaching each one lays out the headers again,
            // which reads the collection.
            var tabs = _tabs.ToArray();

            _tabs.Clear();

            foreach (var tab in tabs)
            {
                tab.SetParentTabControl(null);
            }

            this._tabControl.ValidateScrollIndexOffset();

            _tabControl.SelectedTab = null;
            _tabControl.LayoutTabHeaders();
            _tabControl.Invalidate();
        }

        /// <summary>
        /// Gets the index of the specified Tab2, if it exists within this collection
        /// Returns -1 if the Tab2 is not in this collection
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        public int IndexOf(Tab2 tab)
        {
            return _tabs.IndexOf(tab);
        }

        int IList.IndexOf(object obj)
        {
            Tab2 tab = ConvertObjectToTab(obj);
            return IndexOf(tab);
        }

        /// <summary>
        /// Gets whether this collection contains the specified Tab2
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        public bool Contains(Tab2 tab)
        {
            return _tabs.Contains(tab);
        }

        bool IList.Contains(object obj)
        {
            Tab2 tab = ConvertObjectToTab(obj);
            return this.Contains(tab);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array.SetValue(this[i], index);
                index++;
            }
        }

        /// <summary />
        public IEnumerator<Tab2> GetEnumerator()
        {
            return _tabs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary />
        public Tab2 this[int index]
        {
            get
            {
                return _tabs[index];
            }
            set
            {
                // Replaces the entry by removing the old tab and inserting the new one, so both
                // parents, the layout and the selection are kept up to date.
                RemoveAt(index);
                Insert(index, value);
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                Tab2 tab = ConvertObjectToTab(value);
                this[index] = tab;
            }
        }

        /// <summary>
        /// Change the index of a tab.
        /// </summary>
        /// <param name="tab">The Tab whose index is to be changed.</param>
        /// <param name="newIndex">The new index of the tab.</param>
        internal void ChangeTabIndex(Tab2 tab, int newIndex)
        {
            // Removal comes first, so newIndex counts positions without the tab itself.
            _tabs.Remove(tab);
            _tabs.Insert(newIndex, tab);
        }

        private void CheckAndHandleParentTabControl(Tab2 tab)
        {
            // Check the parent tab control of the incoming tab, if it is different from this collection's tab control remove it from it's old control
            // after that add it to this collection, so it does not cause exception while adding, b.c it's already added to another control.
            if (tab.ParentTabControl != null)
            {
                if (tab.ParentTabControl != this._tabControl)
                {
                    // A tab owned by another control is removed there first, which also runs that
                    // control's reselection.
                    tab.ParentTabControl.Tabs.Remove(tab);
                }
                else
                {
                    // A tab already in this collection is taken out so the caller's Add or Insert
                    // moves it instead of duplicating it.
                    _tabs.Remove(tab);
                }
            }
        }

        private static Tab2 ConvertObjectToTab(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            Tab2 tab = obj as Tab2;
            // Rejects any object that is not a Tab2; null is already rejected above.
            if (!(obj is Tab2))
            {
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            }
            return tab;
        }

        void ICollection<Tab2>.CopyTo(Tab2[] array, int arrayIndex)
        {
            this._tabs.CopyTo(array, arrayIndex);
        }

        bool ICollection<Tab2>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<Tab2>.Remove(Tab2 item)
        {
            this.Remove(item);
            // Always reports true, even if the item was not in the collection.
            return true;
        }

        #endregion
    }
}
