/*
 * Tracks property edits from a table-based property editor as a list of pending change objects,
 * then commits each one by invoking a registered GUI operation. ChangeTracker owns the list. Its
 * Add methods replace or merge an earlier value, expression, display-unit or parameter change for
 * the same record. Left-over changes can be parked and merged back later. Each PendingChange
 * subclass builds its own argument object in Commit and either executes its Action directly or
 * looks up its operation type in UIManager's registry. PropertyEditorFocusState is fed rows
 * through DetermineNextFocus after a Reset, and FocusCell then picks the cell to focus.
 */
namespace Melmedex.UI.Views
{
    using Melmedex.Core;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.DataSpecs;
    using Melmedex.Core.Expressions;
    using Melmedex.Core.Locale;
    using Melmedex.Core.Units;
    using Melmedex.UI.Interfaces;
    using Melmedex.UI.Toolkit;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Table;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Remembers three row indexes gathered during a pass over the rows, with -1 meaning none found
    /// yet. Reset must run before a new pass, because the fields only move from -1 to a row index
    /// and are never lowered again.
    /// </summary>
    internal class PropertyEditorFocusState
    {
        /// <summary>
        /// Row of the first invalid required property below the last edited row; once it is set,
        /// DetermineNextFocus ignores every later row.
        /// </summary>
        private int _firstNonOptionalInvalidProperty = -1;
        /// <summary>
        /// Row of the first invalid optional property; later optional failures do not move it.
        /// </summary>
        private int _firstOptionalInvalidProperty = -1;
        /// <summary>
        /// First writable row, recorded only while no invalid row of either kind has been seen.
        /// </summary>
        private int _firstWritableProperty = -1;

        internal void Reset()
        {
            // A chained assignment puts all three markers back to -1, meaning nothing found.
            _firstNonOptionalInvalidProperty = _firstOptionalInvalidProperty = _firstWritableProperty = -1;
        }

        /// <summary>
        /// Only rows with an Index greater than lastEditedRow are examined, and only while no
        /// required invalid property has been found. A row counts when its value cell is read-write
        /// or has edit info, and its entity type is not Parameter. Example: with lastEditedRow 2,
        /// row 3 valid and writable, row 4 optional and invalid, and row 5 required and invalid,
        /// the markers become writable 3, optional 4 and required 5.
        /// </summary>
        internal void DetermineNextFocus(int lastEditedRow, Row row, PropertyRecord record, TableCellInfo valCell, TableViewUIState uiState)
        {
            // Rows at or above the last edited row never influence where focus goes.
            if (lastEditedRow < row.Index)
            {
                if (_firstNonOptionalInvalidProperty == -1 &&
                    (valCell.Spec.Access == SpecAccess.ReadWrite || valCell.EditInfo != null) &&
                    record.EntityType != "Parameter")
                {
                    // step: let's see if it is valid or not
                    bool valid = true;

                    // Any ValidationException raised by the checks below marks the row invalid;
                    // other exception types propagate to the caller.
                    try
                    {
                        // The sandbox flag takes precedence over both the expression check and the
                        // plain value check.
                        if (record.InvalidThroughSandbox)
                        {
                            // This will only ever be true in Run-config, not Setup, and will only apply to properties marked as Run Required
                            valid = false;
                        }
                        else if (record.PropertyExpression != null)
                        {
                            // NOTE:
                            // it is too early to validate the expression here as its evaluated value might NOT
                            // yet be set in the sandbox if it refers to other expressions.
                            // but we need to validate the expression, because even if the value type is right, it
                            // might represent a completely wrong quantity...
                            if (record.PropertyExpression.ExposedExpression.HasError)
                                valid = false;
                            else
                            {
                                record.PropertyExpression.ExposedExpression.ValueSpec.IsValueUndefined
                                    (record.PropertyExpression.ExposedExpression.Value);
                            }
                        }
                        else
                        {
                            // NOTE:
                            // validate the value only for the very rare circumstance that the value is undefined
                            if (record.PropertySpec.IsValueUndefined(record.PropertyValue))
                                valid = false;
                            else
                                record.PropertySpec.Validate(record.PropertyValue, UIManager.SafeQueryContext);
                        }
                    }
                    catch (ValidationException)
                    {
                        valid = false;
                    }

                    if (!valid)
                    {
                        // Required invalid rows need no first-only check here, because the outer
                        // condition stops all work on later rows once one is recorded.
                        if (record.PropertySpec.IsOptional)
                        {
                            if (_firstOptionalInvalidProperty == -1)
                                _firstOptionalInvalidProperty = row.Index;
                        }
                        else
                        {
                            _firstNonOptionalInvalidProperty = row.Index;
                        }
                    }

                    // step: remember first settable property, just in case
                    if (_firstNonOptionalInvalidProperty == -1 && _firstOptionalInvalidProperty == -1 && _firstWritableProperty == -1)
                        _firstWritableProperty = row.Index;
                }
            }
        }

