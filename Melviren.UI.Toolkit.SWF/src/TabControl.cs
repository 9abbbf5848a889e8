/*
 * Wraps a WinForms TabControl and exposes its pages as this library's Tab objects through a
 * TabCollection that reads and changes the same native page list. Each native page is mapped back
 * to its wrapper through the page's Tag, so selection getters and the selection-change callback
 * yield null for a page whose Tag is not a Tab. Alignment is converted both ways between the
 * toolkit and WinForms enums, and unknown values throw.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// TabControl control (System.Windows.Forms) class.
    /// </summary>
    public class TabControl : Control, Interfaces.ITabControl
    {
        //fields
        System.Windows.Forms.TabControl _tabControl;
        /// <summary>
        /// The collection holds no pages of its own; every operation goes through
        /// InternalTabControl on this owner.
        /// </summary>
        TabCollection _tabs;
        /// <summary>
        /// Null until SetCallbackObject; selection changes are silently dropped while it is unset.
        /// </summary>
        Interfaces.ITabControlCallback _callbackObj;
        #region Constructors
        public TabControl()
        {
			_tabControl = new System.Windows.Forms.TabControl();
            // The collection is created after _tabControl because it reaches the native control
            // through this owner.
            _tabs = new TabCollection(this);
            _tabControl.SelectedIndexChanged+=OnSelectedIndexChanged;
            InitializeControl();
        }
        #endregion
        #region interface methods
        /// <summary>
        /// Gets tabs collection.
        /// </summary>
        public Interfaces.ITabCollection Tabs
        {
            get {return _tabs;}
        }
        /// <summary>
        /// Gets or sets the position of the tabs within the tab control.
        /// </summary>
        public TabAlignment TabAlignment
        {
            get 
            {
                // Reading an alignment outside the four known values throws
                // InvalidOperationException instead of guessing a default.
                switch (_tabControl.Alignment)
                {
                    case System.Windows.Forms.TabAlignment.Top: 
                        return TabAlignment.Top;
                    case System.Windows.Forms.TabAlignment.Bottom: 
                        return TabAlignment.Bottom;
                    case System.Windows.Forms.TabAlignment.Left: 
                        return TabAlignment.Left;
                    case System.Windows.Forms.TabAlignment.Right: 
                        return TabAlignment.Right;
                    default: 
                        throw new System.InvalidOperationException("Unkownn TabAlignment Value");
                }
            }
            set 
            {
                switch(value)
                {
                    case TabAlignment.Top: 
                        _tabControl.Alignment = System.Windows.Forms.TabAlignment.Top;
                        break; 
                    case TabAlignment.Bottom:
                        _tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
                        break;
                    case TabAlignment.Left:
                        _tabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
                        break;
                    case TabAlignment.Right:
                        _tabControl.Alignment = System.Windows.Forms.TabAlignment.Right;
                        break;
                    // Unlike the getter, an unknown value here throws ArgumentException.
                    default: throw new System.ArgumentException("Unkownn TabAlignment Value");
                }
            }
        }
        /// <summary>
        /// Gets or sets the currently selected tab page.
        /// </summary>
        public Interfaces.ITab SelectedTab
        {
            get 
            {
                // No tab is selected when the control has no pages.
                if ( _tabControl.SelectedTab == null)
                    return null;
                // The page's Tag is expected to hold its wrapper Tab; any other Tag makes this
                // return null.
                return (_tabControl.SelectedTab.Tag as Tab);
            }
            set 
            {
                // A null value or an ITab from another implementation throws ArgumentException, so
                // null cannot be used to clear the selection.
                Tab myTab = value as Tab;
                if (myTab == null)
                    throw new System.ArgumentException("Type mismatch. Incorrect Tab type.");
                _tabControl.SelectedTab = myTab.InternalObject;
            }
        }
        /// <summary>
        /// Gets or sets the currently selected index.
        /// </summary>
        public int SelectedIndex
        {
            // Passed straight through; the native control reports -1 when nothing is selected.
            get { return _tabControl.SelectedIndex; }
            set { _tabControl.SelectedIndex = value; }
        }
        /// <summary>
        /// Gets the bounds of a tab.
        /// </summary>
        public Melmedex.UI.Toolkit.Drawing.Rectangle GetTabRect(int index)
        {
            // The native bounds are converted to the toolkit rectangle type; the index follows the
            // native page order.
            return Melmedex.UI.Toolkit.SD.UtilityFunctions.DrawingFunctions.ConvertSDRectangle(
                _tabControl.GetTabRect(index));
        }
		/// <summary>
        /// Disposes the control.
        /// </summary>
        public override void Dispose()
        {
            // Disposing the native control also covers the tab collection, which has no state
            // besides its owner reference.
            _tabControl.Dispose();
        }
        #endregion
        /// <summary>
        /// Sets the callback object for the <see cref="Melmedex.UI.Toolkit.Interfaces.ITabControl">ITabControl</see>.
        /// </summary>
        public void SetCallbackObject(Interfaces.ITabControlCallback obj)
        {
            _callbackObj = obj;
        }
        #region protected properties
        /// <summary>
        /// Internal use: Gets the actual form object.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get {return _tabControl;}
        }
        /// <summary>
        /// Internal use: Gets the SWF TabControl object.
        /// </summary>
        internal System.Windows.Forms.TabControl InternalTabControl
        {
            // Same object as InternalSWFControl but typed, so TabCollection can reach TabPages
            // without a cast.
            get {return _tabControl;}
        }
        /// <summary>
        /// Gets the IControlCallback object.
        /// </summary>
        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj;}
        }
        #endregion
        #region event methods
        protected virtual void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Fires only when a callback is set and a page is selected, so a change to no
            // selection, such as after removing every page, is not reported.
            if ((_callbackObj != null) && (_tabControl.SelectedTab != null))
                _callbackObj.OnSelectedTabChanged(
                    new Interfaces.SelectedTabChangedEventArgs(
                    _tabControl.SelectedTab.Tag as Tab));
        }
        #endregion
    }
}
