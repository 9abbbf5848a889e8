using System;
using System.Collections.Generic;
using System.Text;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Microsoft.Win32;
using Melmedex.Utilities;
using static Melmedex.Utilities.Profiler;

namespace Melmedex.UI
{
    /// <summary>
    /// Node of the command tree: a menu, context menu, toolbar, drop-down button, toolbox item or
    /// separator. Group nodes keep their children in _entityList, sorted by priority. Each concrete
    /// type mirrors the state into its toolkit widget through the abstract SetUiEntity... methods.
    /// </summary>
    internal abstract class GuiEntity : IDisposable
    {
        public bool IsOnToolBar
        {
            get { return _isOnToolBar; }
            set { _isOnToolBar = value; }
        }
        protected List<GuiEntity> _entityList = new List<GuiEntity>();
        protected Dictionary<string, GuiPreference> _guiPreferences = new Dictionary<string, GuiPreference>();
        
        private GuiEntity _parent = null;
        private float _priority = 0.0F;
        private bool _visible = false;
        private bool _enabled = false;
        protected bool _checkable = false;
        protected bool _isdefault = false;
        private bool _checked = false;
        private string _entityName = null;
        private string _prefID = null;
        private GuiOperationMetaData _metaData = null;
        protected bool _isOnContextMenu = false;
        protected bool _isOnToolBar = false;
        internal static bool UnitTesting = false;        

        /// <summary>
        /// Per-refresh cache keyed by operation metadata, so the same operation placed in several
        /// menus runs DetermineUIState only once in each refresh pass. BeginRefresh and EndRefresh
        /// clear it.
        /// </summary>
        private static Dictionary<GuiOperationMetaData, GuiInformationContext> _refreshInformation = new Dictionary<GuiOperationMetaData, GuiInformationContext>();
        /// <summary>
        /// Preset states keyed by OpClass flags. They override normal state evaluation for matching
        /// operations. Every access is guarded by a lock on this dictionary.
        /// </summary>
        private static Dictionary<OpClass, GuiInformationContext> _guiEntitiesPresetState = new Dictionary<OpClass, GuiInformationContext>();
        private static DiagnosticSetting _profileRefreshPerEntity = SimpleDiagnosticsManager.GetSetting("UI", "ProfileRefreshPerEntity");