        /// <summary>
        /// Focus priority is the required invalid row, then the optional invalid row, then the
        /// first writable row, always in column 1. The writable row is used only when nothing was
        /// focused before (X below 0) or when it lies beyond the last focused X. If there is also
        /// no writable row, (-1, -1) clears the focus. Example: with writable 3 and last focused X
        /// 5, focus stays unchanged; with last focused X 1, row 3 gets focus.
        /// </summary>
        internal void FocusCell(TableViewUIState uiState)
        {
            //
            // step: focus on a cell
            //
            if (_firstNonOptionalInvalidProperty >= 0)
            {
                uiState.SetFocusedCell(_firstNonOptionalInvalidProperty, 1, null, null);
            }
            else if (_firstOptionalInvalidProperty >= 0)
            {
                uiState.SetFocusedCell(_firstOptionalInvalidProperty, 1, null, null);
            }
            else if (uiState.LastFocusedCell.X < 0 || _firstWritableProperty > uiState.LastFocusedCell.X)
            {
                //
                // step: there is no pending change, and no cell is focused, 
                // so focus on the first cell
                //
                if (_firstWritableProperty >= 0)
                    uiState.SetFocusedCell(_firstWritableProperty, 1, null, null);
                else
                    uiState.SetFocusedCell(-1, -1, null, null);
            }

        }

        /// <summary>
        /// True when either invalid marker is set, whether or not FocusCell has run yet.
        /// </summary>
        internal bool HasInvalidPropertyToFocus
        {
            get
            {
                return _firstNonOptionalInvalidProperty > -1 || _firstOptionalInvalidProperty > -1;
            }
        }

    }

    /// <summary>
    /// Abstract yet semi-generic change node for the change tracker
    /// </summary>
    internal abstract class PendingChange
    {
        /// <summary>
        /// The record can be replaced later by ChangeTracker.UpdateRecords, so Commit reads
        /// whichever record is current at commit time.
        /// </summary>
        PropertyRecord _record;

        public PropertyRecord Record
        {
            get { return _record; }
            internal set { _record = value; }
        }

        /// <summary>
        /// Returns the IGuiOperationExt for this change, if any.
        /// </summary>
        public abstract IGuiOperationExt Action { get; }

        /// <summary>
        /// Returns the UI Action for this change, if any.
        /// </summary>
        public abstract System.Type GuiOpType { get; }

        /// <summary>
        /// Being private, this constructor leaves subclasses only the record-taking constructor, so
        /// every change is created with a record argument.
        /// </summary>
        private PendingChange()
        {
        }

        public PendingChange(PropertyRecord record)
        {
            this._record = record;
        }

        /// <summary>
        /// The base Commit does nothing and reports false. Every subclass here overrides it,
        /// returning true after invoking its operation and throwing InvalidOperationException when
        /// its operation type is not registered.
        /// </summary>
        public virtual bool Commit()
        {
            return false;
        }

    }

    /// <summary>
    /// Pending change for a value property record
    /// </summary>
    internal class PendingValueChange : PendingChange
    {
        /// <summary>
        /// Can be set to a non-null value once through NewValue; while it is null, NewValue falls
        /// back to CommandValue.
        /// </summary>
        object _newValue;
        /// <summary>
        /// Value sent as the new property value to SetEntityPropertyAction when the change is
        /// committed.
        /// </summary>
        object _commandValue;
        /// <summary>
        /// Value the property had before the first of any merged edits; RollbackChanges writes it
        /// back into the sandbox.
        /// </summary>
        object _priorValue;

        /// <summary>
        /// Target sandbox value to apply.
        /// </summary>
        internal object NewValue
        {
            get
            {
                // Until a separate sandbox value is assigned, the sandbox value and the command
                // value are the same object.
                if (_newValue == null) return CommandValue;
                else
                return _newValue;
            }
            set
            {
                // A second non-null assignment throws. Assigning null leaves the field null, so a
                // later assignment is still accepted.
                if (_newValue != null) throw new InvalidOperationException(SystemMessage.Format("NewValue can only be set once"));
                _newValue = value;
            }
        }

