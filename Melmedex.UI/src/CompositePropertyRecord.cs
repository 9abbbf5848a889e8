/*
 * Merges several property records into one record for display and editing. A single record is
 * copied as it is through base initialization. With several records, the spec, names and grouping
 * come from the first record, the insertion order is the smallest one, and the value is shared
 * only if all display texts agree. SetupDisplayMembers decides between a shared value, a common
 * text with option labels marked where they differ, and an empty read-only "mixed" string spec.
 * Edit actions are kept only when every record has an equal set, and the sandbox-invalid flag is
 * the AND of all records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Core.Units;
using Melmedex.UI.Views;
using Melmedex.Utilities.Collections;

namespace Melmedex.UI
{
    /// <summary>
    /// A certain means to combine several property records into one if:
    ///     - their data specs are consistent (consistent means they could
    ///         describe the same data type),
    ///     - their property values are the same.
    /// </summary>
    internal class CompositePropertyRecord : PropertyRecord
    {
        private List<PropertyRecord> _records;

        /// <summary>
        /// Needs at least one record, because _records[0] is read without a count check.
        /// </summary>
        public CompositePropertyRecord(IEnumerable<PropertyRecord> records)
        {
            _records = new List<PropertyRecord>(records);
            if (_records.Count == 1)
            {
                // A single record goes through base initialization with that record's own members
                // and parent, so the base display logic later applies unchanged.
                InitializeMembers(_records[0].Entity, _records[0].PropertySpec,
                                  _records[0].FullPropertyName, _records[0].PropertyValue,
                                  _records[0].IsParameterizable, _records[0].InsertionOrder);
                Parent = _records[0].Parent;
            }
            else
            {
                // With several records, only the spec, names, parameterizable flag, edit action
                // and group are copied here. The value is assigned later, in SetupDisplayMembers,
                // and only when all display texts match.
                PropertyRecord first = _records[0];
                _propertySpec = first.PropertySpec;
                _propertyName = first.PropertyName;
                _fullPropertyName = first.FullPropertyName;
                _isParameterizable = first.IsParameterizable;
                _auxEditAction = first.AuxEditAction;
                _group = first.Group;
                UntranslatedGroup = first.UntranslatedGroup;
            }
            // Keeps the smallest insertion order; for example, records with orders 5, 2 and 7 give
            // 2.
            _insertionOrder = _records[0].InsertionOrder;
            for (int i = 1; i < _records.Count; i++)
            {
                if (_records[i].InsertionOrder < _insertionOrder)
                {
                    _insertionOrder = _records[i].InsertionOrder;
                }
            }
            // This order matters: AttachAssociatedEditActions runs afterwards and replaces the
            // _auxEditAction copied from the first record.
            SetupDisplayMembers();
            AttachAssociatedEditActions();
            // The result is true only when every record is invalid through the sandbox; a single
            // false among them makes it false.
            _invalidThroughStateSandbox = _records[0].InvalidThroughSandbox;
            for (int i = 1; i < _records.Count; i++)
            {
                _invalidThroughStateSandbox &= _records[i].InvalidThroughSandbox;
            }
        }

        #region PropertyRecord implementation

        public override string EntityType
        {
            get
            {
                if (_records.Count == 1)
                {
                    return base.EntityType;
                }

                // With several records, the composite reports the entity type of the first record.
                return _records[0].EntityType;
            }
        }

        #endregion

        #region Properties

        internal IEnumerable<PropertyRecord> Items
        {
            get { return _records; }
        }

        #endregion

        #region Virtual methods

        protected internal override void SetupDisplayMembers()
        {
            if (_records.Count == 1)
            {
                base.SetupDisplayMembers();
                return;
            }

            if (PropertySpec is QuantitySpec)
            {
                Quantity valueQuantity = _records[0].PropertyValue as Quantity;
                // If the first value is not a Quantity, the composite becomes mixed when any later
                // value is one. The method returns in either case, skipping the text comparison
                // below.
                if (valueQuantity == null)
                {
                    for (int i = 1; i < _records.Count; i++)
                    {
                        if (_records[i].PropertyValue as Quantity != null)
                        {
                            SetUnwritableMixedValue();
                        }
                    }
                    return;
                }

                // When project units are not used, every value must be a Quantity in the first
                // value's unit; for example, mm against m becomes mixed. When project units are
                // used, the units may differ and the first value's unit is displayed.
                if (!OptionsHelper.UseProjectUnit)
                {
                    for (int i = 1; i < _records.Count; i++)
                    {
                        Quantity otherQuantity = _records[i].PropertyValue as Quantity;
                        if (otherQuantity == null || valueQuantity.Unit != otherQuantity.Unit)
                        {
                            SetUnwritableMixedValue();
                            return;
                        }
                    }
                }

                // Execution continues to the check below, which decides by the spec's kind whether
                // the display texts are compared.
                _displayUnit = valueQuantity.Unit;
            }

            // Because && binds tighter than ||, this condition reads: a string spec, or a
            // non-nested option spec, or a number spec.
            if (PropertySpec is StringSpec ||
                (PropertySpec is IOptionSpecProperties &&
                 !SpecUtils.IsNestedOptionsSpec(PropertySpec) ||
                 PropertySpec is INumberSpecProperties))
            {
                bool sameValue = true;
                // Any difference clears the common text; for example, "10", "10", "12" gives an
                // empty display text and no shared value.
                string commonDisplayText = _records[0].DisplayText;
                for (int i = 1; i < _records.Count; i++)
                {
                    if (commonDisplayText != _records[i].DisplayText)
                    {
                        commonDisplayText = string.Empty;
                        sameValue = false;
                        break;
                    }
                }

                _displaySpec = PropertySpec;
                NormalizeOptionLabels();
                // If any record's display spec has no access, a clone of PropertySpec gets Access
                // set to None, so PropertySpec itself is not changed.
                if (_displaySpec.Access != SpecAccess.None)
                {
                    for (int i = 0; i < _records.Count; i++)
                    {
                        if (_records[i].DisplaySpec.Access == SpecAccess.None)
                        {
                            _displaySpec = PropertySpec.Clone();
                            _displaySpec.Access = SpecAccess.None;
                            break;
                        }
                    }
                }

                _displayText = commonDisplayText;

                // The first record's value is taken only when all texts matched; otherwise
                // _propertyValue is left unset here.
                if (sameValue)
                {
                    _propertyValue = _records[0].PropertyValue;
                    return;
                }
            }
            else
            {
                // Any other spec kind, such as a nested options spec, is always shown as empty and
                // read-only.
                SetUnwritableMixedValue();
            }
        }

        protected override void AttachAssociatedEditActions()
        {
            if (_records.Count > 0)
            {
                var edit = _records[0].AuxEditAction;
                for (int i = 1; i < _records.Count; i++)
                {
                    // Edit actions are kept only when every record has an equal set; one mismatch
                    // leaves no edit actions.
                    if (!_records[i].AuxEditAction.IsEqualTo(
                            edit))
                    {
                        _auxEditAction = PropertyEditActionRegistry.PropertyEditActionCollection.NonActionCollection;
                        return;
                    }
                }
                // Every record matched the first record's set, so the composite shares that set.
                _auxEditAction = edit;
            }
        }

        #endregion

        #region Implementation details

        /// <summary>
        /// Represents values that cannot be shown or edited as one: an empty text in a string spec
        /// with no access.
        /// </summary>
        private void SetUnwritableMixedValue()
        {
            _displaySpec = new StringSpec();
            _displaySpec.Access = SpecAccess.None;
            _displayText = string.Empty;
        }

        /// <summary>
        /// For each option index, compares the display spec's label with that index's label in each
        /// later record's spec. On a clone, it appends " *Various Labels*" to each index that
        /// differs; for example, "Low" against "Minimum" gives "Low *Various Labels*".
        /// </summary>
        private void NormalizeOptionLabels()
        {
            if (PropertySpec is IOptionSpecProperties
                && !SpecUtils.IsNestedOptionsSpec(PropertySpec))
            {
                IOptionSpecProperties displaySpec = DisplaySpec as IOptionSpecProperties;
                List<int> labelChanges = new List<int>();
                for (int i = 0; i < displaySpec.Options.Length; i++)
                {
                    string label = DataModelUtils.GetOptionLabelAt(displaySpec, i);

                    for (int j = 1; j < _records.Count; j++)
                    {
                        string recordLabel = DataModelUtils.GetOptionLabelAt(
                            _records[j].PropertySpec as IOptionSpecProperties, i);
                        if (label != recordLabel)
                        {
                            labelChanges.Add(i);
                            break;
                        }
                    }
                }

                // A clone is made only when at least one label differs, so otherwise the display
                // spec stays as it was assigned before this call.
                if (labelChanges.Count > 0)
                {
                    IOptionSpecProperties editedDisplaySpec =
                        DisplaySpec.Clone() as IOptionSpecProperties;
                    for (int i = 0;
                         i < (DisplaySpec as IOptionSpecProperties).Options.Length; i++)
                    {
                        if (labelChanges.Contains(i))
                        {
                            editedDisplaySpec.OptionLabels[i] =
                                editedDisplaySpec.OptionLabels[i] +
                                Message.Format(" *Various Labels*");
                        }
                    }
                    _displaySpec = editedDisplaySpec as DataSpec;
                }
            }
        }

        #endregion
    }
}