        internal abstract void DoRefreshEntity(object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData);
        internal abstract void SetUiEntityVisibleValue(bool value);
        internal abstract void SetUiEntityEnabledValue(bool value);
        internal abstract void SetUiEntityCheckableValue(bool value);
        internal abstract void SetUiEntityCheckedValue(bool value);
        internal abstract void SetUiEntityDefaultValue(bool value);
        /// <summary>
        /// Inform the GuiEntity framework that entity refreshing is about to begin.
        /// </summary>
        internal static void BeginRefresh()
        {
            _refreshInformation.Clear();
            // The lock is taken here and held until EndRefresh, so a preset cannot change in the
            // middle of a refresh. Monitor is re-entrant on one thread, so
            // PresetRefreshInformation on the refreshing thread still works. Every BeginRefresh
            // must be matched by an EndRefresh on the same thread, or Monitor.Exit throws.
            System.Threading.Monitor.Enter(_guiEntitiesPresetState);
        }
        /// <summary>
        /// Inform the GuiEntity framework that entity refreshing has ended.
        /// </summary>
        internal static void EndRefresh()
        {
            // Release the lock before clearing the cache. The cache itself is not locked, so it is
            // touched only by the thread that does the refresh.
            System.Threading.Monitor.Exit(_guiEntitiesPresetState);
            _refreshInformation.Clear();
        }
        /// <summary>
        /// Get information about refreshing for a particulat <c>GuiOperationMetadata</c>.        
        /// </summary>
        internal static GuiInformationContext GetRefreshInformation(GuiOperationMetaData data)
        {
            if (data == null)
            {
                return null;
            }

            GuiInformationContext context;
            // A state already computed in this pass wins over any preset.
            if (_refreshInformation.TryGetValue(data, out context))
            {
                return context;
            }

                // OpClass 0 means the operation belongs to no class, so no preset applies to it.
                if (data.OpClass != 0)
                {
                    foreach (KeyValuePair<OpClass, GuiInformationContext> pair in _guiEntitiesPresetState)
                    {
                        // A preset matches when it shares any flag with the operation's OpClass.
                        // Example: a preset for A|B matches an operation of class B. The first
                        // match in dictionary order wins, so overlapping presets give no fixed
                        // result.
                        if (pair.Key == data.OpClass || ((pair.Key & (data.OpClass)) != OpClass.None))
                        {
                            return pair.Value;
                        }
                    }
                }
            return null;
        }
        /// <summary>
        /// Set the information about the GuiEntity in a global dictionary.
        /// </summary>
        /// <param name="data">Meta data associated with the operation.</param>
        /// <param name="info">State associated with the entity.</param>
        private static void SetRefreshInformation(GuiOperationMetaData data, GuiInformationContext info)
        {
            if (data != null && info != null)
            {
                _refreshInformation[data] = info;
            }
        }
        /// <summary>
        /// Get the GuiEntitiesPresetState global state dictionary.
        /// </summary>
        internal static Dictionary<OpClass, GuiInformationContext> GuiEntitiesPresetState
        {
            get
            {
                return _guiEntitiesPresetState;
            }
        }
        /// <summary>
        /// Add (or update) an OpClass - GuiInformationContext object.
        /// </summary>
        /// <param name="opClass">The OpClass bit-field to which the GUI state applies.</param>
        /// <param name="visible">Is the entity visible.</param>
        /// <param name="enabled">Is the entity enabled.</param>
        /// <param name="image">String with the embeded resource path of the image.</param>
        /// <param name="text">Text to be displayed on the widget.</param>
        internal static void PresetRefreshInformation(OpClass opClass, bool visible, bool enabled, bool isChecked, string image, string text)
        {
            // A preset records the workspace that is active when it is set, with no view.
            GuiInformationContext presetState = new GuiInformationContext(UIManager.Instance.GetActiveWorkspace(), null);
            presetState.Visible = visible;
            presetState.Enabled = enabled;
            presetState.Checked = isChecked;
            presetState.Image   = image;
            presetState.Text    = text;

            lock (_guiEntitiesPresetState)
            {
                _guiEntitiesPresetState[opClass] = presetState;
            }
        }
        /// <summary>
        /// Remove an OpClass information structure from the state dictionary.
        /// </summary>
        /// <param name="opClass">The OpClass bit-field to be removed.</param>
        internal static void ClearPresetRefreshInformation(OpClass opClass)
        {
            lock (_guiEntitiesPresetState)
            {
                // The ContainsKey check is optional, because Remove returns false for a missing
                // key without throwing.
                if (_guiEntitiesPresetState.ContainsKey(opClass))
                {
                    _guiEntitiesPresetState.Remove(opClass);
                }
            }
        }
        /// <summary>
        /// Constuct a <c>GuiEntity</c> root  node object with no parent.
        /// </summary>
        private GuiEntity()
        {
        }
        /// <summary>
        /// Construct a standard <c>GuiEntity</c> node.
        /// </summary>
        /// <param name="parent">The parent node to which this node belongs.</param>
        protected GuiEntity(GuiEntity parent)
        {          
            _parent = parent;
            if (parent != null)
            {
                // Placement flags are copied from the parent at construction. GetPriority later
                // uses them to pick context-menu, toolbar or menu priority. Changing the parent's
                // flags afterwards does not reach existing children.
                _isOnContextMenu = parent.IsOnContextMenu;
                _isOnToolBar = parent.IsOnToolBar;
            }
        }
        /// <summary>
        /// <c>Guientity</c> reference of the parent class.
        /// </summary>
        internal GuiEntity Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        /// <summary>
        /// Determines if the entity is visible or not.
        /// </summary>
        internal bool Visible
        {
            get { return _visible; }
            set
            {
                // The field is set before the widget is told, so the widget callback already reads
                // the new value. Checkable, Checked and IsDefault do this the other way round.
                _visible = value;
                SetUiEntityVisibleValue(value);
            }
        }
        /// <summary>
        /// Determines if the entity is enabled or not.
        /// </summary>
        internal bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                SetUiEntityEnabledValue(value);
            }
        }
        /// <summary>
        /// Property that indicates if the GuiEntity has the ability to be checked or unchecked.
        /// </summary>
        internal virtual bool Checkable
        {
            get { return _checkable; }
            set
            {
                SetUiEntityCheckableValue(value);
                _checkable = value;
            }
        }
        /// <summary>
        /// Determines if the entity is checked or not.
        /// </summary>
        internal bool Checked
        {
            get { return _checked; }
            set
            {
                SetUiEntityCheckedValue(value);
                _checked = value;
            }
        }
        /// <summary>
        /// Float that determines the priority of the entity.
        /// </summary>
        internal float Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// Get or set the meta-data object for this operation.
        /// </summary>
        internal GuiOperationMetaData MetaData
        {
            get { return _metaData; }
            set { _metaData = value; }
        }
        /// <summary>
        /// Entity name of an entity.
        /// </summary>
        internal string EntityName
        {
            get { return _entityName; }
            set { _entityName = value; }
        }
        /// <summary>
        /// Preference ID of the entity
        /// </summary>
        internal string PreferenceID
        {
            get { return _prefID; }
            set { _prefID = value; }
        }
        /// <summary>
        /// Determines if the entity is a default entity or not.
        /// </summary>
        internal bool IsDefault
        {
            get { return _isdefault; }
            set
            {
                SetUiEntityDefaultValue(value);
                _isdefault = value;
            }
        }
        /// <summary>
        /// Get the entity list of an entity.
        /// </summary>
        internal List<GuiEntity> GuiEntityList
        {
            get { return _entityList; }
            set { _entityList = value; }
        }
        /// <summary>
        /// Returns the count of the number of nodes in this group node.
        /// </summary>
        internal int Count
        {
            get { return _entityList.Count; }
        }
        /// <summary>
        /// If any child is visible, I consider the parent to be visible.
        /// </summary>
        protected bool HasVisibleChild
        {
            get
            {
                foreach (GuiEntity child in _entityList)
                {
                    if (child.Visible)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Gets the index of the specific entity.
        /// </summary>
        /// <param name="entity">input entity</param>
        /// <returns>index of an entity</returns>
        internal int IndexOf(GuiEntity entity)
        {
            return _entityList.IndexOf(entity);
        }
        /// <summary>
        /// Dictionary that contains the different GuiPreferences
        /// </summary>
        internal Dictionary<string, GuiPreference> GuiPreferences
        {
            get { return _guiPreferences; }
            set { _guiPreferences = value; }
        }
        /// <summary>
        /// This property determines if the entity is in the context menu
        /// </summary>
        internal bool IsOnContextMenu
        {
            get { return _isOnContextMenu; }
            set { _isOnContextMenu = value; }
        }
        protected internal virtual void UpdateUIState(object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData, out GuiInformationContext cbInfo, out bool modified)
        {
            // If a cached or preset state exists, reuse it and skip DetermineUIState. The preset
            // may come from another workspace.
            cbInfo = GetRefreshInformation(MetaData);
            if (cbInfo != null)
            {
                //No Need to refresh information, just check if there were any modifications.
                modified = CheckForModification(cbInfo);
                return;
            }

            Workspace workspace = (invokingView == null) ? UIManager.Instance.GetActiveWorkspace() : invokingView.Workspace;
            // Prefer the invoking view. Otherwise use the active view of the active workspace,
            // which may be null.
            View contextView = (invokingView != null) ? invokingView : ((workspace != null) ? workspace.ActiveView : null);                
            cbInfo = new GuiInformationContext(workspace, contextView);
            cbInfo.Text = MetaData.DisplayText;
            if (Checkable)
            {
                // Seed the current check state so that DetermineUIState can leave it as it is.
                cbInfo.Checked = Checked;
            }
            cbInfo.Control = invokingControl;
            cbInfo.Source = source;

            MetaData.DetermineUIState(cbInfo, selectionMetaData);
            SetRefreshInformation(MetaData, cbInfo);
            // "modified" tells the caller whether the state differs from the metadata defaults.
            modified = CheckForModification(cbInfo);
        }

        protected void SetUIStateFromInfo(GuiInformationContext cbInfo)
        {
            Visible = cbInfo.Visible;
            // A hidden entity is always disabled as well, and its check state is left unchanged.
            if (!Visible)
            {
                Enabled = false;
                return;
            }
            Enabled = cbInfo.Enabled;
            if (Checkable)
            {
                Checked = cbInfo.Checked;
            }
        }
        /// <summary>
        /// This is used to set the visibility of the last separator in the entity list to false
        /// </summary>
        internal void CheckLastSeparatorVisibility()
        {
            // Walk back to the last visible child. If it is a separator, hide it so that a menu
            // never ends with a separator. Hidden trailing items are skipped.
            for (int i = _entityList.Count - 1; i >= 0; i--)
            {
                GuiEntity entity = _entityList[i];
                if (entity.Visible)
                {
                    if (entity is GuiEntity_MenuSeparator || entity is GuiEntity_ToolBarSeparator)
                    {
                        entity.Visible = false;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// All the GuiEntities that add preferences need to register the following callback:
        /// <c> GuiEntityChangedEvent(object sender, GuiEntityChangedEventArgs args) </c>
        /// This callback is registered so that the GuiEntity with the preferences can refresh.
        /// This function will be called when the preference is changed.
        /// </summary>
        /// <param name="sender">The sender of the GuiEntityChanged event.</param>
        /// <param name="args">GuiEntityChange event args.  Newer or added preference should should be added here.</param>
        internal virtual void GuiEntityChangedEvent(object sender, GuiEntityChangedEventArgs args)
        {
        }
        /// <summary>
        /// Invokes an operation if the menu / toolbar item is clicked.
        /// </summary>
        /// <param name="sender">Object that invoked the itemclicked event.</param>
        /// <param name="args">Click event args from the toolkit.</param>
        internal void ItemClickedCallback(object sender, MenuItemClickEventArgs args)
        {
            // Walk up to the root. Only a root context menu carries an invoking context.
            GuiEntity top = this;
            while (top.Parent != null)
            {
                top = top.Parent;
            }
            GuiInformationContext cbInfo = null;
            //check if this is a top level graphical context menu, get the invoking context
            //from the context menu and use it to set the active view is needed.
            if (top is GuiEntity_ContextMenu)
            {
                cbInfo = (top as GuiEntity_ContextMenu).InvokingContext;
                if (cbInfo.View != null)
                {
                    // Activate the view the context menu was opened on before the operation runs,
                    // so the operation acts on that view.
                    Workspace.ActivateView(cbInfo.View.Name, true);
                }
            }
            if (_metaData.HasPreferences)
            {
                // Preference-backed items flip every checkable preference to the opposite of the
                // current check mark.
                bool check = !Checked;
                foreach (GuiPreference p in _guiPreferences.Values)
                {
                    if (p.IsCheckable == true)
                        p.CheckedValue = check;
                }
            }
            if (Enabled && Visible)
            {
                // For GLControl views the pending message pump is skipped. Any other view
                // processes pending events first, so the menu closes before the operation runs.
                Workspace activeWorkspace = UIManager.Instance.GetActiveWorkspace();
                if (activeWorkspace == null || activeWorkspace.ActiveView == null || !(activeWorkspace.ActiveView.Control is GLControl))
                    Melmedex.UI.Toolkit.Application.DoEvents();
                UIManager.Instance.InvokeOperation(_metaData, null, cbInfo);
            }
        }

        internal void ItemClickedCallback(object sender, ToolBarButtonClickEventArgs args)
        {
            // The cast picks the generic-EventArgs overload, so toolbar buttons do not get the
            // context-menu handling.
            this.ItemClickedCallback(sender, (Melmedex.UI.Toolkit.EventArgs)args);
        }

        internal void ItemClickedCallback(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (_metaData.HasPreferences)
            {
                bool check = !Checked;
                foreach (GuiPreference p in _guiPreferences.Values)
                {
                    if (p.IsCheckable == true) 
                        p.CheckedValue = check;
                }
            }
            if (Enabled && Visible)
            {
                Melmedex.UI.Toolkit.Application.DoEvents();
                UIManager.Instance.InvokeOperation(_metaData);
            }
        }
        /// <summary>
        /// Gets a enumerator for all nodes in the internal list.
        /// </summary>
        /// <returns>IEnumerator</returns>
        internal System.Collections.IEnumerator GetEnumerator()
        {
            return _entityList.GetEnumerator();
        }
        /// <summary>
        /// Removes all preference changed events for all the preferences 
        /// </summary>
        internal void RemovePreferenceEvents()
        {
            foreach (GuiPreference p in _guiPreferences.Values)
            {
                p.GuiEntityChangedEvent -= new GuiEntityChangedEventDelegate(this.GuiEntityChangedEvent);
            }
        }

        /// <summary>
        /// It is possible for the scriptcb state of menu items to be different for two different workspaces,
        /// and only one workspace will be active at a given time.  This function is meant to update the UI only
        /// relative to the active workspace.
        /// </summary>
        internal void RefreshEntity(object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // Entities outside the workspace or tab context are forced hidden and disabled, and no
            // refresh runs for them.
            if (!this.ApplicableInCurrentWorkspace(invokingView))
            {
                Visible = false;
                Enabled = false;
                return;
            }

            //Added following chack to handle UI update for 
            //tab workspaces.
            Workspace w = (invokingView == null) ? UIManager.Instance.GetActiveWorkspace() : invokingView.Workspace;
            if (w != null && !this.ApplicableInCurrentTab(w.CurrentTab))
            {
                Visible = false;
                Enabled = false;
                return;
            }

            // A non-None state means a transaction is in progress in which this entity runs.
            TransactionLevelState state = UIManager.Instance.GetTransactionLevelState(this);
            if (state != TransactionLevelState.NotLocked)
            {
                // Only refreshes if menu items should be visible or its state is RefreshVisibility
                if (this._metaData == null || this._metaData.IsNestableOperation)
                {
                    // Entities with no metadata, and nestable operations, always get a full
                    // refresh during a transaction.
                    this.DoRefreshEntity(source, invokingControl, invokingView, selectionMetaData);
                }
                else
                {
                    // Non-nestable entities are refreshed only if already visible, so a
                    // transaction never brings new items into view.
                    if (this.Visible)
                    {
                        this.DoRefreshEntity(source, invokingControl, invokingView, selectionMetaData);
                    }

                    // The second part of this condition is always true here, because this branch
                    // already holds a non-nestable operation. So a non-nestable entity is disabled
                    // unless the state carries the EntityEnabled flag.
                    if ((state & TransactionLevelState.EntityEnabled) == TransactionLevelState.NotLocked
                        && (OptionsHelper.DisableUIWithBackgroundTransaction || !this._metaData.IsNestableOperation))
                    {
                        Enabled = false;
                    }
                }
            }
            else
            {
                //General menus, no transaction, always call refresh!
                DoRefreshEntity(source, invokingControl, invokingView, selectionMetaData);
            }
            if (invokingView == null ||
                invokingView.Workspace == null)
            {
                return;
            }
            // A disabled workspace disables every item refreshed for its views. This check comes
            // last so it overrides whatever the refresh set.
            if (!invokingView.Workspace.Enabled && Enabled)
            {
                Enabled = false;
            }
        }
        internal void RefreshEntityForTarget(object target, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData, GuiOperationArgs args)
        {
            if (!this.ApplicableInCurrentWorkspace(invokingView))
            {
                Visible = false;
                Enabled = false;
                return;
            }
            DoRefreshEntityForTarget(target, invokingControl, invokingView, args);
            if (invokingView == null ||
                invokingView.Workspace == null)
            {
                return;
            }
            if (!invokingView.Workspace.Enabled && Enabled)
            {
                Enabled = false;
            }
        }
        internal virtual void DoRefreshEntityForTarget(object target, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, GuiOperationArgs args)
        {
        }
        /// <summary>
        /// Check if the GuiEntity is applicable in the workspace that contains the context executing the DialogScriptCB. This
        /// us used to check if mainworkspace only / currentWorkspace only items be visible.
        /// </summary>
        /// <param name="invokingView">The view context that was used to dispatch the script callback.</param>
        /// <returns>true or false.</returns>
        internal bool ApplicableInCurrentWorkspace(View invokingView)
        {
            if (this.MetaData == null)
            {
                return true;
            }

            // With no invoking view, the active workspace is used. That workspace may be null, and
            // MainWorkspaceOnly then treats the entity as not applicable.
            Workspace w = (invokingView == null) ? UIManager.Instance.GetActiveWorkspace() : invokingView.Workspace;
            switch (this.MetaData.Workspace)
            {
                case WorkspaceApplicabilityOption.MainWorkspaceOnly:
                    if (w == null || !w.IsMainWorkspace)
                    {
                        return false;
                    }
                    break;
                case WorkspaceApplicabilityOption.CurrentWorkspaceOnly:
                    if (w != UIManager.Instance.GetActiveWorkspace())
                    {
                        return false;
                    }
                    break;
            }
            // Missing or empty view names, or "allviews", mean the entity applies to any view.
            // Otherwise at least one named view must be visible in the workspace.
            if (this.MetaData.ViewNames == null || this.MetaData.ViewNames.Count == 0 || this.MetaData.ViewNames.Contains("allviews"))
            {
                return true;
            }
            if (w != null)
            {
                foreach (View cv in w.GetVisibleViews())
                {
                    if (this.MetaData.ViewNames.Contains(cv.Name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the executing group applicable in the current workspace tab.
        /// </summary>
        /// <param name="tabContext">The Active tab context</param>
        /// <returns>true if applicable, false otherwise</returns>
        internal bool ApplicableInCurrentTab(TabContext tabContext)
        {
            // An empty ApplicableTabSource means the entity applies to every tab.
            if (tabContext == null || MetaData == null || MetaData.ApplicableTabSource.Count == 0)
            {
                return true;
            }
            if (tabContext.Source == null)
            {
                // The count is non-zero here because of the check above, so a tab with no source
                // always excludes the entity.
                return (MetaData.ApplicableTabSource.Count == 0);
            }
            string source = string.Empty;
            // Data references are matched by their Type string. Other sources are matched by their
            // text form.
            if (tabContext.Source is Melmedex.Core.DataModel.DataReference)
            {
                source = (tabContext.Source as Melmedex.Core.DataModel.DataReference).Type;
            }
            else if (tabContext.Source is Melmedex.Core.DataModel.ProjectSystem.DataContainerReference)
            {
                source = (tabContext.Source as Melmedex.Core.DataModel.ProjectSystem.DataContainerReference).Type;
            }
            else if (tabContext.Source is IConvertible)
            {
                source = (tabContext.Source as IConvertible).ToString();
            }
            else
            {
                source = tabContext.Source.ToString();
            }
            return this.MetaData.ApplicableTabSource.Contains(source);
        }

        protected void SetVisibilityAndEnablingForSeparator()
        {
            // A separator shows only if the nearest sibling above it in the same integer priority
            // band is visible. Hidden siblings in that band are skipped. Reaching a different band
            // or the top of the list hides it. Example: priorities 3.1 (hidden) and 3.4 (visible)
            // above a separator at 3.x make it visible.
            int index = Parent.IndexOf(this);
            List<GuiEntity> siblings = Parent.GuiEntityList;
            index--;
            for (; index >= 0; --index)
            {
                if ((int)(siblings[index].Priority) == (int)(Priority))
                {
                    if (siblings[index].Visible)
                    {
                        Visible = true;
                        return;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    Visible = false;
                    return;
                }
            }
            Visible = false;
        }
        /// <summary>
        /// The visibility and enabling logic for the parent is based on whether its children are visible or enabled
        /// Useful for context menu, menu and toolbardropdownbutton items
        /// </summary>
        /// <param name="source">the source argument</param>
        protected virtual void SetVisibilityAndEnablingBasedOnChildren(object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            int visibleCount = 0;
            int enabledCount = 0;

            // Iterate over a copy, because refreshing a child may change this list.
            foreach (GuiEntity tmpEntity in GuiEntityList.ToArray())
            {
                SetChildVisibilityAndEnabling(tmpEntity, source, invokingControl, invokingView, selectionMetaData);
                if (tmpEntity.Visible)
                {
                    visibleCount++;
                }
                if (tmpEntity.Enabled)
                {
                    enabledCount++;
                }
            }
            if (visibleCount == 0 && enabledCount == 0)
            {
                this.Visible = false;
                this.Enabled = false;
            }
            else if (visibleCount == 0 && enabledCount > 0)
            {
                this.Visible = true;
                this.Enabled = false;
            }
            else if (visibleCount > 0)
            {
                this.Visible = true;
                this.Enabled = true;
            }
        }

        protected void SetChildVisibilityAndEnabling(GuiEntity tmpEntity, object source, Melmedex.UI.Toolkit.Control invokingControl, View invokingView, SelectionMetaData selectionMetaData)
        {
            // A profile scope is created only when the diagnostic setting is on. It is labelled
            // with the operation type, or the entity name if there is no metadata. A null "using"
            // resource is allowed.
            using (ProfileScope profile = _profileRefreshPerEntity.Enabled ? new ProfileScope((tmpEntity.MetaData == null) ? tmpEntity.EntityName : tmpEntity.MetaData.OpType.FullName) : null)
            {
                tmpEntity.RefreshEntity(source, invokingControl, invokingView, selectionMetaData);
            }
        }

        protected string AdjustUIEntityText(string text)
        {
            if (UIManager.Instance.ShowPriorities || UIManager.Instance.ShowGuiOperations)
            {
                StringBuilder adjustedText = new StringBuilder();
                if (UIManager.Instance.ShowPriorities)
                {
                    // Debug display: the priority goes first and the operation type last, for
                    // example "3.2|Open|Ns.OpenOp". The type is added only when it lives outside
                    // this assembly, and "-" is shown when there is no metadata.
                    adjustedText.Append(_priority + "|");
                }
                adjustedText.Append(text);
                if (UIManager.Instance.ShowGuiOperations)
                {
                    if (_metaData != null)
                    {
                        if (_metaData.OpType.Assembly != this.GetType().Assembly)
                        {
                            adjustedText.Append("|" + _metaData.OpType.FullName);
                        }
                    }
                    else
                    {
                        adjustedText.Append("|" + "-");
                    }
                }
                return adjustedText.ToString();
            }
            return text;
        }
        #region OneTimeInvokeScripts
        private bool CheckForModification(GuiInformationContext cbInfo)
        {
            // "Modified" means the state differs from the metadata defaults in visibility,
            // enabling or check state.
            if (cbInfo.Visible != MetaData.DefaultVisibility)
            {
                return true;
            }
            if (cbInfo.Enabled != MetaData.DefaultEnabling)
            {
                return true;
            }
            if (cbInfo.Checked != MetaData.Checked)
            {
                return true;
            }
            return false;
        }
        #endregion OneTimeInvokeScripts

        private void SanityCheck()
        {
        }
        /// <summary>
        /// This function determine the insert index in the Entity list that keeps the
        /// entity list sorted based on priorities.
        /// </summary>
        /// <param name="priority">The priority of the entity to be inserted into the entity list.</param>
        /// <returns>The index where the new entity should be inserted into the entity list.</returns>
        protected int FindPriorityInsertionPoint(float priority)
        {
            SanityCheck();
            if (_entityList.Count == 0)
            {
                return 0;
            }
            // Insert before a separator of the same integer band, or before the first higher
            // priority. Items of equal priority keep their insertion order.
            for (int n = 0; n < _entityList.Count; n++)
            {
                GuiEntity entity = _entityList[n];
                if (((entity is GuiEntity_MenuSeparator) || (entity is GuiEntity_ToolBarSeparator))
                    && ((int)(entity.Priority) == (int)(priority)))
                {
                    return n;
                }
                if (entity.Priority > priority)
                {
                    return n;
                }
            }
            // The loop found no larger priority, so this is the end of the list. The final return
            // 0 is reached only when the priority is NaN.
            if (priority >= _entityList[_entityList.Count - 1].Priority)
            {
                return _entityList.Count;
            }

            //How could we have gotten here?
            return 0;
        }
        /// <summary>
        /// Gets the index of the particular string in the entitylist
        /// </summary>
        protected internal int GetIndexInEntityList(string name)
        {
            for (int n = 0; n < _entityList.Count; ++n)
            {
                // Lookups are by exact ordinal text match through CompareTo, and the first match
                // wins. A null name throws.
                if (name.CompareTo(_entityList[n].EntityName) == 0)
                    return n;
            }
            return -1;
        }

        protected internal int GetIndexInEntityList<T>(string name) where T : GuiEntity
        {
            for (int n = 0; n < _entityList.Count; ++n)
            {
                if (_entityList[n] is T && name.CompareTo(_entityList[n].EntityName) == 0)
                {
                    return n;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the entity with the particular name in the entitylist
        /// </summary>
        internal GuiEntity GetEntity(string name)
        {
            for (int n = 0; n < _entityList.Count; ++n)
            {
                if (name.CompareTo(_entityList[n].EntityName) == 0)
                {
                    return _entityList[n];
                }
            }
            return null;
        }
        /// <summary>
        /// Inserts a menu separator before and after the group, 
        /// if the group is not the first or last group in the UI
        /// </summary>
        /// <param name="insertIndex">The index of the new group starts</param>
        /// <param name="priority">The priority of the new group</param>
        protected void AddAnyRequiredSeparators(int insertIndex, float priority)
        {
            // If the item before the new group is in a different integer band, a separator is
            // added between them. That separator takes the earlier group's priority, so it sorts
            // with it.
            if (_entityList.Count > 0 && insertIndex > 0 && insertIndex < _entityList.Count)
            {
                GuiEntity sibling = _entityList[insertIndex - 1];
                if (!(sibling is GuiEntity_MenuSeparator) && !(sibling is GuiEntity_ToolBarSeparator))
                {
                    float siblingPriority = sibling.Priority;
                    if ((int)(siblingPriority) != (int)(priority))
                    {
                        InsertSeparatorAt(insertIndex).Priority = siblingPriority;
                        // The new group moves down one place.
                        ++insertIndex; //Because we added a Separator.
                    }
                }
            }

            // If the item after the new group is in a different band, a separator that takes the
            // new group's priority is added after it.
            if (insertIndex < _entityList.Count - 1)
            {
                GuiEntity sibling = _entityList[insertIndex + 1];
                if (!(sibling is GuiEntity_MenuSeparator) && !(sibling is GuiEntity_ToolBarSeparator))
                {
                    if ((int)(sibling.Priority) != (int)(priority))
                    {
                        InsertSeparatorAt(insertIndex + 1).Priority = priority;
                    }
                }
            }
        }

        /// <summary>
        /// Only menus, context menus and drop-down buttons get separators here. Other owners get
        /// null, which the callers in this class do not check. Toolbar subclasses must override
        /// this.
        /// </summary>
        protected virtual GuiEntity InsertSeparatorAt(int index)
        {
            GuiEntity_MenuSeparator ret = new GuiEntity_MenuSeparator(this);
            MenuSeparator separator = null;
            // The widget and the entity list are updated at the same index, so the two must stay
            // aligned one-for-one.
            if (this is GuiEntity_ContextMenu)
            {
                separator = new MenuSeparator();
                ((this as GuiEntity_ContextMenu).ContextMenu).Items.Insert(index, separator);
            }
            else if (this is GuiEntity_Menu)
            {
                separator = new MenuSeparator();
                (this as GuiEntity_Menu).Menu.Items.Insert(index, separator);
            }
            else if (this is GuiEntity_ToolBarDropDownButton)
            {
                separator = new MenuSeparator();
                (this as GuiEntity_ToolBarDropDownButton).ToolBarDropDownButton.ButtonMenu.Items.Insert(index, separator);
            }
          

            if (separator == null)
            {
                return null;
            }

            
            ret.MenuSeparator = separator;
            _entityList.Insert(index, ret);
            return ret;
        }

        protected void RemoveUnusedSeparatorAt(int index)
        {
            GuiEntity entity = null;
            // Removes the separator at index, or at the end of the list when index equals Count. A
            // separator in the middle is removed only when it sits at the head or right after
            // another separator. Anything else is left as it is.
            if (index < _entityList.Count)
            {
                entity = _entityList[index];
                if (entity is GuiEntity_MenuSeparator || entity is GuiEntity_ToolBarSeparator)
                {
                    if (index != 0)
                    {
                        GuiEntity previous = _entityList[index - 1];
                        if (!(previous is GuiEntity_MenuSeparator || previous is GuiEntity_ToolBarSeparator))
                        {
                            index = -1;
                        }
                    }
                }
                else
                {
                    index = -1;
                }
            }
            else if (index == _entityList.Count && index > 0)
            {
                entity = _entityList[index - 1];
                if (entity is GuiEntity_MenuSeparator || entity is GuiEntity_ToolBarSeparator)
                {
                    index--;
                }
                else
                {
                    index = -1;
                }
            }
            else
            {
                index = -1;
            }

            if (index >= 0)
            {
                if (this is GuiEntity_Menu)
                {
                    (this as GuiEntity_Menu).Menu.Items.RemoveAt(index);
                    // Remove(entity) deletes by reference. In the end-of-list case entity is the last
                    // item, so this matches the widget index after the decrement.
                    _entityList.Remove(entity);
                }
                else if (this is GuiEntity_ContextMenu)
                {
                    (this as GuiEntity_ContextMenu).ContextMenu.Items.RemoveAt(index);
                    _entityList.Remove(entity);
                }
                else if (this is GuiEntity_ToolBar)
                {
                    (this as GuiEntity_ToolBar).ToolBar.Items.RemoveAt(index);
                    _entityList.Remove(entity);
                }
                else if (this is GuiEntity_ToolBarDropDownButton)
                {
                    (this as GuiEntity_ToolBarDropDownButton).ToolBarDropDownButton.ButtonMenu.Items.RemoveAt(index);
                    _entityList.Remove(entity);
                }
            }
        }
        /// <summary>
        /// To get the priority of an entity based on its placement.
        /// </summary>
        /// <param name="metaData"></param>
        /// <returns></returns>
        protected float GetPriority(GuiOperationMetaData metaData)
        {
            float tmpPriority;
            // The placement flags decide which metadata priority orders this entity. Context menu
            // wins over toolbar, and toolbar over toolbox and menu.
            if (this._isOnContextMenu)
            {
                tmpPriority = metaData.ContextMenuPriorityValue;
            }
            else if (this._isOnToolBar)
            {
                tmpPriority = metaData.ToolBarPriorityValue;
            }
            else if (this is GuiEntity_ToolBoxItem)
            {
                tmpPriority = metaData.ToolBoxItemPriorityValue;
            }
            else
            {
                tmpPriority = metaData.MenuPriorityValue;
            }
            return tmpPriority;
        }
        /// <summary>
        /// Releases the resources associated with the GuiEntity.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposes the whole subtree recursively. Preference event handlers are not removed
            // here; RemovePreferenceEvents does that.
            _guiPreferences.Clear();
            if (_entityList != null)
            {
                foreach (GuiEntity entity in _entityList)
                {
                    entity.Dispose();
                }
                _entityList.Clear();
            }
        }
    }
}