        /// <summary>
        /// Target CASL value to be issued when commit occurs.
        /// </summary>
        public object CommandValue
        {
            get
            {
                return _commandValue;
            }
            internal set
            {
                // While _newValue is null, NewValue returns CommandValue itself, so this reference
                // check is false and the assignment is dropped. The setter takes effect only after
                // NewValue has been set to a different object.
                if (SeparatedCommandValue)
                {
                    _commandValue = value;
                }
            }
        }

        bool SeparatedCommandValue
        {
            // The != between two object references compares identity, so equal but distinct boxed
            // values still count as separated.
            get { return NewValue != CommandValue; }
        }

        /// <summary>
        /// Previous value before the change.
        /// </summary>
        public object PriorValue
        {
            get { return _priorValue; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PendingValueChange(PropertyRecord record, object commandValue, object oldValue)
            : base(record)
        {
            // The command value is written straight to the field, bypassing the setter's
            // separation check.
            this._commandValue = commandValue;
            this._priorValue = oldValue;
        }

        public override System.Type GuiOpType
        {
            // Commit uses this type to find the registered operation, because Action is null in
            // this class.
            get { return typeof(Melmedex.UI.Standard.Actions.SetEntityPropertyAction); }
        }

        public override IGuiOperationExt Action
        {
            get { return null; }
        }

        /// <summary>
        /// Builds SetEntityPropertyArgs from the record's entity and full property name, passing
        /// CommandValue, not NewValue, as the value. Action is null in this class, so unless a
        /// subclass overrides Action, the operation is looked up by GuiOpType in UIManager's
        /// registry and invoked through its UiContext. A missing registration throws before
        /// anything is applied.
        /// </summary>
        public override bool Commit()
        {
            Melmedex.UI.Standard.Actions.SetEntityPropertyArgs args = new Melmedex.UI.Standard.Actions.SetEntityPropertyArgs();
            args.Entity = Record.Entity;
            args.PropertyName = Record.FullPropertyName;
            args.NewValue = CommandValue;
            if (Action == null)
            {
                GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(GuiOpType);
                if (opData == null) throw new InvalidOperationException("Specified GuiOperation " + GuiOpType.Name + "  cannot be found.");
                opData.UiContext.Invoke(opData, args);
            }
            else
            {
                Action.Execute(new GuiOperationContext(), args);
            }
            return true;
        }
    }

    /// <summary>
    /// Pending change for a value property record to expressions
    /// </summary>
    internal class PendingExpressionChange : PendingChange
    {
        /// <summary>
        /// The expression object itself is passed as the property's new value at commit.
        /// </summary>
        ExpressionCore _expressionObject;

        /// <summary>
        /// Constructor
        /// </summary>
        public PendingExpressionChange(PropertyRecord record, ExpressionCore expressionWrapper)
            : base(record)
        {
            this._expressionObject = expressionWrapper;
        }

        /// <summary>
        /// Target CASL value to be issued when commit occurs.
        /// </summary>
        public ExpressionCore ExpressionObject
        {
            get
            {
                return _expressionObject;
            }
        }

        public override System.Type GuiOpType
        {
            get { return typeof(Melmedex.UI.Standard.Actions.SetPropertyExpressionAction); }
        }

        public override IGuiOperationExt Action
        {
            get { return null; }
        }

        /// <summary>
        /// Follows the same commit path as value changes, but sends the expression object to
        /// SetPropertyExpressionAction.
        /// </summary>
        public override bool Commit()
        {
            Melmedex.UI.Standard.Actions.SetEntityPropertyArgs args = new Melmedex.UI.Standard.Actions.SetEntityPropertyArgs();
            args.Entity = Record.Entity;
            args.PropertyName = Record.FullPropertyName;
            args.NewValue = _expressionObject;
            if (Action == null)
            {
                GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(GuiOpType);
                if (opData == null) throw new InvalidOperationException("Specified GuiOperation " + GuiOpType.Name + "  cannot be found.");
                opData.UiContext.Invoke(opData, args);
            }
            else
            {
                Action.Execute(new GuiOperationContext(), args);
            }
            return true;
        }
    }

    /// <summary>
    /// Pending change for a property record to change expression display unit
    /// </summary>
    internal class PendingExpressionDisplayUnitChange : PendingChange
    {
        /// <summary>
        /// Unit text carried in the NewValue slot of SetEntityPropertyArgs to
        /// SetPropertyDisplayUnitAction at commit.
        /// </summary>
        string _unit;

