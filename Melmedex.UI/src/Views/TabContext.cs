using Melmedex.UI.Interfaces;
using System;
using System.Collections.Generic;

using Melmedex.UI.Toolkit;
using Melmedex.Utilities;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// This is a base class. It provides basic tab behavior. It is NOT specific to a given workflow. 
    /// 
    /// Concrete classes extend this class to:
    ///  add layout information
    ///  define the tab content/folder name and type
    ///  add additional behaviors as needed to the tab and the folder
    /// 
    /// </summary>
    public class TabContext
    {
        #region Memebers

        /// <summary>
        /// data for this item that should be retained even when a window is closed,
        /// For example, two users use the same ASimDocument source to open two tabs with
        /// different views. Switching between tabs, the view may be different.
        /// But when we reopen the project, we only remember the last layout info.
        /// In order to remember different information for each view, this key is used,
        /// the value is a dictionary that contains saved view info for a specific tab.
        /// </summary>
        public const string ReserveViewDataInTab = "TabContext.RESERVER_VIEW_DATA_IN_TAB";

        /// <summary>
        /// Data key that opts a tab out of automatic renaming.
        /// </summary>
        public const string ExcludeFromAutoRename = "TabContext.ExcludeFromAutoRename";

        internal const string ExcludeFromAutoClose = "TabContext.ExcludeFromAutoClose";

        internal const string ASimTabOwner = "ASim";

        private object _owner;
        private string _coord = string.Empty;
        protected object _source;
        protected string _label;
        /// <summary>
        /// Default layout until the constructor copies the workspace layout.
        /// </summary>
        private string _layout = "Schematic";
        private string _subLayout = string.Empty;
        protected Image _icon;

        
        private bool _labelAltered = false;
        private int _uniqueLabelAppndix = 0;

        private IExploreTabContext _context;
        private TabContextView _parentView;

        private string _contextId = string.Empty;

        /// <summary>
        /// name of the tab context. Intentionally not visible
        /// to the outside world to help decoupling.
        /// If the name is going to be used for something else,
        /// we can replace the name with its own type        
        /// </summary>        
        protected string _name;

        /// <summary>
        /// Indicate if the tab is system owned or user created
        /// User cannot touch one of this tab
        /// </summary>
        protected bool _systemTab;

        /// <summary>
        /// Layout starts locked; only code in this assembly can unlock it.
        /// </summary>
        private bool _lockLayout = true;

        private Dictionary<string, ViewModel> _models = new Dictionary<string, ViewModel>();

        // record additional view data with the tab context it created for.
        private Dictionary<string, object> _data = new Dictionary<string, object>();

        // criteria based tab identifier
        private Tuple<string, object, object> _sourceCriteria;

        private bool _enableStatusBar = true;
        private bool _enableToolBar = true; 

        /// <summary>
        /// constructor
        /// </summary>
        public TabContext()
        {
        }

        /// <summary>
        /// The view must not be null, because its workspace layout is read right away.
        /// </summary>
        public TabContext(TabContextView view, IExploreTabContext context)
        {
            _parentView = view;
            _layout = view.Workspace.Layout;
            _context = context;
            this.ShowCoordinate = true;
            // Without an explore context the tab gets a fresh random id; with one, ContextId stays
            // empty, so Name falls back to an empty string.
            if (context == null)
            {                
                _contextId = Guid.NewGuid().ToString();
            }
            else
            {
                _label = context.Label;                

                // Entries are copied one by one, so the context's own dictionary is not shared
                // with this tab.
                if (context.Data != null)
                {
                    foreach (var kp in context.Data)
                    {
                        _data[kp.Key] = kp.Value;
                    }
                }
            }
            
        }

        /// <summary>
        /// Copy constructor for duplicating a tab. Known context types get a new context object
        /// without data; other context types are shared with the source tab.
        /// </summary>
        internal TabContext(TabContext another)
        {
            if (another._context is BasicExploreTabContext)
            {
                BasicExploreTabContext b = another._context as BasicExploreTabContext;
                _context = new BasicExploreTabContext(b.Source as TreeNodeInfo, b.Name, b.Label, b.Tooltip, b.Icon);
            }
            else if (another._context is SystemTabContext)
            {
                // A system context becomes a plain context with no node, so the copy is not a
                // system tab and _systemTab stays false.
                _context = new BasicExploreTabContext(null, another._context.Name, another._context.Label, another._context.Tooltip, another._context.Icon);
            }
            else
            {
                _context = another._context;
            }

            // At this point Source reads only from the new context, so the source tab's explicit
            // source is stored only when it differs.
            if (this.Source != another.Source)
            {
                _source = another.Source;
            }

            _parentView = another._parentView;
            _label = another._label;
            _layout = another._layout;
            _subLayout = another._subLayout;
            _icon = another._icon;

            _owner = another.Owner;
            _coord = another._coord;
            _sourceCriteria = another._sourceCriteria;
            this.ShowCoordinate = another.ShowCoordinate;

            // View models are shared by reference, not cloned, so both tabs bind views to the same
            // model objects.
            foreach (var kp in another._models)
            {
                _models.Add(kp.Key, kp.Value);
            }

            // Only the top-level entries are copied; saved per-view dictionaries stay shared
            // between both tabs until either one records new view data.
            foreach (var kp in another._data)
            {
                _data.Add(kp.Key, kp.Value);
            }

            _enableStatusBar = another._enableStatusBar;
            _enableToolBar = another._enableToolBar;
            // The copy always gets its own id, even when the source tab had an empty one.
            _contextId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                // The name is filled lazily from ContextId the first time it is read, and stays
                // fixed after that even if ContextId changes.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = this.ContextId;
                }

                return this._name;
            }
        }

        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get
            {
                return _label;
            }
            internal set
            {
                _label = value;
            }
        }

        internal Tab2 Tab
        {
            get;
            set;
        }

        /// <summary>
        /// Additional data reocrd from tab creating
        /// </summary>
        public IDictionary<string, object> Data
        {
            get { return _data; }
            set 
            {
                // Assigning null makes Data null, after which the indexer, ContainsData and the
                // view-data methods throw.
                if (value != null)
                {
                    _data = new Dictionary<string, object>(value);
                    return;
                }

                _data = null;
            }
        }

        /// <summary>
        /// control if tab title show site info
        /// true - original tab title
        /// false - tab title without site info
        /// </summary>
        public bool ShowCoordinate { get; set; }

        /// <summary>
        /// Control the remote site name used on tab title
        /// </summary>
        internal string SourceCoodindate
        {
            get { return _coord; }
            set 
            {
                if (_coord != value)
                {
                    _coord = value;
                }
            }
        }

        /// <summary>
        /// Returns the text to be shown on the tab, 
        /// incorporating the remote site if appropriate,
        /// without uniqify appendix.
        /// </summary>
        internal string LabelWithCoordinate
        {
            get
            {
                // Example: coordinate "siteA" and label "Model" give "siteA:Model".
                if(this.ShowCoordinate && !string.IsNullOrEmpty(this.SourceCoodindate))
                {
                    return SourceCoodindate + ":" + _label;
                }

                return _label;
            }
        }

        /// <summary>
        /// update tab title and icon
        /// </summary>
        /// <param name="newLabel"></param>
        /// <param name="newTooltip"></param>
        /// <param name="newIcon"></param>
        public void UpdateTab(string newLabel, string newTooltip, Image newIcon)
        {
            if (_parentView != null)
            {
                _parentView.UpdateTab(this, newLabel, newTooltip, newIcon);
            }
        }

        /// <summary>
        /// indicates if the tab label is customized or use display name from node info
        /// when there is a extra appendix attached on the label, the tab can not be renamed
        /// </summary>
        internal bool IsLabelCustomized
        {
            get
            {
                return _labelAltered;
            }

            set
            {
                _labelAltered = value;
            }
        }

        /// <summary>
        /// hidden uniquify suffe or appendix for editing perpose when using textbox control
        /// </summary>
        internal int UniqueLabelAppendix
        {
            get
            {
                return _uniqueLabelAppndix;
            }
            set
            {
                // Once non-zero, the appendix can only be cleared to 0 before a new non-zero value
                // is accepted.
                if (_uniqueLabelAppndix != 0 && value != 0)
                {
                    throw new ArgumentException("UniqueLabelAppendix can only be set once.");
                }
                _uniqueLabelAppndix = value;
            }
        }

        /// <summary>
        /// return plain text label,  
        /// used when first create a tab and deciding which tab should be renamed.
        /// </summary>
        internal string DisplayedText
        {
            get
            {
                if (this.UniqueLabelAppendix == 0)
                {
                    return this.LabelWithCoordinate;
                }

                // Example: label "Model" with appendix 2 gives "Model [2]".
                return this.LabelWithCoordinate + " [" + this.UniqueLabelAppendix + "]";
            }
        }

        /// <summary>
        /// Tooltip
        /// </summary>
        public string Tooltip
        {
            get
            {
                // The context tooltip wins whenever a context exists, even if that tooltip is
                // null.
                if (_context != null)
                {
                    return _context.Tooltip;
                }

                return this.DisplayedText;
            }
        }

        /// <summary>
        /// image for the tab content
        /// </summary>
        public Image Icon
        {
            get
            {
                // Icon lookup order: the explicit icon, then the context icon, then the library
                // "Project" image.
                if (_icon != null)
                {
                    return _icon;
                }

                if (_context != null)
                {
                    return this._context.Icon;
                }

                return UIManager.Instance.ImageLibrary["Project"];
            }
            internal set
            {
                _icon = value;
            }
        }

        /// <summary>
        /// context owner to identify which tool created this tab
        /// </summary>
        public object Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }
        /// <summary>
        /// user data for this tab
        /// </summary>
        public object Source
        {
            // An explicitly set source overrides the context's source; setting it to null falls
            // back to the context again.
            get { return _source ?? _context?.Source; }
            set 
            { 
                _source = value; 
            }
        }


        /// <summary>
        /// layout associated with this tab
        /// </summary>
        public string AssociatedLayout
        {
            get { return _layout; }
            set { _layout = value; }
        }
        
        /// <summary>
        /// sub layout associated with this tab
        /// </summary>
        public string AssociatedSubLayout
        {
            get 
            {
                if(!string.IsNullOrEmpty(_subLayout))
                {
                    return _subLayout;
                }

                // An empty sub layout is reported as "Default".
                return "Default";
            }
            set { _subLayout = value; }
        }

        /// <summary>
        /// A unique ID for the tab context
        /// </summary>
        public string ContextId
        {
            get
            {
                return _contextId;
            }
            set
            {
                _contextId = value;
            }
        }

        /// <summary>
        /// This criteria is used to identify if an existing tab content should be used
        /// for the new request. If the string matchs, the tab is used.
        /// If the criteria is not defined, every request will be treated as different one. 
        /// 
        /// TabContent is however a separate object than the Node itself.
        /// It may be more appropriate to add/set this criteria through TabContext directly.
        /// </summary>
        public Tuple<string, object, object> SourceCriteria
        {
            get { return _sourceCriteria; }
            set { _sourceCriteria = value; }
        }

        /// <summary>
        /// When execute the layout event for a tab, layout maager will check whether
        /// we should allow the layout happen or not. For example, when simulation data is
        /// under module, we should not allow user change view to 3D, 2D ... etc, because the
        /// open views are for the editing input data, which are may not work with simulation data.
        /// </summary>
        public bool IsLayoutLocked
        {
            get { return _lockLayout; }
            internal set { _lockLayout = value; }
        }

        /// <summary>
        /// if status bar is availabe for the tab. 
        /// Default is true.
        /// </summary>
        public bool EnableStatusBar
        {
            get { return _enableStatusBar; }
            internal set { _enableStatusBar = value; }
        }

        /// <summary>
        /// if the tool bar is availabe for the tab.
        /// Default is true.
        /// </summary>
        public bool EnableToolBar
        {
            get { return _enableToolBar; }
            internal set { _enableToolBar = value; }
        }

        /// <summary>
        /// Access data dictionary by key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                if (_data.ContainsKey(key))
                {
                    return _data[key];
                }

                return null;
            }

            // The indexer adds or overwrites an entry; reading a missing key returns null instead
            // of throwing.
            set
            {
                _data[key] = value;
            }
        }
        #endregion
        #region APIs


        /// <summary>
        /// associate specific model with view
        /// each context record different models, when user switch tabs, the view switch use the model for data binding
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="model"></param>
        [Melmedex.Utilities.Sdk.Published(Level = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public void LockModel(string viewName, ViewModel model)
        {
            // The model is remembered even when the view does not exist yet, so it is applied when
            // the tab is next activated.
            _models[viewName] = model;
            View view = _parentView.Workspace.GetView(viewName);

            if (view != null && view.Model != model)
            {
                view.Model = model;
            }
        }

        internal bool GetModel(string view, out ViewModel model)
        {
            return _models.TryGetValue(view, out model);
        }

        /// <summary>
        /// identify if the data exists in tab context
        /// </summary>        
        public bool ContainsData(string key)
        {
            return _data.ContainsKey(key);
        }

        /// <summary>
        /// Get a dictionary containing additional data for a specific view under
        /// different tabs.
        /// This is used when our UI needs to change layout base on different workflows.
        /// For example, in Simulation / Set up case, user could open Project and Simulation at
        /// the same time, meaning the tree view and Schematic/3D views should be on the same page.
        /// The tree view and Schematic view can be opened at the same time in this case.
        /// However, in Simulation / Solution case, only Simulation is opened, tree view also need to
        /// hidden depends on other components.
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetPersistedViewData(string viewName)
        {
            // Saved view data lives under "FrameworkInternal.View:" plus the view name; a value of
            // any other type comes back as null.
            if (_data.ContainsKey("FrameworkInternal.View:" + viewName))
            {
                return _data["FrameworkInternal.View:" + viewName] as Dictionary<string, object>;
            }

            return null;
        }

        /// <summary>
        /// Replaces saved data for every view in the current layout with a fresh snapshot, dropping
        /// reserved entries as well.
        /// </summary>
        internal void ResetViewData(Workspaces.Workspace workspace)
        {
            foreach (View v in workspace.ViewsInCurrentLayout)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                _data["FrameworkInternal.View:" + v.Name] = dic;
                v.SaveForContext(dic);
            }
        }


        /// <summary>
        /// REmove data field from context
        /// </summary>
        /// <param name="key"></param>
        public void RemoveContextData(string key)
        {
            if (_data.ContainsKey(key))
            {
                _data.Remove(key);
            }
        }

        internal void ClearContextData()
        {
            this._models.Clear();
            _data.Clear();
        }

        /// <summary>
        /// Overrides base
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two tabs are equal when their names match and they hold the same Source reference.
            // The hash uses only Name, which stays consistent with this.
            if (!(obj is TabContext))
            {
                return false;
            }

            TabContext tc = obj as TabContext;

            if (this.Name != tc.Name)
            {
                return false;
            }

            if (this.Source != tc.Source)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Overrides base
        /// </summary>
        public override int GetHashCode()
        {
            return CombineHashCodes.Combine<char>(this.Name);
        }
        #endregion
        #region internal methods

        internal TabContextView View
        {
            get
            {
                return _parentView;
            }
            set
            {
                // Moving to another view keeps the view names but clears their models, so the old
                // workspace's models are never bound to the new one's views.
                if (_parentView != value)
                {
                    _parentView = value;
                    Dictionary<string, ViewModel> m = new Dictionary<string, ViewModel>();
                    foreach (string k in _models.Keys)
                    {
                        m[k] = null;
                    }
                    _models = m;
                }
            }
        }

        /// <summary>
        /// user creted or system created
        /// </summary>
        internal bool IsSystemTab
        {
            get
            {
                return _systemTab;
            }
        }

        internal void OnActivated()
        {
            // The layout is selected first, so the views looked up below belong to this tab's
            // layout.
            this.View.Workspace.PageManager.SelectLayout(this);

            foreach (string viewName in _models.Keys)
            {
                View view = _parentView.Workspace.GetView(viewName, true);
                if (view != null)
                {
                    // A null model, as left after a view change, is assigned too, which unbinds
                    // the view.
                    view.Model = _models[viewName];
                    if (_data.ContainsKey("FrameworkInternal.View:" + view.Name))
                    {
                        Dictionary<string, object> viewData =
                            _data["FrameworkInternal.View:" + view.Name] as Dictionary<string, object>;
                        view.RestoreContext(viewData);
                    }
                }
            }

            // Runs after the models are restored, so the chosen view already shows this tab's
            // data.
            this.View.Workspace.FindViewToActivate();

            this._parentView.Workspace.FrameWindow.Window.StatusBar.Visible = this.EnableStatusBar;

            ToolboxView tv = this.View.Workspace.GetView("Toolbox", true) as ToolboxView;
            if (tv != null)
            {
                // Flags the toolbox so it refreshes for the newly active tab.
                tv.Dirty = true;
            }
        }

        internal void OnDeactivated()
        {
            // The sub layout is saved before the views are recorded, so the layout state is
            // complete when the tab is left.
            this._parentView.Workspace.FrameWindow.WindowManager.ActiveLayout.SaveSubLayout();
            foreach (View v in _parentView.Workspace.ViewsInCurrentLayout)
            {
                this.RecordViewContext(v);
            }

            // Outside the Schematic layout the schematic view is not part of the current layout,
            // but its state is still recorded.
            if (_parentView.Workspace.Layout != "Schematic")
            {
                this.RecordViewContext(_parentView.Workspace.GetView("ProjectSchematic"));
            }
            // Recorded last, so the next activation returns to the layout the user left.
            this.AssociatedLayout = _parentView.Workspace.Layout;
        }

        private void RecordViewContext(View view)
        {
            if (view == null)
            {
                return;
            }

            _models[view.Name] = view.Model;

            Dictionary<string, object> dic;

            // Existing view data is reused only when it carries the ReserveViewDataInTab key;
            // otherwise it is replaced by an empty dictionary, so stale entries do not build up.
            if (_data.ContainsKey("FrameworkInternal.View:" + view.Name))
            {
                dic = _data["FrameworkInternal.View:" + view.Name] as Dictionary<string, object>;
                // If the stored value is not a dictionary, dic is null and SaveForContext receives
                // null.
                if (dic != null && !dic.ContainsKey(TabContext.ReserveViewDataInTab))
                {
                    dic = new Dictionary<string, object>();
                    _data["FrameworkInternal.View:" + view.Name] = dic;
                }
            }
            else
            {
                dic = new Dictionary<string, object>();
                _data["FrameworkInternal.View:" + view.Name] = dic;
            }

            view.SaveForContext(dic);
        }

        public Workspaces.Workspace Workspace
        {
            get
            {
                if (_parentView != null)
                {
                    return _parentView.Workspace;
                }

                return null;
            }
        }

        public View GetView(string name)
        {
            if (_parentView == null)
            {
                // With no parent view a placeholder view is returned instead of null.
                return Views.View.NullView;
            }

            return _parentView.Workspace.GetView(name, true);
        }
        #endregion
    }
}
