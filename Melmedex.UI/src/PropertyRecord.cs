#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.Units;
using Melmedex.UI.Views;
using Melmedex.UI.Widgets;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

#endregion //using directives
namespace Melmedex.UI
{
    #region PropertyRecord

    /// <summary>
    /// Stores a record for a property that that can be represented in a property editor
    /// </summary>
    [PublishedAttribute(SupportLevel.Fully)]
    public class PropertyRecord
    {
        #region Fields

        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal PropertyEditActionRegistry.PropertyEditActionCollection _auxEditAction =
            PropertyEditActionRegistry.PropertyEditActionCollection.NonActionCollection;

        internal PropertyEditActionRegistry.PropertyEditActionCollection _auxEditActionOnName =
            PropertyEditActionRegistry.PropertyEditActionCollection.NonActionCollection;

        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        private static Lazy<String> _groupHeader = new Lazy<String>(() => Message.Format("General"));
        private string _untranslatedLabelFromSpec;
        private string _untranslatedGroup;

        #region Protected member variables
        private DataReference _parameter;
        private Boolean? _isExpandedByDefault;
        private String _informationalTooltip;
        private bool _editabilitySpecified = false; //required to maintain backward compatibility with older UI objects

        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _fullPropertyName;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected DataReference _entity;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected DataSpec _propertySpec;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _propertyName;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _propertyLabel;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected Object _propertyValue;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected Boolean _isParameterizable;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected Byte _enableParameterization;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected Boolean _isParameterized;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected Int32 _insertionOrder;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _group;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected PropertyRecord _parent;


        //Data collection of categories the record will appear under in Category view
        private List<string> _categories = new List<string>();

        #region Expression-related implementation
        //expression variables
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected SandboxedExpression _expression = null;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected Boolean? _allowExpressionPresentation = null;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected StateSandbox _sandbox = null;
        #endregion

        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _displayText;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected DataSpec _displaySpec;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _displayTooltip;
        /// <summary>
        /// These properties are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected String _displayUnit;
        protected bool _invalidThroughStateSandbox;

        /// <summary> UnTranslated string value of the "General" group header.  Used in comparisons.
        /// </summary>
        public const String UntranslatedGroupHeader = "General";

        #endregion

        #region Constructors
        /// <summary>
        /// Specific constructor only meant to be used by unit tests.
        /// </summary>
        protected PropertyRecord() { }

        /// <summary>
        /// Constructs a record for a whole entity (one about to be created) from its reference and spec.
        /// </summary>
        public PropertyRecord(DataReference entity, DataSpec propertySpec)
            : this(entity, propertySpec, null, null, false, 0)
        {
        }

        /// <summary>
        /// Constructs a property record from a given reference, the spec of the property, the full name of the property,
        /// the property value, and information on whether the property is parameterizable.
        /// Also provide the sequence order of the property.
        /// </summary>
        /// <param name="entity">
        /// The reference to the entity.
        /// </param>
        /// <param name="propertySpec">
        /// The spec of the property.
        /// </param>
        /// <param name="fullPropertyName">
        /// The full property name.
        /// </param>
        /// <param name="propertyValue">
        /// The value of the property.
        /// </param>
        /// <param name="isParameterizable">
        /// indicates whether the property can be parameterized.
        /// </param>
        /// <param name="insertionOrder">
        /// An index indicating property's order in the list of properties.
        /// </param>
        [PublishedAttribute(SupportLevel.Fully)]
        public PropertyRecord(DataReference entity, DataSpec propertySpec, string fullPropertyName,
                              Object propertyValue, Boolean isParameterizable, int insertionOrder)
            : this(entity, propertySpec, fullPropertyName, propertyValue, isParameterizable, insertionOrder, null)
        {
        }

        /// <summary>
        /// Constructs a property record from a given reference, the spec of the property, the full name of the property,
        /// the property value, and information on whether the property is parameterizable.
        /// Also provide the sequence order of the property.
        /// </summary>
        /// <param name="entity">
        /// The reference to the entity.
        /// </param>
        /// <param name="propertySpec">
        /// The spec of the property.
        /// </param>
        /// <param name="fullPropertyName">
        /// The full property name.
        /// </param>
        /// <param name="propertyValue">
        /// The value of the property.
        /// </param>
        /// <param name="isParameterizable">
        /// Whether the property can be parameterized.
        /// </param>
        /// <param name="insertionOrder">
        /// An index indicating property's order in the list of properties.
        /// </param>
        /// <param name="sandbox">Local copy of the project that temporary modification are based on</param>
        public PropertyRecord(DataReference entity, DataSpec propertySpec, string fullPropertyName,
                              Object propertyValue, Boolean isParameterizable, int insertionOrder, StateSandbox sandbox)
        {
            InitializeMembers(entity, propertySpec, fullPropertyName, propertyValue, isParameterizable, insertionOrder, sandbox);
        }

        #endregion //Constructors

        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal void InitializeMembers(DataReference entity, DataSpec propertySpec, string fullPropertyName,
                                               Object propertyValue, Boolean isParameterizable, int insertionOrder)
        {
            InitializeMembers(entity, propertySpec, fullPropertyName, propertyValue, isParameterizable, insertionOrder, null);
        }

        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal void InitializeMembers(DataReference entity, DataSpec propertySpec, string fullPropertyName,
                                               Object propertyValue, Boolean isParameterizable, int insertionOrder, StateSandbox sandbox)
        {
            // Any failure during setup goes to the exception handler, so construction never
            // throws. A failed record can be left partly initialized, for example without a name
            // or display text.
            try
            {
                _entity = entity;
                _propertySpec = propertySpec;
                _fullPropertyName = fullPropertyName;
                _propertyValue = propertyValue;
                _isParameterizable = isParameterizable;
                _insertionOrder = insertionOrder;
                _sandbox = sandbox;

                // A null spec leaves the group null. RegulateGroupNames later treats that as the
                // "General" group.
                if (propertySpec != null)
                {
                    _group = propertySpec.Group;
                }

                // The short name must be set before display setup and edit-action lookup, because
                // both read PropertyName.
                _propertyName = ExtractPropertyName(_fullPropertyName);

                // The parameter state is loaded before SetupDisplayMembers, because the display
                // spec becomes read-only when the property is parameterized.
                if (IsParameterizable)
                {
                    UpdateParameterFromDataModel();
                }

                SetupDisplayMembers();

                AttachAssociatedEditActions();

                // Check if the sandbox marks this property as invalid
                if (sandbox != null && sandbox.HasEntityProperty(_entity, _fullPropertyName))
                {
                    _invalidThroughStateSandbox = !sandbox.IsEntityPropertyValid(UIManager.SafeQueryContext, _entity, _fullPropertyName);
                }
            }
            catch (Exception ex)
            {
                UnexpectedExceptionHandler.Handle(ex);
            }
        }

        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        private string ExtractPropertyName(string fullPropertyName)
        {
            if (String.IsNullOrEmpty(fullPropertyName))
            {
                return String.Empty;
            }

            // An indexed path such as a["x"] or a[3] gives the text inside the last brackets,
            // without quotes if it is quoted. Example: "Items[\"Width\"]" gives "Width". This
            // assumes a matching "[" exists and a quoted key is quoted at both ends.
            if (fullPropertyName.EndsWith("]"))
            {
                int index = fullPropertyName.LastIndexOf("[");
                string name = fullPropertyName.Substring(index + 1, fullPropertyName.Length - index - 2);
                if (name.StartsWith("\""))
                {
                    return name.Substring(1, name.Length - 2);
                }
                else
                {
                    return name;
                }
            }
            // Otherwise the name is the segment after the last dot. Example: "Geometry.Size" gives
            // "Size". A name with no dot is returned whole.
            int indexDot = fullPropertyName.LastIndexOf('.');
            if (indexDot >= 0)
            {
                return (fullPropertyName.Substring(indexDot + 1));
            }
            else
            {
                return (fullPropertyName);
            }
        }

        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected internal virtual void SetupDisplayMembers()
        {
            // The display fields are reset first so a repeated call doesn't keep the text or spec
            // from an earlier value.
            _displaySpec = null;
            _displayText = null;
            _displayTooltip = null;

            //Default presentation comes from old name-value-unit pattern: try to reconstruct a value spec of the same
            //type as the exposed member (may be exposed from an expression value, for example).
            var specToDisplayAs = PropertySpec;
            var valueToDisplayAs = PropertyValue;
            // An expression value is shown through its evaluated value and value spec. An
            // expression with an error shows no value, but still uses its value spec.
            if (valueToDisplayAs is ExpressionCore)
            {
                var objExpression = valueToDisplayAs as ExpressionCore;
                if (!objExpression.HasError)
                    valueToDisplayAs = objExpression.Value;
                else
                    valueToDisplayAs = null;
                specToDisplayAs = objExpression.ValueSpec;
            }
            SetupDisplayMembersForSpec(specToDisplayAs, valueToDisplayAs);

            // Expression display runs after the plain setup and overwrites its spec and text when
            // an expression exists.
            if (IsExpressionAllowed())
                SetDisplayForExpression();

            if (IsParameterizable)
            {
                // A parameterizable boolean always gets a new dropdown spec, replacing any display
                // spec set above. It is read-only while a parameter drives it.
                if (specToDisplayAs is BooleanSpec)
                {
                    var displayBooleanSpec = new BooleanSpec();
                    //We cannot check for booleans here with an editbox because their value does not automatically change on display UI.
                    if (IsParameterized)
                        displayBooleanSpec.Access = SpecAccess.ReadOnly;
                    
                    displayBooleanSpec.Presentation = SpecPresentation.Dropdown.ToString();
                    _displaySpec = displayBooleanSpec;
                }
                else if (IsParameterized && !DisplaySpec.IsReadOnly)
                {
                    _displaySpec = DisplaySpec.Clone();
                    _displaySpec.Default = null;
                    _displaySpec.Access = SpecAccess.ReadOnly;
                }
            }
        }

