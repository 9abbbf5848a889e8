/*
 * Wraps a platform tab control that UIFactory creates. A TabCollection is built once over the
 * platform's Tabs list and lets callers work with Tab wrappers. Selection, tab rectangles and
 * alignment read or write _tabControl. Selection changes flow from the platform through Callback,
 * which converts the arguments into SelectedTabChangedEventArgs and raises SelectedTabChanged.
 * Platform tabs are mapped back to wrappers through their Tag.
 */
#region Using Directives

using System;
using Melmedex.UI.Toolkit.Interfaces;
using SdkAttribute = Melmedex.Utilities.Sdk.PublishedAttribute;

#endregion


namespace Melmedex.UI.Toolkit
{
	public class TabControl : Control
	{
        private Interfaces.ITabControl _tabControl;
        /// <summary>
        /// This collection is created once in the constructor, and Tabs always returns the same
        /// instance.
        /// </summary>
        private TabCollection _tabs;

        public TabControl() : base()
        {
            _tabControl = UIFactory.newTabControl();
            _tabControl.SetCallbackObject(new Callback(this));
            // The collection wraps the platform list, so it can only be built after _tabControl
            // exists.
            _tabs = new TabCollection(_tabControl.Tabs);
            
            InitializeControl();
        }
		

        #region Public Methods

        public TabAlignment TabAlignment
		{
			get
			{
                return _tabControl.TabAlignment;
			}
			set
			{
				_tabControl.TabAlignment = value;
			}
		}

        /// <summary>
        /// Returns or sets the selected Tab
        /// </summary>
        public Tab SelectedTab
        {
            get
            {

                // A negative index means nothing is selected, so the getter returns null instead
                // of reading SelectedTab. Otherwise it maps the platform tab back through Tag.
                if (_tabControl.SelectedIndex < 0) return null;
                return _tabControl.SelectedTab.Tag as Tab;
                
            }
            set
            {
                _tabControl.SelectedTab = value.InternalObject;
            }
        }

        /// <summary>
        /// Returns or sets the index of the selected Tab.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _tabControl.SelectedIndex;
            }
            set
            {
                _tabControl.SelectedIndex = value;
            }
        }

        public TabCollection Tabs
        {
            get
            {
                return _tabs;
            }
        }

        public Drawing.Rectangle GetTabRect(int index)
        {
            return _tabControl.GetTabRect(index);
        }

        /// <summary>
        /// This is a linear scan over the tab rectangles that returns the first tab containing pt.
        /// For example, with three tabs and pt inside tab 1's rectangle, it returns Tabs[1]. With
        /// no tabs, or no hit, it returns null.
        /// </summary>
        public Tab GetTabAt(Drawing.Point pt)
        {
            for (int i = 0; i < this.Tabs.Count; i++)
            {
                if (this.GetTabRect(i).Contains(pt))
                {
                    return this.Tabs[i];
                }
            }
            return null;
        }

        public override void Dispose()
        {
            _tabControl.Dispose();
        }


        #endregion


        #region Internal Methods

        internal override Interfaces.IControl InternalControl
        {
            get
            {
                return _tabControl;
            }
        }

        #endregion


        #region Events


        public event SelectedTabChangedEventDelegate SelectedTabChanged;

        #endregion


        #region Protected Methods

        /// <summary>
        /// Handlers receive wrapped arguments whose SelectedTab is a Tab wrapper.
        /// </summary>
        protected virtual void OnSelectedTabChanged(SelectedTabChangedEventArgs args)
        {
            if (SelectedTabChanged != null) SelectedTabChanged(this, args);
        }

        #endregion


        #region Callback class

        private class Callback : ControlCallback, ITabControlCallback
        {
            private TabControl _callback;

			// Maintain Constructor
            internal Callback(TabControl callback)
                : base(callback)
            {
              _callback = callback;
            }

            /// <summary>
            /// The platform arguments are converted before raising. The conversion throws if the
            /// selected platform tab's Tag is not a Tab.
            /// </summary>
            public void OnSelectedTabChanged(Interfaces.SelectedTabChangedEventArgs args)
            {
                _callback.OnSelectedTabChanged(new SelectedTabChangedEventArgs(args));
            }
        }
        #endregion
    }

    /// <summary>
    /// The public constructor accepts any Tab. The internal one builds from platform arguments by
    /// looking up the wrapper through Tag.
    /// </summary>
    public class SelectedTabChangedEventArgs : EventArgs
    {
        private Tab _selectedTab;
        public SelectedTabChangedEventArgs(Tab selectedTab)
        {
            _selectedTab = selectedTab;
        }
        internal SelectedTabChangedEventArgs(Interfaces.SelectedTabChangedEventArgs oldArgs)
        {
            // A missing or wrongly typed Tag throws ArgumentException, so arguments built here
            // always carry a non-null Tab.
            _selectedTab = oldArgs.SelectedTab.Tag as Tab;
            if (_selectedTab == null)
            {
                throw new ArgumentException("Invalid tag on selected tab.");
            }
        }
        public Tab SelectedTab
        {
            get
            {
                return _selectedTab;
            }
        }
    }
}
