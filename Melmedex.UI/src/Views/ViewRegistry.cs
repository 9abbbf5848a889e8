/*
 * Keeps the catalogue of view types and the non-UI models behind views. ViewRegistry maps view
 * names to ViewMetaData built from each type's RegisterViewAttribute. While a load transaction is
 * open, it records newly added names so Cancel can drop them. ViewModel carries a view's data,
 * raises ViewModelEvent notifications and loads and saves its settings under the view's registry
 * key. It also holds a ViewModelUIState whose lifetime flags decide whether that state lives in
 * the current workspace, is swapped per tab context, or writes itself into a context dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Melmedex.Core.Locale;
using Melmedex.Utilities.Registry;
using Melmedex.Core.Events;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Views
{
	/// <summary>
	/// Registration data for one view type. The Type constructor fills it from that type's
	/// RegisterViewAttribute, and renaming an instance re-keys it in UIManager's ViewRegistry.
	/// </summary>
	internal class ViewMetaData
	{
		/// <summary>
		/// MemberwiseClone copies fields shallowly, so the menu path list is copied separately to
		/// let the clone's MenuLocation change without touching the original; a null MenuLocation
		/// stays null.
		/// </summary>
		internal ViewMetaData Clone()
		{
			ViewMetaData clone = this.MemberwiseClone() as ViewMetaData;
			if (MenuLocation != null)
			{
				clone.MenuLocation = new List<string>(MenuLocation);
			}
			return clone;
		}

		/// <summary>
		/// The name defaults to the type name, and LoadData replaces it only when the type carries
		/// a RegisterViewAttribute.
		/// </summary>
		internal ViewMetaData(Type type)
		{
			this._viewClass = type;
			this._viewName = type.Name;
			LoadData();
		}

		internal String Name
		{
			get { return _viewName; }
			set
			{
				if (_viewName != value)
				{
					String toRename = _viewName;
					_viewName = value;
					ViewMetaData registered;
					// The registry is re-keyed only when it holds this exact instance under the
					// old name. A different object registered under that name, or no entry at all,
					// leaves the registry alone. If the new name is already registered, Rename's
					// indexer write replaces that entry.
					if (UIManager.Instance.ViewRegistry.TryGetView(toRename, out registered) && registered == this) UIManager.Instance.ViewRegistry.Rename(toRename, this);
				}
			}
		}

		internal ViewCategory ViewCategory
		{
			get { return _viewCategory; }
			set { _viewCategory = value; }
		}

		internal Type ViewClass
		{
			get { return _viewClass; }
			set { _viewClass = value; }
		}

		internal Boolean ViewVisibility
		{
			get { return _viewVisibility; }
			set { _viewVisibility = value; }
		}

		internal List<String> MenuLocation
		{
			get { return _menuLocation; }
			set { _menuLocation = value; }
		}

		internal bool RestoreVisibilityFromPriorSession
		{
			get { return _restoreVisibilityFromPriorSession; }
			set { _restoreVisibilityFromPriorSession = value; }
		}
		internal String Icon { get { return _icon; } set { _icon = value; } }

		internal View.ViewHostAutoSizeMode AutoSizeMode
		{
			get { return _autoSizeMode; }
			set { _autoSizeMode = value;}
		}

		#region Private stuff
		
		/// <summary>
		/// Only the first RegisterViewAttribute declared directly on the type is read. Without one,
		/// the defaults stay: type name, visible, restore-from-prior-session on, empty icon and no
		/// menu location.
		/// </summary>
		private void LoadData()
		{
			Object[] attributes = _viewClass.GetCustomAttributes(typeof(RegisterViewAttribute), false);

			if (attributes == null || attributes.Length == 0)
				return;

			RegisterViewAttribute match = (RegisterViewAttribute)attributes[0];
			_viewName = match.Name;
			_viewCategory = match.ViewCategory;
			_viewVisibility = match.ViewVisibility;
			_restoreVisibilityFromPriorSession = match.RestoreVisibilityFromPriorSession;

			// A null icon is stored as an empty string, so readers of Icon never see null from
			// this path.
			if(match.Icon == null)
				_icon = String.Empty;
			else
				_icon = match.Icon;

			// MenuLocation stays null when the view is not shown in the View menu. An empty
			// location string becomes the single entry "View", and any other string is split by
			// MenuAttribute.SplitLocation.
			if (match.ShowInViewMenu)
			{
				if (String.IsNullOrEmpty(match.MenuLocation))
				{
					_menuLocation = new List<String>(new String[] { "View"});
					return;
				}
				_menuLocation = MenuAttribute.SplitLocation(match.MenuLocation);
			}
		}

		private String _viewName;
		private ViewCategory _viewCategory;
		private Type _viewClass;
		private Boolean _viewVisibility = true;
		private List<string> _menuLocation;
		private bool _restoreVisibilityFromPriorSession = true;
		private String _icon = String.Empty;
		private View.ViewHostAutoSizeMode _autoSizeMode;

		#endregion
	}


    /// <summary>
    /// Event raised by ViewModel. The two-argument constructor puts it under the topic "Model",
    /// with the model's name as source.
    /// </summary>
    public class ViewModelEvent : StandardEvent
	{
		public static readonly String UPDATE = "ModelUpdate";

		public static readonly String LABELCHANGE = "ViewModelLabelChange";

        internal static readonly String BUSYSTATECHANGE = "BusyStateChange";

        public static readonly String UISTATECHANGE = "ViewModelUIStatusChanged";

        internal static readonly String PREFERENCECHANGE = "DisplayPreferenceChange";

        public ViewModelEvent(String name, String source) : base(name, "Model", source)
        {
        }

        public ViewModelEvent(String name, String topic, String source) : base(name, topic, source)
        {
        }
    }

    /// <summary>
    /// Model represents the non-UI data that views listen to for activation and updates
    /// </summary>
    public abstract class ViewModel : IDisposable, IModelEventForwarder
    {
        #region Fields

        private String _name;
        private String _label = View.NoData;
        private bool _dirty;
        protected bool _initializedFromRegistry;
        protected bool _importFromAnotherUISatusSetting;
        private ViewModelUIStateLifeSpanEnum _uiStateOption = ViewModelUIStateLifeSpanEnum.TabContextAndPersisted;
        private ViewModelUIStateLifeSpanEnum _modelDataUIOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;
        #endregion

        #region Constructors

        /// <summary>
        /// Object.ToString returns the type's full name unless overridden, so this is the default
        /// name. Name falls back to GetType().FullName if it is ever null or empty.
        /// </summary>
        public ViewModel()
        {
            this._name = ToString();
        }

        #endregion

        #region Properties

        public String Name
        {
            get
            {
                if (String.IsNullOrEmpty(_name))
                    _name = GetType().FullName;
                return _name;
            }
            set { _name = value; }
        }

        public virtual String Label
        {
            get { return _label; }
            // Listeners receive LABELCHANGE only when the label actually changes; assigning the
            // same value raises nothing.
            set
            {
                if (_label != value)
                {
                    _label = value;
                    NotifyObservers(ViewModelEvent.LABELCHANGE);
                }
            }
        }

        public virtual Boolean Dirty
        {
            get { return _dirty; }
            set { _dirty = value; }
        }

        #endregion

        #region Observable methods

        public event ViewModelEventDelegate ViewModelEventListener;

        /// <summary>
        /// Does nothing when no listener is attached. Both string overloads route here with topic
        /// "Model", one using the model's Name as source.
        /// </summary>
        public virtual void NotifyObservers(ViewModelEvent modelEvent)
        {
            if(ViewModelEventListener != null)
                ViewModelEventListener(this, modelEvent);
        }

        public void NotifyObservers(String modelEvent, String modelName)
        {
            NotifyObservers(new ViewModelEvent(modelEvent, modelName));
        }

        public void NotifyObservers(String modelEvent)
        {
            NotifyObservers(new ViewModelEvent(modelEvent, Name));
        }

        #endregion

        #region Model state methods

        /// <summary>
        /// Loading from the registry happens on activation but only once per model, because
        /// InitFromRegistry checks _initializedFromRegistry.
        /// </summary>
        public virtual void OnActivated(View view, bool explicitelyActivated)
        {
            InitFromRegistry(view);
        }

        /// <summary>
        /// Settings are written only on explicit deactivation, so an implicit deactivation leaves
        /// the stored values as they were.
        /// </summary>
        public virtual void OnDeactivated(View view, bool explicitelyDeactivated)
        {
            if (explicitelyDeactivated)
                SaveToRegistry(view);
        }

        #endregion

        #region Registry methods

        /// <summary>
        /// Requires a named view. The model's subkey is named by ToString(), not by Name. The flag
        /// is set whenever the view's key exists, even if the model has no subkey yet. When
        /// GetKeyForView returns null, the flag stays false and the next activation tries again.
        /// </summary>
        protected internal virtual void InitFromRegistry(View view)
        {
            if (_initializedFromRegistry)
                return;

            if (!String.IsNullOrEmpty(view.Name))
            {
                RegistryKey parentKey = UIRegistry.GetKeyForView(view, false);
                if (parentKey != null)
                {
                    // Both keys are closed after use, and the inner key before its parent.
                    RegistryKey key = parentKey.TryOpenSubKey(this.ToString());
                    if (key != null)
                    {
                        this.InitFromRegistry(key);
                        key.Close();
                    }
                    parentKey.Close();
                    _initializedFromRegistry = true;
                }
            }
        }

        /// <summary>
        /// Mirrors InitFromRegistry but passes true to GetKeyForView and creates the model's
        /// subkey, named by ToString(), before handing it to the RegistryKey overload.
        /// </summary>
        protected internal virtual void SaveToRegistry(View view)
        {
            if (!String.IsNullOrEmpty(view.Name))
            {
                RegistryKey parentKey = UIRegistry.GetKeyForView(view, true);
                if (parentKey != null)
                {
                    RegistryKey keyForModel = parentKey.CreateSubKey(this.ToString());
                    if (keyForModel != null)
                    {
                        this.SaveToRegistry(keyForModel);
                        keyForModel.Close();
                    }
                    parentKey.Close();
                }
            }
        }

        /// <summary>
        /// Derived overrides load their values from modelKey. The flag set here is also set by the
        /// View overload after this returns.
        /// </summary>
        protected virtual void InitFromRegistry(RegistryKey modelKey)
        {
            _initializedFromRegistry = true;
        }

        protected virtual void SaveToRegistry(RegistryKey modelKey) { }

        #endregion

        #region Context methods

        /// <summary>
        /// Workspace-lived state is attached to the view's workspace under
        /// "viewName:modelName:UIState" and the dictionary is left untouched. Otherwise, a
        /// per-context state object is stored whole in dict["UIState"], and a shared one writes its
        /// own values into dict.
        /// </summary>
        protected internal virtual void SaveForContext(View view, IDictionary<string, object> dict)
        {
            if (UIState == null)
                return;
            if ((UIStateOption & ViewModelUIStateLifeSpanEnum.Workspace) == ViewModelUIStateLifeSpanEnum.Workspace)
            {
                view.Workspace.AttachCustomData(view.Name + ":" + Name + @":UIState", UIState);
                return;
            }
            
            if (NewUIStatePerContext)
                dict["UIState"] = UIState;
            else
                UIState.SaveForContext(dict);
        }
       
        /// <summary>
        /// With per-context state, the model always ends up with a clone: of the saved object if
        /// the context has one, else of the current state. Later edits therefore never alter a
        /// state saved for another context. UISTATECHANGE is raised even when UIState is null.
        /// </summary>
        protected internal virtual void RestoreContext(View view, IDictionary<string, object> dict)
        {
            if (UIState != null)
            {
                if (NewUIStatePerContext)
                {
                    if (dict.ContainsKey("UIState"))
                        UIState = (dict["UIState"] as ViewModelUIState).Clone();
                    else
                        UIState = UIState.Clone();
                }
                else
                    UIState.RestoreContext(dict);

                UIState.ClearLastSelectionForContextSwitch = true;
            }
            NotifyObservers(ViewModelEvent.UISTATECHANGE);
        }
        #endregion

        #region IDisposable Member

        public virtual void Dispose()
        {
        }

        #endregion

        #region "Copy and paste functions"

        /// <summary>
        /// By default copy and paste are reported as unsupported. CopyToClipboard reports success
        /// and PasteFromClipboard reports failure without doing anything.
        /// </summary>
        public virtual void GetCopyOption(ClipboardOperationArgs args)
        {
            args.AllowedOperation = ClipboardOption.NotSupported;
        }

        public virtual void GetPasteOption(ClipboardOperationArgs args)
        {
            args.AllowedOperation = ClipboardOption.NotSupported;
        }

        public virtual bool CopyToClipboard(ClipboardOperationArgs args)
        {
            return true;
        }

        /// <summary>
        /// Lets derived models reuse the view's own default copy of its contents into dataObj.
        /// </summary>
        protected bool CopyWithDefaultFormat(View view, Toolkit.DataObject dataObj, bool isCut)
        {
            return view.CopyDefaultContents(dataObj, isCut);
        }

        public virtual bool PasteFromClipboard(ClipboardOperationArgs args)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Default allows every refresh; derived models return false to veto one.
        /// </summary>
        internal virtual bool BeforeRefresh(string sth)
        {
            return true;
        }

        #region Ui state management

        /// <summary>
        /// In workspace mode the state is looked up per current workspace under "ModelUIState:"
        /// plus Name. The first access creates it through CreateUIState and attaches it, and
        /// _uiState follows whichever workspace is current. In other modes _uiState is returned as
        /// is and stays null unless something assigns it.
        /// </summary>
        protected internal virtual ViewModelUIState UIState
        {
            get
            {
                if ((UIStateOption & ViewModelUIStateLifeSpanEnum.Workspace) == ViewModelUIStateLifeSpanEnum.Workspace)
                {
                    ViewModelUIState uiState = Workspaces.Workspace.GetCurrentCustomData<ViewModelUIState>(@"ModelUIState:" + Name);
                    if (uiState == null)
                    {
                        uiState = CreateUIState();
                        Workspaces.Workspace.AttachCustomDataToCurrentWorkspace(@"ModelUIState:" + Name, uiState);
                    }
                    if (_uiState != uiState)
                        _uiState = uiState;
                }
                return _uiState;
            }
            // In workspace mode the assigned state also replaces the current workspace's entry, so
            // the getter returns it afterwards.
            set 
            {
                if ((UIStateOption & ViewModelUIStateLifeSpanEnum.Workspace) == ViewModelUIStateLifeSpanEnum.Workspace)
                {
                    Workspaces.Workspace.AttachCustomDataToCurrentWorkspace(@"ModelUIState:" + Name, value);
                }
                _uiState = value; 
            }
        }

        /// <summary>
        /// Override point for derived models that need a richer state type; the workspace branch of
        /// the UIState getter calls it when no state exists yet.
        /// </summary>
        protected virtual ViewModelUIState CreateUIState()
        {
            return new ViewModelUIState();
        }

        protected internal virtual void AdjustSavedUIState(View view, bool forModelHook)
        {
        }

        protected internal virtual void SaveUIStatus(View view, Object args)
        {
            if(UIState != null)
                UIState.SaveUIStatus(view, args);
        }
        protected internal virtual void RestoreUIStatus(View view, Object args)
        {
            if(UIState != null)
                UIState.RestoreUIStatus(view, args);
        }
        protected ViewModelUIState _uiState;

        protected ViewModelUIStateLifeSpanEnum UIStateOption 
        {
            get { return _uiStateOption; } 
            set { _uiStateOption = value; } 
        }

        protected ViewModelUIStateLifeSpanEnum ModelDataUIOption
        {
            get { return _modelDataUIOption; }
            set { _modelDataUIOption = value; }
        }

        /// <summary>
        /// True when the TabContext bit is set in UIStateOption; SaveForContext and RestoreContext
        /// then swap whole state objects per context.
        /// </summary>
        protected bool NewUIStatePerContext
        {
            get { return (UIStateOption & ViewModelUIStateLifeSpanEnum.TabContext) == ViewModelUIStateLifeSpanEnum.TabContext;  }
        }

        /// <summary>
        /// Same test as NewUIStatePerContext, applied to ModelDataUIOption instead.
        /// </summary>
        protected bool NewModelDataPerContext
        {
            get { return (ModelDataUIOption  & ViewModelUIStateLifeSpanEnum.TabContext) == ViewModelUIStateLifeSpanEnum.TabContext; }
        }
        #endregion

    }

	/// <summary>
	/// Per-view UI state owned by a ViewModel. InitRefresh starts true until the first
	/// RestoreUIStatus, and ClearLastSelectionForContextSwitch is set by a context restore and
	/// cleared by the next SaveUIStatus.
	/// </summary>
	public class ViewModelUIState
	{
		#region Constructors
		public ViewModelUIState() { }
		/// <summary>
		/// Copies three flags but not _clearLastSelection, so a copy starts with that flag false
		/// until RestoreContext sets it.
		/// </summary>
		public ViewModelUIState(ViewModelUIState another) 
        { 
			_initRefresh = another._initRefresh;
            _initializedFromRegistry = another._initializedFromRegistry;
            _hasModifiedUIState = another._hasModifiedUIState;
		}
		/// <summary>
		/// Builds a plain ViewModelUIState. A derived state must override this to keep its type and
		/// extra data when ViewModel.RestoreContext clones it.
		/// </summary>
		public virtual ViewModelUIState Clone()
		{
			return new ViewModelUIState(this);
		}

		#endregion
		
		#region Properties
		 
		public bool InitRefresh
		{
			get{return _initRefresh;}
		}
		
		public bool ClearLastSelectionForContextSwitch 
		{
			get { return this._clearLastSelection; }
            internal set { this._clearLastSelection = value; }
		}

        protected internal bool HasModifiedUIState
        {
            get { return this._hasModifiedUIState; }
            set { this._hasModifiedUIState = value; }
        }
        #endregion
		#region Public methods

		/// <summary>
		/// Saving resets the context-switch flag, so the clear-selection request holds only until
		/// the next save.
		/// </summary>
		public virtual void SaveUIStatus(View view, Object args)
		{
            _clearLastSelection = false;
		}

		public virtual void RestoreUIStatus(View view, Object args)
		{
			_initRefresh = false;
		}

		#endregion
		public virtual void SaveForContext(IDictionary<string, object> dict)
		{			
		}

		public virtual void RestoreContext(IDictionary<string, object> dict)
		{			
		}

		public virtual void SaveToRegistry(RegistryKey key)
		{
		}

		public virtual void InitFromRegistry(RegistryKey key)
		{
	        _initializedFromRegistry = true;
		}

		public bool InitializedFromRegistry { get { return _initializedFromRegistry; } }

		#region Private methods

        private bool _clearLastSelection = false;

        private bool _hasModifiedUIState = false;

		protected bool _initializedFromRegistry = false;

		private bool _initRefresh = true;
		#endregion
	}


	#region ViewRegistry

	internal class ViewRegistry : IEnumerable<ViewMetaData>, IRegistryLoadTransaction
	{
		internal ViewMetaData [] RegisteredViews
		{
			get
			{
				ViewMetaData [] mds = new ViewMetaData[_registeredViews.Count];
				_registeredViews.Values.CopyTo(mds, 0);
				return mds;
			}
		}
		
		/// <summary>
		/// Entries from other overwrite any with the same name here. The same instances are shared,
		/// not cloned, and each name is recorded for Cancel while loading.
		/// </summary>
		internal void Add(ViewRegistry other)
		{
			foreach (ViewMetaData md in other)
			{
				_registeredViews[md.Name] = md;
                if (_uncommittedViews != null)
                    _uncommittedViews.Add(md.Name);

			}
		}

		internal bool TryGetView(String viewName, out ViewMetaData md)
		{
			if(_registeredViews.TryGetValue( viewName, out md))
				return true;
			return false;
		}

		/// <summary>
		/// Unlike TryGetView, an unknown name throws KeyNotFoundException.
		/// </summary>
		internal ViewMetaData GetView(String viewName)
		{
			ViewMetaData md;
			if(!TryGetView(viewName, out md))
				throw new KeyNotFoundException(Message.Format("The pane \"{0}\" has not been registered.", viewName));
			return md;
		}

		/// <summary>
		/// Only types that declare RegisterViewAttribute themselves are registered, because inherit
		/// is false; a later type with an already-used view name replaces the earlier entry.
		/// </summary>
		internal void RegisterAllFromAssembly(Assembly assembly)
		{
			Type type = typeof(RegisterViewAttribute);
			Type[] types = ExportedTypeCache.GetTypes(assembly);

			foreach (Type t in types)
			{
				// are there any custom attributes?
				if(t.IsDefined(type, false /* inherit */))
				{
					RegisterView(t);
				}
			}
		}

		internal ViewMetaData RegisterView(Type type)
		{
			ViewMetaData viewData = new ViewMetaData(type);
			_registeredViews[viewData.Name] = viewData;
            if (_uncommittedViews != null)
                _uncommittedViews.Add(viewData.Name);
			return viewData;
		}

		/// <summary>
		/// Does nothing unless existingName is registered. The entry is stored under viewData's
		/// current name, so Name must already hold the new value, as the ViewMetaData.Name setter
		/// ensures.
		/// </summary>
		internal void Rename(String existingName, ViewMetaData viewData)
		{
			if (_registeredViews.ContainsKey(existingName))
			{
				_registeredViews.Remove(existingName);
				_registeredViews[viewData.Name] = viewData;
			}
		}

		#region System.Collections.IEnumerable Members

		/// <summary>
		/// Both enumerators walk the dictionary values. Registering, removing or renaming a view
		/// while enumerating makes the Dictionary enumerator throw InvalidOperationException.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _registeredViews.Values.GetEnumerator();
		}

		IEnumerator<ViewMetaData> IEnumerable<ViewMetaData>.GetEnumerator()
		{
			return _registeredViews.Values.GetEnumerator();
		}
		#endregion

        #region IRegistryLoadTransaction members

        /// <summary>
        /// Starts recording names added by Add and RegisterView. Commit and Cancel need this list,
        /// so BeginLoading must run before either.
        /// </summary>
        public void BeginLoading()
        {
            _uncommittedViews = new List<string>();
        }

        /// <summary>
        /// Clears the record but keeps the list, so names registered after a Commit are still
        /// recorded and a later Cancel would remove them.
        /// </summary>
        public void Commit()
        {
            _uncommittedViews.Clear();
        }

        /// <summary>
        /// Cancel removes each recorded name outright. An entry that replaced an earlier one with
        /// the same name leaves neither, because the earlier metadata is not kept.
        /// </summary>
        public void Cancel()
        {
            foreach (String viewToRemove in _uncommittedViews)
                _registeredViews.Remove(viewToRemove);
            _uncommittedViews.Clear();
        }
        #endregion

        #region Private stuff

        private Dictionary<String, ViewMetaData> _registeredViews = new Dictionary<string, ViewMetaData>();

        private List<String> _uncommittedViews;

        #endregion
	}

	#endregion
}
