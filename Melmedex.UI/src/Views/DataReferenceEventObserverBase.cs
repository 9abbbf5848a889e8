/*
 * Event observers that keep a table or property-panel view model in step with project, data, file
 * and unit events. Each subclass pairs an IsMatch filter on the event's topic and name with a
 * Receive that clears cached properties, removes rows, clears the model or raises
 * UPDATE/CELLCHANGE through the IModelEventForwarder in _model. The base matches nothing and
 * ignores everything, so a subclass needs both overrides to have any effect. Most Receive methods
 * type-test _model against IDataReferenceTableModel, DataReferenceTableModel or PropertyPanelModel
 * and do nothing for other model types.
 */
using Melmedex.Core.Events;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using System.Collections.ObjectModel;
using System.Linq;
using Melmedex.UI.Views;
using Melmedex.UI.Views.Property;


namespace Melmedex.UI.Views
{
    internal class DataReferenceEventObserverBase : IEventFilter, IEventObserver
    {
        /// <summary>
        /// Target for notifications; subclasses also cast it to table or panel model types to reach
        /// their caching and removal methods.
        /// </summary>
        protected IModelEventForwarder _model;

        internal DataReferenceEventObserverBase(IModelEventForwarder dataReferenceTableModel)
        {
            _model = dataReferenceTableModel;
        }

        /// <summary>
        /// Default filter rejects every event, so the base Receive is never reached through the
        /// filter.
        /// </summary>
        public virtual bool IsMatch(IEvent eventInfo)
        {
            return false;
        }

        public virtual void Receive(IEvent eventInfo)
        {
        }

    }

    internal class ScopeChangeObserver : DataReferenceEventObserverBase
    {
        internal ScopeChangeObserver(ViewModel tableModel)
            : base(tableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches on the event name alone, under any topic; every match raises a general
            // UPDATE.
            return eventInfo.Name == "ExpressionScopeHasChanged";
        }
        public override void Receive(IEvent eventInfo)
        {
            _model.NotifyObservers(ViewModelEvent.UPDATE);
        }
    }