        /// <summary>
        /// The cheapest and most specific exclusions come first. CreateExpression, which reads from
        /// the sandbox under a lock, runs only when every other check passes. Its result is cached
        /// by IsExpressionAllowed.
        /// </summary>
        private bool CheckExpressionIsAllowed()
        {
            if (!_propertySpec.ExpressionAllowed || !_propertySpec.TypeCanHandleExpressions)
                return false;

            // Expression editing is limited to the web workpage and needs a sandbox to hold the
            // expression.
            if (!OptionsHelper.IsOnWebUIWorkpage)
                return false;

            if (_sandbox == null)
                return false;

            if (_propertySpec is StringSpec)
                return false;

            if (_propertySpec is IListSpecProperties)
                return false;

            if (_propertySpec is IDictionaryElementWrapper)
                return false;

            if (_propertyValue is DataReference)
                return false;

            if (SpecUtils.IsNestedOptionsSpec(_propertySpec))
                return false;

            if (_propertySpec is GuiOperationSpec)
                return false;

            if (SpecUtils.IsNestedStructSpecMember(this))
                return false;

            if (_propertySpec is FilePathSpec)
                return false;

            // Option lists only take expressions when the spec itself is an expression type.
            if (!(_propertySpec is IExpressionTypeSpec) && (PropertySpec is IOptionSpecProperties))
                return false;

            return (CreateExpression() != null);
        }

        /// <summary>
        /// This gives null when the spec has no unit or conversion throws, so callers treat "no
        /// quantity" and "bad value" the same way.
        /// </summary>
        private Quantity GetQuantityFromPropertyValue()
        {
            try
            {
                if (PropertySpec.ExposedTypeHasUnit)
                {
                    return PropertySpec.GetQuantityFromExposedObject(PropertyValue);
                }
            }
            catch
            {
                // Ignore any errors just return null
            }
            return null;
        }
        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal bool EditabilitySpecified { get { return _editabilitySpecified; } }
        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal void SpecifyEditability(bool editable)
        {
            _editabilitySpecified = true;
            if (!editable)
            {
                // The spec is cloned before it is made read-only, so other records sharing the
                // same spec object keep their access.
                _propertySpec = _propertySpec.Clone();
                _propertySpec.Default = null;
                _propertySpec.Access = SpecAccess.ReadOnly;
                // If no separate display spec exists, DisplaySpec is the clone just made, so this
                // assignment has no further effect.
                if (DisplaySpec.Access != SpecAccess.ReadOnly)
                {
                    DisplaySpec.Access = SpecAccess.ReadOnly;
                }
            }
        }

        ///<summary>
        /// True if this record is in an invalid state according to the PropertyRecord's associated StateSandbox
        /// This will be true if the StateSandbox's valid property = false
        /// </summary>
        internal bool InvalidThroughSandbox
        {
            get { return _invalidThroughStateSandbox; }
            set { _invalidThroughStateSandbox = value; }
        }
        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        protected virtual void AttachAssociatedEditActions()
        {
            foreach (var pemd in PropertyEditActionRegistry.GetActions(this.Entity, this.PropertyName, this.PropertySpec))
            {
                //aux edit action on name.
                if ((pemd.Activation & PropertyEditActionRegistry.ActivationMode.HyperLinkOnName)
                    == PropertyEditActionRegistry.ActivationMode.HyperLinkOnName)
                {
                    // Both fields start as the shared NonActionCollection. A new collection is
                    // made before the first Add so the shared instance is never changed.
                    if (_auxEditActionOnName.Count == 0)
                    {
                        _auxEditActionOnName = new PropertyEditActionRegistry.PropertyEditActionCollection();
                    }
                    _auxEditActionOnName.Add(pemd);
                }
                //aux edit action with Value text.
                if ((pemd.Activation | PropertyEditActionRegistry.ActivationMode.HyperLinkOnName)
                    != PropertyEditActionRegistry.ActivationMode.HyperLinkOnName)
                {
                    if (_auxEditAction.Count == 0)
                    {
                        _auxEditAction = new PropertyEditActionRegistry.PropertyEditActionCollection();
                    }
                    _auxEditAction.Add(pemd);
                }
            }
        }

        /// <summary>
        /// Updates the internal variables for parameter type, value, and name from the data model.
        /// Used for updating contents after a setting has occurred.
        /// </summary>
        internal void UpdateParameterFromDataModel()
        {
            // Records that can't be parameterized keep their default state and skip the command
            // round-trip.
            if (!IsParameterizable)
            {
                return;
            }
            Melmedex.Core.Commands.Output<Boolean> isParameterized = new Melmedex.Core.Commands.Output<Boolean>();
            UIManager.SafeQueryContext.InvokeAsync("Parameters.IsEntityPropertyParameterized",
             new Object[] {
        "Entity", Entity,
        "PropertyName", FullPropertyName,
        "State", isParameterized }).Wait();
            _isParameterized = isParameterized.Get();
            if (_isParameterized)
            {
                Melmedex.Core.Commands.Output<DataReferenceSet> allAssociatedParameters = new Melmedex.Core.Commands.Output<DataReferenceSet>();
                UIManager.SafeQueryContext.InvokeAsync("Parameters.GetParametersForEntityProperty",
                new Object[] {
        "Entity", Entity,
        "PropertyName", FullPropertyName,
        "Parameters", allAssociatedParameters }).Wait();
                DataReferenceSet parameterArray = allAssociatedParameters.Get();
                // Only the first associated parameter is kept. This assumes a parameterized
                // property reports at least one parameter.
                _parameter = parameterArray[0];
            }
            else
            {
                _parameter = null;
            }
        }