        /// <summary>
        /// Constructor
        /// </summary>
        public PendingExpressionDisplayUnitChange(PropertyRecord record, string unit)
            : base(record)
        {
            _unit = unit;
        }

        public override System.Type GuiOpType
        {
            get { return typeof(Melmedex.UI.Standard.Actions.SetPropertyDisplayUnitAction); }
        }

        public override IGuiOperationExt Action
        {
            get { return null; }
        }

        public override bool Commit()
        {
            Melmedex.UI.Standard.Actions.SetEntityPropertyArgs args = new Melmedex.UI.Standard.Actions.SetEntityPropertyArgs();
            args.Entity = Record.Entity;
            args.PropertyName = Record.FullPropertyName;
            args.NewValue = _unit;
            if (Action == null)
            {
                GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(GuiOpType);
                if (opData == null) throw new InvalidOperationException("Specified GuiOperation " + GuiOpType.Name + "  cannot be found.");
                opData.UiContext.Invoke(opData, args);
            }
            else
            {
                Action.Execute(new GuiOperationContext(), args);
            }
            return true;
        }
    }

    /// <summary>
    /// Pending parameter/unparameter change.
    /// </summary>
    internal class PendingParameterChange : PendingChange
    {
        /// <summary>
        /// True to parameterize the property, false to remove its parameterization.
        /// </summary>
        private bool _parameterized;

        public PendingParameterChange(PropertyRecord record, bool parametrized)
            : base(record)
        {
            this._parameterized = parametrized;
        }

        public bool NewValue
        {
            get { return _parameterized; }
        }

        public override System.Type GuiOpType
        {
            get { return typeof(Melmedex.UI.Standard.Actions.Parameterize); }
        }

        public override IGuiOperationExt Action
        {
            get { return null; }
        }

        /// <summary>
        /// Rejects records that are not parameterizable before building any arguments. The
        /// arguments carry the record's existing parameter, the spec's read-only flag, and the full
        /// property name as both Name and PropertyName. They then go through the same registry
        /// lookup as the other changes.
        /// </summary>
        public override bool Commit()
        {
            if (!Record.IsParameterizable)
                throw new InvalidOperationException(SystemMessage.Format("A property that is not parameterizable cannot have it's parameterized property set"));

            Melmedex.UI.Standard.Actions.SetParameterizeArgs args =
                new Melmedex.UI.Standard.Actions.SetParameterizeArgs();
            args.ExistingParameter = Record.Parameter;
            args.Entity = Record.Entity;
            args.IsNewValue = NewValue;
            args.IsReadOnly = Record.PropertySpec.IsReadOnly;
            args.Name = Record.FullPropertyName;
            args.PropertyName = Record.FullPropertyName;
            if (Action == null)
            {
                GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(GuiOpType);
                if (opData == null) throw new InvalidOperationException("Specified GuiOperation " + GuiOpType.Name + "  cannot be found.");
                opData.UiContext.Invoke(opData, args);
            }
            else
            {
                Action.Execute(new GuiOperationContext(), args);
            }
            return true;
        }
    }

    /// <summary>
    /// Pending change for entity creation (this is going to be an outlier from the regular PropertyRecord pending change
    /// scheme)
    /// </summary>
    internal class PendingEntityCreationChange : PendingChange
    {
        /// <summary>
        /// Each constructor sets only one of _action and _actionType; the other stays null.
        /// </summary>
        GuiOperation<Melmedex.UI.Standard.Actions.CreateEntityArgs> _action;
        private System.Type _actionType;
        private Melmedex.UI.Standard.Actions.CreateEntityArgs _args;

        public PendingEntityCreationChange(PropertyRecord record, Melmedex.UI.Standard.Actions.CreateEntityArgs args, System.Type actionType)
            : base(record)
        {
            this._actionType = actionType;
            _args = args;
        }

        public PendingEntityCreationChange(PropertyRecord record, Melmedex.UI.Standard.Actions.CreateEntityArgs args, GuiOperation<Melmedex.UI.Standard.Actions.CreateEntityArgs> action)
            : base(record)
        {
            this._action = action;
            _args = args;
        }

        public override System.Type GuiOpType
        {
            get { return _actionType; }
        }

        public override IGuiOperationExt Action
        {
            get { return _action; }
        }

        public Melmedex.UI.Standard.Actions.CreateEntityArgs Args
        {
            get { return _args; }
        }

