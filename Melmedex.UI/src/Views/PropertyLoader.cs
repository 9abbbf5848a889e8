/*
 * Builds a flat, depth-first sequence of PropertyRecord objects that describe a data reference's
 * properties for a detail view. The tracker-based LoadProperties overload is the entry point. It
 * passes to a list-building overload, which gets the spec and state through
 * GetApplicableProperties and then numbers the records from the recursive iterator overload. That
 * iterator walks a struct spec's members and builds each record through a translator or directly.
 * It restores pending parameterization and sets editability, then expands nested structs, constant
 * expressions, lists, dictionaries and option sets through LoadPropertiesForSubMember, which calls
 * back into the iterator. ShouldProcessMember and ExcludeBySystemFilter decide visibility from
 * feature state, filter level, license, exposure and option settings. The instance filter is
 * copied into the static CurrentFilterOptions at each top-level load.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using static Melmedex.UI.Views.DataReferenceTableModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// This helper class is used to load property for given datarefernce
    /// </summary>
    internal class PropertyLoader
    {
        #region Fields

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PropertyLoader() {}

        #endregion

        #region Methods

        /// <summary>
        /// Helper method to get applicable properties for given datareference 
        /// Depending on the OnlyShowApplicableProperty, the properties will be fetched from Project('Show All' mode) or
        /// from the sandbox('Show Applicable' mode)
        /// </summary>
        /// <param name="dataref"></param>
        /// <param name="sandbox"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        private static IDictionary<string, object> GetApplicableProperties(DataReference dataref, StateSandbox sandbox, out TypeSpec spec)
        {
            // spec is an out parameter, so it is assigned before any branch; a null spec here
            // tells the caller there is nothing to show.
            spec = null;

            // In 'Show All' mode the spec comes from the project, read under the entity
            // container's read lock; in 'Show Applicable' mode it comes from the sandbox.
            if (!OptionsHelper.OnlyShowApplicablePropertyInDetailView)
            {
                IQueryContext q = UIManager.SafeQueryContext;
                // The lock is released at the end of the using block, so it guards only the
                // GetTypeSpec call.
                using (q.ContainerReadLock(dataref.Container))
                {
                    spec = q.Project.GetTypeSpec(dataref);
                }
            }
            else
            {
                spec = sandbox.GetEntitySpec(dataref);
            }

            // A missing spec or an exposure above Pristine returns null before the sandbox state
            // is read; the caller turns that into an empty result.
            if ((spec == null) || (spec.Exposure > ExposureType.Pristine))
                return null;

            // The state dictionary comes from the sandbox in both modes; only the source of the
            // spec differs.
            return sandbox.GetEntityState(dataref);
        }

        /// <summary>
        /// Method that loads property for the given entity
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="changeTracker"></param>
        /// <param name="entity"></param>
        /// <param name="sandbox"></param>
        /// <param name="insertionOrder"></param>
        /// <returns></returns>
        internal IEnumerable<PropertyRecord> LoadProperties(DataReference entity, IDataReferencePropertyTranslator handler, ChangeTracker tracker, StateSandbox sandbox, int insertionOrder)
        {
            // The static CurrentFilterOptions is set before loading starts and stays set even when
            // no records come back.
            CurrentFilterOptions = FilterOptions;
            // Pending parameter changes for this entity are collected once here and later used to
            // restore IsParameterized on matching records.
            return LoadProperties(entity, handler, tracker.GetPendingActionChanges(entity), sandbox, insertionOrder);
        }


        /// <summary>
        /// Method that loads property for the given entity
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="pendingParamChanges"></param>
        /// <param name="entity"></param>
        /// <param name="sandbox"></param>
        /// <param name="insertionOrder"></param>
        /// <returns></returns>
        private List<PropertyRecord> LoadProperties(DataReference entity, IDataReferencePropertyTranslator handler, IEnumerable<PendingParameterChange> pendingParamChanges, StateSandbox sandbox, int insertionOrder)
        {
            // An empty list, not null, is returned when nothing applies.
            List<PropertyRecord> records = new List<PropertyRecord>();
            TypeSpec spec = null;
            var referenceProperties = GetApplicableProperties(entity, sandbox, out spec);

            if (referenceProperties == null)
            {
                return records;
            }

            // Only a DataEntitySpec can start a parameterizable chain; any other TypeSpec gives
            // false, and that flag is passed down to all nested records.
            DataEntitySpec entitySpec = spec as DataEntitySpec;
            bool isParameterizable = (entitySpec != null) && entitySpec.IsParameterizable;

            // A null parent marks the top level: member names stay unqualified and translators are
            // given a parent insertion order of 0.
            var properties = LoadProperties(entity, handler, referenceProperties as IDictionary, spec, null, isParameterizable, pendingParamChanges, sandbox);

            // The lazy iterator is fully run here and records are numbered in yield order, which
            // is depth-first, so children follow their parent. Example: insertionOrder 10 and a
            // parent with two children gives 10, 11 and 12.
            foreach (var record in properties)
            {
                record.InsertionOrder = insertionOrder++;
                records.Add(record);
            }
            return records;
        }

        /// <summary>
        /// Method that loads property for the given entity
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="pendingParamChanges"></param>
        /// <param name="entity"></param>
        /// <param name="sandbox"></param>
        /// <param name="insertionOrder"></param>
        /// <returns></returns>
        internal IEnumerable<PropertyRecord> LoadProperties(DataReference entity, IDataReferencePropertyTranslator handler, IDictionary referenceProperties, StructSpec spec, PropertyRecord parentRecord, bool isParentParameterizable, IEnumerable<PendingParameterChange> pendingParamChanges, StateSandbox sandbox)
        {
            // Nested calls pass their spec with 'as StructSpec', so a non-struct spec arrives here
            // as null and yields nothing.
            if (spec == null)
            {
                yield break;
            }

            // propertyNames is the spec's member array; it limits which members may produce
            // records, whatever the order list below holds.
            var propertyNames = spec.GetMemberNames();
            var properties = new List<string>(propertyNames);
            // In 'Show Applicable' mode, for an entity spec with string-keyed state, the order
            // comes from the project type spec's applicable members. The spec's remaining members
            // are then appended in their own order, so none is dropped.
            if (OptionsHelper.OnlyShowApplicablePropertyInDetailView && spec is DataEntitySpec && referenceProperties is IDictionary<string, object>)
            {
                TypeSpec typeSpec = null;
                using (UIManager.SafeQueryContext.ContainerReadLock(entity.Container))
                {
                    typeSpec = UIManager.SafeQueryContext.Project.GetTypeSpec(entity);
                }
                // Applicable members that are not in propertyNames are skipped by the membership
                // check in the loop below.
                properties = new List<string>(typeSpec.GetObjectApplicableMembers(entity, referenceProperties as IDictionary<string, object>, UIManager.SafeQueryContext));
                foreach (var dataprop in propertyNames)
                {
                    if (properties.IndexOf(dataprop) < 0)
                    {
                        properties.Add(dataprop);
                    }
                }
            }

            foreach (var member in properties)
            {
                // A member yields a record only if the spec declares it and the state dictionary
                // contains it; either miss skips the member without a record.
                if (Array.IndexOf(propertyNames, member) < 0)
                    continue;

                if (!referenceProperties.Contains(member))
                    continue;

                var value = referenceProperties[member];

                PropertyRecord record = null;

                // Top-level members use the bare name; nested members get a name built from the
                // parent record, which is also what translators and editability checks receive.
                string fullMemberName = member;
                if (parentRecord != null)
                {
                    fullMemberName = PropertyRecord.BuildFullPropertyName(parentRecord, member);
                }

                // When the translator claims the property, it builds the record. Only the system
                // filter is applied on this path, not ShouldProcessMember's exposure, DisplayText
                // or embedding rules.
                if (handler != null && handler.IsPropertyAvailable(UIManager.SafeQueryContext, entity, fullMemberName, value))
                {
                    if (ExcludeBySystemFilter(spec.GetMember(member), FilterOptions))
                        continue;
                    try
                    {
                        // The sandbox-aware extension is asked first; a null from it falls back to
                        // the plain translator. Either record is re-attached to the parent through
                        // AdjustParent.
                        if (handler is IDataReferencePropertyTranslatorStateSandboxExtension)
                        {
                            record = (handler as IDataReferencePropertyTranslatorStateSandboxExtension).GetPropertyRecord(UIManager.SafeQueryContext, entity, fullMemberName, value, sandbox, parentRecord != null ? parentRecord.InsertionOrder : 0);
                            if (record != null && parentRecord != null)
                            {
                                record.AdjustParent(parentRecord, member);
                            }
                        }
                        // This also covers translators without the extension, since record is
                        // still null for them.
                        if (record == null)
                        {
                            record = handler.GetPropertyRecord(UIManager.SafeQueryContext, entity, fullMemberName, value, parentRecord != null ? parentRecord.InsertionOrder : 0);
                            if (record != null && parentRecord != null)
                            {
                                record.AdjustParent(parentRecord, member);
                            }
                        }

                    }
                    catch (KeyNotFoundException)
                    {
                        // Some entities expose properties which can be used when satisfy certain conditions
                        // In this case the KeyNotFoundException should be ignored and no record is added.
                    }
                }
                else
                {
                    // Without a claiming translator, the record is built from the member spec if
                    // ShouldProcessMember allows it. It is parameterizable only when the chain
                    // allows it and the member spec does.
                    var memberSpec = spec.GetMember(member);

                    if (ShouldProcessMember(member, memberSpec, FilterOptions))
                        record = new PropertyRecord(entity, memberSpec, fullMemberName, value, isParentParameterizable ? memberSpec.IsParameterizable : false, 0, sandbox)
                        {
                            Parent = parentRecord,
                        };

                }
                // Records are matched to pending changes with object.Equals; the first match
                // copies its IsParameterized, so unsaved toggles survive a reload.
                if (record != null)
                {
                    foreach (var change in pendingParamChanges)
                    {
                        if (object.Equals(change.Record, record))
                        {
                            record.IsParameterized = change.Record.IsParameterized;
                            break;
                        }
                    }

                    // Editability is set only for specs that are not read-only and only when an
                    // evaluator is registered; otherwise the record keeps whatever it was built
                    // with.
                    if (!record.PropertySpec.IsReadOnly)
                    {
                        if (UIManager.SafeQueryContext.EditabilityManager.EditabilityEvaluatorRegistered)
                        {
                            if (UIManager.SafeQueryContext.EditabilityManager.CanEdit(entity, record.FullPropertyName))
                                record.SpecifyEditability(true);
                            else
                                record.SpecifyEditability(false);
                        }
                    }
                    // The parent is yielded before its children. The EnableParameterization
                    // changes below act on this same object after it has been yielded.
                    yield return record;

                    // The branches are exclusive: a record expands as the first kind it matches,
                    // and the nested-struct check comes first.
                    if (SpecUtils.IsNestedStructSpecMember(record))
                    {
                        // Nested struct in structspec handled in the loading
                        record.EnableParameterization = false;
                        bool childParameterizable = isParentParameterizable;
                        // The record's value is read as the child state dictionary and its spec as
                        // the child struct spec, with the record as parent.
                        foreach (var childRecord in LoadProperties(entity, handler, record.PropertyValue as IDictionary, record.PropertySpec as StructSpec, record, childParameterizable, pendingParamChanges, sandbox))
                        {
                            yield return childRecord;
                        }
                    }
                    else if (record.PropertyValue is ExpressionCore exp && !exp.HasExpression)
                    {
                        // An expression without a formula is expanded only when its constant value
                        // converts to a dictionary; otherwise 'continue' moves to the next member
                        // with no children.
                        var value_dict = exp.ValueSpec.CopyToExposedType(exp.Value) as IDictionary;
                        if (value_dict == null)
                            continue;
                        record.EnableParameterization = false;
                        bool childParameterizable = isParentParameterizable;
                        foreach (var childRecord in LoadProperties(entity, handler, value_dict, exp.ValueSpec as StructSpec, record, childParameterizable, pendingParamChanges, sandbox))
                        {
                            yield return childRecord;
                        }
                    }
                    else if (record.PropertySpec is IListSpecProperties && !((record.PropertySpec as IListSpecProperties).ElementSpec is RgbColorSpec || (record.PropertySpec as IListSpecProperties).ElementSpec is HSVColorSpec) || record.PropertySpec is DataReferenceSetSpec)
                    {
                        // List spec is handled in the loading.
                        record.EnableParameterization = false;
                        // Lists whose elements are RGB or HSV colors are not expanded here. Other
                        // lists and data reference sets get one child per element, and a null or
                        // non-enumerable value gives no children.
                        var value_array = record.PropertyValue as IEnumerable;
                        if (value_array == null)
                            continue;
                        // Example: the first element gets member name "0" and label "[1]", the
                        // second "1" and "[2]".
                        var i = 0;
                        foreach (var subvalue in value_array)
                        {
                            foreach (var childRecord in LoadPropertiesForSubMember(entity, handler, record, i.ToString(), "[" + (i + 1).ToString() + "]", subvalue, isParentParameterizable, pendingParamChanges, sandbox))
                            {
                                yield return childRecord;
                            }
                            i++;
                        }
                    }
                    else if (record.PropertySpec is IDictionaryElementWrapper)
                    {
                        // dict spec is handled in the loading.
                        record.EnableParameterization = false;
                        var value_dict = record.PropertyValue as IDictionary;
                        if (value_dict == null)
                            continue;

                        // A heterogeneous dictionary is walked by the keys its spec declares, not
                        // by the keys in the value.
                        if (record.PropertySpec is HeterogeneousObjectDictionarySpec)
                        {
                            var dictSpec = (record.PropertySpec as HeterogeneousObjectDictionarySpec);
                            var keys = dictSpec.GetMemberNames();
                            for (int i = 0; i < keys.Length; i++)
                            {
                                var key = keys[i];
                                // Label precedence: the raw key, replaced by the element spec's
                                // Label when one is found.
                                string label = key;
                                DataSpec memberSpec = null;
                                if (dictSpec.TryGetElementSpec(key, ref memberSpec))
                                {
                                    if (memberSpec.Label != null)
                                    {
                                        label = memberSpec.Label;
                                    }
                                }
                                // When keys are translated, the pre-translation label is kept and
                                // later stored on the child record; otherwise null is passed.
                                string untranslatedLabel = dictSpec.ShouldTranslateKeys ? label : null;
                                label = dictSpec.ShouldTranslateKeys ? Message.FormatWithContexts(dictSpec.TranslationContextAssemblies, label) : label;
                                foreach (var childRecord in LoadPropertiesForSubMember(entity, handler, record, key, label, value_dict[key], isParentParameterizable, pendingParamChanges, sandbox, untranslatedLabel))
                                {
                                    yield return childRecord;
                                }
                            }
                        }
                        else
                        {
                            // Any other dictionary is walked by the value's own keys, with
                            // key.ToString() as both member name and label.
                            foreach (var key in value_dict.Keys)
                            {
                                foreach (var childRecord in LoadPropertiesForSubMember(entity, handler, record, key.ToString(), key.ToString(), value_dict[key], isParentParameterizable, pendingParamChanges, sandbox, null))
                                {
                                    yield return childRecord;
                                }
                            }
                        }
                    }
                    else if(SpecUtils.IsNestedOptionsSpec(record.PropertySpec))
                    {
                        // OptionSpec nested in structspec handled in the loading.
                        var optionsProperties = SpecUtils.ApplyOptionSpecFeatureFlags(record.PropertySpec as IOptionSpecProperties, FilterOptions);
                        // Feature flags are applied to the option spec before use, and the current
                        // value is turned into option name strings.
                        var value_array = DataModelUtils.ConvertToEnumStrings(optionsProperties, record.PropertyValue);
                        var propertyEnumName = optionsProperties.Options;
                        // Labels fall back to the option names and are read by the same index i,
                        // so the two arrays are used in parallel.
                        var propertyEnumLabels = optionsProperties.OptionLabels ?? propertyEnumName;

                        // - In SpecUtils.IsNestedOptionsSpec(), we check if the property value is an OptionSpec.
                        // - If so, we create a list of checkboxes for each option of the OptionSpec.
                        // - We write down if user should be able to click on the options (isParentParameterizable = false => Not clickable).
                        bool childParameterizable = false;
                        for (int i = 0; i < propertyEnumName.Length; i++)
                        {
                            // Each option becomes one child whose value is true when the option's
                            // name appears in the current value.
                            var value_used = Array.IndexOf(value_array, propertyEnumName[i]) >= 0;

                            foreach (var childRecord in LoadPropertiesForSubMember(entity, handler, record, propertyEnumName[i], propertyEnumLabels[i], value_used, childParameterizable, pendingParamChanges, sandbox))
                            {
                                yield return childRecord;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the record for a single element of a list, dictionary or option set property,
        /// followed by the records of its nested members.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="handler"></param>
        /// <param name="parentRecord"></param>
        /// <param name="member"></param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <param name="isParentParameterizable"></param>
        /// <param name="pendingParamChanges"></param>
        /// <param name="sandbox"></param>
        /// <param name="untranslatedLabel"></param>
        /// <returns></returns>
        private IEnumerable<PropertyRecord> LoadPropertiesForSubMember(DataReference entity, IDataReferencePropertyTranslator handler, PropertyRecord parentRecord, string member, string label, object value, bool isParentParameterizable, IEnumerable<PendingParameterChange> pendingParamChanges, StateSandbox sandbox, string untranslatedLabel = null)
        {
            // The element spec is found by the parent's spec kind; if no kind matches, it stays
            // null and the element is shown as read-only text below.
            DataSpec memberSpec = null;

            if (parentRecord.PropertySpec is IDictionaryElementWrapper)
            {
                // For dictionary elements whose spec is a TypeSpec, a DataReference or DataObject
                // value supplies its own type spec, so the value's actual type is shown.
                memberSpec = parentRecord.PropertySpec.GetSpecAtIndex(member);
                if (memberSpec is TypeSpec && value != null)
                {
                    if (value is DataReference)
                    {
                        memberSpec = (value as DataReference).GetTypeSpec(UIManager.SafeQueryContext);
                    }
                    else if (value is DataObject)
                    {
                        memberSpec = (value as DataObject).TypeSpec;
                    }
                }
            }
            else if (parentRecord.PropertySpec is IListSpecProperties)
            {
                // All list elements take the list's one ElementSpec.
                memberSpec = (parentRecord.PropertySpec as IListSpecProperties).ElementSpec;
            }
            else if (parentRecord.PropertySpec is IOptionSpecProperties)
            {
                var optionsProperties = parentRecord.PropertySpec as IOptionSpecProperties;
                // With flag element labels, an option is shown as a True/False option spec with
                // those labels, and the boolean value becomes a one-element string array. Without
                // them it is a plain BooleanSpec.
                if (optionsProperties.FlagElementOptionLabels != null)
                {
                    memberSpec = new OptionSpec();
                    memberSpec.Filter = parentRecord.PropertySpec.Filter;
                    (memberSpec as OptionSpec).Options = new string[] { "True", "False" };
                    (memberSpec as OptionSpec).OptionLabels = optionsProperties.FlagElementOptionLabels;
                    value = (bool)value ? new string[] { "True" } : new string[] { "False" };
                }
                else
                {
                    memberSpec = new BooleanSpec();
                }

                // The filter comes from the parent spec and is overridden by the option's own
                // filter flag when the option's index falls inside OptionFilterFlags.
                int optionIndex = Array.IndexOf(optionsProperties.Options, member);
                memberSpec.Filter = parentRecord.PropertySpec.Filter;
                if (optionsProperties.OptionFilterFlags != null && optionIndex >= 0 && optionIndex < optionsProperties.OptionFilterFlags.Length)
                {
                    memberSpec.Filter = optionsProperties.OptionFilterFlags[optionIndex];
                }
            }

            DataSpec recordSpec = memberSpec;
            if (memberSpec != null)
            {
                // Label and Access are set on the result of Clone rather than on memberSpec
                // itself.
                recordSpec = memberSpec.Clone();
                // A read-only parent passes its Access to an editable child, so elements of a
                // read-only collection are not editable.
                if (parentRecord.PropertySpec.IsReadOnly && !recordSpec.IsReadOnly)
                {
                    recordSpec.Access = parentRecord.PropertySpec.Access;
                }
            }
            else
            {
                // An element with no spec is shown as read-only text. A null value stays null.
                recordSpec = new StringSpec();
                value = value?.ToString();
                recordSpec.Access = SpecAccess.ReadOnly;
                recordSpec.Filter = parentRecord.PropertySpec.Filter;
            }
            // The caller's label always replaces the spec's label, for example "[1]" for a list
            // element or a translated dictionary key.
            recordSpec.Label = label;

            // The check runs against the original member spec, or against the read-only text
            // spec when there is no member spec.
            if (!ShouldProcessMember(member, memberSpec ?? recordSpec, FilterOptions))
                yield break;

            // Child names are qualified by the parent record, in the same way as nested struct
            // members.
            string fullMemberName = PropertyRecord.BuildFullPropertyName(parentRecord, member);
            // Parameterization needs both the inherited flag and the record spec; insertion order
            // is 0 here.
            PropertyRecord record = new PropertyRecord(entity, recordSpec, fullMemberName, value, isParentParameterizable && recordSpec.IsParameterizable, 0, sandbox)
            {
                Parent = parentRecord,
            };
            // Set only for translated dictionary keys, where the caller passes the pre-translation
            // label.
            if (untranslatedLabel != null)
            {
                record.UntranslatedLabelFromSpec = untranslatedLabel;
            }
            // The element is yielded before any of its nested members.
            yield return record;

            // Only dictionary values expand further; if memberSpec is not a StructSpec, the called
            // iterator yields nothing.
            if (value is IDictionary)
            {
                record.EnableParameterization = false;
                bool childParameterizable = isParentParameterizable;
                foreach (var childRecord in LoadProperties(entity, handler, value as IDictionary, memberSpec as StructSpec, record, childParameterizable, pendingParamChanges, sandbox))
                {
                    yield return childRecord;
                }
            }
        }

        /// <summary>
        /// This method checks for a member if it should be loaded.
        /// </summary>
        /// <param name="memberName"></param>
        /// <param name="memberSpec"></param>
        /// <param name="filterOptions"></param>
        /// <returns></returns>
        private static bool ShouldProcessMember(string memberName, DataSpec memberSpec, PropertyLoaderFilterOptions filterOptions)
        {
            // Without a spec there is nothing to build a record from, so the member is hidden.
            if (memberSpec == null)
                return false;

            //Check if ExposureType of member is applicable.
            if (ExcludeBySystemFilter(memberSpec, filterOptions))
                return false;

            // Members exposed beyond Pristine are hidden, the same threshold
            // GetApplicableProperties uses for the entity itself.
            if (memberSpec.Exposure > ExposureType.Pristine)
                return false;

            // Ignore DisplayText in the property view
            if (memberName == "DisplayText")
                return false;

            // Data reference sets and single data references are shown only when embedding
            // references in the detail view is enabled.
            if (memberSpec is DataReferenceSetSpec)
            {
                return OptionsHelper.EmbedDataReferencePropertyInDetailView;
            }

            if (memberSpec is DataReferenceSpec)
            {
                return OptionsHelper.EmbedDataReferencePropertyInDetailView;
            }

            // List rules apply in order: container reference elements never show, nested reference
            // lists and reference elements follow the embedding option, color elements always
            // show, and struct elements need development options.
            if (memberSpec is IListSpecProperties)
            {
                var listSpec = memberSpec as IListSpecProperties;
                if (listSpec.ElementSpec is DataContainerReferenceSpec)
                {
                    return false;
                }
                else if (listSpec.ElementSpec is ListSpec<DataReference>)
                {
                    return OptionsHelper.EmbedDataReferencePropertyInDetailView;
                }else if (listSpec.ElementSpec is RgbColorSpec || listSpec.ElementSpec is HSVColorSpec)
                {
                    return true;
                }else if (listSpec.ElementSpec is DataReferenceSpec)
                {
                    return OptionsHelper.EmbedDataReferencePropertyInDetailView;
                }
                else
                {
                    return !(listSpec.ElementSpec is StructSpec) || OptionsHelper.ShowDevelopmentOptions;
                }
            }
            else if (memberSpec is IDictionarySpecProperties)
            {
                // A dictionary is hidden only when its elements are data references and embedding
                // is off.
                return !((memberSpec as IDictionarySpecProperties).ElementSpec is DataReferenceSpec) || OptionsHelper.EmbedDataReferencePropertyInDetailView;
            }
            else
            {
                // Any other member shows unless it is a GUI operation spec and development options
                // are off.
                return !(memberSpec is GuiOperationSpec) || OptionsHelper.ShowDevelopmentOptions;
            }
        }
        /// <summary>
        /// Returns true to hide a member when its feature is disabled, its filter level is above
        /// the active one, or its license is above the property license mode. Both the translator
        /// path and ShouldProcessMember use it.
        /// </summary>
        private static bool ExcludeBySystemFilter(DataSpec memberSpec, PropertyLoaderFilterOptions filterOptions)
        {
            if (!IsFeatureEnabled(memberSpec.Feature))
                return true;

            // A member whose Filter ranks above the options' Filter is hidden; equal levels pass.
            if (filterOptions.Filter < memberSpec.Filter)
                return true;

            if (memberSpec.License > OptionsHelper.PropertyLicenseMode)
                return true;

            return false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read-only view of this instance's filter; it is what every visibility check in this
        /// class uses.
        /// </summary>
        internal PropertyLoaderFilterOptions FilterOptions
        {
            get
            {
                return _filter;
            }
        }
        /// <summary>
        /// Each instance starts in ProductSystem mode, and nothing in this class changes it.
        /// </summary>
        private PropertyLoaderFilterOptions _filter = new(PropertyFilterMode.ProductSystem);


        /// <summary>
        /// Static and shared by every instance; it holds the filter of the most recent top-level
        /// LoadProperties call.
        /// </summary>
        internal static PropertyLoaderFilterOptions CurrentFilterOptions
        {
            get; private set;
        }
        #endregion
        /// <summary>
        /// A null or empty feature name counts as enabled; any other name is looked up in
        /// Features.Current.
        /// </summary>
        private static bool IsFeatureEnabled(string feature){
            if(string.IsNullOrEmpty(feature))
                return true;
            return Features.Current.GetFeatureState(feature).IsEnabled;
        }

    }
}
