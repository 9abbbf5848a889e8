/*
 * Wraps one PropertyRecord as a control node and lets transformations relabel, exclude and
 * re-include options on its option spec. Option edits don't change specs in place: they clone the
 * record's PropertySpec, which drives the control tree, and its DisplaySpec, which drives the
 * property editor, then assign the clones back. Excluded options are stored in a dictionary with
 * their positions and label so IncludeOption can put them back. For nested option specs, the
 * boolean pseudo-child record that goes with an option is removed and restored along with it.
 * MakeCopy rebuilds a node from the spec captured before any transformation.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using System.Collections.Generic;
using Melmedex.Utilities;
using System;
using System.Linq;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core;
using System.ComponentModel;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Represents a control on a dialog, along with its label.  These are associated with <see cref="IntermediatePropertyRecord"/>
    /// objects which indicate what 
    /// </summary>
    /// <remarks>In practice this class represents a straight forward wrapper for the definition of a Property - the specification is
    /// associated with the property record which is held within this control element.</remarks>
    public class PropertyControlNode : ControlNode
    {
        /// <summary>
        /// Captured at construction, so copies made by MakeCopy start from the untransformed spec,
        /// not from the relabelled or reduced one.
        /// </summary>
        private DataSpec originalPropertySpec;
        private PropertyRecord record;
        /// <summary>
        /// Extra records yielded after this node's own record; their Group strings are recomputed
        /// on every enumeration of PropertyRecords.
        /// </summary>
        private List<PropertyRecord> psuedoChildren = new List<PropertyRecord>();
        /// <summary>
        /// Keyed by option value; each entry holds what IncludeOption needs to reinsert the option,
        /// and it is removed again when the option is restored.
        /// </summary>
        private Dictionary <string, ExcludedOptions> excludedOptionsDict = new Dictionary<string, ExcludedOptions>();
        /// <summary>
        /// Read from the DisplaySpec once, so later DisplaySpec clones made by option edits don't
        /// change the default reported by this node.
        /// </summary>
        private object defaultValue;

        internal PropertyControlNode(RootControlNode rootNode, PropertyRecord record)
            : base(rootNode)
        {
            this.record = record;
            this.defaultValue = record.DisplaySpec.Default;

            // We have to store the original(pre-transformation) property spec to allow re-use of the control tree after it
            // has been transformed.
            this.originalPropertySpec = record.PropertySpec;
        }

        protected override object DefaultValue
        {
            get { return defaultValue; }
        }

       public override PropertyRecord PropertyRecord
        {
            get { return record; }
        }

       internal void AddPsuedoChild(PropertyRecord psuedoRecord)
       {
           psuedoChildren.Add(psuedoRecord);
       }

       private void RemovePsuedoChild(PropertyRecord psuedoRecord)
       {
           psuedoChildren.Remove(psuedoRecord);
       }

       private void InsertPsuedoChild(int index, PropertyRecord psuedoRecord)
       {
           psuedoChildren.Insert(index, psuedoRecord);
       }

       internal override IEnumerable<PropertyRecord> PropertyRecords
        {
            get
            {
                if (!this.IsGroup)
                {
                    // The record is passed to the base class's synchronisation on each enumeration
                    // before it is yielded, and it is skipped entirely when the node is a group.
                    SynchronisePropertyRecord(this.record);
                    yield return this.record; 
                }

                foreach (PropertyRecord psuedoRecord in this.psuedoChildren)
                {
                    // Pseudo-children are grouped under this control's label with "§" as
                    // separator; for example group "Output" and label "Format" give
                    // "Output§Format".
                    psuedoRecord.Group = this.GroupForPropertyRecord + "§" + this.Label;
                    psuedoRecord.UntranslatedGroup = this.UntranslatedGroupForPropertyRecord + "§" + this.UntranslatedLabel;
                    yield return psuedoRecord;
                }

                foreach (PropertyRecord psuedoRecord in this.CorePropertyRecords)
                {
                    yield return psuedoRecord;
                }
            }
        }
       /// <summary>
       /// The copy takes the given spec instead of the record's current one and keeps the same
       /// Parent, so it sits in the same place in the record hierarchy.
       /// </summary>
       private static PropertyRecord copyPropertyRecord(PropertyRecord record, DataSpec propertySpec)
       {
           PropertyRecord copy = new PropertyRecord(record.Entity,
                                                    propertySpec,
                                                    record.FullPropertyName,
                                                    record.PropertyValue,
                                                    record.IsParameterizable,
                                                    record.InsertionOrder,
                                                    record.Sandbox);

           copy.Parent = record.Parent;
           return copy;
       }

        protected override ControlNode MakeCopy(RootControlNode newTargetRoot)
        {
            // The excluded-option dictionary isn't copied, so a copy starts with its full original
            // option list and can't re-include options excluded on this node.
            PropertyControlNode copy = new PropertyControlNode(newTargetRoot, copyPropertyRecord(this.record, OriginalPropertySpec));

            copy.WidgetType = this.WidgetType;

            // Only InformationalText carries extra state to copy; every other widget type needs
            // nothing beyond WidgetType.
            switch (this.WidgetType)
            {
                case ControlNodeWidgetType.InformationalText:
                    copy.InformationalText = this.InformationalText;
                    break;
                case ControlNodeWidgetType.SimpleText:
                    break;
                case ControlNodeWidgetType.InformationalImage:
                    break;
                case ControlNodeWidgetType.SecondaryEditor:
                    break;
                case ControlNodeWidgetType.Slider:
                    break;
                case ControlNodeWidgetType.SpinBox:
                    break;
                case ControlNodeWidgetType.AddRemoveList:
                    break;
                case ControlNodeWidgetType.FileChooser:
                    break;
                case ControlNodeWidgetType.DirChooser:
                    break;
            }

            foreach (PropertyRecord psuedoRecord in this.psuedoChildren)
            {
                // Pseudo-children are copied with their current spec, so label changes made to
                // them by SetUntranslatedOptionLabel carry over.
                copy.AddPsuedoChild(copyPropertyRecord(psuedoRecord, psuedoRecord.PropertySpec));
            }

            return copy;
        }


        protected override DataSpec OriginalPropertySpec
        {
            get
            {
                return originalPropertySpec;
            }
        }

        internal override string AbsoluteDbPath
        {
            get { return this.RootControlNode.GetAbsoluteDbPath(record); }
        }

        public override void SetUntranslatedOptionLabel(string translationContext, string option, string untranslatedOptionLabel, params object[] arguments)
        {
            if (this.PropertyRecord.PropertySpec as IOptionSpecProperties != null)
            {
                string optionLabel;
                if ((this.PropertyRecord.PropertySpec as IOptionSpecProperties).ShouldTranslateOptionLabels)
                {
                    // A null translation context falls back to MissingTranslationContext; the
                    // arguments fill the label's placeholders either way.
                    optionLabel = Message.FormatWithContext(translationContext ?? MissingTranslationContext, untranslatedOptionLabel, arguments);
                }
                else
                {
                    optionLabel = string.Format(untranslatedOptionLabel, arguments);
                }

                // Clone and alter the property spec controlling the control tree
                this.PropertyRecord.PropertySpec = cloneOptionSpecWithNewOptionLabel(this.PropertyRecord.PropertySpec, option, optionLabel, true);

                // Clone and alter the property spec controlling the property editor
                this.PropertyRecord.DisplaySpec = cloneOptionSpecWithNewOptionLabel(this.PropertyRecord.DisplaySpec, option, optionLabel, false);

                // If this is a nested options spec then set the label on it's child nodes
                if (SpecUtils.IsNestedOptionsSpec(this.PropertyRecord.PropertySpec))
                {
                    // The index is taken from the updated PropertySpec; because PropertyRecords
                    // yields this node's own record first, the matching child is one place later.
                    // For example, with options a, b, c, option b has index 1 and maps to
                    // psuedoRecords[2].
                    int optionIndex = Array.IndexOf((this.PropertyRecord.PropertySpec as IOptionSpecProperties).Options, option);
                    List <PropertyRecord> psuedoRecords = new List <PropertyRecord>(this.PropertyRecords);

                    // We're lucky that the nested options are guaranteed to appear in a certain order
                    // The 0th record is always the property record, and the 1st - nth records are the children.
                    PropertyRecord childRecord = psuedoRecords[optionIndex + 1];
                    
                    // Guard against the event where the child is not of a type which gets a label
                    // e.g. a group spec
                    DataSpec clone = childRecord.PropertySpec.Clone();
                    // Only boolean children receive the label; the clone is assigned back only in
                    // that case, so other child specs stay as they were.
                    if (clone as BooleanSpec != null)
                    {
                        clone.Label = optionLabel;
                        childRecord.PropertySpec = clone;
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(SystemMessage.Format("Attempting to set option label '{0}' for option '{1}' on control which is not associated with an option spec", untranslatedOptionLabel, option));
            }
        }

        /// <summary>
        /// The PropertySpec call passes true, so a missing option throws; the DisplaySpec call
        /// passes false and returns it unchanged, since the editor spec may lack the option. A spec
        /// with no options is returned as is.
        /// </summary>
        private DataSpec cloneOptionSpecWithNewOptionLabel(DataSpec original, string option, string optionLabel, bool throwExceptionIfOptionNotPresent)
        {
            if (original as IOptionSpecProperties != null)
            {
                if (!((original as IOptionSpecProperties).Options.Contains(option)))
                {
                    if (throwExceptionIfOptionNotPresent)
                    {
                        throw new InvalidOperationException(SystemMessage.Format(
                        "Attempting to set the option label '{0}' for option '{1}'. Option '{1}' does not exist for this control", optionLabel, option));
                    }
                    else
                    {
                        return original;
                    }
                }

                DataSpec clone = original.Clone();
                IOptionSpecProperties cloneOptionSpec = clone as IOptionSpecProperties;

                List<string> cloneOptionLabels = new List<string>(cloneOptionSpec.OptionLabels);
                // OptionLabels is parallel to Options, so the label at the option's index is
                // replaced, e.g. option "b" in a, b, c replaces label 1.
                cloneOptionLabels[Array.IndexOf(cloneOptionSpec.Options, option)] = optionLabel;

                cloneOptionSpec.OptionLabels = cloneOptionLabels.ToArray();

                return clone;
            }

            return original;
        }

        public override void ExcludeOption(string option)
        {
            if (this.PropertyRecord.PropertySpec as IOptionSpecProperties != null)
            {
                IOptionSpecProperties controlTreeSpec = this.PropertyRecord.PropertySpec as IOptionSpecProperties;

                // An option that is not present gives -1, and the OptionLabels lookup on the next
                // line then throws before any state is changed.
                int excludedIndex = controlTreeSpec.Options.ToList().IndexOf(option);

                string excludedOptionLabel = controlTreeSpec.OptionLabels[excludedIndex];

                IOptionSpecProperties propertyRecordSpec = this.PropertyRecord.DisplaySpec as IOptionSpecProperties;

                // Records whether and where the editor spec holds the option, because
                // IncludeOption restores it there only if it was present; -1 marks it as absent.
                bool presentInPropertyRecordSpec = (propertyRecordSpec != null) && ((propertyRecordSpec).Options.Contains(option) ? true : false);

                int displayIndex;
                if (presentInPropertyRecordSpec)
                {
                    displayIndex = (propertyRecordSpec).Options.ToList().IndexOf(option);
                }
                else
                {
                    displayIndex = -1;
                }

                // The pseudo-child slot starts null and is filled below; since ExcludedOptions is
                // a struct, it must be set before the value is stored in the dictionary.
                ExcludedOptions excludedOption = new ExcludedOptions(excludedIndex, excludedOptionLabel, null, presentInPropertyRecordSpec, displayIndex);

                PropertyRecord excludedPsuedoChild = null;

                // If this is a nested options spec then remove the psuedochild which accompanies the removed option
                if (SpecUtils.IsNestedOptionsSpec(this.PropertyRecord.PropertySpec))
                {
                    List<PropertyRecord> psuedoRecords = new List<PropertyRecord>(this.PropertyRecords);

                    // We're lucky that the nested options are guaranteed to appear in a certain order
                    // The 0th record is always the property record, and the 1st - nth records are the children.
                    PropertyRecord childRecord = psuedoRecords[excludedIndex + 1];

                    // Guard against the event where the child is not of a type which gets a label
                    // e.g. a group spec
                    if (childRecord.PropertySpec as BooleanSpec != null)
                    {
                        RemovePsuedoChild(childRecord);
                        excludedOption.PropertyRecord = childRecord;
                    }
                }

                // Stored before the specs are cloned, while excludedIndex and displayIndex still
                // describe the unreduced specs.
                excludedOptionsDict.Add(option, excludedOption);

                // The control-tree spec must contain the option (true), while the editor spec is
                // left unchanged if it doesn't (false).
                this.PropertyRecord.PropertySpec = cloneOptionSpecExcludingOption(this.PropertyRecord.PropertySpec, option, true);
                this.PropertyRecord.DisplaySpec = cloneOptionSpecExcludingOption(this.PropertyRecord.DisplaySpec, option, false);
            }
            else
            {
                throw new InvalidOperationException(SystemMessage.Format("Attempting to exclude the option '{0}' on control which is not associated with an option spec", option));
            }
        }

        private DataSpec cloneOptionSpecExcludingOption(DataSpec original, string option, bool throwExceptionIfOptionNotPresent)
        {
            if (original as IOptionSpecProperties != null)
            {
                if (!((original as IOptionSpecProperties).Options.Contains(option)))
                {
                    if (throwExceptionIfOptionNotPresent)
                    {
                        throw new InvalidOperationException(SystemMessage.Format(
                        "Attempting to exclude the option '{0}'. Option '{0}' does not exist for this control", option));
                    }
                    else
                    {
                        return original;
                    }
                }

                DataSpec clone = original.Clone();
                IOptionSpecProperties cloneSpec = clone as IOptionSpecProperties;

                List<string> cloneOptions = new List<string>(cloneSpec.Options);
                List<string> cloneOptionLabels = new List<string>(cloneSpec.OptionLabels);

                // For example, options a, b, c with labels A, B, C lose "b" and become a, c and A,
                // C, keeping both arrays aligned.
                int indexOption = cloneOptions.IndexOf(option);
                cloneOptions.RemoveAt(indexOption);
                cloneOptionLabels.RemoveAt(indexOption);

                cloneSpec.Options = cloneOptions.ToArray();
                cloneSpec.OptionLabels = cloneOptionLabels.ToArray();

                return clone;
            }

            return original;
        }

        /// <summary>
        /// Does nothing when the option is already present or was never excluded through this node.
        /// Options go back to the indexes recorded when they were excluded, so restoring them in
        /// reverse order of exclusion reproduces the original order: excluding b from a, b, c gives
        /// a, c, and including b inserts it at index 1 again.
        /// </summary>
        public override void IncludeOption(string option)
        {
            if (this.PropertyRecord.PropertySpec as IOptionSpecProperties != null)
            {
                IOptionSpecProperties controlTreeSpec = this.PropertyRecord.PropertySpec as IOptionSpecProperties;

                if (controlTreeSpec.Options.Contains(option))
                {
                    return;
                }

                ExcludedOptions excludedOption;
                if (excludedOptionsDict.TryGetValue(option, out excludedOption))
                {
                    this.PropertyRecord.PropertySpec = cloneOptionSpecIncludingOption(this.PropertyRecord.PropertySpec, 
                                                                                        option, 
                                                                                        excludedOption.Index, 
                                                                                        excludedOption.OptionLabel);
                    
                    if (excludedOption.PresentOnDisplaySpec)
                    {
                        // The editor spec gets the option back only if it held it before, at its
                        // own recorded display index.
                        this.PropertyRecord.DisplaySpec = cloneOptionSpecIncludingOption(this.PropertyRecord.DisplaySpec, option, excludedOption.DisplayIndex, excludedOption.OptionLabel);
                    }

                    // If this is a nested options spec then restore the psuedochild which accompanies the restored option
                    if (SpecUtils.IsNestedOptionsSpec(this.PropertyRecord) &&
                        excludedOption.PropertyRecord != null &&
                        excludedOption.PropertyRecord.PropertySpec as BooleanSpec != null)
                    {
                        // psuedoChildren holds only the children, so the option index is used here
                        // without the +1 offset needed when indexing PropertyRecords.
                        InsertPsuedoChild(excludedOption.Index, excludedOption.PropertyRecord);
                    }

                    // Removing the entry lets the same option be excluded again later without a
                    // duplicate key in the dictionary.
                    excludedOptionsDict.Remove(option);
                }
            }
            else
            {
                throw new InvalidOperationException(SystemMessage.Format("Attempting to include the option '{0}' on control which is not associated with an option spec", option));
            }
        }

        /// <summary>
        /// Doesn't check whether the option already exists; IncludeOption returns early in that
        /// case before calling this.
        /// </summary>
        private DataSpec cloneOptionSpecIncludingOption(DataSpec original, string option, int optionIndex, string optionLabel)
        {
            if (original as IOptionSpecProperties != null)
            {
                DataSpec clone = original.Clone();
                IOptionSpecProperties cloneSpec = clone as IOptionSpecProperties;

                List<string> cloneOptions = new List<string>(cloneSpec.Options);
                List<string> cloneOptionLabels = new List<string>(cloneSpec.OptionLabels);

                cloneOptions.Insert(optionIndex, option);
                cloneOptionLabels.Insert(optionIndex, optionLabel);

                cloneSpec.Options = cloneOptions.ToArray();
                cloneSpec.OptionLabels = cloneOptionLabels.ToArray();

                return clone;
            }

            return original;
        }

        /// <summary>
        /// Checks only the control-tree PropertySpec, so an option that has been excluded reports
        /// false.
        /// </summary>
        public override bool HasOption(string option)
        {
            DataSpec propRecordPropertySpec = this.PropertyRecord.PropertySpec;

            if(!(propRecordPropertySpec is IOptionSpecProperties))
            {
                return false;
            }
            else
            {
                IOptionSpecProperties optionSpec = propRecordPropertySpec as IOptionSpecProperties;

                if (!optionSpec.Options.Contains(option))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True for any option spec, even one whose options have all been excluded.
        /// </summary>
        public override bool HasOptions()
        {            
            if (!(this.PropertyRecord.PropertySpec is IOptionSpecProperties))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Internal private struct used to contain options
    /// </summary>
    struct ExcludedOptions
    {
        /// <summary>
        /// Position of the option in the PropertySpec's Options at the time it was excluded; also
        /// used as the insert position in psuedoChildren.
        /// </summary>
        private int _index;
        private string _optionLabel;
        private PropertyRecord _propertyRecord;
        private bool _presentOnDisplaySpec;
        /// <summary>
        /// Position in the DisplaySpec's Options, or -1 when _presentOnDisplaySpec is false.
        /// </summary>
        private int _displayIndex;

        internal ExcludedOptions(int index, string optionLabel, PropertyRecord propRecord, bool presentOnDisplaySpec, int displayIndex)
        {
            _index = index;
            _optionLabel = optionLabel;
            _propertyRecord = propRecord;
            _presentOnDisplaySpec = presentOnDisplaySpec;
            _displayIndex = displayIndex;
        }

        internal int Index { get { return _index; } }
        internal int DisplayIndex { get { return _displayIndex; } }
        internal string OptionLabel { get { return _optionLabel; } }
        /// <summary>
        /// The setter changes only the copy it is called on, so ExcludeOption sets it before adding
        /// the value to the dictionary.
        /// </summary>
        internal PropertyRecord PropertyRecord { get { return _propertyRecord; } set { _propertyRecord = value; } }
        internal bool PresentOnDisplaySpec { get { return _presentOnDisplaySpec; } }
    }
}
