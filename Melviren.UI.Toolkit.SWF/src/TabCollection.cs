using IToolkitTabInterface=Melmedex.UI.Toolkit.Interfaces.ITab;
using ToolkitSWFTabType=Melmedex.UI.Toolkit.SWF.Tab;

using SWFTabPageType=System.Windows.Forms.TabPage;
namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// TabCollection control (System.Windows.Forms) class.
    /// </summary>
    public class TabCollection : Interfaces.ITabCollection
    {
		/// <summary>
		/// Internal use: Helper class for wrapping ITab's to contain them in a SWFTabControl's tabpage collection.
		/// </summary>
		private sealed class TabPageTagEnumerator : TagEnumerator<SWFTabPageType,IToolkitTabInterface>
        {
            public TabPageTagEnumerator(System.Collections.IEnumerator enumerator) : base(enumerator){}

            /// <summary>
            /// Tab pages are mapped back to their interface through Tag; a page whose Tag is not an
            /// ITab causes an exception while enumerating.
            /// </summary>
            protected override IToolkitTabInterface ConvertIncomingToOutgoing(SWFTabPageType obj)
            {
                if(obj == null)
                    return null;

                var retVal = obj.Tag as IToolkitTabInterface;
                if (retVal == null)
                    throw new System.ArgumentException("Type mismatch. Incorrect object Interface");

                return retVal;
            }
        }
        //fields
        private TabControl _owner;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">The TabControl that owns this collection.</param>
        public TabCollection(TabControl owner)
        {
            _owner = owner;
        }
        

        #region public properties
        /// <summary>
        /// Gets the number of elements contained in the List.
        /// </summary>
        public int Count 
        {
            // The collection keeps no items of its own; every call reads or writes the owner's
            // native tab pages.
            get { return _owner.InternalTabControl.TabPages.Count; }
        }
        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }
        /// <summary>
        /// Gets a value indicating whether the List has a fixed size.
        /// </summary>
        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }
        /// <summary>
        /// Gets a value indicating whether the List is read-only.
        /// </summary>
        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// Not supported.
        /// </summary>
        object System.Collections.ICollection.SyncRoot
        {
            // SyncRoot is not supported and throws, so callers cannot lock on this collection.
            get { throw new System.NotSupportedException(); }
        }
        #endregion
        #region interface methods
        /// <summary>
        /// Adds an item to the List.
        /// </summary>
        /// <param name="tab"><see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see> to be added to the end of the List. The value can be null for reference types</param>
        public void Add(IToolkitTabInterface tab)
        {
            // Null and foreign ITab types are rejected here, even though the parameter
            // documentation allows null.
            ToolkitSWFTabType controlTab = ConvertITabToSWFTab(tab);
            _owner.InternalTabControl.TabPages.Add(controlTab.InternalObject);
        }
        /// <summary>
        /// Adds an item to the List.
        /// </summary>
        /// <param name="obj"><see cref="System.Object">Object</see> to be added to the end of the List. The value can be null for reference types</param>
        int System.Collections.IList.Add(object obj)
        {
            IToolkitTabInterface controlTab = 
                ConvertObjectToITab(obj);
            Add(controlTab);
            // The index comes from a lookup after the add; appending gives Count minus one.
            return IndexOf(controlTab);
        }
        /// <summary>
        /// Adds the elements of a collection to the end of the List.
        /// </summary>
        /// <param name="tabs"><see cref="System.Collections.Generic.IEnumerable">IEnumerable</see> whose elements should be added to the end of the  List. The collection itself cannot be null, but it can contain elements that are null, if type T is a reference type.</param>
        public void AddRange(System.Collections.Generic.IEnumerable<IToolkitTabInterface>  tabs)
        {
            if (tabs == null)
                throw new System.ArgumentNullException("tabs");

            // Layout is held back while adding many tabs so the control is arranged once; an
            // exception part way leaves layout suspended.
            _owner.InternalTabControl.SuspendLayout();

            foreach (IToolkitTabInterface tab in tabs)
                Add(tab);

            _owner.InternalTabControl.ResumeLayout();
        }
        /// <summary>
        /// Inserts an element into the List at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="tab"><see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see> to insert. The value can be null for reference types.</param>
        public void Insert(int index,IToolkitTabInterface tab)
        {
            int count = Count;
            if (index < 0 || index > count)
                throw new System.ArgumentOutOfRangeException("index");
            ConvertITabToSWFTab(tab);

            // Inserting at the end is a plain add and skips the rebuild.
            if (index == count)
            {
                Add(tab);
                return;
            }
            //back up the currently selected tab in case an insertion moves it...
            //this is due to a bug in the .Net implementation
            var selection = _owner.SelectedTab;
  
            //copy the current tabs to a temporary location
            var oldTabs=new IToolkitTabInterface[count];
            ((System.Collections.ICollection)this).CopyTo(oldTabs,0);
            
            //clear existing tabs
            Clear();

            // The loop runs count plus one times; the new tab goes in at the given index and the
            // old tabs fill the other places in order, for example with three tabs and index 1 the
            // order becomes old0, new, old1, old2.
            int ctr=0;
            for(int i=0;i < count+1;i++)
            {
                if (i == index)
                    Add(tab);
                else
                {
                    Add(oldTabs[ctr]);
                    ctr++;
                }
            }
            //if the selected item has changed - reset it
            if(selection != null)
                _owner.SelectedTab = selection;
        }
        /// <summary>
        /// Inserts an element into the IList at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="obj"><see cref="System.Object">Object</see> to insert.</param>
        void System.Collections.IList.Insert(int index,object obj)
        {
            IToolkitTabInterface tab = ConvertObjectToITab(obj);
            Insert(index, tab);
        }
        /// <summary>
        /// Removes the first occurrence of a specific object from the List.
        /// </summary>
        /// <param name="tab"><see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see> to remove from the List.The value can be null for reference types.</param>
       public void Remove(IToolkitTabInterface tab)
        {
            // A tab not in the list is ignored by the native remove.
            ToolkitSWFTabType controlTab = ConvertITabToSWFTab(tab);
            _owner.InternalTabControl.TabPages.Remove(controlTab.InternalObject);
        }
        /// <summary>
        /// Removes the first occurrence of a specific object from the List.
        /// </summary>
        /// <param name="obj"><see cref="System.Object">Object</see> to remove from the List. The value can be null for reference types.</param>
        void System.Collections.IList.Remove(object obj)
        {
            IToolkitTabInterface tab = ConvertObjectToITab(obj);
            Remove (tab);
        }
        /// <summary>
        /// Removes the element at the specified index of the List.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            // Removal by index goes straight to the native collection, which checks the range.
            _owner.InternalTabControl.TabPages.RemoveAt(index);
        }
        /// <summary>
        /// Removes all elements from the List.
        /// </summary>
        public void Clear()
        {
            _owner.InternalTabControl.TabPages.Clear();
        }
        /// <summary>
        /// Determines the index of a specific item in the List.
        /// </summary>
        /// <param name="tab"><see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see> to locate in the List. The value can be null for reference types.</param>
        public int IndexOf(IToolkitTabInterface tab)
        {
            ToolkitSWFTabType controlTab = ConvertITabToSWFTab(tab);
            return _owner.InternalTabControl.TabPages.IndexOf(controlTab.InternalObject);
        }
        /// <summary>
        /// Determines the index of a specific item in the List.
        /// </summary>
        /// <param name="obj"><see cref="System.Object">Object</see> to locate in the List. The value can be null for reference types.</param>
        int System.Collections.IList.IndexOf(object obj)
        {
            IToolkitTabInterface tab = 
                ConvertObjectToITab(obj);
            return IndexOf(tab);
        }
        /// <summary>
        /// Gets a value indicating whether the List contains a specific value.
        /// </summary>
        /// <param name="tab"><see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see> to locate in the List. The value can be null for reference types.</param>
        public bool Contains(IToolkitTabInterface tab)
        {
            ToolkitSWFTabType controlTab = ConvertITabToSWFTab(tab);
            return _owner.InternalTabControl.TabPages.Contains(
                controlTab.InternalObject);
        }
        /// <summary>
        /// Gets a value indicating whether the IList contains a specific value
        /// </summary>
        /// <param name="obj"><see cref="System.Object">Object</see> to locate in the List. The value can be null for reference types.</param>
        bool System.Collections.IList.Contains(object obj)
        {
            IToolkitTabInterface tab = ConvertObjectToITab(obj);
            return Contains(tab);
        }
        /// <summary>
        /// Copies the elements of the List to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="System.Array">Array</see> that is the destination of the elements copied from List. The <see cref="System.Array">Array</see> must have a zero-based index.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void System.Collections.ICollection.CopyTo(System.Array array,int index)
        {
            // Elements are written from the given index onward; the array must have room for Count
            // items after it.
            for (int i = 0; i < Count; i++, index++)
                array.SetValue(ConvertObjectToITab(
                    _owner.InternalTabControl.TabPages[i].Tag), index);
        }
        /// <summary>
        /// Returns an enumerator that iterates through the List.
        /// </summary>
        public System.Collections.Generic.IEnumerator<IToolkitTabInterface> GetEnumerator()
        {
            return new TabPageTagEnumerator(_owner.InternalTabControl.TabPages.GetEnumerator());
        }
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        public IToolkitTabInterface this[int index] 
        {
            get 
            {
                SWFTabPageType current = _owner.InternalTabControl.TabPages[index];
                // A page without an ITab in Tag gives null here instead of an exception.
                if (current == null)
                    return null;
                return current.Tag as IToolkitTabInterface;
            }
            set 
            {
                ToolkitSWFTabType controlTab = ConvertITabToSWFTab(value);
                _owner.InternalTabControl.TabPages[index] = controlTab.InternalObject;
            }
        }
        /// <summary>
        /// Gets or sets the element at the specified index. When the value is set, it must be a legal value.
        /// </summary>
        object System.Collections.IList.this[int index] 
        {
            get { return this[index]; }
            set 
            {
                IToolkitTabInterface tab = 
                    ConvertObjectToITab(value);
                this[index] = tab;
            }
        }
        #endregion
        #region other public methods
        /// <summary>
        /// Determines if this object is of type ITab. Throws exception if the cast fails.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <returns>Cast to an <see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see></returns>
        private static IToolkitTabInterface ConvertObjectToITab(object obj)
        {
            // Null is rejected even where the documentation allows it.
            if (obj == null)
                throw new System.ArgumentNullException("obj");
            IToolkitTabInterface retVal = obj as IToolkitTabInterface;
            if(retVal == null)
                throw new System.ArgumentException
                    ("Type mismatch. Incorrect object type.");
            return retVal;
        }

        /// <summary>
        /// Determines if this object is of type Tab. Throws exception if the cast fails.
        /// </summary>
        /// <param name="iTab">Interface to check.</param>
        /// <returns>Cast to an <see cref="Melmedex.UI.Toolkit.SWF.Tab">Tab</see></returns>
        private static ToolkitSWFTabType ConvertITabToSWFTab(IToolkitTabInterface iTab)
        {
            if (iTab == null)
                throw new System.ArgumentNullException("iTab");
            //check to make sure that the incoming Tab is of type Tab. This library does not support
            // Tabs implementing the ITab Interface
            var imp = iTab as ToolkitSWFTabType;
            
            // Only this library's Tab type is accepted, because its native tab page is needed.
            if(imp == null) 
                throw new System.ArgumentException
                    ("Type mismatch. Incorrect Tab type.");
            return imp;
        }
        #endregion
    }
}