        /// <summary>
        /// The creation arguments are prepared by the caller and passed through unchanged. A
        /// supplied operation is executed directly; otherwise the type is looked up, and an
        /// unregistered type throws InvalidOperationException.
        /// </summary>
        public override bool Commit()
        {
            if (Action != null)
            {
                Action.Execute(new GuiOperationContext(), Args);
            }
            else
            {
                GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(GuiOpType);
                if (opData == null) throw new InvalidOperationException("Specified GuiOperation " + GuiOpType.Name + "  cannot be found.");
                opData.UiContext.Invoke(opData, _args);
            }
            return true;
        }

    }

    /// <summary>
    /// Holds an expression scope provider and passes it to ApplyPendingNamedExpressionChangesAction
    /// at commit; Commit does not read Record.
    /// </summary>
    internal class PendingNamedExpressionChange : PendingChange
    {
        IExpressionScopeProvider _scopeProvider;

        public PendingNamedExpressionChange(PropertyRecord record, IExpressionScopeProvider expressionObject)
            : base(record)
        {
            _scopeProvider = expressionObject;
        }

        public override System.Type GuiOpType
        {
            get { return typeof(Melmedex.UI.Standard.Actions.ApplyPendingNamedExpressionChangesAction); }
        }

        public override bool Commit()
        {
            var args = new Melmedex.UI.Standard.Actions.ApplyPendingNamedExpressionChangesArgs();
            args.ExpressionScopeProvider = _scopeProvider;
            if (Action == null)
            {
                GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(GuiOpType);
                if (opData == null) throw new InvalidOperationException("Specified GuiOperation " + GuiOpType.Name + "  cannot be found.");
                opData.UiContext.Invoke(opData, args);
            }
            else
            {
                Action.Execute(new GuiOperationContext(), args);
            }
            return true;
        }

        public override IGuiOperationExt Action
        {
            get { return null; }
        }

    }

    /// <summary>
    /// Keeps the owning editor's pending changes in insertion order. It also holds a separate list
    /// of left-over changes that rejoin only on MergeLeftOvers, and a single named-expression
    /// change kept outside the main list.
    /// </summary>
    internal class ChangeTracker
    {
        /// <summary>
        /// Supplies the sandbox used when left-overs are merged back and when prior values are
        /// restored.
        /// </summary>
        private PropertyEditor _owner;
        private PendingNamedExpressionChange _namedExpressionChange;
        /// <summary>
        /// Main list; Count, the indexer and RemoveAt see only this list.
        /// </summary>
        List<PendingChange> _changes = new List<PendingChange>();
        /// <summary>
        /// Parked changes from AddLeftOvers. PendingChanges does not yield them until
        /// MergeLeftOvers moves them into the main list.
        /// </summary>
        List<PendingChange> _leftOvers = new List<PendingChange>();
        /// <summary>
        /// Stored for callers and reset to 0 by Reset; nothing else in this class reads it.
        /// </summary>
        private int _initialChangeCount;

        internal ChangeTracker(PropertyEditor owner)
        {
            this._owner = owner;
        }

        /// <summary>
        /// This can be used to cross check scenarios such as delete/archive to know
        /// if all changes have been processed.
        /// </summary>
        public int Count
        {
            // Excludes the named-expression change and the left-overs, so it can be one less than
            // the number of items PendingChanges yields.
            get { return _changes.Count; }
        }

        internal int InitialChangeCount { get { return _initialChangeCount; } set { _initialChangeCount = value; } }


