#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Interfaces;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The class defines a collection of Tab
    /// </summary>
    public class TabCollection : IToolkitList<Tab>
    {
        #region Constructors

        /// <summary>
        /// The collection stores platform ITab objects. Each one is mapped back to its Tab wrapper
        /// through its Tag.
        /// </summary>
        internal TabCollection(ITabCollection tabCollection)
        {
            _tabCollection = tabCollection;
        }

        #endregion

        #region Members

        /// <summary>
        /// This method adds the passed in Control to the TabPage collection
        /// </summary>
        /// <param name="tab">The Tab to be added</param>
        public void Add(Tab tab)
        {
            // A null tab throws ArgumentNullException before the platform collection is touched.
            _tabCollection.Add(ConvertTabToITab(tab));
        }

        /// <summary>
        /// Adds a new Tab control with the specified text.
        /// </summary>
        /// <param name="text">The text of the new Tab.</param>
        /// <returns>The returned Tab.</returns>
        public Tab Add(string text)
        {
            // The new tab is created, added, and then returned so the caller can configure it
            // further.
            Tab tab = new Tab(text);
            Add(tab);
            return tab;
        }

        /// <summary>
        /// This method clears the collection the TabCollection
        /// </summary>
        public void Clear()
        {
            _tabCollection.Clear();
        }

        /// <summary>
        /// Determines whether the TabCollection contains a specific value.
        /// </summary>
        /// <param name="tab">The object to locate in the TabCollection</param>
        /// <returns>True if the object is found in the TabCollection, false otherwise</returns>
        public bool Contains(Tab tab)
        {
            return _tabCollection.Contains(ConvertTabToITab(tab));
        }

        /// <summary>
        /// Returns the Index of the Tab within the TabCollection
        /// </summary>
        /// <param name="tab">The Tab that we are checking for in the collection</param>
        /// <returns>The index if found, else it will return -1</returns>
        public int IndexOf(Tab tab)
        {
            return _tabCollection.IndexOf(ConvertTabToITab(tab));
        }

        /// <summary>
        /// Inserts a Tab into the TabCollection at the specified index location
        /// </summary>
        /// <param name="index">The location to insert the Tab</param>
        /// <param name="tab">The Tab to insert</param>
        public void Insert(int index, Tab tab)
        {
            _tabCollection.Insert(index, ConvertTabToITab(tab));
        }

        /// <summary>
        /// Inserts a new Tab into the collection at the index specified with the specified
        /// text.
        /// </summary>
        /// <param name="index">The index of the new Tab.</param>
        /// <param name="text">The text of the new Tab.</param>
        /// <returns>The inserted Tab.</returns>
        public Tab Insert(int index, string text)
        {
            Tab tab = new Tab(text);
            Insert(index, tab);
            return tab;
        }

        /// <summary>
        /// This method removes the specifed Tab from the TabPage
        /// </summary>
        /// <param name="tab">The Tab to be removed</param>
        public void Remove(Tab tab)
        {
            _tabCollection.Remove(ConvertTabToITab(tab));
        }

        /// <summary>
        /// Removes the Tab at the specified index location from the collection
        /// </summary>
        /// <param name="index">The index</param>
        public void RemoveAt(int index)
        {
            _tabCollection.RemoveAt(index);
        }

        #endregion

        #region IToolkitList<Tab> Members

        /// <summary>
        /// Gets the number of Tab contained in the Toolkit collection
        /// </summary>
        public int Count
        {
            get
            {
                return _tabCollection.Count;
            }
        }

        /// <summary>
        /// Gets the Tab at the specified index
        /// </summary>
        /// <param name="index">The index</param>
        public Tab this[int index]
        {
            get
            {
                // A null entry in the platform collection comes back as null. A Tag that is not a
                // Tab throws ArgumentException.
                return ConvertITabToTab(_tabCollection[index]);
            }
            set
            {
                _tabCollection[index] = ConvertTabToITab(value);
            }
        }

        #endregion

        #region Implicit interface methods

        /// <summary>
        /// This method adds a Tab control to the collection
        /// </summary>
        /// <param name="obj">The Tab to be added</param>
        int IList.Add(object obj)
        {
            Tab tab = ConvertObjectToTab(obj);
			Add(tab);
			// The index is looked up after adding, so it reflects wherever the platform collection
			// placed the tab.
			return this.IndexOf(tab);
        }

        /// <summary>
        /// This method inserts a Tab to the collection
        /// </summary>
        /// <param name="index">The index of where we will add the Tab</param>
        /// <param name="obj">The Tab to be inserted</param>
        void IList.Insert(int index, object obj)
        {
            Tab tab = ConvertObjectToTab(obj);
            Insert(index, tab);
        }

        /// <summary>
        /// This method removes a Tab control from the collection
        /// </summary>
        void IList.Remove(object obj)
        {
            Tab tab = ConvertObjectToTab(obj);
            this.Remove(tab);
        }
		
        /// <summary>
        /// This method returns the index of the specified Tab control number
        /// </summary>
        /// <param name="obj">The Tab</param>
		int IList.IndexOf(object obj)
		{
			Tab tab = ConvertObjectToTab(obj);
			return IndexOf(tab);
		}

		/// <summary>
		/// This method the specified Tab control number is in the collection
		/// </summary>
		/// <param name="obj">The Tab</param>
		bool IList.Contains(object obj)
		{
            Tab tab = ConvertObjectToTab(obj);
            return this.Contains(tab);
		}

		void ICollection.CopyTo(Array array,int index)
		{
		    // Items are written starting at position index in the target array. The array must
		    // have Count free slots from there.
		    for(int i=0;i<this.Count;i++)
			{
                // Each tab is converted to its platform object and back again, which fails if a
                // Tag has been replaced.
                array.SetValue(ConvertITabToTab(this[i].InternalObject), index);
				index++;
			}
		}
		
        bool ICollection.IsSynchronized
		{
			get
			{
				return _tabCollection.IsSynchronized;
			}
		}

        bool IList.IsFixedSize
        {
            get
            {
                return _tabCollection.IsFixedSize;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return _tabCollection.IsReadOnly;
            }
        }

		object ICollection.SyncRoot
		{
			get
			{
                return _tabCollection.SyncRoot;
			}
		}

        /// <summary>
        /// This method gets the Tab control at the specified index
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                Tab tab = ConvertObjectToTab(value);
                this[index] = tab;
            }
        }
		#endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable<Tab> Members

        /// <summary>
        /// Returns an IEnumerator object that can be used to iterate over the
        /// TabCollection.
        /// </summary>
        /// <returns>The IEnumerator object.</returns>
        public IEnumerator<Tab> GetEnumerator()
        {
            // The enumerator converts each platform tab through its Tag as it moves along, so it
            // throws on a Tag that is not a Tab.
            return new TagEnumerator<Tab>(_tabCollection.GetEnumerator());
        }

        #endregion

        #region Add/Remove range implementation

        /// <summary>
        /// Adds the Tabs within the given IEnumerable to the TabCollection.
        /// </summary>
        /// <param name="tabs">The Tabs to add.</param>
        /// <exception cref="ArgumentNullException">If tabs is null.</exception>
        public void AddRange(IEnumerable<Tab> tabs)
        {
            if (tabs == null)
            {
                throw new ArgumentNullException("tabs");
            }

            // Every tab is converted before any is added, so a null in the input leaves the
            // collection unchanged.
            List<ITab> iTabList = new List<ITab>();
            foreach (Tab tab in tabs)
            {
                iTabList.Add(ConvertTabToITab(tab));
            }
            _tabCollection.AddRange(iTabList);
        }

        #endregion

        #region Private members

        /// <summary>
        /// Null is rejected here, so every public method that takes a Tab throws
        /// ArgumentNullException on null.
        /// </summary>
        static ITab ConvertTabToITab(Tab tab)
        {
            if (tab == null)
            {
                throw new ArgumentNullException("tab");
            }
            return tab.InternalObject;
        }

        static Tab ConvertITabToTab(ITab iTab)
        {
            if (iTab == null)
            {
                return null;
            }
            Tab tab = iTab.Tag as Tab;
            if (tab == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            }
            return tab;
        }

        static Tab ConvertObjectToTab(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // cast but do not catch. exception is thrown by design
            Tab tab = obj as Tab;
            // Any obj that is not a Tab throws ArgumentException, not InvalidCastException.
            if (!(obj is Tab))
            {
                throw new ArgumentException("Type mismatch. Incorrect object type.");
            }
            return tab;
        }

        private ITabCollection _tabCollection;

        #endregion
    }
}