        /// <summary>
        /// These methods are implicitly created or modified and are filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal void ReplacePotentialEntity(DataReference newEntity)
        {
            _entity = newEntity;
        }

        #region Properties

        /// <summary>
        /// Returns a standard string format for a given PropertyRecord
        /// </summary>
        [PublishedAttribute(SupportLevel.Fully)]
        public override string ToString()
        {
            StringBuilder strConversion = new StringBuilder();

            strConversion.Append(FullPropertyName + ":");
            // A null PropertyValue adds nothing after the colon.
            strConversion.Append(PropertyValue);

            return strConversion.ToString();
        }

        /// <summary>
        /// Returns a reference to the entity corresponding to the PropertyRecord.
        /// </summary>
        public virtual DataReference Entity { get { return _entity; } }

        /// <summary>
        /// Returns the data type of the Entity in the DM.
        /// </summary>
        public virtual string EntityType { get { return _entity.Type; } }

        /// <summary>
        /// Gets or sets the property spec
        /// </summary>
        public DataSpec PropertySpec { get { return (_propertySpec); } set { _propertySpec = value; } }

        /// <summary>
        /// Returns the simple name of the property.
        /// </summary>
        public String PropertyName
        {
            get
            {
                return (_propertyName);
            }
        }

        /// <summary>
        /// This returns the "real" full path name of the property in the entity, not being modified for
        /// group properties.  This is the same as path used to uniquely identify the property in the data model.
        /// </summary>
        public virtual String FullPropertyName
        {
            get
            {
                return (_fullPropertyName);
            }
        }

        /// <summary>
        /// Returns the property expression associated with this property.
        /// Returns <b>null</b> if this property does not have an expression associated with it.
        /// </summary>
        public SandboxedExpression PropertyExpression
        {
            get
            {
                return _expression;
            }
        }

        /// <summary>
        /// The full path of a child depends on the kind of parent. Dictionaries, non-color lists,
        /// reference sets and expression types build the path through their spec. Any other parent
        /// gets "parent.member". Without a parent the name is returned as is.
        /// </summary>
        internal static string BuildFullPropertyName(PropertyRecord parent, string memberName)
        {
            //Build member path based on whether parent spec has any collection list, struct member spec.
            string member = memberName;
            if (parent != null)
            {
                if (parent.PropertySpec is IDictionaryElementWrapper)
                {
                    member = parent.PropertySpec.MakeMemberPathFromStrings(parent.FullPropertyName, memberName);
                }
                else if (parent.PropertySpec is IListSpecProperties &&
                        (!(((IListSpecProperties)parent.PropertySpec).ElementSpec is RgbColorSpec) &&
                        !(((IListSpecProperties)parent.PropertySpec).ElementSpec is HSVColorSpec)) ||
                    parent.PropertySpec is DataReferenceSetSpec)
                {
                    member = parent.PropertySpec.MakeMemberPathFromStrings(parent.FullPropertyName, memberName);
                }
                else if (parent.PropertySpec is IExpressionSpecProperties) //Boolean/expression types
                {
                    member = parent.PropertySpec.MakeMemberPathFromStrings(parent.FullPropertyName, memberName);
                    //property "value,source" becomes "value[source]" for an IStructOrExpressionSpecProperties
                    //note that this has the same result when the parent is a struct or an expression
                }
                else
                {
                    member = parent.FullPropertyName + "." + member;
                }

            }
            return member;
        }

        /// <summary>
        /// Returns the value of the property
        /// </summary>
        /// <remarks>
        /// The type of this value can be determined from the property spec
        /// </remarks>
        public virtual Object PropertyValue { get { return (_propertyValue); } }

        /// <summary>
        /// Gets the corresponding display text that should be shown for the property
        /// </summary>
        public String DisplayText { get { return _displayText; } }

        /// <summary>
        /// Gets the corresponding display tool tip that should be shown for the property
        /// </summary>
        public String DisplayTooltip { get { return _displayTooltip; } }

