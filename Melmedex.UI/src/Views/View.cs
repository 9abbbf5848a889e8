using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Melmedex.UI.Abstract;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Microsoft.Win32.SafeHandles;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Base class of View.
    /// </summary>
    [Published]
    public class View : IDisposable, IUserInteractionView
    {
        #region Private Members
        // Use null object pattern to handle trivial cases
        internal static readonly View NullView = new NullView();

        /// <summary>
        /// All Views
        /// </summary>
        public const string AllViews = "allviews";

        /// <summary>
        /// Default text if no models loaded.
        /// </summary>
        public static readonly string NoData = Core.Locale.Message.Format("No data");

        private ViewMetaData _metaData;
        private bool _dirty = false;
        private Workspaces.Workspace _workspace;
        private Melmedex.UI.Toolkit.Control _control;
        protected Toolkit.ControlList _childControls;
        protected string _name;

        // Do not expose this up - accessibility issue
        /// <summary>
        /// Text shown in the tab header.
        /// </summary>
        protected string _tabText;

        /// <summary>
        /// Reference count of selection change transaction
        /// </summary>
        protected int _inSelectionChange;

        /// <summary>
        /// Set to true while within the ExecuteRefresh method
        /// </summary>
        private bool _duringRefresh;

        /// <summary>
        /// Set to true if either the regular Dispose was called (which is
        /// passed on from the control Dispose), or if the control unexpectedly
        /// became disposed and we detected this from a control Dispose event.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Models shown by this view, the active one first.
        /// </summary>
        protected List<ViewModel> _models;

        /// <summary>
        /// Handler hooked to the events of the models.
        /// </summary>
        protected ViewModelEventDelegate _modelEventHandler;

        private ViewModel _lastRefreshedModel;

        private GenericUISelectionManager _genericSelection = new GenericUISelectionManager();
        private TypedUISelectionManager _typedSelection = new TypedUISelectionManager();
        private float _priority = float.PositiveInfinity;
        private Dictionary<object, List<Coordinate>> _coordinateMap = new Dictionary<object, List<Coordinate>>();
        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor.
        /// </summary>
        private View()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name</param>
        protected View(string name)
        {
            _name = name;
            _childControls = new Toolkit.ControlList();
            _childControls.ListChanged += new Toolkit.ControlList.ControlListChangedDelegate(_childControls_ListChanged);
            // The view is bound to whichever workspace is active when it is constructed.
            Workspace = Workspaces.Workspace.ActiveWorkspace;

            _models = new List<ViewModel>();
            _modelEventHandler = new ViewModelEventDelegate(ModelEventHandler);
            // The constructor logs an event under the view's own name, so every new view starts
            // dirty and is refreshed once it becomes visible.
            LogModelEvent(new ViewModelEvent("ModelUpdate", Name));
        }

        /// <summary>
        /// Embedded view initializes its control hierarchy here.
        /// </summary>
        protected internal virtual void InitializeForWorkspace()
        {
        }

        private void _childControls_ListChanged(object sender, EventArgs args)
        {
            // Each handler is removed and then added again, so a control already in the list keeps
            // exactly one GotFocus subscription after each list change.
            foreach (Toolkit.Control control in _childControls)
            {
                // Always remove first then add, this should avoid exception result from
                // attempting to add an event handler when such handler already exists.
                control.GotFocus -= new Toolkit.EventDelegate(_control_GotFocus);
                control.GotFocus += new Toolkit.EventDelegate(_control_GotFocus);
            }
        }
        #endregion

        /// <summary>
        /// Internal property for meta data.
        /// </summary>
        internal ViewMetaData MetaData
        {
            get
            {
                if (_metaData == null)
                {
                    _metaData = new ViewMetaData(GetType());
                }

                return _metaData;
            }
            set
            {
                _metaData = value;
            }
        }

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        /// <value>Returns name of the View.</value>
        [Published]
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Fires when view's tab text changed.
        /// </summary>
        public event Toolkit.EventDelegate TabTextChanged;

        /// <summary>
        /// For internal use only.
        /// </summary>
#pragma warning disable 109
        [Obsolete("Use of this event is for for MELMEDEX Internal only")]
#pragma warning restore 109
        public event Toolkit.EventDelegate ViewClosed;

        /// <summary>
        /// The tab text for this view
        /// </summary>
        [Published]
        public virtual string TabText
        {
            get
            {
                // Tab text is built from the stored text and the model's label. For example, with
                // no stored text, a default of "Mesh" and a label of "Design1", the tab shows
                // "Mesh Design1". With no appendix and no stored text, it shows NoData.
                var text = _tabText;
                var appendix = TabTextAppendix;
                if (!string.IsNullOrEmpty(appendix))
                {
                    // if _tabText is empty, use default tab text as header
                    if (string.IsNullOrEmpty(text) || text == NoData)
                    {
                        text = this.DefaultTabText;
                    }

                    if (string.IsNullOrEmpty(text))
                    {
                        text = appendix;
                    }
                    else
                    {
                        text = string.Format("{0} {1}", text, appendix);
                    }
                }
                else if (string.IsNullOrEmpty(_tabText))
                {
                    text = View.NoData;
                }

                return text;
            }
            set
            {
                // An unchanged value does not raise TabTextChanged.
                if (_tabText == value)
                {
                    return;
                }

                _tabText = value;
                OnTabTextModified();
            }
        }

        /// <summary>
        /// Default tab text of this view.
        /// </summary>
        [Published]
        protected virtual string DefaultTabText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The tab text appendix of this view
        /// </summary>
        protected virtual string TabTextAppendix
        {
            get
            {
                if (this.Model == null)
                {
                    return string.Empty;
                }

                var text = this.Model.Label;
                // A model whose label is the placeholder text adds nothing to the tab title.
                if (text == View.NoData)
                {
                    return string.Empty;
                }

                return text;
            }
        }

        /// <summary>
        /// The View menu text for this view.
        /// </summary>
        [Published]
        public virtual string ViewMenuText
        {
            get
            {
                // Every "View" anywhere in the name is removed, not just a trailing one. For
                // example, "MeshView" becomes "Mesh".
                return Name.Replace("View", "").Trim();
            }
        }

        /// <summary>
        /// The Model is out of sync with the GUI.
        /// </summary>
        internal virtual bool ModelDirty
        {
            get
            {
                // With no active model, the view never reports its model as dirty.
                return Model != null && Model.Dirty;
            }

            set
            {
                if (Model != null)
                {
                    Model.Dirty = value;
                }

                // Setting the model dirty also marks the view dirty, but clearing it leaves the
                // view's own flag as it was.
                if (value)
                {
                    Dirty = value;
                }
            }
        }

        /// <summary>
        /// Gets the selection manager.
        /// </summary>
        internal GenericUISelectionManager SelectionManager
        {
            get
            {
                return _genericSelection;
            }
        }

        /// <summary>
        /// Gets or sets the control in this view.
        /// </summary>
        public Toolkit.Control Control
        {
            get { return _control; }
            set
            {
                if (_control != null)
                {
                    // The handler is removed from the old control before the new one is stored, so
                    // a replaced control can no longer report focus to this view.
                    _control.GotFocus -= new Toolkit.EventDelegate(_control_GotFocus);
                }

                _control = value;

                if (_control != null)
                {
                    _control.GotFocus += new Toolkit.EventDelegate(_control_GotFocus);
                }
            }
        }

        /// <summary>
        /// Gets whether this view prefers to have a doc window
        /// </summary>
        internal float Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }

        internal ViewHostAutoSizeMode AutoSizeMode
        {
            get
            {
                return this.MetaData.AutoSizeMode;
            }
            set
            {
                this.MetaData.AutoSizeMode = value;
            }
        }

        /// <summary>
        /// Called after refreshing to see if a resize of the host
        /// (floated or docked) is needed.
        /// Only called when view uses AdjustSizeAccordingToContent
        /// </summary>
        /// <returns>True to indicate an host resize is needed</returns>
        protected virtual bool NeedReAutoSizeAfterRefresh()
        {
            return false;
        }

        /// <summary>
        /// List of controls in the view.
        /// </summary>
        public Toolkit.ControlList ChildControls
        {
            get { return _childControls; }
        }

        /// <summary>
        /// Allows derived classes to control whether this view will send out the BeforeChange / AfterChange
        /// events or be ignored by everyone who is listening to these events.
        /// 
        /// This allows behavior such as editing different cells of the message view without clearing the
        /// selection.
        /// </summary>
        protected internal virtual bool EnableSelectionEvent
        {
            get { return true; }
        }

        #region Selection State
        // Used by a derived class to get the selection of a select type.
        [Published]
        public UISelection<T> GetSelection<T>()
        {
            return new UISelection<T>(this);
        }

        internal DiscreteUISelection<T> GetDiscreteSelection<T>()
        {
            return _typedSelection.GetSelection<T>(this) as DiscreteUISelection<T>;
        }

        /// <summary>
        /// Provides a boundary to the selection manager so that any event notification is 
        /// fired at the end of the transaction. Lock/Unlock pattern.
        /// </summary>
        public SelectionTransaction SelectionChangeTransaction
        {
            get { return new SelectionTransaction(this); }
        }

        /// <summary>
        /// Provides a boundary to the selection manager so that any event notification is 
        /// fired at the end of the transaction. Lock/Unlock pattern.
        /// Event is not trigger if used for scope
        /// </summary>
        public SelectionTransaction SelectionChangeNoEventScope
        {
            get { return new SelectionTransaction(this, false); }
        }

        /// <summary>
        /// Start transaction for selection changes.
        /// </summary>
        internal void BeginSelectionChangeInternal()
        {
            // Only the outermost Begin opens the selection manager's batch. Nested transactions
            // just raise the count, so listeners hear about the change once.
            if (_inSelectionChange == 0)
            {
                _genericSelection.BeginSetSelection();
            }

            ++_inSelectionChange;
        }

        internal void EndSelectionChangeInternal(bool fireEvent = true)
        {
            // Begin and End must come in pairs. An extra End drives the count below zero, after
            // which no later transaction ever reaches zero to close its batch or fire.
            --_inSelectionChange;
            if (_inSelectionChange == 0)
            {
                _genericSelection.EndSetSelection();
                // The event fires only when the outermost scope asks for it and the batch produced
                // a real change. With nested scopes, only the outermost scope's fireEvent flag is
                // looked at, so inner flags are ignored.
                if (fireEvent && _genericSelection.HasChange &&
                    _genericSelection.Change != UISelectionChange.None)
                {
                    FireSelectionEvent(CreateSelectionEvent());
                }
                else
                {
                    // This branch is also reached when there was no change at all. The warning
                    // method checks that case again itself, and it is compiled away outside DEBUG
                    // builds.
                    WarnUnfiredSelectionChange();
                }
            }
        }

        [Conditional("DEBUG")]
        private void WarnUnfiredSelectionChange()
        {
            if (_genericSelection.HasChange &&
                _genericSelection.Change != UISelectionChange.None)
            {
                Console.WriteLine(string.Format("{0} has selection change, but choose to not fire events.", Name));
            }
        }

        /// <summary>
        /// Fires the selection event.
        /// </summary>
        /// <param name="eventInfo">Event data.</param>
        protected internal virtual void FireSelectionEvent(UISelectionEvent eventInfo)
        {
            if (this.EnableSelectionEvent)
            {
                UISelectionEvent.Fire(eventInfo);
            }
        }

        /// <summary>
        /// Pack user selection into UISelectionEvent structure. Derived classes
        /// that want to extend the selection event data should override this method
        /// and add it in the event's UserData property.
        /// </summary>
        /// <returns>UISelectioniEvent</returns>
        [Published(SupportLevel.Limited)]
        protected virtual UISelectionEvent CreateSelectionEvent()
        {
            return new UISelectionEvent(this);
        }

        /// <summary>
        /// Sets the current selection collection.
        /// <example>
        /// When a polyline(s) get selected, we can do:
        /// <code>
        /// View.SetSelection<![CDATA[<Polyline>]]>(polylineArray)
        /// </code>
        /// To check whether polyline is selected, do:
        /// <code>
        /// var result = View.GetSelection<![CDATA[<Polyline>]]>()
        /// </code>
        /// The <c>result</c> is a collection of polylines already.
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to select, specify null to clear all.</param>
        public void SetSelection<T>(IEnumerable<T> items)
        {
            DoSetSelection(items);
        }

        /// <summary>
        /// Appends specific item to selection.
        /// <example>
        /// See example in <c>this.SetSelection{Polyline}(Polyline[])</c>
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="item">Item to select.</param>
        public void AddSelection<T>(T item)
        {
            AddSelection(item, true);
        }

        /// <summary>
        /// Appends collection of items to selection.
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to select.</param>
        public void AddSelectionRange<T>(IEnumerable<T> items)
        {
            AddSelectionRange(items, true);
        }

        /// <summary>
        /// Appends specific item to selection.
        /// <example>
        /// See example in <c>this.SetSelection{Polyline}(Polyline[])</c>
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="item">Item to select.</param>
        /// <param name="fireEvent">Whether to dispatch this changed event.</param>
        public void AddSelection<T>(T item, bool fireEvent)
        {
            DoAddSelection(new[] { item }, fireEvent);
        }

        /// <summary>
        /// Appends collection of items to selection.
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to select.</param>
        /// <param name="fireEvent">Whether to dispatch this changed event.</param>
        public void AddSelectionRange<T>(IEnumerable<T> items, bool fireEvent)
        {
            DoAddSelection(items, fireEvent);
        }

        /// <summary>
        /// Removes specific item from selection.
        /// <example>
        /// See example in <c>this.SetSelection{Polyline}(Polyline[])</c>
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="item">Item to remove.</param>
        public void RemoveSelection<T>(T item)
        {
            RemoveSelection(item, true);
        }

        /// <summary>
        /// Removes collection of items from selection.
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to remove.</param>
        public void RemoveSelectionRange<T>(IEnumerable<T> items)
        {
            RemoveSelectionRange(items, true);
        }

        /// <summary>
        /// Removes specific item from selection.
        /// <example>
        /// See example in <c>this.SetSelection{Polyline}(Polyline[])</c>
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="item">Item to remove.</param>
        /// <param name="fireEvent">Whether to dispatch this changed event.</param>
        public void RemoveSelection<T>(T item, bool fireEvent)
        {
            RemoveSelectionRange(new[] { item }, fireEvent);
        }

        /// <summary>
        /// Removes collection of items from selection.
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to remove.</param>
        /// <param name="fireEvent">Whether to dispatch this changed event.</param>
        public void RemoveSelectionRange<T>(IEnumerable<T> items, bool fireEvent)
        {
            DoRemoveSelection(items, fireEvent);
        }

        /// <summary>
        /// Clear any items of specific type from selection.
        /// <example>
        /// When a solution is deleted, we can do:
        /// <code>
        /// View.Clear{Solution}();
        /// </code>
        /// or
        /// <code>
        /// View.Clear{GeometryProperty}();
        /// </code>
        /// to clear whole the geometry selection.
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        public void ClearSelection<T>()
        {
            ClearSelection<T>(true);
        }

        /// <summary>
        /// Clear any items of specific type from selection.
        /// <example>
        /// When a solution is deleted, we can do:
        /// <code>
        /// View.Clear{Solution}();
        /// </code>
        /// or
        /// <code>
        /// View.Clear{GeometryProperty}();
        /// </code>
        /// to clear whole the geometry selection.
        /// </example>
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        /// <param name="fireEvent">Whether to dispatch this changed event.</param>
        public void ClearSelection<T>(bool fireEvent)
        {
            DoRemoveSelection<T>(fireEvent);
        }

        #endregion

        #region Refreshing State

        /// <summary>
        /// Gets whether we're within the ExecuteRefresh method. This
        /// allows the derived class to decide when to wait for blocking
        /// events in ExecuteRefresh from a clear operation.
        /// </summary>
        protected internal virtual bool DuringRefresh
        {
            get { return _duringRefresh; }
            set
            {
                if (_duringRefresh != value)
                {
                    _duringRefresh = value;
                }
            }
        }

        protected virtual void BeforeRefresh()
        {
            DuringRefresh = true;
        }

        protected virtual void LockControlForRefresh()
        {
        }

        protected virtual void ReleaseControlForRefresh()
        {
        }

        protected virtual void AfterRefresh()
        {
            // The model shown is recorded before the refresh flag is cleared. SaveUIState and
            // UnhookViewModel rely on this record.
            LastRefreshedModel = Model;
            DuringRefresh = false;
        }

        [Published]
        public virtual void Refresh()
        {
        }
        #endregion

        [Published]
        public T GetSingleUISelection<T>() where T : class
        {
            var sel = GetSelection<T>();
            // Returns null for an empty selection and for a selection of more than one item alike.
            if (sel.Count != 1)
            {
                return null;
            }

            return sel[0];
        }

        /// <summary>
        /// Gets the active project.
        /// </summary>
        [Published]
        public Core.DataModel.ProjectSystem.IReadDataModel Project
        {
            get { return UIManager.Instance.Kernel.Project; }
        }

        /// <summary>
        /// Parent that contains this view.
        /// </summary>
        [Published]
        public Workspaces.Workspace Workspace
        {
            get { return _workspace; }
            internal set { _workspace = value; }
        }

        /// <summary>
        /// Gets if the view is out of sync with the model.
        /// </summary>
        [Published]
        public virtual bool Dirty
        {
            get
            {
                return _dirty;
            }

            set
            {
                _dirty = value;
                // A refresh is requested from the UI manager only when running interactively.
                // Clearing the flag never cancels a refresh already requested.
                if (value && UIManager.IsRunningInteractively)
                {
                    UIManager.Instance.NeedRefresh = true;
                }
            }
        }

        /// <summary>
        /// Gets if the view is visible to the user.
        /// </summary>
        public virtual bool Visible
        {
            get { return Workspace != null && Workspace.IsViewVisible(Name); }
        }

        public event EventHandler BusyStateChanged;

        /// <summary>
        /// Show context menu associated with view. To pass context menu source to view,
        /// use overridden function ShowContextMenu(object,Control,Point).
        /// </summary>
        /// <param name="sendingControl">Control sending the context menu request.</param>
        public void ShowContextMenu(Toolkit.Control sendingcontrol)
        {
            UIManager.Instance.ContextMenuManager.Show(sendingcontrol, this);
        }

        /// <summary>
        /// Show context menu associated with view. To specify another context menu (rather
        /// than retrieving by view name), use overridden function below.
        /// </summary>
        /// <param name="source">Source of context menu request.</param>
        /// <param name="sendingControl">Control sending the context menu request.</param>
        /// <param name="pt">Location of context menu request.</param>
        public void ShowContextMenu(object source, Toolkit.Control sendingControl, Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            UIManager.Instance.ContextMenuManager.Show(source, sendingControl, this, pt);
        }

        /// <summary>
        /// Show context menu associated with specific context menu name.
        /// </summary>
        /// <param name="contextMenu">Name of context menu.</param>
        /// <param name="source">Source of context menu request.</param>
        /// <param name="sendingControl">Control sending the context menu request.</param>
        /// <param name="pt">Location of context menu request.</param>
        public void ShowContextMenu(string contextMenu, object source, Toolkit.Control sendingControl, Melmedex.UI.Toolkit.Drawing.Point pt)
        {
            UIManager.Instance.ContextMenuManager.Show(contextMenu, source, sendingControl, this, pt);
        }

        /// <summary>
        /// Invokes a GUI operation by its type.
        /// <example>
        /// To rotate, we can do:
        /// <code>
        /// View.InvokeOperation{myApp.RotateOperation}();
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="type">Operation type.</param>
        public void InvokeOperation(Type type)
        {
            UIManager.Instance.InvokeOperation(type, this, null);
        }

        public void InvokeOperation(Type type, GuiOperationArgs args)
        {
            UIManager.Instance.InvokeOperation(type, this, args);
        }

        /// <summary>
        /// Invokes a GUI operation by its name, with callback to executing function.
        /// <example>
        /// To rotate, we can do:
        /// <code>
        /// View.InvokeOperation("DataExportFile", CallSomeFunction);
        /// </code>
        /// or
        /// <code>
        /// View.InvokeOperation("DataExportFile", delegate {
        ///   MyViewObject.SomeFunction("AdditionalArgument");
        /// });
        /// </code>
        /// This invokes the operation named "DataExportFile", which is how the
        /// operation is primarily determined in the GUI. This is equivalent
        /// to what performs when the user presses 'File > Export'.
        /// </example>
        /// </summary>
        /// <param name="pseudoname">Name of operation to invoke.</param>
        /// <param name="callback">Callback to execute operation.</param>
        public void InvokeOperation(string pseudoname, OperationDelegate callback)
        {
            InvokeOperation(pseudoname, callback, true);
        }

        protected internal void InvokeOperation(string pseudoname, OperationDelegate callback, bool coreTransaction)
        {
            if (coreTransaction)
            {
                // A core transaction goes through InvokeOperation. Otherwise InvokeUIOperation
                // runs the callback as a UI-only operation.
                UIManager.Instance.InvokeOperation(pseudoname, callback, false);
            }
            else
            {
                UIManager.Instance.InvokeUIOperation(pseudoname, callback, false);
            }
        }

        [Published]
        public Dictionary<object, List<Coordinate>> CoordinateMap
        {
            get { return _coordinateMap; }
        }

        /// <summary>
        /// Pass on operation to UI Selection manager.
        /// </summary>
        /// <typeparam name="T">Selection type</typeparam>
        /// <param name="items">Collection of items to select.</param>
        protected virtual void DoSetSelection<T>(IEnumerable<T> items)
        {
            // Inside an open transaction the change joins the current batch, and the outermost
            // scope decides whether to fire. Outside one, a transaction is opened just for this
            // call so the change is announced immediately.
            if (_inSelectionChange > 0)
            {
                _genericSelection.SetSelection(items);
            }
            else
            {
                // SetSelection always opens a firing scope when none is open, because it has no
                // fireEvent option.
                using (SelectionChangeTransaction)
                {
                    _genericSelection.SetSelection(items);
                }
            }
        }

        /// <summary>
        /// Hook method that invokes <c>this.SelectionManager.AddSelection(T[])</c>.
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to select.</param>
        /// <param name="fireEvent">Fire selection change event.</param>
        protected virtual void DoAddSelection<T>(IEnumerable<T> items, bool fireEvent)
        {
            if (_inSelectionChange > 0)
            {
                _genericSelection.AddSelection(items);
            }
            else
            {
                // With fireEvent false and no open transaction, the selection manager is changed
                // with no Begin/End around it, so no selection event is raised for this change.
                if (fireEvent)
                {
                    using (SelectionChangeTransaction)
                    {
                        _genericSelection.AddSelection(items);
                    }
                }
                else
                {
                    _genericSelection.AddSelection(items);
                }
            }
        }

        /// <summary>
        /// Hook method that invokes <c>this.SelectionManager.RemoveSelection(T[])</c>.
        /// </summary>
        /// <typeparam name="T">Type of selection.</typeparam>
        /// <param name="items">Collection of items to remove.</param>
        /// <param name="fireEvent">Fire selection change event.</param>
        protected virtual void DoRemoveSelection<T>(IEnumerable<T> items, bool fireEvent)
        {
            if (_inSelectionChange > 0)
            {
                _genericSelection.RemoveSelection(items);
            }
            else
            {
                if (fireEvent)
                {
                    using (SelectionChangeTransaction)
                    {
                        _genericSelection.RemoveSelection(items);
                    }
                }
                else
                {
                    _genericSelection.RemoveSelection(items);
                }
            }
        }

        protected virtual void DoRemoveSelection<T>(bool fireEvent)
        {
            if (_inSelectionChange > 0)
            {
                _genericSelection.RemoveAll<T>();
            }
            else
            {
                if (fireEvent)
                {
                    using (SelectionChangeTransaction)
                    {
                        _genericSelection.RemoveAll<T>();
                    }
                }
                else
                {
                    _genericSelection.RemoveAll<T>();
                }
            }
        }
        
        /// <summary>
        /// Hook method that invokes <c>this.SelectionManager.Clear()</c>.
        /// </summary>
        [Published(SupportLevel.Limited)]
        protected internal virtual void ClearSelection()
        {
            DoClearSelection(true);
        }

        /// <summary>
        /// Hook method that invokes clear indirectly.
        /// </summary>
        /// <param name="fireEvent">Fire selection change event.</param>
        [Published(SupportLevel.Limited)]
        protected virtual void DoClearSelection(bool fireEvent)
        {
            if (_inSelectionChange > 0)
            {
                _genericSelection.Clear();
            }
            else
            {
                if (fireEvent)
                {
                    using (SelectionChangeTransaction)
                    {
                        _genericSelection.Clear();
                    }
                }
                else
                {
                    _genericSelection.Clear();
                }
            }
        }

        /// <summary>
        /// Reissues a SelectionChanging event to the outside.
        /// The views having the follow selection problem after a Document switch:
        /// Radiation Boundary, Match Boundary, Periodic Boundary, Field Overlays.
        /// This method allows them to do a refresh.
        /// </summary>
        [Published(SupportLevel.Limited)]
        protected virtual void RefireSelectionEvent()
        {
        }

        #region Open/Close State
        internal void OnTabTextModified()
        {
            if (TabTextChanged != null)
            {
                TabTextChanged(this, new Toolkit.EventArgs());
            }
        }

        /// <summary>
        /// A refresh runs only when the workspace is enabled, the view is dirty and the view is
        /// visible. A view that is skipped stays dirty and is refreshed when those conditions hold
        /// again.
        /// </summary>
        internal void RefreshInternal()
        {
            // Workspace is not checked for null here, and Dispose sets it to null.
            if (!Workspace.Enabled)
            {
                return;
            }

            if (!this.Dirty)
            {
                return;
            }

            if (!Visible)
            {
                return;
            }

            // Dirty is cleared before refreshing, so an event logged during Refresh marks the view
            // dirty again for the next pass instead of being lost.
            Dirty = false;
            if (IsDisposed)
            {
                return;
            }

            try
            {
                Refresh();
                OnTabTextModified();
                // need resize host(floated or docked) appropriately if needed
                this.ResizeHostAfterRefresh();

                // broadcast view refreshed event
                UIManager.Instance.EventManager.Publish(new ViewRefreshedEvent(this), true);
            }
            catch (Exception e)
            {
                // After a failure, AfterRefresh records the current model as refreshed and clears
                // DuringRefresh. The error is published as an event and not thrown, so one failing
                // pane does not stop the other panes from refreshing.
                AfterRefresh();

                Core.Events.EventManager.FrameworkInstance.PublishAndWait(
                    Core.Messaging.MessageExtractor.GetEventForException(e, Core.Locale.Message.Format("Unexpected error while refreshing pane {0}", Name)));
                // Continue making progess - do not raise the exception to the caller.
            }
        }

        /// <summary>
        /// Take action to change size of the floated host if needed and possible.
        /// </summary>
        private void ResizeHostAfterRefresh()
        {
            // The host resizes itself only in InFloatingPane mode. Every other mode, known or not,
            // returns without changing anything.
            switch (this.AutoSizeMode)
            {
                case ViewHostAutoSizeMode.None:
                case ViewHostAutoSizeMode.InDockedPane:
                case ViewHostAutoSizeMode.Always:
                default:
                    return;
                case ViewHostAutoSizeMode.InFloatingPane:
                    // get pane which contains this view
                    Toolkit.WindowManager.Pane pane = this._workspace.GetPane(this);
                    if (pane != null)
                    {
                        if (pane.ActiveState is Toolkit.WindowManager.FloatingPaneState)
                        {
                            // A floating window the user has resized keeps its size, unless the
                            // view asks for a new automatic size after this refresh.
                            if (!pane.FloatedState.SizeCustomized || this.NeedReAutoSizeAfterRefresh())
                            {
                                // Only set floated window size if user did not resize it explicitly,
                                // or the view demands a change in floating window size at the end of a refresh.
                                pane.FloatedState.AutoSize();
                            }
                        }
                    }

                    return;
            }
        }

        /// <summary>
        /// Return true if the view's pane (or for an embedded view, its host's pane) is part of the
        /// current layout.
        /// 
        /// Note that the view pane may not be the same as the pane of the host. For example in HFSS, the
        /// MeshView is embedded under the Perspective View. To decide whether to refresh, _workspace.GetPane 
        /// for the mesh view will result in nothing because the meshview is not the host.  _workspace.GetPane()
        /// does not work on embedded views, only the host.
        /// 
        /// Hence we have to check whether the host is in the active layout.  
        /// 
        /// BTW, we do not check InCurrentLayout recursively because the host may be either in the current 
        /// layout or not, and if it is not, we do not refresh the embedded view because the host is not 
        /// visible at all to the user.
        /// </summary>
        protected internal virtual bool InCurrentLayout
        {
            get
            {
                View theView = this;
                // The chain of embedded views is followed up to the outermost host, because the
                // workspace looks up panes only for host views. The walk stops at the first
                // embedded view that has no host.
                while (theView is IEmbeddedView)
                {
                    if ((theView as IEmbeddedView).Host == null)
                    {
                        break;
                    }

                    theView = (theView as IEmbeddedView).Host;
                }

                Toolkit.WindowManager.Pane viewPane = Workspace.GetPane(theView);
                if (viewPane != null)
                {
                    if (Workspace.FrameWindow.WindowManager.ActiveLayout.HasPane(viewPane))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Dispatched when a control has focus.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="args">Event data.</param>
        internal virtual void _control_GotFocus(object sender, Toolkit.EventArgs args)
        {
            // Focus is passed to the workspace only for a view that is visible and whose pane is
            // in the active layout.
            if (_workspace != null && Visible && InCurrentLayout)
            {
                Toolkit.WindowManager.Pane pane = _workspace.GetPane(this);
                if (pane != null)
                {
                    // When the pane exists but the focused control is not its activated control,
                    // or the pane refuses focus, the workspace is not told. When there is no pane,
                    // the workspace is told anyway.
                    if (!pane.IsActivatedControl(Control) ||
                        !pane.AcceptFocus)
                    {
                        return;
                    }
                }

                _workspace.ViewControlFocussed(this);
            }
        }

        /// <summary>
        /// Hook between when new document is about to be created and
        /// replace the current document.
        /// </summary>
        [Published(SupportLevel.Limited)]
        protected internal virtual void OnProjectAboutToReplaceCore()
        {
            // nothing to do here for the base View class.
        }

        public void OnProjectAboutToReplace()
        {
            this.OnProjectAboutToReplaceCore();
        }

        /// <summary>
        /// Called when about to shutdown, intentionally executed before UIManager.ShutDown
        /// for good release (avoid using finalizer thread).
        /// </summary>
        [Published(SupportLevel.Limited)]
        protected internal virtual void AboutToShutDown()
        {
            // hook model event listener not to fire any message cause of the UIManager
            // about to shut down.
            _modelEventHandler = null;
        }

        /// <summary>
        /// Called when visibility in the active layout of this view has changed.
        /// Used to raise the OnClosed event if needed.
        /// </summary>
        /// <param name="visible">Indicate whether visible.</param>
        [Published]
        protected internal virtual void OnVisibilityChange(bool visible)
        {
            // Only a change to hidden raises ViewClosed. Becoming visible raises nothing.
            if (!visible)
            {
                OnViewClosed();
            }
        }

        /// <summary>
        /// Called when a view is closed in the active layout.
        /// Raises the public ViewClosed event.
        /// </summary>
        protected void OnViewClosed()
        {
            if (ViewClosed != null)
            {
                ViewClosed(this, new Toolkit.EventArgs());
            }
        }

        /// <summary>
        /// Method executed when view is entering/leaving busy state.
        /// </summary>
        [Published(SupportLevel.Limited)]
        protected internal virtual void OnBusyChange()
        {
            // Busy changes are not announced once the view counts as disposed.
            if (BusyStateChanged != null && !IsDisposed)
            {
                BusyStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Hooks the method along with pseudoname operation executed.
        /// </summary>
        /// <param name="pseudoname"></param>
        [Published(SupportLevel.Limited)]
        protected internal virtual void AboutToInvokeOperation(string pseudoname)
        {
        }

        /// <summary>
        /// Check whether project is busy which generally occurred when executing GUI operation.
        /// </summary>
        public bool IsBusy
        {
            get { return UIManager.Instance.IsBusy; }
        }

        #endregion

        #region Load/Save State

        /// <summary>
        /// Initialize the state of the view from the registkey.
        /// </summary>
        /// <param name="viewKey">View key to restore the state from</param>
        [Published]
        protected internal virtual void InitFromRegistry(Melmedex.Utilities.Registry.RegistryKey viewKey)
        {
            if (Model != null)
            {
                // Restoring goes only to the active model, and viewKey is not passed on.
                Model.InitFromRegistry(this);
            }
        }
        
        /// <summary>
        /// Saved the state of the view into the registry key. This will call ui state saving function
        /// since they eventually both saved into same registry key.
        /// </summary>
        /// <param name="viewKey">View key to save the state into</param>
        [Published]
        protected internal virtual void SaveToRegistry(Melmedex.Utilities.Registry.RegistryKey viewKey)
        {
            // This also saves the live UI state of the last refreshed model, and viewKey is not
            // used.
            SaveUIState(true);
        }
        #endregion

        #region Clipboard operations

        /// <summary>
        /// A view is by default the target of a clipboardoperation.
        /// This can be overridden if a view wants to delegate a clipboard
        /// operation to a different object (such as a table).
        /// </summary>
        /// <returns>Object</returns>
        protected virtual object GetClipboardOperationTarget()
        {
            return this;
        }

        protected internal virtual ClipboardOption GetCopyOption(object source, out string text)
        {
            ClipboardOperationArgs args = new ClipboardOperationArgs(this, source, null, GetClipboardOperationTarget(), false);

            if (Model != null)
            {
                Model.GetCopyOption(args);
            }

            text = args.Text;
            return args.AllowedOperation;
        }

        protected internal virtual ClipboardOption GetCutOption(object source, out string text)
        {
            return GetCopyOption(source, out text);
        }

        protected internal virtual ClipboardOption GetPasteOption(object source, out string text)
        {
            Toolkit.DataObject dataObj;
            try
            {
                // Reading the clipboard can fail while another process holds it. In that case
                // paste is reported as disabled instead of throwing.
                dataObj = Toolkit.Clipboard.GetDataObject();
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                LogService.Debug("TableCellPasteOperation.GuiItemCallback: Failed to query clipboard: {0}", ex.Message);
                text = null;
                return ClipboardOption.Disabled;
            }

            ClipboardOperationArgs args = new ClipboardOperationArgs(this, source, dataObj, GetClipboardOperationTarget(), false);

            if (Model != null)
            {
                Model.GetPasteOption(args);
            }

            text = args.Text;
            return args.AllowedOperation;
        }

        protected internal virtual bool OnCopy(object source, Toolkit.DataObject dataObj, bool isCut)
        {
            string text;
            var option = GetCopyOption(source, out text);
            // Each branch returns true, so the copy counts as handled even when nothing was copied
            // or there is no model.
            switch (option)
            {
                case ClipboardOption.NotSupported:
                case ClipboardOption.Disabled:
                    // Clipboard operation handled, though nothing was copied.
                    return true;
                case ClipboardOption.DefaultFormat:
                    CopyDefaultContents(dataObj, isCut);
                    break;
                case ClipboardOption.UserDefinedOnly:
                    if (Model != null)
                    {
                        ClipboardOperationArgs args = new ClipboardOperationArgs(this, source, dataObj, GetClipboardOperationTarget(), false);
                        Model.CopyToClipboard(args);
                    }

                    break;
                case ClipboardOption.UserDefinedAndDefault:
                    if (Model != null)
                    {
                        ClipboardOperationArgs args = new ClipboardOperationArgs(this, source, dataObj, GetClipboardOperationTarget(), false);
                        Model.CopyToClipboard(args);
                    }

                    // The default contents are added only when the model put no text on the data
                    // object.
                    if (!dataObj.ContainsText())
                    {
                        CopyDefaultContents(dataObj, isCut);
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Override this method to offer a default copy for supporting drag&drop in view
        /// </summary>
        /// <param name="dataObj"></param>
        protected internal virtual bool CopyDefaultContents(Toolkit.DataObject dataObj, bool isCut)
        {
            return false;
        }

        protected internal virtual bool OnPaste(object source, Toolkit.DataObject dataObj)
        {
            string text;
            var option = GetPasteOption(source, out text);
            switch (option)
            {
                case ClipboardOption.NotSupported:
                case ClipboardOption.Disabled:
                    // Clipboard operation handled, though nothing was copied.
                    return true;
                case ClipboardOption.DefaultFormat:
                case ClipboardOption.UserDefinedOnly:
                case ClipboardOption.UserDefinedAndDefault:
                    // Every supported option goes to the model. With no model, paste returns
                    // false, meaning it was not handled.
                    if (Model != null)
                    {
                        ClipboardOperationArgs args = new ClipboardOperationArgs(this, source, dataObj, GetClipboardOperationTarget(), false);
                        return Model.PasteFromClipboard(args);
                    }
                    break;
            }
            return false;
        }
        #endregion

        #region Disposable

        /// <summary>
        /// Is this object disposed, explicitly or by the Finalize
        /// </summary>
        public bool IsDisposed
        {
            // The view also counts as disposed when its main control was disposed elsewhere, even
            // if Dispose was never called on the view.
            get 
            {
                // Consider 'disposed' as 'true' if we've explicitly disposed, or if the control became
                // disposed unexpectedly - according to the core's model, the control Control must be
                // disposed or else we can't get rid of it.
                return _isDisposed || (this.Control != null && this.Control.IsDisposed);
            }
        }

        /// <summary>
        /// Disposal of managed resources and calls the virtual
        /// disposal method.
        /// </summary>
        public virtual void Dispose()
        {
            // A second call returns early. Once the main control is disposed, this method does
            // nothing, so the child controls are then not disposed here.
            if (this.IsDisposed)
            {
                return;
            }

            foreach (var control in _childControls)
            {
                // The main control is skipped here because it may also be in the child list. It is
                // disposed once, after the list has been cleared.
                if (control != null && control != _control && !control.IsDisposed)
                {
                    control.Dispose();
                }
            }

            _childControls.Clear();

            if (this._control != null && !this._control.IsDisposed)
            {
                this._control.Dispose();
                // _control is set to null only when this method disposed it. A control that was
                // already disposed is kept referenced.
                this._control = null;
            }

            this._workspace = null;
            _isDisposed = true;
        }

        #endregion

        #region UI State

        /// <summary>
        /// Gets or sets teh current active model. In case of data-driven single-document uis, this
        /// is the (only) current model. In case of multi-document uis, this is the active model.
        ///
        /// Use of this property is meant for very simple view implementations such as forms-based
        /// views exposing a single model.
        /// </summary>
        [Published(SupportLevel.Limited)]
        public virtual ViewModel Model
        {
            // The model at index 0 is the active one. An empty list gives null.
            get
            {
                if (_models.Count > 0)
                {
                    return _models[0];
                }

                return null;
            }
            set
            {
                // Assigning null does nothing. A model can only be removed through
                // UnhookViewModel.
                HookViewModel(value);
            }
        }

        /// <summary>
        /// Gets or sets the model shown by the last refresh.
        /// </summary>
        protected ViewModel LastRefreshedModel
        {
            get { return _lastRefreshedModel; }
            set { _lastRefreshedModel = value; }
        }

        /// <summary>
        /// Hook model with UI's eventing model.
        /// </summary>
        /// <param name="model">The model to (un)hook.</param>
        [Published(SupportLevel.Limited)]
        protected virtual void HookViewModel(ViewModel model)
        {
            if (model == null)
            {
                return;
            }

            // The active model is always at index 0. Hooking the model that is already first does
            // nothing: no state is saved and no second handler is added.
            int index = _models.IndexOf(model);
            if (index == 0)
            {
                return;
            }

            // A model already in the list is moved to the front rather than added twice.
            if (index > 0)
            {
                _models.RemoveAt(index);
            }

            // UI state is saved for the model shown by the last refresh, before the new model
            // takes the front slot.
            SaveUIState(false);

            _models.Insert(0, model);
            model.OnActivated(this, true);

            // reset activation state
            if (_models.Count > 1)
            {
                // The model that was active before, now at index 1, is told it has been
                // deactivated.
                _models[1].OnDeactivated(this, false);
            }

            // hook up model's event handler; remove first so a model moved to the front keeps
            // exactly one subscription
            model.ViewModelEventListener -= _modelEventHandler;
            model.ViewModelEventListener += _modelEventHandler;

            LogModelEvent(new ViewModelEvent(ViewModelEvent.UPDATE, Name));
        }

        /// <summary>
        /// Unhook model with UI's eventing model.
        /// </summary>
        /// <param name="model">The model to (un)hook.</param>
        [Published(SupportLevel.Limited)]
        public virtual void UnhookViewModel(ViewModel model)
        {
            if ((model == null) || (!_models.Contains(model)))
            {
                return;
            }

            int index = _models.IndexOf(model);
            // State is saved and the selection cleared when removing the active model or the model
            // currently on screen, so no selection is left pointing at that model's data.
            if (index == 0 || model == _lastRefreshedModel)
            {
                SaveUIState(true);
                DoClearSelection(true);
            }

            _models.Remove(model);
            model.ViewModelEventListener -= _modelEventHandler;
            model.OnDeactivated(this, true);
            // The model that moves into the front slot becomes active only when the active model
            // was the one removed.
            if (index == 0 && _models.Count > 0)
            {
                _models[0].OnActivated(this, false);
            }

            // A view update is logged only when the active model changed, and it marks this view
            // dirty.
            if (index == 0)
            {
                LogModelEvent(new ViewModelEvent(ViewModelEvent.UPDATE, Name));
            }
        }

        /// <summary>
        /// Saves the state of the UI.
        /// </summary>
        /// <param name="saveToRegistry"></param>
        [Published(SupportLevel.Limited)]
        protected internal virtual void SaveUIState(bool saveToRegistry)
        {
            // Only the model shown by the last refresh gets its live UI status saved. The other
            // models only write their registry state, and only when saveToRegistry is set.
            if (_lastRefreshedModel != null)
            {
                _lastRefreshedModel.SaveUIStatus(this, GetAdditionalUIStateArgument());

                if (saveToRegistry)
                {
                    _lastRefreshedModel.SaveToRegistry(this);
                }
            }

            if (saveToRegistry)
            {
                foreach (ViewModel model in _models)
                {
                    if (model != _lastRefreshedModel)
                    {
                        model.SaveToRegistry(this);
                    }
                }
            }
        }

        /// <summary>
        /// Optionally return additional information for the UI State.
        /// </summary>
        /// <returns></returns>
        protected internal virtual object GetAdditionalUIStateArgument()
        {
            return null;
        }

        /// <summary>
        /// Restore the state of the UI from models.
        /// </summary>
        [Published(SupportLevel.Limited)]
        protected virtual void RestoreState(bool newhook)
        {
            if (this.Model != null)
            {
                // The saved state is adjusted before it is restored, and only for the active
                // model.
                this.Model.AdjustSavedUIState(this, newhook);
                this.Model.RestoreUIStatus(this, GetAdditionalUIStateArgument());
            }
        }
        #endregion

        /// <summary>
        /// Operation types offered by this view.
        /// </summary>
        protected internal virtual IEnumerable<Type> Operations
        {
            get
            {
                yield break;
            }
        }

        private void ModelEventHandler(ViewModel sender, ViewModelEvent eventInfo)
        {
            LogModelEvent(eventInfo);
        }

        /// <summary>
        /// Stacks a view model event and marks the view dirty if the event concerns it.
        /// </summary>
        /// <param name="eventInfo">Event data.</param>
        protected void LogModelEvent(ViewModelEvent eventInfo)
        {
            // Events may be pushed from another thread than the one that extracts them, so every
            // access to _eventStack locks on the stack's SyncRoot. RemoveEvents replaces
            // _eventStack with a new stack, so a thread that already read the old reference can
            // lock a different SyncRoot than one arriving afterwards.
            lock (((System.Collections.ICollection)_eventStack).SyncRoot)
            {
                _eventStack.Push(eventInfo);
            }

            // An event marks the view dirty only if its source is the view's own name or the
            // active model's name. Events from any other source are still stacked but never
            // trigger a refresh.
            if (eventInfo.Source == Name || (Model != null && eventInfo.Source == Model.Name))
            {
                Dirty = true;
            }
        }

        /// <summary>
        /// Stack of ALL view model events..
        /// </summary>
        protected Stack<ViewModelEvent> _eventStack = new Stack<ViewModelEvent>();

        /// <summary>
        /// Stack of view model events that changed state or that we're to fire to the model
        /// during the next execution of ExecuteRefresh(). This stack is swapped with _eventStack
        /// at the beginning of ExecuteRefresh because another thread may be stacking events
        /// at the same time. Hence each thread owns its own events stack.
        /// </summary>
        private Stack<ViewModelEvent> _eventStacksCopyForRefreshSession;

        /// <summary>
        /// For internal use and direction only, not to be used by any of our partners.
        /// 
        /// Gets the stack of events representing changed state or other events to fire to the 
        /// model during the next execution of ExecuteRefresh(). This stack is swapped with 
        /// _eventStack at the beginning of ExecuteRefresh because another thread may be stacking 
        /// events at the same time. Hence each thread owns its own events stack.
        /// </summary>
        protected Stack<ViewModelEvent> EventsForRefreshSession
        {
            get { return _eventStacksCopyForRefreshSession; }
            set { _eventStacksCopyForRefreshSession = value;  }
        }

        /// <summary>
        /// Collects current state information of the view model object.
        /// </summary>
        /// <param name="clearEventStack">flag indicate whether to clear the event stack</param>
        protected Stack<ViewModelEvent> ExtractCurrentEvents(bool clearEventStack)
        {
            // Events are filtered against the active model's name taken at this moment. An event
            // logged under a model that has since stopped being active is no longer counted as
            // belonging to this view.
            lock (((System.Collections.ICollection)_eventStack).SyncRoot)
            {
                // clear current events belong to this view.
                List<ViewModelEvent> eventsInThisView = new List<ViewModelEvent>();
                string modelName = (this.Model == null) ? string.Empty : this.Model.Name;
                foreach (ViewModelEvent modelEvent in _eventStack)
                {
                    if (modelEvent.Source == this.Name || modelEvent.Source == modelName)
                    {
                        eventsInThisView.Add(modelEvent);
                    }
                }
                // Clearing drops every stacked event, including those from other sources that were
                // never copied into the returned stack.
                if (clearEventStack)
                {
                    _eventStack.Clear();
                }

                // need to reverse the order since to preserve original order.
                eventsInThisView.Reverse();
                // A Stack built from a list pushes its items in list order, and Stack enumeration
                // runs newest first. Reversing first makes the returned stack pop in the same
                // order as _eventStack did. For example, if C, B, A are enumerated, the list
                // reverses to A, B, C and the new stack pops C first, exactly as the original did.
                return new Stack<ViewModelEvent>(eventsInThisView);
            }
        }

        /// <summary>
        /// Remove events from the state stack.
        /// </summary>
        /// <param name="eventsToRemove"></param>
        protected void RemoveEvents(IEnumerable<ViewModelEvent> eventsToRemove)
        {
            lock (((System.Collections.ICollection)_eventStack).SyncRoot)
            {
                List<ViewModelEvent> itemsToRemove = new List<ViewModelEvent>(eventsToRemove);
                List<ViewModelEvent> eventsToStay = new List<ViewModelEvent>();
                while (_eventStack.Count > 0)
                {
                    ViewModelEvent modelEvent = _eventStack.Pop();
                    // Contains uses the event's Equals, so every entry equal to one in the list is
                    // removed, not just one occurrence of it.
                    if (!itemsToRemove.Contains(modelEvent))
                    {
                        eventsToStay.Add(modelEvent);
                    }
                }

                // preserve original order
                eventsToStay.Reverse();
                // Popping produced the events newest first. Reversing before the Stack constructor
                // restores the original push order, so the newest event stays on top.
                _eventStack = new Stack<ViewModelEvent>(eventsToStay);
            }
        }

        #region Multi-Document Context

        /// <summary>
        /// Restore context of this view.
        /// </summary>
        /// <param name="data">Data passed in to restore the context.</param>
        protected internal virtual void RestoreContext(IDictionary<string, object> data)
        {
            // Restore the active UI state of this doc to support multi-doc switcher.
            foreach (ViewModel model in _models)
            {
                // Context entries are keyed by the model name plus ":UIState". A model with no
                // entry, or with an entry that is not a dictionary, is left as it is.
                if (model != null && data.ContainsKey(model.Name + ":UIState"))
                {
                    var modelData = data[model.Name + ":UIState"] as IDictionary<string, object>;
                    if (modelData != null)
                    {
                        model.RestoreContext(this, modelData);
                    }
                }
            }
        }

        /// <summary>
        /// Save context of this view.
        /// </summary>
        /// <param name="data">Data passed in to be filled by saving the context.</param>
        protected internal virtual void SaveForContext(IDictionary<string, object> data)
        {
            // Saving the UI state first writes the live state into the last refreshed model before
            // its context is captured.
            if (_lastRefreshedModel != null)
            {
                // This implementation is questionable, but needed for matching _lastRefreshedModel
                // correctly to Model.
                SaveUIState(false);
            }

            // Save the active UI state of this doc to support multi-doc switcher.
            foreach (ViewModel model in _models)
            {
                Dictionary<string, object> modelData = new Dictionary<string, object>();
                model.SaveForContext(this, modelData);
                // A model name that appears twice in the list overwrites the earlier entry under
                // the same key.
                data[model.Name + ":UIState"] = modelData;
            }
        }
        #endregion

        /// <summary>
        /// Use this function to simplify access of view's selection without dealing
        /// with less relavent IUserInteractionView
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IUISelection GetUserInteractionSelection<T>()
        {
            return this.GetSelection<T>();
        }

        /// <summary>
        /// Scope of a selection change; the selection event is fired when the
        /// outermost scope is disposed.
        /// </summary>
        public class SelectionTransaction : IDisposable
        {
            private View _view;
            private bool _fireEvent;

            internal SelectionTransaction(View view)
                : this(view, true)
            {
            }

            internal SelectionTransaction(View view, bool fireEvent)
            {
                _view = view;
                // The count is raised in the constructor, so the transaction must be disposed
                // exactly once, normally through a using block. Disposing it twice decrements the
                // count twice.
                _view.BeginSelectionChangeInternal();
                _fireEvent = fireEvent;
            }

            public void Dispose()
            {
                _view.EndSelectionChangeInternal(_fireEvent);
            }
        }

        /// <summary>
        /// Callback executing an operation.
        /// </summary>
        [Published]
        public delegate void OperationDelegate();

        /// <summary>
        /// Handler of selection events.
        /// </summary>
        public delegate void UISelectionEventHandler(object sender, UISelectionEvent eventInfo);

        /// <summary>
        /// When the host of a view is resized to fit its content.
        /// </summary>
        internal enum ViewHostAutoSizeMode
        {
            /// <summary>
            /// The numbers give the stored value of each mode.
            /// </summary>
            None = 0,
            InFloatingPane = 1,
            InDockedPane = 2,
            Always = 3,
        }
    }
}
