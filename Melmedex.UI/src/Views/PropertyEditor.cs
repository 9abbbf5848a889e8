using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Controls.Data;
using Melmedex.UI.Views.Property;
using System;
using System.Collections.Generic;
using System.Collections;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Math;
using System.Linq;
using Melmedex.UI.Standard;
using Melmedex.UI.Standard.Actions;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{
    public class PropertyEditor : IPropertyEditor
    {
        #region Static Construction
        private static readonly DiagnosticSetting _allowRefreshOfDeletedEntities;
        private List<PropertyRecord> _allRecords;
        static PropertyEditor()
        {
            _allowRefreshOfDeletedEntities = SimpleDiagnosticsManager.GetSetting("UI", "AllowRefreshOfDeletedEntities");
            if (!UIManager.IsRunningInteractively)
                return;
            PropertyEditActionRegistry.RegisterAction(new FilePathSpec().TypeString, typeof(PathBrowse));
            PropertyEditActionRegistry.RegisterAction(new DirectoryPathSpec().TypeString, typeof(DirBrowse));
            PropertyEditActionRegistry.RegisterAction(new DataReferenceSpec().TypeString, typeof(ExploreEntityPropertyOperation), PropertyEditActionRegistry.ActivationMode.HyperLink);
        }
        #endregion
        #region Internal Tracking State and Translation Mechanisms
        private Dictionary<DataReference, PropertyEditCommitMode> _commitModes = new Dictionary<DataReference, PropertyEditCommitMode>();
        private PropertyEditCommitMode _defaultCommitMode = PropertyEditCommitMode.Immediate;
        private StateSandbox _sandbox;
        private ChangeTracker _tracker;
        private Set<DataReference> _sandboxEntityStateModifiedByEvaluator = new Set<DataReference>();
        private Set<DataReference> _entitiesWithIgnoredModifications = new Set<DataReference>();
        private bool _filterCustomized;
        private Dictionary<DataContainerReference, DataReferenceTableModel.IDataReferencePropertyTranslator> _propertiesHandler;
        private PropertyLoader _propertyLoader = new PropertyLoader();
        private Dictionary<DataReference, DataReference> _replacedEntities = new Dictionary<DataReference, DataReference>();
        private Lazy<IExpressionScopeProvider> _expressionSandbox = new Lazy<IExpressionScopeProvider>(() => CurrentContext.AsQueryContext.Project.ExpressionScopeProvider.CreateClonedSandbox());
        internal bool EnableDeferredCommit = true;
        #endregion

        #region Construction
        internal PropertyEditor(Dictionary<DataContainerReference, DataReferenceTableModel.IDataReferencePropertyTranslator> propertiesHandler)
        {
            _sandbox = new StateSandbox();
            _tracker = new ChangeTracker(this);
            _propertiesHandler = propertiesHandler;
        }

        public PropertyEditor()
            : this(new Dictionary<DataContainerReference, DataReferenceTableModel.IDataReferencePropertyTranslator>())
        {
        }

        public StateSandbox Sandbox
        {
            get { return _sandbox; }
        }

        private ChangeTracker Tracker
        {
            get { return _tracker; }
        }


        /// <summary>
        /// Gets or sets the filter setting for properties to display.
        /// </summary>
        /// <value>PropertyFilterMode</value>
        public PropertyFilterMode Filter
        {
            get
            {
                if (_filterCustomized)
                    return _propertyLoader.FilterOptions.Filter;
                return OptionsHelper.DefaultPropertyFilterMode;
            }
            set
            {
                _filterCustomized = true;
                _propertyLoader.FilterOptions.Filter = value;
            }
        }

        internal bool FilterCustomized
        {
            get { return _filterCustomized; }
        }

        /// <summary>
        /// Gets or sets the commit mode for tracking changes.
        /// </summary>
        /// <remarks>
        /// In <b>Immediate</b> mode, changes are committed immediately when editing a property.
        /// In <b>Sandboxed</b> mode, changes are only committed on <see cref="CommitChanges"/> is called.
        /// </remarks>
        internal PropertyEditCommitMode CommitMode
        {
            get
            {
                // Any registered entity in a deferred flag state switches the whole editor to
                // Sandboxed, but only while EnableDeferredCommit is true. Otherwise, if any entity
                // is registered the mode is Immediate; the default mode applies only when no
                // entity is registered.
                foreach (var mode in _commitModes.Values)
                {
                    if(EnableDeferredCommit)
                        if (mode.HasFlag(PropertyEditCommitMode.Sandboxed) ||
                            mode.HasFlag(PropertyEditCommitMode.PropertyRequiresDeferredCommit) ||
                            mode.HasFlag(PropertyEditCommitMode.SandboxRequiresDeferredCommit))
                            return PropertyEditCommitMode.Sandboxed;
                }

                // Once entities are registered, the default set through the setter is ignored;
                // CommitChanges resets every entity to Immediate.
                if (_commitModes.Count > 0)
                    return PropertyEditCommitMode.Immediate;
                return _defaultCommitMode;
            }
            set { _defaultCommitMode = value; }
        }

        /// <summary>
        /// This is used when computing selections where the owner of the property editor is created without replacing the current selection.
        /// In that case delete operations cannot complete immediately, but must complete after all entities are committed.
        /// </summary>
        internal Dictionary<DataReference, DataReference> ReplacedEntities
        {
            get { return _replacedEntities; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method is used to set initial edits that should be put on the table (in sandbox mode only) when it is created
        /// </summary>
        /// <param name="entity">The entity whose property are being changed</param>
        /// <param name="values">The values that need to be initially applied to the entity</param>
        internal void SetInitialChanges(DataReference entity, IDictionary<string, object> values)
        {
            _initialChanges[entity] = values;
            _commitModes[entity] = PropertyEditCommitMode.Sandboxed;
        }

        internal bool SetPropertyValueInSandbox(PropertyRecord record, object propertyValue)
        {
            // Raw expressions are not written as values. Returning false keeps
            // TrackPropertyValueChange from tracking a value change.
            if(propertyValue is ExpressionCore)
                return false;
            // Properties the sandbox does not hold are skipped but still reported as success, so
            // the change is tracked anyway. CommitChanges later moves such changes into the
            // left-overs.
            if (_sandbox.HasEntityProperty(record.Entity, record.FullPropertyName))
            {
                DataSpec fullMemberSpec = _sandbox.GetEntitySpec(record.Entity).GetMember(record.FullPropertyName);
                if (fullMemberSpec != null)
                {
                    //Convert to the data model type for the case of expressions that have non-primitive types
                    propertyValue = fullMemberSpec.ConvertUserValueToImplementationType(propertyValue, UIManager.SafeQueryContext);
                }
                _sandbox.SetEntityProperty(record.Entity, record.FullPropertyName, propertyValue);
            }
            return true;
        }

        public object GetPropertyValueFromSandbox(DataReference entity, string propertyName)
        {
            return _sandbox.GetProperty(entity, propertyName);
        }
        
        public bool SetPropertyValueInSandbox(DataReference entity, string fullPropertyName, object propertyValue, bool setByUser, bool isReusingSandboxState)
        {
            // A property that already has a pending value change is not overwritten from outside.
            // This also refuses properties the sandbox does not hold.
            if(!hasPropertyWithoutChange(entity, fullPropertyName))
                return false;

            if (!isReusingSandboxState)
                UpdateMemberSpec(entity, fullPropertyName);

            //Problem here with nested dictionary specs that produce different results when cloning only the specs (here) vs. cloning the entire entity spec (in TrackPropertyValueChange).
            //This is the cause of a bug where this nested dictionary spec's value type has changed because the child item contains a dimensioned spec that requires the spec context to resolve the dimension and the
            //enclosing containing spec is not used correctly.
            if (!Sandbox.HasEntityProperty(entity, fullPropertyName) || !ReferenceEquals(Sandbox.GetProperty(entity, fullPropertyName), propertyValue))
            {
                _sandbox.SetEntityProperty(entity, fullPropertyName, propertyValue, setByUser);
                return true;
            }

            return false;
        }

        public void SetPropertyAsNotChangedByUser(DataReference entity, string fullPropertyName)
        {
            _sandbox.SetPropertyAsNotChangedByUser(entity, fullPropertyName);
        }

        public bool SetPropertyExpressionInSandbox(DataReference entity, string fullPropertyName, ExpressionCore externalExpression, bool setByUser, bool isReusingSandboxState)
        {
            // The same guard as the value setter: a property with a pending user value change
            // keeps that value.
            if (!hasPropertyWithoutChange(entity, fullPropertyName))
                return false;

            if (!isReusingSandboxState)
                UpdateMemberSpec(entity, fullPropertyName);

            var sandboxedExpression = Sandbox.GetEntityExpression(UIManager.SafeQueryContext.Project, entity, fullPropertyName);
            sandboxedExpression.ExposedExpression = externalExpression;
            // The store happens only when the assigned expression differs from the sandbox, so
            // setting an identical expression reports false.
            if (sandboxedExpression.ExposedHasChangedFromSandbox)
            {
                sandboxedExpression.StoreInSandbox(setByUser);
                return true;
            }

            return false;
        }

        public IControlNode GetTransformedRootNode(DataReference entity)
        {
            DataReference[] singleEntity = new[] { entity };
            // This wipes every entity from the shared sandbox, so it must not be used while other
            // entities are being edited.
            Sandbox.Clear();
            Sandbox.AddEntity(entity);
            var properties = new List<PropertyRecord>();
            GetAllProperties(singleEntity, ref properties);
            PropertyRecord.RegulateGroupNames(singleEntity, properties, this);
            IControlNode root;
            var context = new TransformationContext();
            // A failed transformation yields null instead of throwing.
            if (!context.TryGetTransformedRootNode(Sandbox, ref properties, out root))
                return null;            
            return root;
        }

        private void UpdateMemberSpec(DataReference entity, string fullPropertyName)
        {
            DataSpec spec = UIManager.SafeQueryContext.Project.GetTypeSpec(entity).GetMemberIncludingPersistentOnly(fullPropertyName);
            var clonedEntitySpec = Sandbox.GetEntitySpec(entity);
            // The entity spec is cloned and updated only when the data-model member spec differs
            // from the sandbox copy. This keeps the sandbox spec in step with the project type
            // spec.
            if (!clonedEntitySpec.GetMemberIncludingPersistentOnly(fullPropertyName).IsEquivalentTo(spec))
            {
                clonedEntitySpec.SetMemberSpec(fullPropertyName, spec.Clone());
                Sandbox.SetEntitySpec(entity, clonedEntitySpec);
            }
        }

        private bool hasPropertyWithoutChange(DataReference entity, string fullPropertyName)
        {
            return Sandbox.HasEntityProperty(entity, fullPropertyName) && !HasChange(entity, fullPropertyName);
        }

        /// <summary>
        /// Sets the value for a given property. The value Is specified as a string, so it will be 
        /// converted if necessary.
        /// </summary>
        /// <param name="record"></param>
        /// <param name="value"></param>        
        internal bool SetPropertyValue<T>(PropertyRecord record, T value)
        {
            try
            {
                // The flag makes ClearCachedProperties defer sandbox clears until the finally
                // block, so an entity's state is not dropped in the middle of an edit.
                _setPropertyValueInProgress = true;
                return SetPropertyValue(record, value, false, true);
            }
            finally
            {
                _setPropertyValueInProgress = false;
                // The deferred clears run even when the set throws, and applicability is
                // recomputed after them.
                foreach (var entity in _entitiesRequiringSandboxClearingAtEndOfSetPropertyValue)
                    _sandbox.ClearEntityState(entity);
                _entitiesRequiringSandboxClearingAtEndOfSetPropertyValue.Clear();
                _sandbox.UpdateApplicability(UIManager.SafeQueryContext);
            }
        }

        private bool _setPropertyValueInProgress;

        private bool SetPropertyValue<T>(PropertyRecord record, T value, bool overwrite, bool accessAsWholeObjectLoop)
        {
            AssertNoIgnoredModifications(record.Entity);
            object newValue = value;

            // If this is a child record of an OptionsSpec record, update the value and record
            record = ProcessSetValueForOptionSpecItem(record, newValue, out newValue);

            // Early out if change not being asked for
            if (!ConfirmPropertyChange(record, newValue))
                return false;

            var expressionObject = newValue as SandboxedExpression;
            if (Features.Current.GetFeatureState("Framework.AutomaticallyEnterDeferredCommit").IsEnabled)
            {
                //All property changes in the property editor can use a deferred commit (so the control appears disabled 
                //while the property is being changed) , except expressions that are being defined - this will effectively bind the property so that it is dependent
                //on the expression, its always to have one asynchronous definition of the property spec, otherwise you can run
                //into spec versioning issues.
                bool isDefiningExpression = false;
                // An assignment expression must commit right away so the property is bound to it.
                // Because of that it never turns on deferred commit.
                if (expressionObject != null)
                {
                    var assignedExpression = expressionObject.ExposedExpression;
                    if (assignedExpression != null && assignedExpression.IsAnAssignment)
                        isDefiningExpression = true;
                }

                //If the property spec requires deferred commit, and the entire editor is in immediate commit mode (not in deferred commit mode)
                //then turn on the deferred commit flag for this property so that only this the control for this property is applicable to false.
                //Note this is how the modelless design behavior works.
                PropertyEditCommitMode commit;
                // Only entities already registered in _commitModes get the flag. Because
                // CommitMode scans every entity, flagging one entity switches the whole editor to
                // Sandboxed until CommitChanges resets the flags.
                if (!isDefiningExpression && record.PropertySpec.RequiresDeferredCommit && (CommitMode == PropertyEditCommitMode.Immediate) &&
                    _commitModes.TryGetValue(record.Entity, out commit))
                {
                    // The flags are ORed in so the entity's existing mode bits are kept.
                    _commitModes[record.Entity] = commit | PropertyEditCommitMode.PropertyRequiresDeferredCommit;
                }
            }

            //If this is a 'AccessAsWholeObject' entity then only call set value once.
            if (IsAccessAsWholeObject(record))
            {
                // A whole-object list is written once for the entire parent. The first call fans
                // out to every sibling with accessAsWholeObjectLoop false, so those inner calls
                // fall through to the normal path instead of looping again.
                if (accessAsWholeObjectLoop)
                {
                    //First call
                    _aawoRecordSetCount = 0;
                    // Counts every sibling under the same parent, and the loop below calls back
                    // once per sibling; the last of those calls makes the set count equal this
                    // count, which is what IsLastRecordOfAccessAsWholeObject tests.
                    _aawoRecordCount = _allRecords.Count(r => Equals(r.Parent, record.Parent));
                    //Recursive call within the method for the children. Cannot use recursive call to SetPropertyValue
                    //because of confirmation dialogs and set value notifications.
                    return ProcessSetValueForListSpecItem(record, newValue);
                }
                //Now i'm the last recursive call
                _aawoRecordSetCount++;
            }

            var newExpressionValue = value as ExpressionCore;

            var changedExpression = false;
            var expression = false;
            if (expressionObject != null)
            {
                var externalExpression = expressionObject.ExposedExpression;

                //Externalizing expression
                //--------------------------
                //Expression converting is only local to the properly editor table view
                //Here we make sure we're tracking the change to the data
                if (externalExpression.IsAnAssignment && !externalExpression.HasError)
                    Tracker.AddPendingNamedExpressionChange(record, externalExpression, Sandbox);

                // An unchanged expression leaves the tracker with only the named-expression
                // change, if one was added.
                if (!expressionObject.ExposedHasChangedFromSandbox)
                    return false;

                expressionObject.StoreInSandbox(true);

                //This is to make sure we're going to store "99.8 [mm]" and not Quantity{99.99[mm^1]} when the property is not an expression
                newValue = externalExpression.Value;
                expression = externalExpression.HasExpression;

                changedExpression = true;
                Tracker.AddPendingExpressionChange(record, externalExpression);
                // In Immediate mode, CommitChanges flushes every pending change, not just this
                // one.
                if (CommitMode == PropertyEditCommitMode.Immediate)
                {
                    CommitChanges();
                    // After an immediate commit, the last whole-object sibling is pushed back into
                    // the sandbox without tracking, so dependents that reuse the sandbox state see
                    // the new value.
                    if (IsAccessAsWholeObject(record) && IsLastRecordOfAccessAsWholeObject(record))
                    {
                        //Now recompile the property into the sandbox so that in immediate mode when the sandbox is reused from the dependents, the new value properly propagates
                        TrackPropertyValueChange(record, newValue, true /* re-apply only, don't track */, false);
                    }
                }
                return changedExpression;
            }
            
            if (record.PropertyExpression != null)
            {
                expression = record.PropertyExpression.ExposedExpression.HasExpression;
                changedExpression = record.PropertyExpression.ExposedHasChangedFromSandbox;
            }

            // A plain value edit (no expression, no expression change) is tracked first. In
            // Sandboxed mode it waits for CommitChanges; otherwise it is committed at once.
            if (!expression && !changedExpression)
            {
                // remember change to replay with edits are eventually committed
                PendingChange changeEvent = TrackPropertyValueChange(record, newValue, false, overwrite);

                // if change is still on the sandbox then our job is almost done.
                if (CommitMode == PropertyEditCommitMode.Sandboxed)
                {                    
                    return true;
                }
                
                // Apply in data model immediately if expected.

                //First check if we have a handler to set value
                if (SetValueByPropertyTranslator(record, newValue))
                {
                    //It handles it, no need to create the command
                    _tracker.Reset();
                    return true;
                }
                //then change value in data model
                if ((overwrite || newValue != record.PropertyValue) && changeEvent != null)
                {
                    changeEvent.Commit();
                    _tracker.Reset();
                    return true;
                }
            }
            // Evaluating the expression
            //We're editing the property in the property editor (and not by experimenting in the training form)
            //----------------------------------------------------------------------------------------------------
            else if (overwrite && newExpressionValue != null)
            {
                Tracker.AddPendingExpressionChange(record, newExpressionValue);
                if (CommitMode == PropertyEditCommitMode.Immediate)
                    CommitChanges();
                return true;
            }

            return changedExpression;

        }

        private bool ConfirmPropertyChange(PropertyRecord record, object newValue)
        {
            // Without an interactive UI, or when the spec does not ask for confirmation, every
            // change is accepted.
            if (!UIManager.IsRunningInteractively || !record.PropertySpec.ConfirmPropertyChange)
                return true;
            IConfirmPropertyChangeEvaluator evaluator = GetChangeEvaluator(record.Entity);
            if (evaluator == null)
            {
                // A spec that asks for confirmation on an entity with no evaluator is reported and
                // then accepted, not refused.
                ApplicationException ex = new ApplicationException("Could not bind DataReference to IConfirmPropertyChangeEvaluator even though ConfirmPropertyChange property spec is set to true.");
                UIManager.Instance.PublishException(ex, "PropertyEditor", "IConfirmPropertyChangeEvaluator interface not implemented.");
                return true;
            }
            ConfirmPropertyChangeInfo dialogInfo = evaluator.GetConfirmPropertyChangeInfo(record.FullPropertyName, record.PropertyValue, newValue);
            if (!dialogInfo.IsConfirmationRequired)
                return true;
                        
            // Only an explicit Yes confirms; No or closing the dialog cancels the edit.
            return MessageBox.Show(UIManager.Instance.MainWindow.Window, dialogInfo.DialogMessage, dialogInfo.DialogHeader, MessageBoxType.Warning, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        private static IConfirmPropertyChangeEvaluator GetChangeEvaluator(DataReference dataref)
        {
            IConfirmPropertyChangeEvaluator evaluator = null;
            var ctx = UIManager.SafeQueryContext;
            // The evaluator is bound under the container read lock; the lock is released before
            // the dialog opens.
            using (ctx.ContainerReadLock(dataref.Container))
            {
                evaluator = ctx.Project.TryBind<IConfirmPropertyChangeEvaluator>(dataref);
            }
            return evaluator;
        }

        internal bool SetExpressionPropertyDisplayUnit(PropertyRecord record, SandboxedExpression sandboxedExpression, string unit)
        {
            AssertNoIgnoredModifications(record.Entity);
            throw new InvalidOperationException("This operation is no longer supported");
        }

        private bool SetValueByPropertyTranslator(PropertyRecord record, object newValue)
        {
            AssertNoIgnoredModifications(record.Entity);
            DataReferenceTableModel.IDataReferencePropertyTranslator handler = null;
            if (_propertiesHandler.TryGetValue(record.Entity.Container, out handler))
            {
                string result = null;
                // A multi-select option value is sent to the translator as a comma-and-space
                // joined string; for example, {"a","b"} becomes "a, b". An empty array gives null.
                if (record.PropertySpec is OptionSpec && newValue is string[])
                    foreach (string element in ((string[])newValue))
                    {
                        // Skipping the separator while result is empty also drops a leading
                        // separator after empty first elements.
                        if (!(string.IsNullOrEmpty(result)))
                            result += ", ";
                        result += element;
                    }
                else
                    result = (newValue == null ? null : newValue.ToString());

                if (handler.OnPropertyMemberSetValue(UIManager.SafeCommandContext, record.Entity, record.FullPropertyName, result))
                    return true;
            }
            return false;
        }

        private PendingValueChange TrackPropertyValueChange(PropertyRecord record, Object value, bool reapplyOnly, bool overwrite)
        {
            bool intializedInSandbox = true;
            // For a whole-object record, the sandbox is written only once, on the last sibling,
            // with the merged parent state. Earlier siblings leave intializedInSandbox true and
            // are tracked without touching the sandbox.
            if (IsAccessAsWholeObject(record))
            {
                if (IsLastRecordOfAccessAsWholeObject(record))
                {
                    object state;
                    PropertyRecord parentRecord = GetParentRecordAndStateForAccessAsWholeObject(record, value, out state);
                    intializedInSandbox = SetPropertyValueInSandbox(parentRecord, state);
                }
            }
            else
            {
                intializedInSandbox = SetPropertyValueInSandbox(record, value);
            }

            // The non-short-circuit & still needs both sides true. Re-apply calls update the
            // sandbox but add no pending change, so replaying edits never duplicates tracker
            // entries.
            if (!reapplyOnly & intializedInSandbox)
            {
                var oldValue = record.PropertyValue;
                return Tracker.AddPendingValueChange(record, value, oldValue, overwrite);
            }

            return null;
        }

        /// <summary>
        /// This method returns the parent record if the passed in record [is part of] an access as whole object spec, otherwise returns the passed in record.
        /// </summary>        
        private PropertyRecord GetParentRecordAndStateForAccessAsWholeObject(PropertyRecord record, object value, out object rootRecordState)
        {
            // This walks up through whole-object ancestors. Each level wraps the child change in a
            // dictionary keyed by property name and merges it into that level's current value, so
            // the record returned is the topmost whole-object parent and rootRecordState is its
            // complete new value.
            rootRecordState = value;
            IDictionary<string, object> ancestorChanges = new Dictionary<string, object>();
            if (SpecUtils.IsNestedDictSpecMember(record))
            {
                IDictionary<string, object> dictSpecValue = value as IDictionary<string, object>;
                IDictionary currentValue = record.PropertyValue as IDictionary;
                rootRecordState = DataModelUtils.MergeValues(dictSpecValue, currentValue);
                ancestorChanges.Add(record.PropertyName, rootRecordState);
            }
            else if (SpecUtils.IsNestedListSpecMember(record) && (value is IDictionary<string, object>))
            {
                IDictionary<string, object> dictSpecValue = value as IDictionary<string, object>;
                IList currentValue = record.PropertyValue as IList;
                rootRecordState = DataModelUtils.MergeValues(dictSpecValue, currentValue);
                ancestorChanges.Add(record.PropertyName, rootRecordState);
            }
            else if (SpecUtils.IsNestedListSpecMember(record) && (value is IList))
            {
                IList dictSpecValue = value as IList;
                var dict = new Dictionary<string, object>();
                // A list value is turned into an index-keyed dictionary ("0", "1", ...) so it can
                // go through the same MergeValues path as dictionary values. For example, [a, b]
                // becomes {"0": a, "1": b}.
                for(var i = 0; i < dictSpecValue.Count; i++)
                    dict.Add(i.ToString(), dictSpecValue[i]);

                IList currentValue = record.PropertyValue as IList;
                rootRecordState = DataModelUtils.MergeValues(dict, currentValue);
                ancestorChanges.Add(record.PropertyName, rootRecordState);
            }
            else if (record.Parent != null)
            {
                //Record is an access as whole object list spec item, record the change for the parent
                ancestorChanges.Add(record.PropertyName, record.PropertySpec.ConvertToImplementationType(value, UIManager.SafeQueryContext));
            }

            if (record.Parent == null)
                return record;
            // The recursion stops at a record with no parent or one whose parent is not a
            // whole-object list; that record owns the merged state.
            if (IsAccessAsWholeObject(record))
                return GetParentRecordAndStateForAccessAsWholeObject(record.Parent, ancestorChanges, out rootRecordState);
            return record;
        }

        private bool IsProcessingForSpecItemNeeded(PropertyRecord record)
        {
            // This returns true for items of nested option specs and for nested lists of numbers,
            // strings or booleans.
            if (record.Parent == null)
                return false;
            if (SpecUtils.IsNestedOptionsSpec(record.Parent.PropertySpec))
                return true;
            if(SpecUtils.IsNestedListSpec(record.Parent.PropertySpec))
            {
                var spec = ((IListSpecProperties)record.Parent.PropertySpec).ElementSpec;
                if (spec is INumberSpecProperties || spec is StringSpec || spec is BooleanSpec)
                    return true;
            }
            return false;            
        }

        private PropertyRecord ProcessSetValueForOptionSpecItem(PropertyRecord record, object value, out object newValue)
        {
            //Check if this is a child record of a Option spec type record.
            //If yes, Set the value for the parent by constructing a single 
            //value object array from the current item's key and the new value.
            if (record.Parent != null && SpecUtils.IsNestedOptionsSpec(record.Parent.PropertySpec))
            {
                var propertyReference = new Dictionary<string, object> { { record.PropertyName, value } };

                newValue = DataModelUtils.MergeValues(propertyReference, record.Parent.PropertyValue, (IOptionSpecProperties)record.Parent.PropertySpec);

                return record.Parent;
            }
            newValue = value;
            return record;
        }

        private bool ProcessSetValueForListSpecItem(PropertyRecord record, object value)
        {
            bool ret = true;
            foreach (var r in _allRecords.Where(r => Equals(r.Parent, record.Parent)))
            {
                object changedValue = Equals(r, record) ? value : r.PropertyValue;
                // Each sibling is set with overwrite true and its current value, except the edited
                // record, which gets the new value. The result is false if any sibling fails.
                ret &= SetPropertyValue(r, changedValue, true, false);
            }
            return ret;
        }

        private static bool IsAccessAsWholeObject(PropertyRecord record)
        {
            var parent = record.Parent;
            // A parent that is missing or read-only never counts as whole-object.
            if (parent == null || parent.PropertySpec.IsReadOnly) //For readonly reference lists accessAsWholeObject doesnt make sense.
                return false;
            if (SpecUtils.IsNestedListSpec(parent.PropertySpec))
            {
                var listSpec = parent.PropertySpec as IListSpecProperties;
                //In theory listSpec cannot be null and IsNestedListSpec returns true for any IListSpecProperties, but tests
                //by updating to PropertySpec to IDictionary didn't test this.
                return listSpec != null && listSpec.AccessAsWholeObject;
            } 
            return false;
        }

        private bool IsLastRecordOfAccessAsWholeObject(PropertyRecord record)
        {
            // This holds only after the fan-out in ProcessSetValueForListSpecItem has
            // counted every sibling. Outside that loop both counters keep whatever the last
            // fan-out left in them.
            return _aawoRecordCount == _aawoRecordSetCount;
        }

        private int _aawoRecordCount;
        private int _aawoRecordSetCount;

        internal void SetPropertyParameterization(PropertyRecord record, bool newValue)
        {
            AssertNoIgnoredModifications(record.Entity);
            // In Sandboxed mode the flag is shown on the record at once and its commit is
            // deferred; otherwise it is written straight away.
            if (CommitMode == PropertyEditCommitMode.Sandboxed)
            {
                record.IsParameterized = newValue;
                Tracker.AddPendingParameterAction(record, newValue);
                return;
            }
            new PendingParameterChange(record, newValue).Commit();
        }
        #endregion

        internal void ReApplyLocalChangesToSandbox(IEnumerable<DataReference> Entities)
        {
            foreach (var entity in Entities)
            {
                ReApplyLocalChangesToSandbox(entity);
            }
        }

        /// <summary>
        /// Commit routine removes all entities and any of their subentities from sandbox, and then re-applies
        /// any local changes back to sandbox as a series of updates to data model and initializes the sandbox from the data model again. This routine
        /// is based on the assumption the underlying data model has not been updated.
        /// </summary>
        private void ReApplyLocalChangesToSandbox(DataReference entity)
        {
            AssertNoIgnoredModifications(entity);
            // The entity is reset from the data model and then its pending value, expression and
            // parameter changes are replayed, in that order, without adding new tracker entries.
            Sandbox.ResetEntityState(entity, UIManager.SafeQueryContext);
            // Reading the entity state right after the reset makes the sandbox rebuild it before
            // any replay.
            Sandbox.GetEntityState(entity);

            foreach (var item in Tracker.GetPendingValueChanges(entity))
            {
                TrackPropertyValueChange(item.Record, item.NewValue, true, false);
                // Applicability is refreshed after each replayed value, since one value can change
                // which later properties apply.
                Sandbox.UpdateApplicability(UIManager.SafeQueryContext);
                CheckIfSanboxEntityStateIsModifiedByEvaluator(entity);
            }
            foreach (var item in Tracker.GetPendingExpressionChanges(entity))
            {
                using (UIManager.SafeQueryContext.ContainerReadLock(item.Record.Entity.Container))
                {
                    item.ExpressionObject.ReEvaluate();
                    // The expression is re-evaluated under the container read lock before being
                    // stored back as a user-set sandbox expression.
                    SetPropertyExpressionInSandbox(item.Record.Entity, item.Record.FullPropertyName, item.ExpressionObject, true, false);
                }
                Sandbox.UpdateApplicability(UIManager.SafeQueryContext);
            }
            foreach (var item in Tracker.GetPendingActionChanges(entity))
            {
                item.Record.UpdateParameterFromDataModel();
                item.Record.IsParameterized = item.NewValue;
            }
        }

        private IEnumerable<PropertyRecord> LoadProperties(DataReference entity, int insertionOrder)
        {
            DataReferenceTableModel.IDataReferencePropertyTranslator handler = null;
            _propertiesHandler.TryGetValue(entity.Container, out handler);

            // An uncustomized filter follows the current default option on every load.
            if (!_filterCustomized)
                _propertyLoader.FilterOptions.Filter = OptionsHelper.DefaultPropertyFilterMode;
            
            return _propertyLoader.LoadProperties(entity, handler, Tracker, Sandbox, insertionOrder);
        }
        #region Commit and Cancel Methods

        private bool _inRefresh;
        internal bool InRefresh { get { return _inRefresh; } set { 
            _inRefresh = value;
            // Clears that were requested during a refresh are run once the refresh ends, so a
            // refresh in progress never loses its sandbox state.
            if (!value)
            {
                //Once refresh is done and we don't have to worry about interleaved refresh operations, run the deferred property clears
                foreach (var item in _propertiesToClearAfterRefresh)
                    ClearCachedProperties(item);
                _propertiesToClearAfterRefresh.Clear();
            }
        } }

        /// <summary>
        /// Applies all edits specified with SetPropertyValue and invokes commands in data model.
        /// </summary>
        /// <remarks>
        /// If <b>Immediate</b> mode is specified then this method will have no effect.
        /// If Sandbox mode is specified then this method will apply all edits in sequence.
        /// If there are preconditions or other conditions that mean some edits cannot be commited, problems will be reported via the <see cref="UIManager"/>
        /// </remarks>
        internal void CommitChanges()
        {
            // Left-overs from the last commit are merged back first so they get another chance if
            // their properties are now in the sandbox.
            Tracker.MergeLeftOvers();

            // Changes whose properties are not in the sandbox are taken off and kept as left overs
            var leftOverChanges = new List<PendingChange>();

            // This walks backward so RemoveAt keeps the remaining indices valid. Insert(0) keeps
            // the left-overs in their original order.
            for (int i = Tracker.Count - 1; i >= 0; i--)
            {
                PendingChange change = Tracker[i];

                // Entity-creation changes always stay in the tracker even though their properties
                // are not sandboxed, since later changes depend on the reference mapping they
                // produce.
                if(change is PendingEntityCreationChange)
                     // Keep in order for replaced reference set assignment
                    continue;
                var record = change.Record;
                if (Sandbox.HasEntityProperty(record.Entity, record.FullPropertyName))
                    continue;
                leftOverChanges.Insert(0,change);                
                Tracker.RemoveAt(i);
                //If the sandboxed expression type failed to bind because 
                //of unloaded dependent type spec, reset the sandbox SandboxedExpression.ExposedType to Unknown, 
                //this will force the SandboxedExpression to bind during value commit when all typspecs are loaded and thus get the right type.
                //This also helps to get the sandbox into the valid state, this already happens in case of dependent type spec failure
                //in SandboxedExpression.GetValue().
                SandboxedExpression expressionObject;
                using (UIManager.SafeQueryContext.ContainerReadLock(record.Entity.Container))
                {
                    expressionObject =
                        Sandbox.GetEntityExpression(UIManager.SafeQueryContext.Project, record.Entity, record.FullPropertyName);
                }
                // The sandboxed expression is reset so it binds again on a later commit; this
                // covers an expression whose type failed to bind.
                if(expressionObject != null)
                    expressionObject.Reset();
            }

            // Creation runs in a separate pass before any other change, so every later record can
            // swap its temporary reference for the created one.
            _replacedEntities.Clear();
            foreach (var change in Tracker.PendingChanges)
            {
                if (change is PendingEntityCreationChange)
                {
                    var tempEntityReference = change.Record.Entity;

                    (change as PendingEntityCreationChange).Args.State = _sandbox.GetEntityState(tempEntityReference);

                    //If entity is created successfully save (temp, actual) reference mapping so that actual entity (entity in defmodel)
                    //associated with CreateEntityArgs retrieved from tempEntityReference, can be assigned to the actual entity created.
                    
                    //setup entity has weird behavior, naming convention is wrong,
                    //Setup entity type handler does not create the entity and does not return any args.
                    //When running on groups, this results in NRE as change.Commit() will be false and ((PendingEntityCreationChange)change).Args will be null.
                    //Adding check to make sure that commit and data object are not null.                   
                    if (change.Commit() && ((PendingEntityCreationChange) change).Args.DataObject != null)
                        _replacedEntities[tempEntityReference] =
                            ((PendingEntityCreationChange) change).Args.DataObject.GetDataReference();                                                        
                }
            }

            //Note: cannot use for loop because Commit method on change might add more Changes.
            var expressionChanged = new Set<PropertyRecord>();
            foreach (var change in Tracker.PendingChanges)
            {
                if (change is PendingEntityCreationChange)
                {
                    // Keep in order for replaced reference set assignment
                    continue;
                }
                var record = change.Record;

                //If its a temp entity reference replace it with an actual entity reference.
                if (_replacedEntities.ContainsKey(record.Entity))
                    record.ReplacePotentialEntity(_replacedEntities[record.Entity]);

                if (change is PendingParameterChange)
                {
                    change.Commit();
                    continue;
                }
                if (change is PendingNamedExpressionChange)
                {
                    // Named expressions committed in Immediate mode are handled elsewhere; here
                    // they commit only in Sandboxed mode.
                    if (CommitMode == PropertyEditCommitMode.Sandboxed)
                        change.Commit();
                    continue;
                }

                if (change is PendingValueChange)
                {
                    DataReferenceTableModel.IDataReferencePropertyTranslator handler = null;
                    if (_propertiesHandler.TryGetValue(record.Entity.Container, out handler))
                        if (handler.OnPropertyMemberSetValue(UIManager.SafeCommandContext, record.Entity, record.FullPropertyName, ((PendingValueChange)change).CommandValue == null ? null : ((PendingValueChange)change).CommandValue.ToString()))
                            continue;

                    // A value is not committed when an expression with content was already
                    // committed for the same record earlier in this pass. Expression changes are
                    // queued ahead of value changes in the same pass, so the expression wins.
                    if (!expressionChanged.Contains(record))
                    {
                        change.Commit();
                        // Now that the entities state has been committed to the data model, remove it from the sandbox so we can reload it from the data model.
                        // Also, allow the entity to reuse its state when it next requests it (which will happen immediately after this).
                        // For an edit to an applet script properties with bounds on them, if this type of logic does not exist here
                        // calling ReuseStateAfterCommit will cause the plugin to get two changes events on the same property
                        // Also, the bad state occurs when new entities are being added: the sandbox state will get cleared and then the plugin gets the edit
                        // conditioning a change on the property causes sandbox to be in bad state and then cause problems with the next commit.
                        if (Sandbox.HasEntity(record.Entity) && !Sandbox.ReuseStateAfterCommit(UIManager.SafeQueryContext, record.Entity))
                        {
                            Sandbox.ClearEntityState(record.Entity);
                        }
                    }
                    continue;
                }
                if (change is PendingExpressionChange)
                {
                    // An expression is committed only when the sandbox differs from the committed
                    // one.
                    if (record.PropertyExpression.SandboxHasChangedFromCommitted)
                    {
                        change.Commit();
                        if (((PendingExpressionChange)change).ExpressionObject.HasExpression)
                            expressionChanged.Add(record);
                    }
                    continue;
                }
                if (change is PendingExpressionDisplayUnitChange)
                    throw new InvalidOperationException("This operation is no longer supported");
            }
            

            // Edge case: If the only changes we have are in the sandbox because of the scope provider, then we need to check if we need to
            // enter deferred commit mode (can occur during the processng of equations)
            if (Tracker.Count == 0 && _sandboxEntityStateModifiedByEvaluator.Count > 0 && CommitMode == PropertyEditCommitMode.Sandboxed)
            {
                foreach (var entity in _sandboxEntityStateModifiedByEvaluator)
                {
                    PropertyEditCommitMode commit;
                    if (_commitModes.TryGetValue(entity, out commit) && commit.HasFlag(PropertyEditCommitMode.SandboxRequiresDeferredCommit))
                        InvokeResolveDataObjectCommand(entity);
                }
            }

            // The tracker is cleared before the left-overs are added back, so they survive into
            // the next commit.
            Tracker.Reset();
            _sandboxEntityStateModifiedByEvaluator.Clear();

            // Replace temporary entity references of the left over changes with the actual entity references.
            foreach (var change in leftOverChanges)
            {
                // If its a temp entity reference replace it with an actual entity reference.
                var record = change.Record;
                if (_replacedEntities.ContainsKey(record.Entity))
                    record.ReplacePotentialEntity(_replacedEntities[record.Entity]);
            }

            // Now, re-add in left overs that we took off
            Tracker.AddLeftOvers(leftOverChanges);

            // Reset to commit deferred commit flags for all entities that were in deferred commit for commit
            foreach (var entity in new List<DataReference>(_commitModes.Keys))
                _commitModes[entity] = PropertyEditCommitMode.Immediate;
        }
        #endregion

        internal int ChangeCount { get { return Tracker.Count; } }

        internal bool HasPotentialEntity
        {
            get
            {
                foreach (var change in _tracker.PendingChanges)
                {
                    if (change is PendingEntityCreationChange)
                        return true;
                }
                return false;
            }
        }

        public bool ClearCachedProperties(IEnumerable<DataReference> Entities)
        {
            bool cleared = false;
            foreach (var entity in Entities)
            {
                if (ClearCachedProperties(entity))
                    cleared = true;
            }
            return cleared;
        }

        private bool ClearCachedProperties(DataReference entity)
        {
            bool cleared = false;
            if (entity != null)
            {
                // In Sandboxed mode the cached state is rebuilt by replaying local edits (only
                // with live data); in Immediate mode it is dropped, or deferred while a set or a
                // refresh is in progress.
                if (this.CommitMode == PropertyEditCommitMode.Sandboxed)
                {
                    if (OptionsHelper.UseLiveDataInExplorer)
                    {
                        // Issue here is that we need to reapply the local values that we have stored for user edits for
                        // properties not handled by custom user code. This would normally be done in the rollback call.                        
                        ReApplyLocalChangesToSandbox(entity);
                        cleared = true;
                    }
                }
                else
                {
                    if (Sandbox.HasEntityState(entity) && !Sandbox.ReuseStateAfterCommit(UIManager.SafeQueryContext, entity))
                    {
                        if (_setPropertyValueInProgress)
                            _entitiesRequiringSandboxClearingAtEndOfSetPropertyValue.Add(entity);
                        else if (InRefresh)
                        {
                            if(!_propertiesToClearAfterRefresh.Contains(entity))
                                _propertiesToClearAfterRefresh.Add(entity);
                            // A clear deferred until after refresh returns false and keeps the
                            // ignored-modification flag for the entity.
                            return false;
                        }
                        else
                            Sandbox.ClearEntityState(entity);                        
                        cleared = true;
                    }
                }
                // Clearing the cache lifts the ignored-modification block for the entity.
                _entitiesWithIgnoredModifications.Remove(entity);
            }
            return cleared;
        }

        private List<DataReference> _entitiesRequiringSandboxClearingAtEndOfSetPropertyValue = new List<DataReference>();
        private List<DataReference> _propertiesToClearAfterRefresh = new List<DataReference>();
        private Dictionary<DataReference, IDictionary<string, object>> _initialChanges = new Dictionary<DataReference, IDictionary<string, object>>();

        public bool ClearCachedPropertiesForContainer(IEnumerable<DataReference> Entities, DataContainerReference container)
        {
            bool cached = false;
            foreach (var entity in Entities)
            {
                if (entity.Container.Equals(container))
                {
                    cached = true;
                    // Any one match clears all the given entities, not just those in the
                    // container.
                    ClearCachedProperties(Entities);
                    break;
                }
            }
            return cached;
        }

        public void FlagIgnoredModifications(DataReference entity)
        {
            _entitiesWithIgnoredModifications.Add(entity);
        }

        public void AssertNoIgnoredModifications(DataReference entity)
        {
            // An entity flagged by FlagIgnoredModifications rejects edits and loads until it is
            // re-added, removed or cleared, unless the diagnostic setting allows it.
            if (!_allowRefreshOfDeletedEntities.Enabled && _entitiesWithIgnoredModifications.Contains(entity))
                throw new InvalidOperationException(string.Format("Internal error: entity {0} is not available in the data model but has not been removed from the editor", entity));
        }


        internal IEnumerable<DataReference> CancelChanges(IEnumerable<DataReference> Entities)
        {
            // With live data, pending changes are not rolled back, because ClearCachedProperties
            // below rebuilds the sandbox by replaying them. The tracker is reset right after, so
            // that replay finds nothing.
            if (!OptionsHelper.UseLiveDataInExplorer)
                Tracker.RollbackChanges();

            // Potential entities are collected before the reset so the caller can discard them.
            var potentialChanges = new List<DataReference>();
            foreach (var change in Tracker.PendingChanges)
            {
                if (change is PendingEntityCreationChange)
                    potentialChanges.Add(((PendingEntityCreationChange)change).Record.Entity);
            }
            Tracker.Reset();
            _sandbox.ScopeProvider.DiscardPendingChanges();
            ClearCachedProperties(Entities);

            return potentialChanges;
        }

        internal void AddEntity(DataReference entity)
        {
            AddEntity(entity, CommitMode);
        }

        internal void AddEntity(DataReference entity, PropertyEditCommitMode commitMode)
        {
            // The deferred flags are set only internally; entities may be added only as Immediate
            // or Sandboxed.
            if (commitMode.HasFlag(PropertyEditCommitMode.PropertyRequiresDeferredCommit) ||
                commitMode.HasFlag(PropertyEditCommitMode.SandboxRequiresDeferredCommit))
                throw new ArgumentException(string.Format(
                    "Commit mode {0} is invalid while adding entity {1} to the property editor. Use Immediate or Sanboxed commit modes", commitMode.ToString(), entity.ToString()));

            if (!Sandbox.HasEntity(entity))
                Sandbox.AddEntity(entity);
            _commitModes[entity] = commitMode;
            _entitiesWithIgnoredModifications.Remove(entity);

        }

        internal DataReference AddEntity(CreateEntityArgs args, Type commitActionType)
        {
            //Add the entity to the sandbox for the property editor
            var entity = Sandbox.AddPotentialEntity(args.Container.ContainerReference, args.Spec.TypeString);
            Sandbox.SetEntitySpec(entity, args.Spec);

            //Add the entity to the tracker for the property editor
            var record = new PropertyRecord(entity, args.Spec);
            _tracker.AddPotentialEntityAction(record, args, commitActionType);

            //Set the commit mode to sandboxed
            _commitModes.Add(entity, PropertyEditCommitMode.Sandboxed);
            return entity;
        }

        [Published]
        internal DataReference AddEntity(CreateEntityArgs args, GuiOperation<CreateEntityArgs> commitAction)
        {
            //Add the entity to the sandbox for the property editor
            var entity = Sandbox.AddPotentialEntity(args.Container.ContainerReference, args.Spec.TypeString);
            Sandbox.SetEntitySpec(entity, args.Spec);

            //Add the entity to the tracker for the property editor
            var record = new PropertyRecord(entity, args.Spec);

            _tracker.AddPotentialEntityAction(record, args, commitAction);

            //Set the commit mode to sandboxed
            _commitModes.Add(entity, PropertyEditCommitMode.Sandboxed);
            return entity;
        }

        internal bool IsPotentialEntity(DataReference entity)
        {
            return _sandbox.IsPotentialEntity(entity);
        }

        internal void RemoveEntity(DataReference entity)
        {
            Sandbox.RemoveEntity(entity);
            _commitModes.Remove(entity);
            if (_initialChanges.ContainsKey(entity))
                _initialChanges.Remove(entity);
            _sandboxEntityStateModifiedByEvaluator.Remove(entity);
            _entitiesWithIgnoredModifications.Remove(entity);
        }

        internal void Clear()
        {
            Sandbox.Clear();
            _tracker.Reset();
            if(_sandbox.ScopeProvider != null)
                _sandbox.ScopeProvider.DiscardPendingChanges();
            _commitModes.Clear();
            _initialChanges.Clear();
            _sandboxEntityStateModifiedByEvaluator.Clear();
            _entitiesWithIgnoredModifications.Clear();
            // An expression sandbox that was already created is replaced so the next Sandboxed
            // load clones a fresh one.
            if(_expressionSandbox.IsValueCreated)
                _expressionSandbox = new Lazy<IExpressionScopeProvider>(() => CurrentContext.AsQueryContext.Project.ExpressionScopeProvider.CreateClonedSandbox());
        }

        internal void GetAllProperties(IEnumerable<DataReference> Entities, ref List<PropertyRecord> properties)
        {
            // The list is kept so whole-object fan-out can find sibling records; the same list is
            // later filled in place.
            _allRecords = properties;
            Sandbox.UpdateApplicability(UIManager.SafeQueryContext);
            foreach (var entity in Entities)
            {
                if(entity == null)
                    continue;
                AssertNoIgnoredModifications(entity);
                if (!DataModelUtils.IsValid(entity))
                {
                    Console.WriteLine("Gui: Warning: DataReferenceTableModel: Ignoring invalid entity");
                    continue;
                }

                // Sandboxed editing evaluates expressions in a cloned scope, so nothing leaks into
                // the project until commit.
                if (CommitMode == PropertyEditCommitMode.Sandboxed)
                    _sandbox.ScopeProvider = _expressionSandbox.Value;
                else
                    _sandbox.ScopeProvider = UIManager.SafeQueryContext.Project.ExpressionScopeProvider;
                var list = new List<PropertyRecord>(LoadProperties(entity, properties.Count));
                if (Tracker.PendingChanges.Where(x => x is PendingNamedExpressionChange).Any())
                    foreach (PropertyRecord record in list)
                        record.ReEvaluateExpression();
                // Initial edits are applied through the normal record setter and then the list is
                // reloaded so records show the sandbox result. They are used once, because the
                // dictionary is cleared after the loop.
                if (_initialChanges.ContainsKey(entity) && _initialChanges[entity].Count > 0)
                {
                    foreach (var change in _initialChanges[entity])
                    {
                        var record = FindPropertyRecord(list, entity, change.Key);
                        if (record != null)
                        {
                            // Null initial values are applied as an empty string.
                            record.SetPropertyValue(change.Value == null ? String.Empty : change.Value.ToString(), this);
                            Sandbox.UpdateApplicability(UIManager.SafeQueryContext);
                            // Counting initial changes lets the evaluator check ignore them when
                            // testing for an empty tracker.
                            Tracker.InitialChangeCount++;
                        }
                    }

                    list = new List<PropertyRecord>(LoadProperties(entity, properties.Count));
                }

                //Update the optional property ordering and add entity to list                
                Dictionary<string, int> paramListOrder = Sandbox.GetItemsToReorder(entity, list.Select(r => r.FullPropertyName).ToList(), UIManager.SafeQueryContext);
                if (paramListOrder != null)
                {
                    foreach (var r in list)
                    {
                        int order;
                        if (paramListOrder.TryGetValue(r.FullPropertyName, out order))
                            r.InsertionOrder = order;
                    }

                    // OrderBy is stable, so records without a reorder entry keep their relative
                    // order.
                    list = list.OrderBy(r => r.InsertionOrder).ToList();
                }
                properties.AddRange(list);
                CheckIfSanboxEntityStateIsModifiedByEvaluator(entity);
            }
            _initialChanges.Clear();
            Tracker.UpdateRecords(properties);
        }

        private PropertyRecord FindPropertyRecord(IEnumerable<PropertyRecord> records, DataReference entity, string propertyName)
        {
            foreach (PropertyRecord record in records)
            {
                if (record.Entity == entity && record.FullPropertyName == propertyName)
                    return record;
            }
            return null;
        }

        internal bool HasChange(DataReference entity, string fullMemberPath)
        {
            foreach (var change in _tracker.PendingChanges)
            {
                if (change is PendingValueChange && (change.Record.Entity == entity && change.Record.FullPropertyName == fullMemberPath))
                    return true;
            }
            return false;
        }

        private void CheckIfSanboxEntityStateIsModifiedByEvaluator(DataReference entity)
        {
            // If we're asked to get properties from an entity that has been changed but not yet committed to the data model (that the sandbox does not know about)
            // then the expression evaluation that gets run during the data reference table model refresh may have modified things in the sandbox even though it should not.
            // This bug stems from an inherent model of the model and the way expressions are bound and evaluated (they're tied together early in this model).
            // We can detect that this happens because if the values in the model are different from the values in the sandbox and no pending changes exist.
            //This is really where the above scenario is valid. It also applies when data model entities are still present in sandbox, but not the records collection.
            if (Features.Current.GetFeatureState("Framework.AutomaticallyEnterDeferredCommit2").IsEnabled
                && this.CommitMode == PropertyEditCommitMode.Immediate && Tracker.Count - Tracker.InitialChangeCount == 0)
            {

                if (_sandbox.IsSandboxEntityStateModifiedByEvaluator(entity, UIManager.SafeQueryContext,
                    (property, thisValue, otherValue) => TraceWriter.WriteLine("Entering deferred commit because property differs from data model: {0}.{1}: {2} != {3}", entity, property, thisValue, otherValue)))
                {
                    _sandboxEntityStateModifiedByEvaluator.Add(entity);
                    PropertyEditCommitMode commit;
                    if (_commitModes.TryGetValue(entity, out commit))
                        _commitModes[entity] = commit | PropertyEditCommitMode.SandboxRequiresDeferredCommit;
                }
            }
        }
        private void InvokeResolveDataObjectCommand(DataReference entity)
        {
            //If this code is entered then the sandbox is in a state that is known to be different from the data model, the data model is the 
            //authoring master so we need to resolve the data model object (ex. replace hinge by shell)
            //and then reconstruct the sandbox (a difference between the sandbox and data model can only be determined
            //after this operation has been done. It only manifested when
            //file based data was loaded as information that would cause the type of the entity to be changed was not
            //available until this command was called.) because this operation was called in a context that is intended
            //to be part of a deferred commit, we do this now so that the deferred commit has a chance to complete.
            //Its our convention that state owned by the sandbox is reconstructed from the data model anyway.
            //(This is a pretty expensive operation - but there is no way around it because we don't know what the
            //type of the data object should be at this point as this information has not been parsed out of the database.
            //so this command invokes the parsing of that database.
            ResolveDataObjectArgs args = new ResolveDataObjectArgs();
            args.Entity = entity;
            GuiOperationMetaData md = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(typeof(ResolveDataObjectAction));
            // A missing registration throws, since otherwise the deferred commit could never
            // complete.
            if (md == null)
                throw new InvalidOperationException("Specified GuiOperation: ResolveDataObjectAction cannot be found.");
            UIManager.Instance.InvokeOperation(md, args);
        }

        internal bool TryGetEntityCommitMode(DataReference entity, out PropertyEditCommitMode cMode)
        {
            if (_commitModes.TryGetValue(entity, out cMode))
                return true;
            return false;
        }
    }
}