    internal class FileRepairedObserver : DataReferenceEventObserverBase
    {
        internal FileRepairedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches both FilesRepaired and FilesRelinked, only under the "File" topic.
            return eventInfo.Topic == "File" && (eventInfo.Name == "FilesRepaired" || eventInfo.Name == "FilesRelinked");
        }
        public override void Receive(IEvent eventInfo)
        {
            // Missing AffectedFiles data, or data that is not a DataReference array, ends handling
            // with no effect.
            Core.DataModel.DataReference[] dataReferences = eventInfo.GetData("AffectedFiles") as Core.DataModel.DataReference[];
            if (dataReferences != null)
            {
                bool modelNotified = false;
                var drModel = _model as IDataReferenceTableModel;
                if(drModel != null)
                {
                    // Any stops at the first reference the model holds properties for. One hit
                    // clears the whole property cache, not just that file's entry. Example: 3
                    // affected files with one shown gives one full clear and one UPDATE.
                    modelNotified = dataReferences.Any(f => drModel.HasProperties(f));
                    if(modelNotified)
                    {
                        drModel.ClearCachedProperties();
                    }
                }
                if (modelNotified)
                {
                    _model.NotifyObservers(ViewModelEvent.UPDATE);
                }
            }
        }
    }

    internal class EntitiesDeletedObserver : DataReferenceEventObserverBase
    {
        internal EntitiesDeletedObserver(IModelEventForwarder dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Handles deletions of individual entities; whole-container and all-entity deletions
            // have their own observers.
            return eventInfo.Topic == "Data" && eventInfo.Name == "EntitiesDeleted";
        }
        public override void Receive(IEvent eventInfo)
        {
            StandardDataEvent eventData = eventInfo as StandardDataEvent;
            // Each deleted reference's properties are removed one by one; no UPDATE is raised
            // here.
            if (eventData != null && _model is IDataReferenceTableModel)
            {
                foreach (DataReference dataRef in eventData.GetDataEntities())
                {
                    (_model as IDataReferenceTableModel).RemoveProperties(dataRef);
                }
            }
        }
    }

    internal class EntityModifiedObserver : DataReferenceEventObserverBase
    {
        internal EntityModifiedObserver(IModelEventForwarder dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            return eventInfo.Topic == "Data" && eventInfo.Name == "EntityModified";
        }
        /// <summary>
        /// For each modified entity the model shows: an invalid entity has its edits flagged as
        /// ignored and keeps its cache. A valid one whose sandbox state is reused pushes fresh
        /// values for each changed member path. Any entity still needing a refresh has its cached
        /// properties cleared, whether or not values were pushed.
        /// </summary>
        public override void Receive(IEvent eventInfo)
        {
            StandardDataEvent eventData = eventInfo as StandardDataEvent;
            if (eventData != null && _model is IDataReferenceTableModel)
            {
                var dataReferenceModel = _model as IDataReferenceTableModel;
                foreach (DataReference dataRef in eventData.GetDataEntities())
                {
                    // Bail out of quickly entities without associated extended properties. This can boost performance over
                    // doing expensive data model operations for entities that aren't part of the data being presented.
                    // This is a performance trick for scenarios where a property was changed on some unrelated entity.
                    if (dataReferenceModel.HasProperties(dataRef))
                    {
                        bool refreshNeeded = true;
                        // The project read model is taken once per entity and used for every
                        // member path below.
                        var readModel = UIManager.SafeQueryContext.Project;
                        // Remove edits for entities that were marked invalid before the commit
                        // to avoid a data mismatch.
                        if (!DataModelUtils.IsValid(dataRef))
                        {
                            dataReferenceModel.Editor.FlagIgnoredModifications(dataRef);
                            refreshNeeded = false;
                        }
                        // Don't send an expensive update to GRID unless a refresh is needed. Certain instances like validation changes that invalidate 
                        // an entity don't need to cause table refreshes. 
                        if (dataReferenceModel.ReuseSandboxState(dataRef))
                        {
                            if (refreshNeeded)
                            {
                                // If MemberPaths is missing or not a ReadOnlyCollection of
                                // strings, no values are pushed, but the cache is still cleared
                                // further down.
                                var memberPaths = eventInfo.GetData("MemberPaths") as ReadOnlyCollection<string>;
                                if (memberPaths != null)
                                {
                                    // Asked once per entity; the same answer goes with every
                                    // path's notification.
                                    bool hasMemorySandbox = dataReferenceModel.Editor.Sandbox.ReuseStateAfterCommit(UIManager.SafeQueryContext, dataRef);

                                    // The container's read lock stays held across the whole path
                                    // loop and is released when the using block ends.
                                    using (UIManager.SafeQueryContext.ContainerReadLock(dataRef.Container))
                                    {
                                        foreach (string dataPath in memberPaths)
                                        {
                                            // A path bound to an expression passes the expression
                                            // object; a plain path passes the current property
                                            // value.
                                            if (readModel.HasExpression(dataRef, dataPath))
                                            {
                                                var expObj = readModel.GetExpressionObject(dataRef, dataPath);
                                                dataReferenceModel.NotifyExternalDataModification(dataRef, dataPath, expObj, hasMemorySandbox);
                                            }
                                            else
                                            {
                                                object propVal = readModel.GetProperty(dataRef, dataPath);
                                                dataReferenceModel.NotifyExternalDataModification(dataRef, dataPath, propVal, hasMemorySandbox);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Stays false only for an invalid entity, which keeps its cached
                        // properties.
                        if (refreshNeeded)
                        {
                            dataReferenceModel.ClearCachedProperties(dataRef);
                        }
                    }
                }
            }
        }
    }

    internal class ContainerDeletedObserver : DataReferenceEventObserverBase
    {
        internal ContainerDeletedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Handles a deleted container as a whole, and only for the concrete
            // DataReferenceTableModel.
            return eventInfo.Topic == "Data" && eventInfo.Name == "ContainerDeleted";
        }
        public override void Receive(IEvent eventInfo)
        {
            if (_model is DataReferenceTableModel)
            {
                (_model as DataReferenceTableModel).RemovePropertiesForContainer(eventInfo.GetData("Container") as ProtectedContainerAccessor);
            }
        }
    }

    internal class ContainerModifiedObserver : DataReferenceEventObserverBase
    {
        internal ContainerModifiedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            return eventInfo.Topic == "Data" && eventInfo.Name == "ContainerModified";
        }
        public override void Receive(IEvent eventInfo)
        {
            // The && short-circuits, so other model types never reach the clear, and UPDATE is
            // raised only when the clear reports true.
            if (_model is IDataReferenceTableModel &&
                (_model as IDataReferenceTableModel).ClearCachedPropertiesForContainer(eventInfo.GetData("Container") as DataContainerReference))
            {
                _model.NotifyObservers(ViewModelEvent.UPDATE);
            }
        }
    }

    internal class AllEntitiesDeletedObserver : DataReferenceEventObserverBase
    {
        internal AllEntitiesDeletedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            return eventInfo.Topic == "Data" && eventInfo.Name == "AllEntitiesDeleted";
        }
        /// <summary>
        /// Table models are cleared with false and panels are emptied; ProjectReplacedObserver does
        /// the same but passes true.
        /// </summary>
        public override void Receive(IEvent eventInfo)
        {
            if (_model is DataReferenceTableModel)
            {
                (_model as DataReferenceTableModel).ClearModel(false);
            }
            else if (_model is PropertyPanelModel)
            {
                (_model as PropertyPanelModel).Clear();
            }
        }
    }

    internal class ProjectReplacedObserver : DataReferenceEventObserverBase
    {
        internal ProjectReplacedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matching is left wholly to the project-system filter.
            return Core.DataModel.ProjectSystem.ProjectReplaceEventFilter.MatchProjectReplacedIncludingImportExcludingMerge(eventInfo);
        }
        public override void Receive(IEvent eventInfo)
        {
            if (_model is DataReferenceTableModel)
            {
                (_model as DataReferenceTableModel).ClearModel(true);
            }
            else if (_model is PropertyPanelModel)
            {
                (_model as PropertyPanelModel).Clear();
            }
        }
    }

    internal class DesignPointChangedObserver : DataReferenceEventObserverBase
    {
        internal DesignPointChangedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            return eventInfo.Topic == "DesignPoint" && eventInfo.Name == "DesignPointChanged";
        }
        /// <summary>
        /// Clears all cached properties without raising UPDATE.
        /// </summary>
        public override void Receive(IEvent eventInfo)
        {
            if (_model is IDataReferenceTableModel)
            {
                (_model as IDataReferenceTableModel).ClearCachedProperties();
            }
        }
    }

    internal class ProjectSavedObserver : DataReferenceEventObserverBase
    {
        internal ProjectSavedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Saves for which UIManager reports a project merge are ignored.
            return eventInfo.Topic == "Project" && eventInfo.Name == "ProjectSaved" && !UIManager.IsMergingProject(eventInfo);
        }
        public override void Receive(IEvent eventInfo)
        {
            if (_model is IDataReferenceTableModel)
            {
                (_model as IDataReferenceTableModel).ClearCachedProperties();
            }
        }
    }

    internal class UnitChangedObserver : DataReferenceEventObserverBase
    {
        internal UnitChangedObserver(ViewModel dataReferenceTableModel)
            : base(dataReferenceTableModel)
        {
        }
        public override bool IsMatch(IEvent eventInfo)
        {
            // Matches on Topic alone for either topic, so any event name under them counts.
            return eventInfo.Topic == "UnitsDisplaySettingsChanged" || eventInfo.Topic == "ProjectUnitSystemChanged";
        }
        /// <summary>
        /// A DataReferenceTableModel gets a CELLCHANGE table event; every other model gets a
        /// general UPDATE.
        /// </summary>
        public override void Receive(IEvent eventInfo)
        {
            if (_model is DataReferenceTableModel)
            {
                _model.NotifyObservers(TableModelEvent.CELLCHANGE);
            }
            else
            {
                _model.NotifyObservers(ViewModelEvent.UPDATE);
            }
        }
    }
}