        /// <param name="overwrite">For strings, overwrite the value even if it looks close enough.</param>
        public PendingValueChange AddPendingValueChange(PropertyRecord record, object commandValue, object existingValue, bool overwrite)
        {
            // Returns the new change, or null when the value matches the prior one. In the null
            // case, any earlier change for the record has already been removed, so editing back to
            // the original value cancels it. Example: original 5, edited to 7, queues a change
            // with prior 5. A second edit back to 5 takes prior 5, removes that change, finds 5
            // equal to 5 and returns null.
            DataReference entity = record.Entity;

            // unless we specify that we want to overwrite, we'll merge with an existing pending value
            // change with the same record
            PendingValueChange foundChange = null;
            // There is no break, so when several changes match the record, the last one found
            // wins.
            foreach (PendingValueChange change in GetPendingValueChanges(entity))
            {
                if (Object.Equals(change.Record, record))
                {
                    foundChange = change;
                }
            }
            // Merging keeps the earlier change's prior value, so a rollback restores the value
            // from before the first edit.
            if (foundChange != null)
            {
                existingValue = foundChange.PriorValue;

                // if this is a member of a <StructSpec> then we might also want to merge the command values to
                // avoid CASL command bloat
                if (SpecUtils.IsNestedStructSpecMember(record))
                    commandValue = DataModelUtils.MergeValues(commandValue as IDictionary<string,object>, foundChange.CommandValue as IDictionary);
                _changes.Remove(foundChange);
            }

            // Comparison order is nulls first, then strings against the prior value's text form,
            // then Equals. Quantities are compared by text only after Equals has called them
            // equal. For any non-null pair, overwrite forces a change, but it changes nothing when
            // both values are null.
            bool differ = false;
            if (existingValue == null)
            {
                if (commandValue != null)
                    differ = true;
            }
            else if (commandValue == null)
            {
                differ = true;
            }
            else if (commandValue is String)
            {
                if (overwrite || OptionsHelper.ConvertObjectToString(existingValue) != (String)commandValue)
                    differ = true;
            }
            else if (overwrite || !existingValue.Equals(commandValue))
            {
                differ = true;
            }
            else if (commandValue is Quantity && existingValue is Quantity)
            {
                if (overwrite || (commandValue as Quantity).ToString() != (existingValue as Quantity).ToString())
                {
                    differ = true;
                }
            }
            if (differ)
            {
                // The feature switch chooses which class records the change; either way the newly
                // appended entry is what gets returned.
                if (Utilities.Features.Current.GetFeatureState("UI.CASL.PropertyRecordFactory").IsEnabled)
                    _changes.Add(new NonInteractivePendingValueChange(record, commandValue, existingValue));
                else
                    _changes.Add(new PendingValueChange(record, commandValue, existingValue));

                return _changes[_changes.Count - 1] as PendingValueChange;
            }
            return null;
        }

        /// <summary>
        /// Always queues a change. An earlier expression change for the same record is removed
        /// first, so the newest expression replaces it at the end of the list. There is no equality
        /// check, so re-entering the same expression still queues a change.
        /// </summary>
        public PendingExpressionChange AddPendingExpressionChange(PropertyRecord record, ExpressionCore expressionWrapper)
        {
            DataReference entity = record.Entity;

            PendingExpressionChange foundChange = null;
            foreach (PendingExpressionChange change in GetPendingExpressionChanges(entity))
            {
                if (Object.Equals(change.Record, record))
                {
                    foundChange = change;
                    break;
                }
            }
            if (foundChange != null)
            {
                _changes.Remove(foundChange);
            }

            _changes.Add(new PendingExpressionChange(record, expressionWrapper));
            return _changes[_changes.Count - 1] as PendingExpressionChange;
        }

        /// <summary>
        /// Same rule as expression changes: a display-unit change replaces any earlier one for the
        /// record and goes to the end of the list.
        /// </summary>
        public PendingExpressionDisplayUnitChange AddPendingExpressionDisplayUnitChange(PropertyRecord record, string unit)
        {
            DataReference entity = record.Entity;

            PendingExpressionDisplayUnitChange foundChange = null;
            foreach (PendingExpressionDisplayUnitChange change in GetPendingExpressionDisplayUnitChanges(entity))
            {
                if (Object.Equals(change.Record, record))
                {
                    foundChange = change;
                    break;
                }
            }
            if (foundChange != null)
            {
                _changes.Remove(foundChange);
            }

            _changes.Add(new PendingExpressionDisplayUnitChange(record, unit));
            return _changes[_changes.Count - 1] as PendingExpressionDisplayUnitChange;
        }

        /// <summary>
        /// Adds a pending parameterize action to the list of pending changes
        /// </summary>
        /// <param name="parameterized">If true, parameterizes. otherwise, it unparameterizes.</param>
        public bool AddPendingParameterAction(PropertyRecord record, Boolean parameterized)
        {
            // Toggling cancels out: if the record already has a parameter change with the opposite
            // flag, both are dropped and nothing is queued. A repeat with the same flag replaces
            // the old change at the end of the list. The method always returns true. Example:
            // parameterize followed by unparameterize leaves no change.
            DataReference entity = record.Entity;

            PendingParameterChange foundChange = null;
            foreach (PendingParameterChange change in GetPendingActionChanges(entity))
            {
                if (Object.Equals(change.Record, record))
                {
                    foundChange = change;
                }
            }
            if (foundChange != null)
            {
                _changes.Remove(foundChange);
                if (foundChange.NewValue != parameterized)
                {
                    return true;
                }
            }
            _changes.Add(new PendingParameterChange(record, parameterized));

            return true;
        }

