/*
 * Decides whether a GUI operation is visible and enabled from a view's current selection.
 * BuildSelectionMetaDataFromType reads an operation type's Toggle attributes into ten criteria
 * sets, five for visibility and five for enabling. AccumulateMetaData merges such sets into one
 * instance. MatchTypes walks a view's selected containers, data references and objects and returns
 * a new instance holding only the criteria the selection meets.
 * ApplyCurrentSelectionAndMetaDataToCallbackInfo then starts from the operation's default Enabled
 * and Visible and inverts either one when the matched sets share a key with the operation's sets.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using View = Melmedex.UI.Views.View;

namespace Melmedex.UI
{
    /// <summary>
    /// This class contains most of the Selection Matching logic.
    /// There are two major operations in this class. The first, computing the matching types for a given view, and the second,
    /// in applying the gotten selection information to a callback info instance.
    /// Internally, this class consists of a number of slightly specialized dictionaires, however, you use the object as if
    /// it were a dictionary of Types to an undefined value. The types are the types that the selection for the given
    /// view is an instance of. Only certain kinds of Type references are actually used. Internally, these Type references
    /// are used to set the matching criteria.
    /// </summary>
    internal class SelectionMetaData
    {
        /// <summary>
        /// Visibility criteria, one set per kind of test: types checked against data references
        /// through the project's Implements and against any selected object with IsInstanceOfType,
        /// entity type names, container type names, entity types a container must hold, and types
        /// checked with Implements only.
        /// </summary>
        internal TypeSet _visibilityTypes;
        internal StringSet _visbilityEntityTypes;
        internal StringSet _visibilityContainerTypes;
        internal StringSet _visibilityHasEntityTypes;
        internal TypeSet _visibilityImplementsTypes;
        /// <summary>
        /// Enabling criteria, with the same five kinds of test as the visibility sets above.
        /// </summary>
        internal TypeSet _enablingTypes;
        internal StringSet _enablingEntityTypes;
        internal StringSet _enablingContainerTypes;
        internal StringSet _enablingHasEntityTypes;
        internal TypeSet _enablingImplementsTypes;

        /// <summary>
        /// Creates empty sets, the same form MatchTypes returns when there is no usable view.
        /// </summary>
        internal SelectionMetaData()
        {
            _visibilityTypes = new TypeSet();
            _visbilityEntityTypes = new StringSet();
            _visibilityContainerTypes = new StringSet();
            _visibilityHasEntityTypes = new StringSet();
            _visibilityImplementsTypes = new TypeSet();
            _enablingTypes = new TypeSet();
            _enablingEntityTypes = new StringSet();
            _enablingContainerTypes = new StringSet();
            _enablingHasEntityTypes = new StringSet();
            _enablingImplementsTypes = new TypeSet();
        }

        /// <summary>
        /// Stores the given sets directly without copying them, so this instance shares the sets
        /// that MatchTypes or BuildSelectionMetaDataFromType built.
        /// </summary>
        private SelectionMetaData(TypeSet visibilityTypes, StringSet visibilityEntityTypes, StringSet visibilityContainerTypes,
            StringSet visibilityHasEntityTypes, TypeSet visibilityImplementsTypes, TypeSet enablingTypes,
            StringSet enablingEntityTypes, StringSet enablingContainerTypes, StringSet enablingHasEntityTypes,
            TypeSet enablingImplementsTypes)
        {
            _visibilityTypes = visibilityTypes;
            _visbilityEntityTypes = visibilityEntityTypes;
            _visibilityContainerTypes = visibilityContainerTypes;
            _visibilityHasEntityTypes = visibilityHasEntityTypes;
            _visibilityImplementsTypes = visibilityImplementsTypes;
            _enablingTypes = enablingTypes;
            _enablingEntityTypes = enablingEntityTypes;
            _enablingContainerTypes = enablingContainerTypes;
            _enablingHasEntityTypes = enablingHasEntityTypes;
            _enablingImplementsTypes = enablingImplementsTypes;
        }

        /// <summary>
        /// Computes which of the criteria held by this instance are matched by the selection of the given view.
        /// </summary>
        internal SelectionMetaData MatchTypes(View view)
        {
            // A missing view or a disabled workspace gives empty sets without the IGuiNoSelection
            // marker. ApplyCurrentSelectionAndMetaDataToCallbackInfo then leaves both flags at the
            // operation's defaults.
            if (view == null || !view.Workspace.Enabled)
            {
                return new SelectionMetaData();
            }

            TypeSet visibilityTypes = new TypeSet();
            StringSet visibilityEntityTypes = new StringSet();
            StringSet visibilityContainerTypes = new StringSet();
            StringSet visibilityHasEntityTypes = new StringSet();
            TypeSet visibilityImplementsTypes = new TypeSet();
            TypeSet enablingTypes = new TypeSet();
            StringSet enablingEntityTypes = new StringSet();
            StringSet enablingContainerTypes = new StringSet();
            StringSet enablingHasEntityTypes = new StringSet();
            TypeSet enablingImplementsTypes = new TypeSet();
            // Each matches set below collects criteria from this instance. Every DoProcess method
            // skips a criterion already in its matches set, so a criterion met by one selected
            // item is not tested again for later items.
            IQueryContext queryContext = UIManager.SafeQueryContext;

            foreach (DataContainerReference container in view.GetSelection<DataContainerReference>().Items)
            {
                if (!DataModelUtils.IsValid(view.Project, container))
                {
                    continue;
                }

                // The container type is compared outside the read lock, while the has-entity test
                // queries the container under a recursive read lock. Any exception for one
                // container is swallowed: it skips the remaining tests for that container only,
                // and the loop goes on with the next one.
                try
                {
                    string containerType = view.Project.GetContainerType(container);
                    _visibilityContainerTypes.DoProcess_ContainerType(visibilityContainerTypes, containerType);
                    _enablingContainerTypes.DoProcess_ContainerType(enablingContainerTypes, containerType);
                    using (queryContext.ContainerReadLockRecursive(container))
                    {
                        _visibilityHasEntityTypes.DoProcess_HasEntityType(view.Project, visibilityHasEntityTypes, container);
                        _enablingHasEntityTypes.DoProcess_HasEntityType(view.Project, enablingHasEntityTypes, container);
                    }
                }
                catch (Exception)
                {
                }
            }

            foreach (DataReference dataReference in view.GetSelection<DataReference>().Items)
            {
                // References that are no longer alive, or whose container is not valid in the
                // project, are passed over before any lock is taken.
                if (!dataReference.IsAlive || !DataModelUtils.IsValid(view.Project, dataReference.Container))
                {
                    continue;
                }

                // All six tests for one reference run under a single recursive read lock on its
                // container. _visibilityTypes and _enablingTypes use the same Implements test as
                // the Implements sets, so a plain type criterion can match a data reference as
                // well as a selected object.
                using (queryContext.ContainerReadLockRecursive(dataReference.Container))
                {
                    _visibilityTypes.DoProcess(view.Project, visibilityTypes, dataReference);
                    _enablingTypes.DoProcess(view.Project, enablingTypes, dataReference);
                    _visibilityImplementsTypes.DoProcess_Implements(view.Project, visibilityImplementsTypes, dataReference);
                    _enablingImplementsTypes.DoProcess_Implements(view.Project, enablingImplementsTypes, dataReference);
                    _visbilityEntityTypes.DoProcess_EntityType(visibilityEntityTypes, dataReference);
                    _enablingEntityTypes.DoProcess_EntityType(enablingEntityTypes, dataReference);
                }
            }

            // Every selected object, of any kind, is tested with IsInstanceOfType against the
            // plain type criteria only. The entity, container and Implements sets take no part
            // here.
            foreach (object item in view.GetSelection<object>())
            {
                _visibilityTypes.DoProcess_IsInstanceOf(visibilityTypes, item);
                _enablingTypes.DoProcess_IsInstanceOf(enablingTypes, item);
            }

            // The marker is added when no visibility type criterion matched, not only when the
            // selection is empty, and whatever matched in the other nine sets. So an operation
            // whose visibility types include IGuiNoSelection has its visibility inverted whenever
            // nothing in _visibilityTypes matched.
            if (visibilityTypes.Count == 0)
            {
                visibilityTypes[typeof(IGuiNoSelection)] = true;
            }

            return new SelectionMetaData(visibilityTypes, visibilityEntityTypes, visibilityContainerTypes,
                visibilityHasEntityTypes, visibilityImplementsTypes, enablingTypes, enablingEntityTypes,
                enablingContainerTypes, enablingHasEntityTypes, enablingImplementsTypes);
        }

        /// <summary>
        /// Merges each set of the given instance into the matching set of this one as a union. Keys
        /// are only added, never removed.
        /// </summary>
        internal void AccumulateMetaData(SelectionMetaData selectionMetaData)
        {
            _visibilityTypes.Accumulate(selectionMetaData._visibilityTypes);
            _visbilityEntityTypes.Accumulate(selectionMetaData._visbilityEntityTypes);
            _visibilityImplementsTypes.Accumulate(selectionMetaData._visibilityImplementsTypes);
            _visibilityHasEntityTypes.Accumulate(selectionMetaData._visibilityHasEntityTypes);
            _visibilityContainerTypes.Accumulate(selectionMetaData._visibilityContainerTypes);
            _enablingTypes.Accumulate(selectionMetaData._enablingTypes);
            _enablingEntityTypes.Accumulate(selectionMetaData._enablingEntityTypes);
            _enablingImplementsTypes.Accumulate(selectionMetaData._enablingImplementsTypes);
            _enablingHasEntityTypes.Accumulate(selectionMetaData._enablingHasEntityTypes);
            _enablingContainerTypes.Accumulate(selectionMetaData._enablingContainerTypes);
        }

        /// <summary>
        /// Compares this instance's sets with those of metaData.SelectionMetaData, kind by kind.
        /// Visible and Enabled start at the defaults and can only be inverted, never restored, so
        /// several matching kinds give the same result as one. Example: DefaultVisibility false,
        /// the operation's container set {"X"}, and "X" in this instance's container set give
        /// Visible true. Returns whether either flag changed.
        /// </summary>
        internal bool ApplyCurrentSelectionAndMetaDataToCallbackInfo(GuiOperationMetaData metaData, GuiInformationContext cbInfo)
        {
            cbInfo.Enabled = metaData.DefaultEnabling;
            cbInfo.Visible = metaData.DefaultVisibility;
            SelectionMetaData operationMetaData = metaData.SelectionMetaData;
            bool visibilityModified = false;
            bool enablingModified = false;

            _visibilityTypes.SetVisibility(metaData, cbInfo, operationMetaData._visibilityTypes, ref visibilityModified);
            _visbilityEntityTypes.SetVisibility(metaData, cbInfo, operationMetaData._visbilityEntityTypes, ref visibilityModified);
            _visibilityHasEntityTypes.SetVisibility(metaData, cbInfo, operationMetaData._visibilityHasEntityTypes, ref visibilityModified);
            _visibilityContainerTypes.SetVisibility(metaData, cbInfo, operationMetaData._visibilityContainerTypes, ref visibilityModified);
            _visibilityImplementsTypes.SetVisibility(metaData, cbInfo, operationMetaData._visibilityImplementsTypes, ref visibilityModified);

            _enablingTypes.SetEnabling(metaData, cbInfo, operationMetaData._enablingTypes, ref enablingModified);
            _enablingEntityTypes.SetEnabling(metaData, cbInfo, operationMetaData._enablingEntityTypes, ref enablingModified);
            _enablingHasEntityTypes.SetEnabling(metaData, cbInfo, operationMetaData._enablingHasEntityTypes, ref enablingModified);
            _enablingContainerTypes.SetEnabling(metaData, cbInfo, operationMetaData._enablingContainerTypes, ref enablingModified);
            _enablingImplementsTypes.SetEnabling(metaData, cbInfo, operationMetaData._enablingImplementsTypes, ref enablingModified);

            return visibilityModified | enablingModified;
        }

        /// <summary>
        /// Builds the matching criteria from the toggle attributes placed on the given type.
        /// </summary>
        internal static SelectionMetaData BuildSelectionMetaDataFromType(Type type)
        {
            TypeSet visibilityTypes = new TypeSet();
            // GetCustomAttributes is called with inherit true, so inheritable attributes declared
            // on base types also count. An attribute with a null ToggleType adds nothing, and
            // repeated ToggleTypes collapse into one key.
            foreach (ToggleVisibilityAttribute attribute in type.GetCustomAttributes(typeof(ToggleVisibilityAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    visibilityTypes.Add(attribute.ToggleType);
                }
            }

            // The remaining loops follow the same pattern, one attribute kind per set, with string
            // ToggleType values for the entity, container and has-entity sets.
            StringSet visibilityEntityTypes = new StringSet();
            foreach (ToggleVisibilityEntityTypeAttribute attribute in type.GetCustomAttributes(typeof(ToggleVisibilityEntityTypeAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    visibilityEntityTypes.Add(attribute.ToggleType);
                }
            }

            StringSet visibilityContainerTypes = new StringSet();
            foreach (ToggleVisibilityContainerTypeAttribute attribute in type.GetCustomAttributes(typeof(ToggleVisibilityContainerTypeAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    visibilityContainerTypes.Add(attribute.ToggleType);
                }
            }

            StringSet visibilityHasEntityTypes = new StringSet();
            foreach (ToggleVisibilityHasEntityTypeAttribute attribute in type.GetCustomAttributes(typeof(ToggleVisibilityHasEntityTypeAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    visibilityHasEntityTypes.Add(attribute.ToggleType);
                }
            }

            TypeSet visibilityImplementsTypes = new TypeSet();
            foreach (ToggleVisibilityImplementsAttribute attribute in type.GetCustomAttributes(typeof(ToggleVisibilityImplementsAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    visibilityImplementsTypes.Add(attribute.ToggleType);
                }
            }

            TypeSet enablingTypes = new TypeSet();
            foreach (ToggleEnablingAttribute attribute in type.GetCustomAttributes(typeof(ToggleEnablingAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    enablingTypes.Add(attribute.ToggleType);
                }
            }

            StringSet enablingEntityTypes = new StringSet();
            foreach (ToggleEnablingEntityTypeAttribute attribute in type.GetCustomAttributes(typeof(ToggleEnablingEntityTypeAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    enablingEntityTypes.Add(attribute.ToggleType);
                }
            }

            StringSet enablingContainerTypes = new StringSet();
            foreach (ToggleEnablingContainerTypeAttribute attribute in type.GetCustomAttributes(typeof(ToggleEnablingContainerTypeAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    enablingContainerTypes.Add(attribute.ToggleType);
                }
            }

            StringSet enablingHasEntityTypes = new StringSet();
            foreach (ToggleEnablingHasEntityTypeAttribute attribute in type.GetCustomAttributes(typeof(ToggleEnablingHasEntityTypeAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    enablingHasEntityTypes.Add(attribute.ToggleType);
                }
            }

            TypeSet enablingImplementsTypes = new TypeSet();
            foreach (ToggleEnablingImplementsAttribute attribute in type.GetCustomAttributes(typeof(ToggleEnablingImplementsAttribute), true))
            {
                if (attribute.ToggleType != null)
                {
                    enablingImplementsTypes.Add(attribute.ToggleType);
                }
            }

            return new SelectionMetaData(visibilityTypes, visibilityEntityTypes, visibilityContainerTypes,
                visibilityHasEntityTypes, visibilityImplementsTypes, enablingTypes, enablingEntityTypes,
                enablingContainerTypes, enablingHasEntityTypes, enablingImplementsTypes);
        }

        /// <summary>
        /// A set kept as a dictionary in which only the keys matter; every method here stores true
        /// as the value. Add writes through the indexer, so adding a duplicate is harmless, where
        /// Dictionary.Add would throw.
        /// </summary>
        internal class Set<T> : Dictionary<T, bool> where T : class
        {
            internal void Add(T item)
            {
                this[item] = true;
            }

            internal void Accumulate(Set<T> other)
            {
                // Merging a set into itself would add nothing and would write to the dictionary
                // while enumerating it, so it returns at once.
                if (other == this)
                {
                    return;
                }

                foreach (KeyValuePair<T, bool> pair in other)
                {
                    this[pair.Key] = true;
                }
            }

            /// <summary>
            /// Stops at the first key of other that is also in this set and inverts Visible
            /// relative to DefaultVisibility. With no shared key, neither cbInfo nor modified
            /// changes.
            /// </summary>
            internal void SetVisibility(GuiOperationMetaData metaData, GuiInformationContext cbInfo, Set<T> other, ref bool modified)
            {
                foreach (KeyValuePair<T, bool> pair in other)
                {
                    if (ContainsKey(pair.Key))
                    {
                        cbInfo.Visible = !metaData.DefaultVisibility;
                        modified = true;
                        return;
                    }
                }
            }

            /// <summary>
            /// Same as SetVisibility, but for Enabled against DefaultEnabling.
            /// </summary>
            internal void SetEnabling(GuiOperationMetaData metaData, GuiInformationContext cbInfo, Set<T> other, ref bool modified)
            {
                foreach (KeyValuePair<T, bool> pair in other)
                {
                    if (ContainsKey(pair.Key))
                    {
                        cbInfo.Enabled = !metaData.DefaultEnabling;
                        modified = true;
                        return;
                    }
                }
            }
        }

        internal class StringSet : Set<string>
        {
            /// <summary>
            /// A container matches an entity type name when the project returns at least one data
            /// reference of that type in it. Each name not yet matched costs one query.
            /// </summary>
            internal void DoProcess_HasEntityType(IReadDataModel project, StringSet matches, DataContainerReference dcr)
            {
                foreach (KeyValuePair<string, bool> pair in this)
                {
                    string entityType = pair.Key;
                    if (!matches.ContainsKey(entityType) && !ListOperations.IsEmpty<DataReference>(project.GetDataReferencesByType(dcr, entityType)))
                    {
                        matches[entityType] = true;
                    }
                }
            }

            internal void DoProcess_ContainerType(StringSet matches, string containerType)
            {
                // An empty container type never matches. A null type never matches either, since a
                // non-null string compared with null gives a positive result.
                if (containerType == string.Empty)
                {
                    return;
                }

                foreach (KeyValuePair<string, bool> pair in this)
                {
                    string candidate = pair.Key;
                    if (!matches.ContainsKey(candidate) && candidate.CompareTo(containerType) == 0)
                    {
                        matches[candidate] = true;
                    }
                }
            }

            internal void DoProcess_EntityType(StringSet matches, DataReference dr)
            {
                foreach (KeyValuePair<string, bool> pair in this)
                {
                    string entityType = pair.Key;
                    if (!matches.ContainsKey(entityType) && dr.Type == entityType)
                    {
                        matches[entityType] = true;
                    }
                }
            }
        }

        internal class TypeSet : Set<Type>
        {
            /// <summary>
            /// A failure in Implements is reported through SignalUnexpectedException and skips only
            /// that candidate, so the remaining types are still tested.
            /// </summary>
            internal void DoProcess_Implements(IReadDataModel project, TypeSet matches, DataReference dr)
            {
                foreach (KeyValuePair<Type, bool> pair in this)
                {
                    Type candidate = pair.Key;
                    if (matches.ContainsKey(candidate))
                    {
                        continue;
                    }

                    try
                    {
                        if (project.Implements(dr, candidate))
                        {
                            matches[candidate] = true;
                        }
                    }
                    catch (Exception e)
                    {
                        UIManager.Instance.SignalUnexpectedException(e);
                    }
                }
            }

            /// <summary>
            /// Runs the same Implements test as DoProcess_Implements; the two differ only in which
            /// sets call them.
            /// </summary>
            internal void DoProcess(IReadDataModel project, TypeSet matches, DataReference dr)
            {
                foreach (KeyValuePair<Type, bool> pair in this)
                {
                    Type candidate = pair.Key;
                    if (matches.ContainsKey(candidate))
                    {
                        continue;
                    }

                    try
                    {
                        if (project.Implements(dr, candidate))
                        {
                            matches[candidate] = true;
                        }
                    }
                    catch (Exception e)
                    {
                        UIManager.Instance.SignalUnexpectedException(e);
                    }
                }
            }

            /// <summary>
            /// Tests the selected object itself with Type.IsInstanceOfType, which is false for a
            /// null item, and makes no project query.
            /// </summary>
            internal void DoProcess_IsInstanceOf(TypeSet matches, object item)
            {
                foreach (KeyValuePair<Type, bool> pair in this)
                {
                    Type candidate = pair.Key;
                    if (!matches.ContainsKey(candidate) && candidate.IsInstanceOfType(item))
                    {
                        matches[candidate] = true;
                    }
                }
            }
        }
    }
}