        /// <summary>
        /// Gets or sets the real-time informational tool tip.
        /// </summary>
        /// <remarks>
        /// Information strings meant to be displayed typically while editing a
        /// particular attribute.  It is ephemeral, and typically passed by parameterized
        /// calls as text updating while the user changes a corresponding index.  These real
        /// time values can override the DisplayTooltip, which should indicate the
        /// spec's descriptive text information.
        /// </remarks>
        public String InformationalTooltip
        {
            get
            {
                return _informationalTooltip;
            }
            set
            {
                _informationalTooltip = value;
            }
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        internal void AssignDisplayMembers(DataSpec spec, string informationalText, string tooltip)
        {
            _displaySpec = spec;
            _displayText = informationalText;
            _displayTooltip = tooltip;
        }

        /// <summary>
        /// Returns the unit corresponding to DisplayText.  NULL if there is none
        /// </summary>
        public String DisplayUnit { get { return _displayUnit; } }

        /// <summary>
        /// Get the value of the property that is appropriate for use in an editing control
        /// </summary>
        /// <remarks>
        /// This method is subject to change in the future
        /// </remarks>
        public Object EditValue
        {
            get
            {
                // A non-sandboxed expression value is edited as its expression text when it has
                // one, and otherwise as its plain value.
                if (PropertyValue is ExpressionCore)
                {
                    // An expression not associated with a sandbox. Not connected with setting the expression value at all
                    if ((PropertyValue as ExpressionCore).HasExpressionOrAssignment)
                        return (PropertyValue as ExpressionCore).ExpressionString;
                    else
                        return (PropertyValue as ExpressionCore).Value;
                }
                // A sandboxed expression is edited through its exposed value, not the stored
                // property value.
                if (IsExpressionAllowed())
                {
                    return _expression.ExposedExpression.Value;
                }
                return PropertyValue;
            }
        }
        #endregion

        /// <summary>
        /// Retrieves the display spec if it exists.
        /// Otherwise, retrieves the original spec
        /// </summary>
        public DataSpec DisplaySpec
        {
            get
            {
                if (_displaySpec != null)
                {
                    return _displaySpec;
                }
                return (PropertySpec);
            }
            internal set { _displaySpec = value; }
        }

        /// <summary>
        /// Gets the auxiliary edits associated with property.
        /// </summary>
        public PropertyEditActionRegistry.PropertyEditActionCollection AuxEditAction
        {
            get { return _auxEditAction; }
        }

        /// <summary>
        /// Gets the auxiliary edits associated with property.
        /// The auxiliary edits marked with the activation mode HyperLinkOnName are associated with the property.
        /// </summary>
        public PropertyEditActionRegistry.PropertyEditActionCollection AuxEditActionOnName
        {
            get { return _auxEditActionOnName; }
        }

        /// <summary>
        /// Internal method to get the property label from the property spec without using the spec plugin.
        /// </summary>
        public string UntranslatedLabelFromSpec
        {
            get
            {
                // An empty label is cached the same as a missing one, so the lookup is repeated
                // and then falls back to the property name.
                if (String.IsNullOrEmpty(_untranslatedLabelFromSpec))
                {
                    _untranslatedLabelFromSpec = getUntranslatedLabelFromSpec() ?? PropertyName;
                }
                return _untranslatedLabelFromSpec;
            }

            internal set
            {
                this._untranslatedLabelFromSpec = value;
            }
        }

        private string getUntranslatedLabelFromSpec()
        {
            if (PropertySpec != null)
            {
                object label = PropertySpec.GetPropertyUntranslated("Label");
                if (label != null)
                {
                    return (string)label;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the label of the property
        /// </summary>
        public virtual String PropertyLabel
        {
            get
            {
                // Label priority: an explicit label, then the spec label, then in development mode
                // the name with a marker. Otherwise the plain name. This reads _propertySpec
                // without a null check.
                string propLabel = _propertyName;
                if (!string.IsNullOrEmpty(_propertyLabel))
                {
                    propLabel = _propertyLabel;
                }
                else if (!String.IsNullOrEmpty(_propertySpec.Label))
                {
                    propLabel = _propertySpec.Label;
                }
                else if (OptionsHelper.ShowDevelopmentOptions)
                {
                    propLabel = _propertyName + NoSpecLabel;
                }
                return OptionsHelper.AddTextForFeatureLevel(propLabel, _propertySpec.Feature);
            }
            set { _propertyLabel = value; }
        }

        /// <summary>
        /// Returns whether or not this property is parameterizable
        /// </summary>
        public Boolean IsParameterizable { get { return (_isParameterizable); } }
        /// <summary>
        /// Gets or sets whether or not this property should be parameterized.
        /// </summary>
        /// <remarks>
        /// This is true or false depending on entries in the data specification database. Frequently, for purposes of
        /// non-parameterized properties, there will be a requirement that some value, for example, a number, be positive. For
        /// analysis setup properties (which must have unique identifiers), the value must not equal 0.
        ///
        /// Setting this value to true should provide for a special value in the parameter spec, indicating an unassigned parameter.
        /// This might be a parameter with a name of "undefined", or an empty string. In this case, the value field of the
        /// ParameterDescription will be "undefined", "", or some other known value.
        /// </remarks>
        public Boolean EnableParameterization
        {
            get
            {
                if (!IsParameterizable)
                {
                    return false;
                }
                // The default 0 counts as enabled, so records that were never set allow
                // parameterization. 1 means enabled by the setter, 2 means disabled.
                return _enableParameterization <= 1; // 0 and 1 means true, 2 means false
            }
            set
            {
                // Values are stored as 1 or 2 and never reset to 0, so "never set" can't be
                // restored through the setter.
                if (value)
                {
                    _enableParameterization = 1;
                }
                else
                {
                    _enableParameterization = 2;
                }
            }
        }

        /// <summary>
        /// Returns whether or not this property currently has a parameter assigned
        /// </summary>
        public Boolean IsParameterized
        {
            get { return _isParameterized; }
            set
            {
                // Setting the flag on a property that can't be parameterized throws, so callers
                // have to check IsParameterizable first.
                if (!IsParameterizable)
                {
                    throw new InvalidOperationException(SystemMessage.Format("A property that is not parameterizable cannot have it's parameterized property set"));
                }
                _isParameterized = value;
            }
        }

        /// <summary>
        /// Returns the parameter assigned to the property if any.
        /// </summary>
        public DataReference Parameter { get { return (_parameter); } set { _parameter = value; } }

        /// <summary>
        /// Gets or sets the insertion order of the property as the property is being added to the list
        /// of properties for the sake of sorting later.
        /// </summary>
        public int InsertionOrder { get { return _insertionOrder; } set { _insertionOrder = value; } }

        /// <summary>
        /// Gets or sets the group which this property corresponds to.
        /// </summary>
        /// <remarks>
        /// The group is a name which frequently comes from the data specification and
        /// defaults to "General" for properties which do not have particular categories.
        /// </remarks>
        public String Group { get { return _group; } set { _group = value; } }

        /// <summary>
        /// This method is implicitly  created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        internal void SetGroupForUnitTests(String group)
        {
            this.Group = UntranslatedGroup = group;
        }

        /// <summary>
        /// Gets the untranslated group name as reported from the spec
        /// </summary>
        private String getUntranslatedGroupFromSpec()
        {
            if (PropertySpec != null)
            {
                object group = PropertySpec.GetPropertyUntranslated("Group");
                if (group != null)
                {
                    return (string)group;
                }
            }
            return null;
        }

        /// <summary>
        /// The untranslated group name of the property
        /// </summary>
        public String UntranslatedGroup
        {
            get
            {
                // An empty group is looked up again from the spec each time, and a missing spec
                // group stays null.
                if (String.IsNullOrEmpty(_untranslatedGroup))
                {
                    _untranslatedGroup = getUntranslatedGroupFromSpec();
                }

                return _untranslatedGroup;
            }

            internal set
            {
                this._untranslatedGroup = value;
            }
        }
        /// <summary>
        /// Gets or sets the parent property in a hierarchical list of properties.
        /// </summary>
        /// <remarks>
        /// If the full property name is "parent.property1", the full property name of the parent field will be
        /// "parent". In this case, the property name of the parent field will be "parent" while the property name
        /// and property field name of the child field will be "property1".
        /// </remarks>
        public PropertyRecord Parent
        {
            get { return _parent; }
            // Setting the parent rebuilds the group as the parent's group plus the parent's label,
            // joined by GroupSeparator. Example: parent in "General" labelled "Size" gives
            // "General§Size". With no parent the group falls back to the spec group, and the
            // untranslated group is left as it was.
            set
            {
                _parent = value;
                if (_parent == null)
                {
                    if (PropertySpec != null)
                    {
                        _group = PropertySpec.Group;
                    }
                }
                else
                {
                    _group = _parent.Group + GroupSeparator + _parent.PropertyLabel;
                    _untranslatedGroup = _parent.UntranslatedGroup + GroupSeparator + _parent.UntranslatedLabelFromSpec;
                }
            }
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        internal void AdjustParent(PropertyRecord parent, string newPropertyName)
        {
            Parent = parent;
            if (!String.IsNullOrEmpty(newPropertyName))
            {
                _propertyName = newPropertyName;
            }
        }

        /// <summary>
        /// Gets or sets the sandbox associated with this property
        /// </summary>
        internal StateSandbox Sandbox { get { return _sandbox; } set { _sandbox = value; } }

        /// <summary>
        /// Determines if UI will present expression controls for the property or value corresponding to the PropertyRecord.
        /// Expressions are assigned to this value if it's Parent has not been given a value.
        /// </summary>
        /// <returns>True is allowed. False if not allowed.</returns>
        public bool IsExpressionAllowed()
        {
            // The result is computed once and cached. Later changes to the spec, sandbox or
            // workpage state don't change it for this record.
            if (!_allowExpressionPresentation.HasValue)
                _allowExpressionPresentation = CheckExpressionIsAllowed();
            return _allowExpressionPresentation.Value;
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        private SandboxedExpression CreateExpression()
        {
            // The sandbox expression is fetched once and reused. If it failed before it stays null
            // and the lookup is tried again on the next call.
            if (_expression != null)
                return _expression;

            // The sandbox is read under the container read lock of the entity. Failures are
            // reported and give null, so the property shows no expression.
            using (UIManager.SafeQueryContext.ContainerReadLock(Entity.Container))
            {
                try
                {
                    _expression = _sandbox.GetEntityExpression(UIManager.SafeQueryContext.Project, Entity, FullPropertyName);
                }
                catch (Exception ex)
                {
                    UnexpectedExceptionHandler.Handle(ex);
                }
            }
            return _expression;
        }


        /// <summary>
        /// Sets the display text and unit for this PropertyRecord based on the spec and value provided
        /// </summary>
        /// <param name="spec">The Spec of the value being presented</param>
        /// <param name="value">The value that will be edited</param>
        private void SetupDisplayMembersForSpec(DataSpec spec, Object value)
        {
            // A value without a unit is turned into a quantity through the exposed type, so it can
            // be shown with units. A failed conversion is reported and the value is handled by the
            // branches below.
            var quantity = value as Quantity;
            if (quantity == null && value != null && spec.ExposedTypeHasUnit)
            {
                try
                {
                    quantity = spec.GetQuantityFromExposedObject(spec.CopyToExposedType(value));

                }
                catch (Exception ex)
                {
                    UnexpectedExceptionHandler.Handle(ex);
                }
            }

            if (quantity != null)
            {
                string quantityName = String.Empty;
                if (spec is QuantitySpec)
                {
                    quantityName = (spec as QuantitySpec).QuantityName;
                }

                // The value is converted to the unit the unit cell shows. A value with no unit
                // only takes that unit as a label, and the number is not converted.
                var cellInfo = TableModel.CreateUnitCell(quantityName, quantity.Unit, true);
                if (cellInfo != null && cellInfo.DisplayText != quantity.Unit)
                {
                    if (!string.IsNullOrEmpty(quantity.Unit))
                    {
                        quantity = quantity.ConvertUnit(cellInfo.DisplayText);
                    }
                    else if (!string.IsNullOrEmpty(cellInfo.DisplayText))
                    {
                        // Value does not have units, give it the units from the cellInfo, but don't convert the value.
                        quantity = new Quantity(quantity.Value, cellInfo.DisplayText);
                    }
                }
                // Invariant culture keeps the number text independent of the user locale, matching
                // the invariant parse in SetNewQuantityValue.
                _displayText = quantity.Value.ToString(CultureInfo.InvariantCulture);
                if (String.IsNullOrEmpty(quantityName))
                {
                    _displayUnit = quantity.Unit;
                }
                else
                {
                    _displayUnit =
                        UnitsManager.ReduceUnitStringForUnitSystem(quantity.Unit, quantityName, UnitsManager.GetUserUnitSystem());
                }

            }
            else if (spec is IListSpecProperties)
            {
                if (value != null)
                {
                    if ((spec as IListSpecProperties).ElementSpec is RgbColorSpec
                        || (spec as IListSpecProperties).ElementSpec is HSVColorSpec)
                    {
                        String str = "";
                        IEnumerable<Melmedex.Utilities.Color> colorValues = value as IEnumerable<Melmedex.Utilities.Color>;
                        foreach (Melmedex.Utilities.Color rgb in colorValues)
                        {
                            str = str + (str.Length > 0 ? "," : "") + rgb.ToString();
                        }
                        _displayText = str;
                    }
                    else if (value is System.Collections.ICollection)
                    {
                        System.Collections.ICollection coll = value as System.Collections.ICollection;
                        int count;
                        {
                            count = coll.Count;
                        }
                        if ((spec as IListSpecProperties).ElementSpec != null &&
                            !String.IsNullOrEmpty((spec as IListSpecProperties).ElementSpec.Label))
                        {
                            // Empty collections show no text instead of "0 ...".
                            _displayText = (count == 0) ? null : count + " " + (spec as IListSpecProperties).ElementSpec.Label;
                        }
                        else
                        {
                            switch (count)
                            {
                                case 1:
                                    _displayText = Message.Format("1 Item");
                                    break;
                                case 0:
                                    _displayText = null;
                                    break;
                                default:
                                    _displayText = count + Message.Format(" Items");
                                    break;
                            }
                        }

                        // Outside the web workpage, collections show as a read-only summary
                        // string.
                        if (!OptionsHelper.IsOnWebUIWorkpage)
                        {
                            _displaySpec = new StringSpec();
                            _displaySpec.Access = SpecAccess.ReadOnly;
                        }
                    }
                }
            }
            else if (spec is IDictionaryElementWrapper)
            {
                if (value is ICollection)
                {
                    ICollection coll = (ICollection)value;
                    int count;
                    {
                        count = coll.Count;
                    }
                    _displayText = null;
                    if (spec is IDictionarySpecProperties)
                    {
                        DataSpec itemSpec = (spec as IDictionarySpecProperties).ElementSpec;
                        if (itemSpec != null && !String.IsNullOrEmpty(itemSpec.Label))
                        {
                            _displayText = (count == 0) ? null : count + " " + itemSpec.Label;
                        }
                    }
                    if (_displayText == null)
                    {
                        switch (count)
                        {
                            case 1:
                                _displayText = Message.Format("1 Item");
                                break;
                            case 0:
                                _displayText = null;
                                break;
                            default:
                                _displayText = count + Message.Format(" Items");
                                break;
                        }
                    }
                }

                if (!OptionsHelper.IsOnWebUIWorkpage)
                {
                    _displaySpec = new StringSpec();
                    _displaySpec.Access = SpecAccess.ReadOnly;
                }
            }
            else if (value is DataReference)
            {
                //ConvertToString causes a reinstantiation of the entity
                if (!(spec is IOptionSpecProperties))
                {
                    _displayText = spec.ConvertToString(value, UIManager.SafeQueryContext);
                }
                else if (value != null)
                {
                    _displayText = spec.ConvertToString(value, UIManager.SafeQueryContext);
                }
            }
            else if (SpecUtils.IsNestedOptionsSpec(spec))
            {
                if (OptionsHelper.IsOnWebUIWorkpage)
                {
                    _displaySpec = new StructSpec();
                    _displaySpec.Label = spec.Label;
                    _displaySpec.Access = spec.Access;
                    _displaySpec.Exposure = spec.Exposure;
                }
                else
                {
                    _displaySpec = new StringSpec();
                    _displaySpec.Access = SpecAccess.ReadOnly;
                    if (value != null)
                    {
                        _displayText = spec.ConvertToString(value, UIManager.SafeQueryContext);
                    }
                }

            }
            else if (spec is GuiOperationSpec)
            {
                if (value != null)
                {
                    _displayText = value.ToString();
                }
            }
            else if (SpecUtils.IsNestedStructSpecMember(this))
            {
                //if nested structSpec property override
                //don't set display text
            }
            else if (spec is FilePathSpec)
            {
                if (value != null)
                {
                    _displayText = value.ToString();
                }
            }
            else if (spec is IExpressionTypeSpec) //Boolean/expression types
            {
            }
            else if (spec is IOptionSpecProperties)
            {
                _displaySpec = SpecUtils.ApplyOptionSpecFeatureFlags(spec as IOptionSpecProperties, PropertyLoader.CurrentFilterOptions) as DataSpec;
                if (value != null)
                {
                    _displayText = spec.ConvertToString(value, UIManager.SafeQueryContext);
                }
            }
            else if (spec is ParameterExpressionSpec)
            {
                //Value of Parameter (both normal and derived) via ValueSpec
                if (Entity != null && Entity.Type == "Parameter")
                {
                    DataSpec valueSpec = DataModelUtils.GetProperty<Core.DataSpecs.DataSpec>(Entity, "ValueSpec");
                    if (valueSpec is BooleanSpec || valueSpec is StringSpec)
                    {
                        _displaySpec = new StringSpec();
                        _displaySpec.Access = SpecAccess.Default;

                    }
                }
                if (value != null)
                {
                    _displayText = spec.ConvertToString(value, UIManager.SafeQueryContext);
                }
            }
            else if (value != null)
            {
                _displayText = spec.ConvertToString(value, UIManager.SafeQueryContext);
            }
        }

        /// <summary>
        /// Sets the display text, tooltip, spec and unit for the expression cell
        /// </summary>
        private void SetDisplayForExpression()
        {
            //set spec to value type
            if (_expression == null)
                return;

            // The expression cell uses a spec built from the value type, carrying the label and
            // access of the property spec.
            ParameterExpressionSpec exprProperty = new ParameterExpressionSpec(_expression.ExposedExpression.ValueSpec);
            exprProperty.Label = _propertySpec.Label;
            exprProperty.Access = _propertySpec.Access;
            _displaySpec = exprProperty;

            ExpressionCore expr = _expression.ExposedExpression;
            if (typeof(IExpressionTypeSpec).IsInstanceOfType(expr.ValueSpec) && !expr.HasExpression)
            {
                //Don't bother setting display tooltip or unit: these are not used by view for these properties
                return;
            }
            else if (expr.ValueSpec.ExposedTypeHasUnit)
            {
                var quantityName = _propertySpec.GetQuantityName();
                var quantity = expr.Value as Quantity;
                if (quantity == null)
                {
                    if (quantityName != null)
                        _displayUnit = UnitsManager.GetUserUnitForQuantity(quantityName);
                }
                else
                {
                    _displayUnit = quantity.Unit;
                    // The unit is only reduced for the user unit system when it isn't already a
                    // listed unit of the quantity, or when no quantity name exists. A missing unit
                    // becomes an empty string.
                    if (String.IsNullOrEmpty(quantityName) || !UnitsManager.GetQuantityUnits(quantityName).Contains(_displayUnit))
                    {
                        _displayUnit = UnitsManager.ReduceUnitStringForUnitSystem(_displayUnit, quantityName, UnitsManager.GetUserUnitSystem());
                    }
                }
                if (_displayUnit == null)
                    _displayUnit = "";
            }

            object value = expr.ValueSpec.CopyToExposedType(expr.Value);
            Quantity quantityValue = GetValueAsQuantity(value, _displayUnit);
            // Expression or assignment text wins over the evaluated number. A number converted to
            // the display unit is shown as an invariant real.
            if (expr.HasExpressionOrAssignment)
            {
                _displayText = expr.ExpressionOrAssignment;
            }
            else if (quantityValue != null)
            {
                exprProperty.DisplaySpec = new RealSpec<double>();
                _displayText = quantityValue.Value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                var exprValue = value as Quantity;
                if (exprValue != null)
                    _displayText = exprValue.ToString();
            }
            _displayTooltip = GetDisplayTooltipForExpression(quantityValue);
        }

        /// <summary>
        /// Returns the tooltip for the name cell of the property from an expression.
        /// </summary>
        /// <param name="quantity">The quantity value which may have been modified to make a 'display' value
        /// that is different from the actual value</param>
        /// <remarks>
        /// The tooltip returned depends on the type of the property's expression.
        /// If the property has an expression, that expression instance will have a reference to the sandbox in which
        /// the PropertyRecord's value is set. 
        /// </remarks>
        private string GetDisplayTooltipForExpression(Quantity quantity)
        {
            ExpressionCore expression = _expression.ExposedExpression;
            if (expression.Error != null)
            {
                return expression.Error.MessageWhereAssignmentValid;
            }
            else
            {
                if (expression.IsFieldExpression)
                {
                    return Message.Format("This expression cannot be evaluated here because it contains Field Variables or Field Functions");
                }
                else if (quantity != null)
                {
                    // return the quantity string: this accounts for 'display units'
                    return quantity.ToString();
                }
                else
                {
                    return expression.ValueSpec.ConvertToString(expression.Value, Melmedex.Core.Commands.CurrentContext.AsQueryContext);
                }
            }
        }

        /// <summary>
        /// Gets the value of the property record as a quantity. 
        /// </summary>
        /// <returns>The value of the property as a quantity. Returns null if the value or unit is not a quantity</returns>
        private Quantity GetValueAsQuantity(object value, string unit)
        {
            // This gives null when the value can't be converted to the display unit, and the
            // unconverted value when no unit is given.
            var quantityValue = value as Quantity;
            if (quantityValue != null && !string.IsNullOrEmpty(unit))
            {
                if (!String.IsNullOrEmpty(quantityValue.Unit))
                {
                    try
                    {
                        quantityValue = quantityValue.ConvertUnit(unit);
                    }
                    catch (UnitsManagerException)
                    { //Deal with case where the expression value is a compound unit and the display unit a standalone unit
                        return null;
                    }
                }
                else
                {
                    // Value does not have units, give it the units from the cellInfo, but don't convert the value.
                    quantityValue = new Quantity(quantityValue.Value, unit);
                }
            }
            return quantityValue;
        }

        /// <summary>
        /// Records are equal when entity and full path match. The hash uses the entity name, so
        /// equal records have equal hashes only if equal entities have equal names.
        /// </summary>
        private bool Equals(PropertyRecord rhs)
        {
            if (rhs == null)
                return false;

            return _entity == rhs._entity
                   && FullPropertyName == rhs.FullPropertyName;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PropertyRecord);
        }

        [PublishedAttribute(SupportLevel.Fully)]
        public override int GetHashCode()
        {
            // This throws when the record has no entity.
            return (_entity.Name + FullPropertyName).GetHashCode();
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and  should not be used.
        /// </summary>
        internal virtual bool SetPropertyUnit(String value, PropertyEditor editor)
        {
            //We cannot modify the extra quantity of the expression here because the exposed quantity = value type
            //of expression
            if (_expression != null)
            {
                ExpressionCore expression = _expression.ExposedExpression;
                if (expression.ValueSpec.ExposedTypeHasUnit && expression.HasExpression)
                {
                    return editor.SetExpressionPropertyDisplayUnit(this, _expression, value);
                }
            }

            Quantity q = GetQuantityFromPropertyValue();
            if (q != null)
            {
                // The quantity is converted to the new unit, keeping the same physical amount, and
                // stored through the editor. A property that isn't a quantity reports no change.
                Quantity result = q.ConvertUnit(value);
                return editor.SetPropertyValue(this, result);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        /// <remarks>
        /// Spec validity is not checked prior to passing a value to this function. An argument exception is possible
        /// if the value is invalid.
        /// </remarks>
        internal virtual bool SetPropertyValue(Object value, PropertyEditor editor)
        {
            //When the property is an expression, the expression is assigned the new value. The spec replies on this expressionCore type rather than
            //the public type of ValueExpressionWrapper
            if (_expression != null && value is List<object>)
            {
                if ((PropertyValue == null || PropertyValue != value))
                {
                    return SetPropertyExpression(value, editor);
                }
                else
                {
                    return false;
                }
            }

            // This throws when value is null. Every other input is handled as its string form.
            string stringValue = value.ToString();
            //When the property is an expression, the expression is assigned the new value. The spec replies on this expressionCore type rather than
            //the public type of ValueExpressionWrapper
            if (_expression != null)
            {
                return SetPropertyExpression(stringValue, editor);
            }
            else if (RepresentsQuantity())
            {
                var quantityUnit = GetQuantityUnitForValueInput();
                return SetNewQuantityValue(editor, stringValue, quantityUnit);
            }
            else
            {
                // An empty string clears an optional property, and an unchanged value skips the
                // editor call so no change is recorded.
                if (stringValue.Equals(String.Empty) && PropertySpec.IsOptional)
                    stringValue = null;

                return ((PropertyValue == null && stringValue != null) //Property is going from unset to set
                    || (PropertyValue != null && stringValue != OptionsHelper.ConvertObjectToString(PropertyValue))) //Property is being changed from null
                    && editor.SetPropertyValue(this, stringValue);
            }
        }

        /// <summary>
        /// Returns the unit string from either the existing display unit or the property value quantity.
        /// </summary>
        private string GetQuantityUnitForValueInput()
        {
            // Unit order: the shown unit, then the unit of the stored value, then the default unit
            // for the quantity name, and otherwise none.
            if (!String.IsNullOrEmpty(DisplayUnit))
            {
                return DisplayUnit;
            }
            var quantity = GetQuantityFromPropertyValue();
            if (quantity != null)
            {
                return quantity.Unit;
            }
            var quantityName = PropertySpec.GetQuantityName();
            if (String.IsNullOrEmpty(quantityName))
            {
                return String.Empty;
            }
            return GetUnitFromQuantityName(quantityName);
        }

        /// <summary>
        /// Returns true if the underlying value is a quantity or there is a quantity name for the Spec.
        /// </summary>
        private bool RepresentsQuantity()
        {
            if (PropertySpec == null)
            {
                return false;
            }
            if (!PropertySpec.ExposedTypeHasUnit)
            {
                return false;
            }
            if (GetQuantityFromPropertyValue() != null)
            {
                return true;
            }
            return !String.IsNullOrEmpty(PropertySpec.GetQuantityName());
        }

        /// <summary>
        /// Returns the unit corresponding to the given quantity name.
        /// By default uses the user unit unless the OptionsHelper dictates that the Project unit should be used.
        /// </summary>
        private static String GetUnitFromQuantityName(String quantityName)
        {
            if (!OptionsHelper.UseProjectUnit)
            {
                return UnitsManager.GetUserUnitForQuantity(quantityName);
            }
            return OptionsHelper.GetProjectUnit(quantityName);
        }

        /// <summary>
        /// Evaluates the string as a double and sets it to the PropertyRecord using the provided unit string.
        /// </summary>
        private bool SetNewQuantityValue(PropertyEditor editor, String stringValue, String unit)
        {
            Quantity quantity;
            try
            {
                // Number input is parsed in invariant culture. A trailing sign is allowed. On the
                // web workpage a failed parse tries a full quantity string before the error is
                // rethrown.
                quantity = new Quantity(Double.Parse(stringValue, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture), unit);
            }
            catch (Exception ex)
            {
                if (!OptionsHelper.IsOnWebUIWorkpage || !Quantity.TryParse(stringValue, out quantity))
                    throw ex;
            }
            return editor.SetPropertyValue(this, quantity);
        }

        /// <summary>
        /// Sets the property expression treating the provided value as a List<Object>.
        /// </summary>
        private bool SetPropertyExpression(Object value, PropertyEditor editor)
        {
            // A non-list value is refused with an ArgumentException.
            if (!(value is List<Object>))
                throw new ArgumentException("Method is only applicable for List<object>");

            ExpressionCore expression = _expression.ExposedExpression;
            expression.Value = value;
            if (expression.IsAnAssignment && expression.Error != null)
            {
                _displayText = expression.Name;
            }
            return editor.SetPropertyValue(this, _expression);
        }
        /// <summary>
        /// Sets the property expression to the string value.
        /// </summary>
        private bool SetPropertyExpression(String value, PropertyEditor editor)
        {
            ExpressionCore expression = _expression.ExposedExpression;
            // .. Reset expression if value is set to empty string
            if (value == "")
            {
                if (!PropertySpec.HasDefault && !PropertySpec.IsOptional)
                    return false;
                else
                    expression.Reset();
            }
            else
                expression.ExpressionOrAssignment = value;

            // A failed assignment shows the assignment name instead of its value.
            if (expression.IsAnAssignment && expression.Error != null)
            {
                _displayText = expression.Name;
            }
            return editor.SetPropertyValue(this, _expression);
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        internal virtual bool SetPropertyParameterization(String value, PropertyEditor editor)
        {
            // The text is compared with Boolean.TrueString, so only an exact "True" turns
            // parameterization on.
            editor.SetPropertyParameterization(this, value == true.ToString());
            return true;
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        internal void MakeDisplaySpecCloneOfPropertySpecIfRequired()
        {
            if (_displaySpec == null)
            {
                _displaySpec = PropertySpec.Clone();
            }
        }

        /// <summary>
        /// Indicates whether a given property should be expanded by default when a property tree is constructed.
        /// Default val is false.
        /// </summary>
        /// <remarks>
        /// Currently, categorizationSpec determines whether "General" property is expanded under certain circumstance.
        /// See DrivenFrictionlessSupportController.cs for an example.
        /// </remarks>
        internal Boolean? IsPropertyExpandedByDefault
        {
            get
            {
                return _isExpandedByDefault;
            }
            set
            {
                _isExpandedByDefault = value;
            }
        }

        /// <summary>
        /// List of categories via which this PropertyRecord should appear in a Category-driven property view
        /// </summary>
        public ReadOnlyCollection<string> Categories
        {
            get
            {
                return _categories.GetReadOnlyCollection();
            }
        }


        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// They are subject to change in the future and should not be used.
        /// </summary>
        internal void AddCategory(string category)
        {
            _categories.Add(category);
        }

        /// <summary>
        /// Refactors group names.
        /// Group names are prepended with the name of the Entity the group data belongs to.
        /// The name of the entity is contained in brackets.
        /// If multiple entities are selected in the view, the same group name from each entity
        /// is uniquely identified by the Entity name in brackets.
        /// 
        /// The innermost scope of this method refactors like-named groups of different entities
        /// to look identical.
        /// The name of the entity is extracted and blanked and the ordering of 
        /// the group names is stored in an index.
        /// 
        /// Returns the map of row group names.
        /// </summary>
        internal static Dictionary<string, int> RegulateGroupNames(IEnumerable<DataReference> entities,
            List<PropertyRecord> records, PropertyEditor optionalEditor)
        {
            Dictionary<String, int> _groupOrders = new Dictionary<string, int>();

            List<string> primaryGroups = new List<string>();
            List<string> nodupGroups = new List<string>();
            List<string> entityGroups = new List<string>();

            Dictionary<DataReference, String> entityPrefixes = new Dictionary<DataReference, String>();
            foreach (DataReference entity in entities)
            {
                // entityGroups is reset for each entity, so duplicates are counted across
                // entities, not within one.
                entityGroups.Clear();

                //Determine strings to strip based on prefixes
                using (UIManager.SafeQueryContext.ContainerReadLock(entity.Container))
                {
                    // A potential entity gets an empty display string, so its prefix falls back to
                    // BaseName.
                    string displayStr = (optionalEditor != null && optionalEditor.IsPotentialEntity(entity))
                    ? String.Empty
                    : UIManager.SafeQueryContext.Project.GetProperty(entity, "DisplayText") as String;
                    // The prefix has the form "[name] " with a trailing space. Its length is used
                    // below to strip it from both the translated and the untranslated group, so
                    // both strings must start with the same prefix.
                    string entityPrefix = String.Format("[{0}] ", String.IsNullOrEmpty(displayStr) ? entity.BaseName : displayStr);
                    entityPrefixes[entity] = entityPrefix;
                    foreach (PropertyRecord record in records)
                    {
                        if (record.Entity == entity)
                        {
                            if (String.IsNullOrEmpty(record.Group))
                            {
                                record.Group = GroupHeader;
                                record.UntranslatedGroup = UntranslatedGroupHeader;
                            }
                            else if (record.Group.StartsWith(GroupSeparator))
                            {
                                record.Group = GroupHeader + record.Group;
                                record.UntranslatedGroup = UntranslatedGroupHeader + record.UntranslatedGroup;
                            }
                            else if (record.Group.StartsWith(entityPrefix))
                            {
                                record.Group = record.Group.Remove(0, entityPrefix.Length);
                                // This assumes UntranslatedGroup carries the same prefix as Group.
                                // If it is shorter, Remove throws.
                                record.UntranslatedGroup = record.UntranslatedGroup.Remove(0, entityPrefix.Length);
                            }
                            String group = record.Group;

                            if (!_groupOrders.ContainsKey(group))
                            {
                                // Each group gets the next index the first time it is seen, across
                                // all entities. That index sets the order of the groups after
                                // sorting. Example: groups seen in the order "General", "Size" map
                                // to 0 and 1.
                                _groupOrders[group] = _groupOrders.Count;
                            }
                            // A group counts once per entity. If a second entity has it too, it
                            // moves into primaryGroups, and only those groups get the entity
                            // prefix later.
                            if (!entityGroups.Contains(group))
                            {
                                entityGroups.Add(group);

                                if (nodupGroups.Contains(group))
                                {
                                    primaryGroups.Add(group);
                                }
                                else
                                {
                                    nodupGroups.Add(group);
                                }
                            }
                        }
                    }
                }
            }

            RecordsSorter recordsSorter = new RecordsSorter(_groupOrders);
            records.Sort(recordsSorter);

            // If duplicate groups are merged, the names stay without prefix. Otherwise groups
            // shared by several entities are tagged with the entity prefix so each entity keeps
            // its own block.
            if (!OptionsHelper.MergeDuplicateGroupInDRTableModel) //PUI adds this prefix
            {
                foreach (PropertyRecord record in records)
                {
                    // The indexer throws if a record's entity was not in entities, because every
                    // record needs a prefix here.
                    UpdateGroupName(record, primaryGroups.Contains(record.Group), entityPrefixes[record.Entity]);
                }
            }
            return _groupOrders;
        }

        /// <summary>
        /// This rewrites a record's translated and untranslated group together so they stay
        /// parallel. A group starting with the separator is a subgroup with no top group, so
        /// "General" is put in front. Example: "§Size" becomes "General§Size", or "[A]
        /// General§Size" when prefixed.
        /// </summary>
        private static string UpdateGroupName(PropertyRecord record, Boolean usePrefix, String entityPrefix)
        {
            if (String.IsNullOrEmpty(record.Group))
            {
                if (usePrefix)
                {
                    record.Group = entityPrefix + GroupHeader;
                    record.UntranslatedGroup = entityPrefix + UntranslatedGroupHeader;
                }
                else
                {
                    record.Group = GroupHeader;
                    record.UntranslatedGroup = UntranslatedGroupHeader;
                }
            }
            else if (record.Group.StartsWith(GroupSeparator))
            {
                if (usePrefix)
                {
                    record.Group = entityPrefix + GroupHeader + record.Group;
                    record.UntranslatedGroup = entityPrefix + UntranslatedGroupHeader + record.UntranslatedGroup;
                }
                else
                {
                    record.Group = GroupHeader + record.Group;
                    record.UntranslatedGroup = UntranslatedGroupHeader + record.UntranslatedGroup;
                }
            }
            else if (usePrefix)
            {
                if (!record.Group.StartsWith(entityPrefix))
                {
                    record.Group = entityPrefix + record.Group;
                    record.UntranslatedGroup = entityPrefix + record.UntranslatedGroup;
                }
            }
            else
            {
                // With no prefix wanted, a prefix left over from an earlier pass is removed, so
                // the rewrite can be repeated.
                if (record.Group.StartsWith(entityPrefix))
                {
                    record.Group = record.Group.Remove(0, entityPrefix.Length);
                    record.UntranslatedGroup = record.UntranslatedGroup.Remove(0, entityPrefix.Length);
                }
            }
            return record.Group;
        }

        /// <summary>
        /// This method is implicitly created or modified and is filtered from being shown in the UI.
        /// It is subject to changes in the future and should not be used.
        /// </summary>
        internal void ReEvaluateExpression()
        {
            // The expression is evaluated again before the display is refreshed, so the text, unit
            // and tooltip match the new value.
            if (_expression != null)
            {
                _expression.ExposedExpression.ReEvaluate();
                SetDisplayForExpression();
            }
        }

        /// <summary>
        /// Determines if property has been modified.
        /// </summary>
        public bool IsModified()
        {
            if (_expression == null)
            {
                // A member of a nested options spec is tracked in the sandbox under its parent's
                // path. Without a sandbox it never counts as modified.
                String targetPropertyName = (Parent != null && SpecUtils.IsNestedOptionsSpec(Parent.PropertySpec)) ? Parent.FullPropertyName : FullPropertyName;
                if (_sandbox == null)
                    return false;

                return _sandbox.PropertyIsModified(_entity, targetPropertyName);
            }
            // A sandboxed expression counts as modified when it differs from the sandbox or the
            // sandbox differs from the committed state.
            return (_expression.ExposedHasChangedFromSandbox || _expression.SandboxHasChangedFromCommitted);
        }

        #region Yukon methods

        /// <summary>
        /// Translated String value of the NoSpecLabel string.
        /// </summary>
        internal static String NoSpecLabel = " (No Spec Label)";

        /// <summary>Translated string value of the "General" group header.
        /// </summary>
        public static String GroupHeader { get { return _groupHeader.Value; } }

        /// <summary>String that separates names of groups and subgroups.</summary>
        public static String GroupSeparator = "§";

        /// <summary>
        /// Utility class to compare PropertyRecords in sense of their relative ordering in Property Views.
        /// </summary>
        internal class RecordsSorter : IComparer<PropertyRecord>
        {
            private IDictionary<String, Int32> _groupOrders;
            public RecordsSorter(IDictionary<String, Int32> groupOrders)
            {
                _groupOrders = groupOrders;
            }

            public Melmedex.Utilities.Collections.ReadOnlyDictionary<String, Int32> GroupOrders
            {
                get
                {
                    return new Melmedex.Utilities.Collections.ReadOnlyDictionary<String, Int32>(_groupOrders);
                }
            }

            /// <summary>
            /// Groups are compared one path level at a time, split on the first character of
            /// GroupSeparator. Example: "General§Size" and "General§Color" tie on "General", then
            /// order by where "General§Size" and "General§Color" sit in the group-order map. If one
            /// path runs out first, the loop stops and insertion order decides.
            /// </summary>
            public int Compare(PropertyRecord item1, PropertyRecord item2)
            {
                String item1Group = item1.Group;
                String item2Group = item2.Group;
                String[] comps1 = (item1Group == null) ? new String[0] : item1Group.Split(new Char[] { GroupSeparator[0] });
                String[] comps2 = (item2Group == null) ? new String[0] : item2Group.Split(new Char[] { GroupSeparator[0] });
                item1Group = item2Group = String.Empty;
                for (int i = 0; i < System.Math.Min(comps1.Length, comps2.Length); ++i)
                {
                    if (i == 0)
                    {
                        item1Group = comps1[i];
                        item2Group = comps2[i];
                    }
                    else
                    {
                        item1Group = item1Group + GroupSeparator + comps1[i];
                        item2Group = item2Group + GroupSeparator + comps2[i];
                    }
                    // When the prefixes are equal, CompareGroups already returns the
                    // insertion-order difference. So a tie at the first level ends the comparison
                    // there, and deeper levels only count when the insertion orders are equal.
                    int diff = CompareGroups(item1Group, item1.InsertionOrder, item2Group, item2.InsertionOrder);
                    if (diff != 0)
                        return diff;
                }
                return (item1.InsertionOrder.CompareTo(item2.InsertionOrder));
            }

            private int CompareGroups(String group1, int insertionOrder1, String group2, int insertionOrder2)
            {
                if (group1 == group2)
                {
                    return insertionOrder1.CompareTo(insertionOrder2);
                }
                if (group1 == null)
                {
                    return -1;
                }
                if (group2 == null)
                {
                    return 1;
                }
                // A group missing from the order map sorts before every mapped group. Two
                // unmapped groups are ordered by their names.
                int index1;
                if (!_groupOrders.TryGetValue(group1, out index1))
                {
                    return _groupOrders.ContainsKey(group2) ? -1 : String.CompareOrdinal(group1, group2);
                }
                int index2;
                if (!_groupOrders.TryGetValue(group2, out index2))
                {
                    return 1;
                }
                return index1.CompareTo(index2);
            }
        }
        #endregion

        #endregion
    }//PropertyRecord

    #endregion //PropertyRecord
}//Namespace