        public bool AddPotentialEntityAction(PropertyRecord record, Melmedex.UI.Standard.Actions.CreateEntityArgs args, Type commitGuiOpType)
        {
            // Entity creation changes are appended without any merging, so one record can hold
            // several of them.
            PendingEntityCreationChange change = new PendingEntityCreationChange(record, args, commitGuiOpType);
            _changes.Add(change);

            return true;
        }

        public bool AddPotentialEntityAction(PropertyRecord record, Melmedex.UI.Standard.Actions.CreateEntityArgs args, GuiOperation<Melmedex.UI.Standard.Actions.CreateEntityArgs> commitGuiOp)
        {
            PendingEntityCreationChange change = new PendingEntityCreationChange(record, args, commitGuiOp);
            _changes.Add(change);

            return true;
        }

        /// <summary>
        /// Adds a named expression addition.
        /// </summary>
        public bool AddPendingNamedExpressionChange(PropertyRecord record, ExpressionCore expressionObject, StateSandbox sandbox)
        {
            // add the named expression change, then commit the changes
            var args = new Melmedex.UI.Standard.Actions.SetNamedExpressionArgs();
            // Unlike the other Add methods, SetNamedExpressionAction runs right away rather than
            // at commit. A missing registration throws before the tracker's state is touched.
            args.ExpressionWrapper = expressionObject;
            GuiOperationMetaData opData = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(typeof (Melmedex.UI.Standard.Actions.SetNamedExpressionAction));
            if (opData == null) throw new InvalidOperationException("Specified GuiOperation Melmedex.UI.Standard.Actions.SetNamedExpressionAction cannot be found.");
            opData.UiContext.Invoke(opData, args);

            // remember the very last pending naming expression change if we haven't yet
            if (_namedExpressionChange == null)
            {
                // Only the first call after a Reset stores a change. Later calls keep it, so their
                // record and sandbox are not recorded.
                _namedExpressionChange = new PendingNamedExpressionChange(record, sandbox.ScopeProvider);
            }
            
            return true;

        }

        public void AddLeftOvers(IEnumerable<PendingChange> changes)
        {
            // Left-overs accumulate across calls until MergeLeftOvers or Reset clears them.
            _leftOvers.AddRange(changes);
        }

        public void MergeLeftOvers()
        {
            foreach (var change in _leftOvers)
            {
                // A left-over value or expression change is dropped when a value or expression
                // change for an equal record is already queued. Left-overs of other kinds are
                // always re-added. Example: a parked value change for record R is discarded if an
                // expression change for R has since been queued.
                if (null == _changes.Find(c => 
                    c.Record.Equals(change.Record) &&
                    (c is PendingValueChange || c is PendingExpressionChange) &&
                    (change is PendingValueChange || change is PendingExpressionChange)))
                {
                    _owner.Sandbox.GetEntityState(change.Record.Entity);
                    _changes.Add(change);
                }
            }
            // All left-overs are cleared, whether they were re-added or discarded.
            _leftOvers.Clear();
        }


        /// <summary>
        /// Removes specified change
        /// </summary>
        public void RemoveAt(int index)
        {
            // The index refers to the main list, matching the indexer. It does not follow the
            // order PendingChanges yields, which may begin with the named-expression change.
            _changes.RemoveAt(index);
        }

        public void RollbackChanges()
        {

            // Walks from newest to oldest and restores only the prior values of value changes,
            // writing them into the owner's sandbox. The changes themselves stay queued until
            // Reset or RemoveAt.
            for (int i = _changes.Count-1; i >= 0; i--)
            {
                if (_changes[i] is PendingValueChange)
                {
                    PendingValueChange pvc = (_changes[i] as PendingValueChange);
                    _owner.SetPropertyValueInSandbox(pvc.Record, pvc.PriorValue);
                }
            }

        }

        /// <summary>
        /// aka forget 'em
        /// </summary>
        public void Reset()
        {
            // Forgets everything without touching the sandbox; RollbackChanges must run first if
            // the values should be restored.
            _changes.Clear();
            _leftOvers.Clear();
            _namedExpressionChange = null;
            _initialChangeCount = 0;
        }

        internal PendingChange this[int index]
        {
            get { return _changes[index]; }
        }

