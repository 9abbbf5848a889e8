using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Workspaces;
using Melmedex.Core.Events;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views.Property;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// A model which contains the property of one or more design point objects.
    /// </summary>
    [Published(Level= SupportLevel.Experimental)]
    public class PropertyPanelModel : ViewModel, ICommitableViewModel, IDataReferenceTableModel, IModelEventForwarder
    {
        /// <summary>
        /// Name of the event generated if the property is modified by another method than the property grid
        /// </summary>
        public const string PropertyModifiedEvent = "PropertyModifiedOutside";

        #region construction

        /// <summary>
        /// Create a property model for the current workspace
        /// </summary>
        public static PropertyPanelModel Instance
        {
            get
            {
                // Without an active workspace, a single static model is shared. This lets
                // properties be edited, for example in the design point view, with no project
                // open.
                if (Workspace.ActiveWorkspace == null)
                {
                    if (_instanceForNonWorkspace == null)
                    {
                        _instanceForNonWorkspace = new PropertyPanelModel();
                    }
                    return _instanceForNonWorkspace;
                }
                else
                {
                    // Each workspace keeps its own model under a fixed custom-data key. It is
                    // created lazily on the first access and then reused.
                    PropertyPanelModel result = Workspace.GetCurrentCustomData<PropertyPanelModel>("UI.PropertyPanelModel");
                    if (result == null)
                    {
                        result = new PropertyPanelModel();
                        Workspace.AttachCustomDataToCurrentWorkspace("UI.PropertyPanelModel", result);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// create an empty property model
        /// </summary>
        public PropertyPanelModel()
        {
            // Both constructors build the editor before anything else, because AddEntity and
            // HookupEvent use it.
            _editor = new PropertyEditor(DataReferenceTableModel.PropertyTranslators);
            HookupEvent();
        }

        /// <summary>
        /// Create a property model with a set of DataReferences
        /// </summary>
        /// <param name="entities">Enumeration for DataReferences</param>
        /// <param name="labelling">Map of DataReferences to labels</param>
        public PropertyPanelModel(IEnumerable<DataReference> entities, IDictionary<DataReference, string> labelling)
        {
            _editor = new PropertyEditor(DataReferenceTableModel.PropertyTranslators);
            foreach (DataReference entity in entities)
            {
                string label;
                // A null labelling map is allowed. Entities without a label are added without one.
                if (labelling != null && labelling.TryGetValue(entity, out label))
                {
                    // use label only when labelling is available
                    AddEntity(entity, label);
                }
                else
                {
                    AddEntity(entity);
                }
            }
            // Events are hooked only after the initial entities are added. The observer is created
            // here but is subscribed only when the model is activated.
            HookupEvent();
        }

        private void HookupEvent()
        {
            // All data-model observers are grouped under one exclusive observer. This lets them be
            // subscribed, unsubscribed and suspended together, as CommitChanges does.
            _exclusiveObserver = new ExclusiveEventObserver<DataReferenceEventObserverBase>(); // initialize the observer to listen for event in DataModel

            _exclusiveObserver.Add(new EntitiesDeletedObserver(this));
            _exclusiveObserver.Add(new EntityModifiedObserver(this));
            _exclusiveObserver.Add(new ContainerDeletedObserver(this));
            _exclusiveObserver.Add(new ContainerModifiedObserver(this));
            _exclusiveObserver.Add(new AllEntitiesDeletedObserver(this));
            _exclusiveObserver.Add(new ProjectReplacedObserver(this));
            _exclusiveObserver.Add(new FileRepairedObserver(this));
            _exclusiveObserver.Add(new UnitChangedObserver(this));
            _exclusiveObserver.Add(new EditabilityChangedObserver(this));
            _exclusiveObserver.Add(new ScopeChangeObserver(this));
            _exclusiveObserver.Add(new DesignPointChangedObserver(this));
}

        /// <summary>
        /// Hook up the changed events for data model
        /// </summary>
        /// <param name="view">activated view</param>
        /// <param name="explicitelyActivated">true if the view was explicitly activated</param>
        public override void OnActivated(View view, bool explicitelyActivated)
        {
            base.OnActivated(view, explicitelyActivated);
            // The subscribed check keeps the observer from being registered twice when the model
            // is activated repeatedly.
            if (!UIManager.Instance.EventManager.IsObserverSubscribed(_exclusiveObserver))
            {
                UIManager.Instance.EventManager.Subscribe(_exclusiveObserver, _exclusiveObserver);
            }
        }

        /// <summary>
        /// unhook the changed event
        /// </summary>
        /// <param name="view">deactivated view</param>
        /// <param name="explicitelyDeactivated">true if the view was explicitly deactivated</param>
        public override void OnDeactivated(View view, bool explicitelyDeactivated)
        {
            base.OnDeactivated(view, explicitelyDeactivated);
            // Events stop while the model is inactive. Changes made in the meantime are not
            // applied to it until it is activated again.
            if (UIManager.Instance.EventManager.IsObserverSubscribed(_exclusiveObserver))
            {
                UIManager.Instance.EventManager.Unsubscribe(_exclusiveObserver);
            }
        }

        #endregion

        #region state

        /// <summary>
        /// restore the state
        /// </summary>
        /// <param name="modelKey">registry key of the model</param>
        protected override void InitFromRegistry(Melmedex.Utilities.Registry.RegistryKey modelKey)
        {
            base.InitFromRegistry(modelKey);

            // General state
            int mode = UIRegistry.GetRegistryIntValueSilently(modelKey, "PropertyFilterMode", -1);
            // A value of -1 or below means no mode was saved, so the editor keeps its default
            // filter.
            if (mode >= 0)
            {
                Filter = (PropertyFilterMode)mode;
            }
        }

        /// <summary>
        /// save the state
        /// </summary>
        /// <param name="modelKey">registry key of the model</param>
        protected override void SaveToRegistry(Melmedex.Utilities.Registry.RegistryKey modelKey)
        {
            base.SaveToRegistry(modelKey);

            // The filter is written only when the user changed it, so untouched models leave the
            // stored default unchanged.
            if (_editor.FilterCustomized)
            {
                // General state
                modelKey.SetValue("PropertyFilterMode", (int)Filter);
            }
        }

        public override void Dispose()
        {
            // unsubscribe the exclusive observer, which may be null between the real views get destroyed and the following command issued
            if (UIManager.Instance.EventManager.IsObserverSubscribed(_exclusiveObserver))
            {
                UIManager.Instance.EventManager.Unsubscribe(_exclusiveObserver);
            }
            base.Dispose();
        }

        /// <summary>
        /// How to filter the records in the properties model
        /// </summary>
        public PropertyFilterMode Filter
        {
            get
            {
                return _editor.Filter;
            }

            set
            {
                // The editor's filter is assigned only when the value really differs, so setting
                // the same mode again does not touch the editor.
                if (_editor.Filter != value)
                {
                    _editor.Filter = value;
                }
            }
        }
        #endregion

        #region entity information
        /// <summary>
        /// Model content - a complete array of records
        /// </summary>
        public IEnumerable<PropertyRecord> GetRecords(DataReference entity)
        {
            return GetRecords(entity, false);
        }

        /// <summary>
        /// Retrieves the set of PropertyRecords for a given entity
        /// </summary>
        /// <remarks>
        /// This method can be used to view properties of entities that are not
        /// displayed in the PropertyView.  All modifications to the displayed
        /// PropertyRecords in the returned collection will appear in the
        /// PropertyView and be applied to the entity in the CAD.</remarks>
        /// <param name="entity">
        /// The DataReferenceEntity for which to display the properties.</param>
        /// <param name="clearExistingEntities">
        /// When true, clears the properties of all other entities from this
        /// object.  When false, preserves other entities.  This parameter is
        /// optional and has a default value of false.</param>
        public IEnumerable<PropertyRecord> GetRecords(DataReference entity, bool clearExistingEntities = false)
        {
            // A null or invalid entity gives an empty array and leaves the model unchanged.
            if (entity == null || !DataModelUtils.IsValid(entity))
            {
                return new PropertyRecord[0]; // an empty array
            }

            if (clearExistingEntities)
            {
                Clear();
            }
            else
            {
                // The invalid entities are copied into a list first, because RemoveEntity changes
                // the collection being enumerated.
                var invalid = Entities.Where(ent => !DataModelUtils.IsValid(ent)).ToList();
                foreach (var ent in invalid)
                {
                    RemoveEntity(ent);
                }
            }

            // This adds directly and without NotifyObservers, unlike AddEntity, so fetching
            // records does not trigger a view update.
            if (!_entities.Contains(entity))
            {
                _entities.Add(entity);
                _editor.AddEntity(entity);
            }
            // Only the records of the requested entity are returned, even when other entities
            // remain in the model.
            return GetRecords(new DataReference[] { entity });
        }

        private List<PropertyRecord> GetRecords(IEnumerable<DataReference> entities)
        {
            // While InRefresh is set, RemoveEntity and Clear only queue entities, so the entity
            // list is not changed while records are being built.
            _editor.InRefresh = true;
            try
            {
                List<PropertyRecord> records = new List<PropertyRecord>();
                _editor.GetAllProperties(entities, ref records);
                // The group names are aligned across entities before the transformation context
                // rewrites the records.
                PropertyRecord.RegulateGroupNames(entities, records, _editor);
                _transformationContext.Transform(_editor.Sandbox, ref records);
                return records;
            }
            finally
            {
                // The queued removals run in finally, after InRefresh is reset. This way they take
                // effect even if building the records throws.
                _editor.InRefresh = false;

                foreach (DataReference deref in _entityToClearAfterRefresh)
                {
                    RemoveEntity(deref);
                }
                _entityToClearAfterRefresh.Clear();
            }
        }

        /// <summary>
        /// enumeration of all entities
        /// </summary>
        public IEnumerable<DataReference> Entities
        {
            get
            {
                return _entities;
            }
        }

        /// <summary>
        /// Add a DataReference into this model, with an extra perperty to identify the type of the DataReference.
        /// </summary>
        /// <param name="entity">DataReference</param>
        /// <param name="label">Extra information to be added as column of the properties</param>
        public void AddEntity(DataReference entity, string label)
        {
            // Duplicates are ignored before the labelling is extended, so a second label never
            // replaces the first.
            if (_entities.Contains(entity))
            {
                return;
            }

            // add the transformed DataReference specifications to the labelling
            _transformationContext.ExtendEntityLabelling(entity, label);

            AddEntity(entity);
        }

        /// <summary>
        /// add a DataReference into this model
        /// </summary>
        /// <param name="entity">DataReference</param>
        public void AddEntity(DataReference entity)
        {
            if (_entities.Contains(entity))
            {
                return;
            }

            _entities.Add(entity);
            _editor.AddEntity(entity);
            // AddEntity ignores an entity that is already present, so adding the same entity twice
            // causes no second update.
            NotifyObservers(ViewModelEvent.UPDATE); // this is a changed event for the view model, add an entity change its content
        }

        /// <summary>
        /// remove a DataReference from this model
        /// </summary>
        /// <param name="entity"></param>
        public void RemoveEntity(DataReference entity)
        {
            if (_entities.Contains(entity))
            {
                // During a refresh the removal is only queued. It is applied, with its update
                // notification, when GetRecords finishes.
                if (_editor.InRefresh == true)
                {
                    _entityToClearAfterRefresh.Add(entity);
                    return;
                }

                // The labelling, the list and the editor are all updated together so they stay
                // consistent. Removing an absent entity does nothing and sends no notification.
                _transformationContext.RemoveEntityFromEntityLabelling(entity);
                _entities.Remove(entity);
                _editor.RemoveEntity(entity);
                NotifyObservers(ViewModelEvent.UPDATE); // this is a changed event for the view model, remove an entity change its content
            }
        }

        bool IDataReferenceTableModel.RemoveProperties(DataReference entity)
        {
            RemoveEntity(entity);
            return true;
        }

        /// <summary>
        /// test if an entity has already been added
        /// </summary>
        /// <param name="entity">specified entity</param>
        /// <returns>true if the PropertyEditor has already contained the entity, false otherwise</returns>
        public bool ContainEntity(DataReference entity)
        {
            return _entities.Contains(entity);
        }

        /// <summary>
        /// number of entities
        /// </summary>
        public int EntityCount
        {
            get
            {
                return _entities.Count;
            }
        }

        /// <summary>
        /// remove all entities from this property model
        /// </summary>
        public void Clear()
        {
            if (_editor.InRefresh)
            {
                // During a refresh, all current entities are queued for removal one by one. The
                // transformation context is cleared entry by entry through RemoveEntity, not by
                // the Clear below.
                _entityToClearAfterRefresh.AddRange(_entities);
                return;
            }

            _transformationContext.Clear();
            _entities.Clear();
            _editor.Clear();
            NotifyObservers(ViewModelEvent.UPDATE); // this is a changed event for the view model
        }

        /// <summary>
        /// Retrieve the specification of an entity
        /// </summary>
        /// <remarks>
        /// PropertyRecords can include more than one DataReferenceEntity, so this method
        /// retrieves the specification of an individual DataReferenceEntity. This method
        /// is used to get the specifications of the geometry being exported so they can
        /// be written directly to the archive.</remarks>
        /// <param name="entity">data reference entity to get specification for</param>
        /// <returns>entity spec (null if entity is not a displayed entity)</returns>
        public DataEntitySpec GetEntitySpec(DataReference entity)
        {
            if (_entities.Contains(entity))
            {
                // The spec is read from the editor's sandbox, so it reflects edits that have not
                // been committed yet.
                return _editor.Sandbox.GetEntitySpec(entity);
            }

            return null;
        }

        /// <summary>
        /// Set the property value by calling the PropertyRecord's related set delegate.
        /// </summary>
        /// <param name="record">a PropertyRecord</param>
        /// <param name="newValue">a value</param>
        internal void SetPropertyValue(PropertyRecord record, object newValue)
        {
            // Both arguments are required. Null is rejected before the record is touched.
            if (record != null && newValue != null)
            {
                record.SetPropertyValue(newValue, _editor);
            }
            else
            {
                throw new ArgumentException("record and newValue must not be null");
            }
        }
        /// <summary>
        /// Set the property Unit type by calling the PropertyRecord's related set delegate.
        /// </summary>
        /// <param name="record">a PropertyRecord</param>
        /// <param name="newValue">a value</param>
        internal void SetPropertyUnit(PropertyRecord record, object newValue)
        {
            // Numeric text is treated as a value, not a unit, so it is ignored here. A null
            // newValue throws on ToString.
            double test;
            //Check to see if the property is a quantity spec type. 
            if (record != null && record.PropertySpec is QuantitySpec && !Double.TryParse(newValue.ToString(), out test))
            {
                record.SetPropertyUnit(newValue.ToString(), _editor);
            }
        }

        /// <summary>
        /// Set the property parameterization by calling the PropertyRecord's related set delegate.
        /// </summary>
        /// <param name="record">a PropertyRecord</param>
        /// <param name="newValue">a value</param>
        internal void SetPropertyParameterization(PropertyRecord record, object newValue)
        {
            // An empty parameterization is ignored. A null newValue throws on ToString.
            if (record != null && !string.IsNullOrEmpty(newValue.ToString()))
            {
                record.SetPropertyParameterization(newValue.ToString(), _editor);
            }
        }

        /// <summary>
        /// Flag an external change of property. Should be unset asap. PropertyModifiedEvent is raised with this flag set.
        /// </summary>
        protected internal bool DuringExternalChange
        {
            get { return _duringExternalChange; }
            set { _duringExternalChange = value; }
        }

        #endregion

        #region state
        /// <summary>
        /// mode to commit the change done in the view to the underlying design
        /// </summary>
        public PropertyEditCommitMode CommitMode
        {
            get
            {
                return _editor.CommitMode;
            }
            set
            {
                _editor.CommitMode = value;
            }
        }

        /// <summary>
        /// Enable the PropertyPanelModel for sandbox changes. It will disable the PropertyPanelModel when the mode becomes CommitOnChange
        /// </summary>
        public bool Enabled
        {
            get
            {
                // The model counts as enabled only in Sandboxed mode, where edits are held until
                // they are committed or cancelled.
                return CommitMode == PropertyEditCommitMode.Sandboxed;
            }
        }

        /// <summary>
        /// initiate a reload of DataModel information.
        /// </summary>
        public void Reload()
        {
            // Only the cached properties are dropped. The entities stay, and the observers fetch
            // fresh values on the update.
            _editor.ClearCachedProperties(Entities);
            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// Discard any changes made in sandbox mode, re-init data model and notify the observers.
        /// </summary>
        public void CancelChanges()
        {
            // Rebuilding the editor's entity set after the cancel resets its per-entity state,
            // without changing the model's own entity list or labelling.
            _editor.CancelChanges(Entities);
            _editor.Clear();
            foreach (DataReference entity in Entities)
            {
                _editor.AddEntity(entity);
            }

            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// Commit changes done to sandbox back to data model and notify the observers.
        /// </summary>
        public void CommitChanges()
        {
            // The data-model observers are suspended while the commit writes back. This keeps the
            // model from reacting to its own changes during the commit.
            using (new UIEventObserverDisabler(_exclusiveObserver, _exclusiveObserver))
            {
                _editor.CommitChanges();
                NotifyObservers(TableModelEvent.UPDATE);
            }
        }

        /// <summary>
        /// a count of all changes made to the sandbox
        /// </summary>
        public int ChangeCount
        {
            get
            {
                return _editor.ChangeCount;
            }
        }

        /// <summary>
        /// delay the commit of change until the dispatch of the mouse up event.
        /// </summary>
        public bool EnableDeferredCommit
        {
            get
            {
                return _editor.EnableDeferredCommit;
            }
            set
            {
                _editor.EnableDeferredCommit = value;
            }
        }

        /// <summary>
        /// Check if the property panel model has the properties of the DataReference
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool HasProperties(DataReference entity)
        {
            return _entities.Contains(entity);
        }

        public IPropertyEditor Editor
        {
            get
            {
                return _editor;
            }
        }

        /// <summary>
        /// This always returns true, whatever the entity is.
        /// </summary>
        public bool ReuseSandboxState(DataReference entity)
        {
            return true;
        }
        #endregion

        #region Members

        #region Core
        private PropertyEditor _editor;
        private ExclusiveEventObserver<DataReferenceEventObserverBase> _exclusiveObserver;

        /// <summary>
        /// This instance lives for the whole process and is not tied to any workspace.
        /// </summary>
        private static PropertyPanelModel _instanceForNonWorkspace; // fixes the case where users are editing the properties in design point view without a project
        #endregion

        #region entity info
        private List<DataReference> _entities = new List<DataReference>();
        private TransformationContext _transformationContext = new TransformationContext();
        /// <summary>
        /// entitys to be cleared after refreshing (see PropertyEditor.InRefresh)
        /// </summary>
        private List<DataReference> _entityToClearAfterRefresh = new List<DataReference>();
        #endregion

        #region Event Related
        /// <summary>
        /// Disable the filtering property modified event during an external change occurred for geometry
        /// </summary>
        protected bool _duringExternalChange = false;
        #endregion
        #endregion
    }
}
