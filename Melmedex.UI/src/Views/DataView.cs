/*
 * Shows a tree of nodes as a table. The tree context is handed to a TreeTableAdapter, whose tree
 * model comes from a TreeModelMapping named by ActiveMapping. Mappings are created on first use,
 * one per name, and kept until Dispose. SetTreeContext either updates the adapter directly, when
 * it is already the view's model, or builds or refreshes it through ShowLegacyTreeModel. A nested
 * handler listens for project reset events and clears the context, and the UnhookViewModel
 * override keeps the adapter attached while it is the only model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmedex.UI.Workspaces;

using Melmedex.UI.Toolkit;

using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Utilities;

using Melmedex.Core.Events;

namespace Melmedex.UI.Views
{
    /// <summary>
    ///     <uigroup name="MelvirenUI" displayName="MelvirenUI" description="Core UI framework." />
    /// </summary>
    public class DataView : TableView
    {
        public const string ViewName = "Data";
        public const string DefaultMappingName = "Default";

        public override string ViewMenuText
        {
            get { return Melmedex.Core.Locale.Message.Format("Outline"); }
        }

        protected TreeTableAdapter _treeTableAdapter;
        protected object _treeContext;
        public object TreeContext
        {
            get
            {
                return _treeContext;
            }
            set
            {
                SetTreeContext(value);
            }
        }

        /// <summary>
        /// Setting an equal context does nothing. When the adapter is already the model, the
        /// context is pushed to it directly. A null context asks to unhook the adapter, which
        /// UnhookViewModel ignores while it is the only model.
        /// </summary>
        internal virtual void SetTreeContext(object treeContext)
        {
            if (object.Equals(_treeContext, treeContext))
            {
                return;
            }
            _treeContext = treeContext;

            if (InLegacyTreeTableMode)
            {
                // This method is used to set the Active Object as we don't have 
                // a proper view based project navigator, so treeContext will be null
                // during the New Project command, but that doesn't mean we should remove
                // the available table.

                TreeTableAdapter tableAdapter = Model as TreeTableAdapter;
                if (tableAdapter != null)
                {
                    tableAdapter.TreeContext = _treeContext;
                }

                if (_treeContext == null)
                {
                    UnhookViewModel(tableAdapter);
                }
            } 
            else 
            {
                ShowLegacyTreeModel();
            }
        }

        internal string _activeMappingName = DefaultMappingName;
        internal string ActiveMapping
        {
            set { _activeMappingName = value; }
            get { return _activeMappingName; }
        }

        /// <summary>
        /// True only when the view's current model is the same adapter instance that
        /// ShowLegacyTreeModel created.
        /// </summary>
        internal bool InLegacyTreeTableMode
        {
            get { return object.ReferenceEquals(Model, _treeTableAdapter) && _treeTableAdapter != null; }
        }

        /// <summary>
        /// Subscribes itself as both observer and filter when constructed. IsMatch lets through
        /// only ProjectReplaced events on the Project topic raised by ResetCommand outside a
        /// project merge, and each such event resets the view.
        /// </summary>
        private class ProjectResetHandler : IEventObserver, IEventFilter
        {
            private DataView _view;

            internal ProjectResetHandler(DataView view)
            {              
                _view = view;
                 UIManager.Instance.EventManager.Subscribe(this, this);
            }

            public bool IsMatch(IEvent eventInfo)
            {
                 return eventInfo.Topic == "Project"
                    && eventInfo.Name == "ProjectReplaced" 
                    && eventInfo.Source == "ResetCommand"
                    && !UIManager.IsMergingProject(eventInfo);
            }

            public void Receive(IEvent eventInfo)
            {
                if (_view != null)
                {
                    _view.Reset();
                }
            }

            internal void Detach()
            {
                // The view reference is dropped before unsubscribing, so an event that arrives
                // during detaching finds no view and does nothing.
                _view = null;
                UIManager.Instance.EventManager.Unsubscribe(this);
            }
        }

        protected override string DefaultTabText
        {
            get { return Melmedex.Core.Locale.Message.Format("Outline of"); }
        }

        private Dictionary<string, TreeModelMapping> _mappings = new Dictionary<string, TreeModelMapping>();

        private ProjectResetHandler _resetHandler;

        public DataView(string name)
            : base(name)
        {
            ProcessGroups = true;
            _resetHandler = new ProjectResetHandler(this);
        }

        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            TableViewUIState mi = Model.UIState as TableViewUIState;
            int savedWidthCount = 0;
            if (mi != null)
                savedWidthCount = mi.ColumnWidth.Count;
            
            // Only columns beyond those with a saved width are sized to their content; with 2
            // saved widths and 4 columns, columns 2 and 3 are resized. Without a TableViewUIState,
            // every column is resized.
            for (int i = savedWidthCount; i < columns.Count; i++)
            {
                columns[i].ResizeToContents(); 
            }
        }

        protected void ShowLegacyTreeModel()
        {
            // A null context clears the adapter's context and asks to unhook it; the adapter stays
            // if it is the only model.
            if (_treeContext == null)
            {
                if (_treeTableAdapter != null)
                {
                    _treeTableAdapter.TreeContext = null;
                    UnhookViewModel(_treeTableAdapter);
                }
                return;
            }

            TreeModelMapping mapping = null;
            // One mapping per name, built from the UI manager's tree model registry on first
            // request and reused after that.
            if (!_mappings.TryGetValue(ActiveMapping, out mapping))
            {
                mapping = new TreeModelMapping(ActiveMapping, UIManager.Instance.TreeModelRegistry);
                _mappings[ActiveMapping] = mapping;
            }

            if (mapping == null)
                return;

            // The adapter is created once and then pointed at the current mapping's model and
            // context.
            if (_treeTableAdapter == null)
                _treeTableAdapter = new TreeTableAdapter();

            _treeTableAdapter.TreeModel = mapping.Model;
            _treeTableAdapter.TreeContext = _treeContext;

            if (!_models.Contains(_treeTableAdapter))
            {
                // If the view has no model yet, the adapter is hooked as its model. Otherwise it
                // is appended and wired to the shared model event handler.
                if (_models.Count == 0)
                    HookViewModel(_treeTableAdapter);
                else
                {
                    _models.Add(_treeTableAdapter);
                    _treeTableAdapter.ViewModelEventListener += _modelEventHandler;
                }
            }
        } 

        public override void UnhookViewModel(ViewModel model)
        {
            // Removing the adapter is refused while it is the only model. After any other model is
            // removed, the adapter is hooked again if nothing is left.
            if (_models.Count == 1 && model == _treeTableAdapter)
                return; //ignore attempts to remove, we will create this if needed
            base.UnhookViewModel(model);
            if (_models.Count == 0 && _treeTableAdapter != null)
                HookViewModel(_treeTableAdapter);
        }

        /// <summary>
        /// Reset the active mapping as a new project was created.
        /// Do not reset the mappings as it is a dictionary that is created lazily
        /// on every request for a new mapping.
        /// </summary>
        public void Reset()
        {
            // This goes through SetTreeContext, so the adapter loses its context before the label
            // is set to View.NoData.
            TreeContext = null; // This will update the model/view
            if (this.Model != null)
                this.Model.Label = View.NoData;
        }

        public override void Dispose()
        {
            if (!this.IsDisposed)
            {
                // The mappings, the reset handler and the adapter are released only on the first
                // call; base.Dispose runs on every call.
                foreach (TreeModelMapping map in _mappings.Values)
                {
                    map.Dispose();
                }
                _mappings.Clear();

                if (_resetHandler != null)
                {
                    _resetHandler.Detach();
                    _resetHandler = null;
                }

                if (_treeTableAdapter != null)
                {
                    _treeTableAdapter.Dispose();
                }
            }

            base.Dispose();
        }
    }
}