        /// <summary>
        /// The named-expression change, when present, comes first. The rest is a copy of the list
        /// taken when enumeration reaches it, so callers may remove changes while iterating without
        /// invalidating the enumerator.
        /// </summary>
        internal IEnumerable<PendingChange> PendingChanges
        {
            get
            {
                // return the named expression change first so that during the commit, the 
                // named expression changes get analyzed first
                if (_namedExpressionChange != null)
                    yield return _namedExpressionChange;

                List<PendingChange> tCopy = new List<PendingChange>(_changes);
                foreach (PendingChange change in tCopy)
                {
                    yield return change;
                }
            }
        }

        internal IEnumerable<PendingValueChange> GetPendingValueChanges(DataReference entity)
        {
            // Iterates a copy, so the list may change during enumeration. Entries are matched by
            // type and by == between the record's entity and the given entity.
            List<PendingChange> tCopy = new List<PendingChange>(_changes);
            foreach (PendingChange change in tCopy)
            {
                if (null != change && change is PendingValueChange && change.Record.Entity == entity)
                    yield return change as PendingValueChange;
            }
        }

        internal IEnumerable<PendingExpressionChange> GetPendingExpressionChanges(DataReference entity)
        {
            // Same copy-and-filter scheme as GetPendingValueChanges, applied to expression
            // changes.
            List<PendingChange> tCopy = new List<PendingChange>(_changes);
            foreach (PendingChange change in tCopy)
            {
                if (null != change && change is PendingExpressionChange && change.Record.Entity == entity)
                    yield return change as PendingExpressionChange;
            }
        }

        internal IEnumerable<PendingExpressionDisplayUnitChange> GetPendingExpressionDisplayUnitChanges(DataReference entity)
        {
            // Same copy-and-filter scheme, applied to display-unit changes.
            List<PendingChange> tCopy = new List<PendingChange>(_changes);
            foreach (PendingChange change in tCopy)
            {
                if (null != change && change is PendingExpressionDisplayUnitChange && change.Record.Entity == entity)
                    yield return change as PendingExpressionDisplayUnitChange;
            }
        }

        internal IEnumerable<PendingParameterChange> GetPendingActionChanges(DataReference entity)
        {
            // Despite its name, this yields only PendingParameterChange entries for the entity.
            List<PendingChange> tCopy = new List<PendingChange>(_changes);
            foreach (PendingChange change in tCopy)
            {
                if (null != change && change is PendingParameterChange && change.Record.Entity == entity)
                    yield return change as PendingParameterChange;
            }
        }

        internal void UpdatePotentialEntity(DataReference oldEntity, DataReference newEntity)
        {
            // Points each queued change whose record refers to oldEntity at newEntity through the
            // record itself. Left-overs and the named-expression change are not touched.
            foreach (PendingChange change in _changes)
            {
                if (change.Record.Entity == oldEntity)
                    change.Record.ReplacePotentialEntity(newEntity);
            }
        }

        internal void UpdateRecords(List<PropertyRecord> updatedProperties)
        {
            // IndexOf matches by Equals, so each queued change takes the equal record instance
            // from updatedProperties, and later commits read that fresh record.
            foreach (PendingChange change in _changes)
            {
                int index = updatedProperties.IndexOf(change.Record);
                if (index >= 0)
                    change.Record = updatedProperties[index];
            }

            //Need to update the records for the rejected pending changes as well.
            //If the UDin which the choice resides has a default value set in its Choice list,
            //and it gets deleted from choicelist, it falls back on the UDin's base value(can be any valid value)
            //which then also needs to be set for removing the dependency between the leftover pending changes and UDin.
            //For which we need the 'left-over' pending changes to have updated record. If this update is missed,
            //the left-over_pending_changes can never be deleted.
            for (var i = _leftOvers.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards, so removing an entry does not shift the indexes still
                // to be visited.
                int index = updatedProperties.IndexOf(_leftOvers[i].Record);
                if (index >= 0)
                {
                    // A left-over whose record had no value, but whose updated record now has one,
                    // is dropped; any other left-over takes the updated record. Example: an old
                    // PropertyValue of null and an updated value of 3 removes the entry.
                    if (_leftOvers[i].Record.PropertyValue == null && updatedProperties[index].PropertyValue != null)
                    {
                        _leftOvers.RemoveAt(i);
                    }
                    else
                    {
                        _leftOvers[i].Record = updatedProperties[index];
                    }
                }
            }
        }

    }
}
