namespace Melmedex.UI.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.DataSpecs;
    using Melmedex.Core.Events;
    using Melmedex.Core.Expressions;
    using Melmedex.Core.Locale;
    using Melmedex.Math;
    using Melmedex.UI.Dialogs;
    using Melmedex.UI.Standard;
    using Melmedex.UI.Standard.Actions;
    using Melmedex.UI.Toolkit;
    using Melmedex.UI.Widgets;
    using Melmedex.UI.Workspaces;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Collections;
    using Melmedex.UI.Views.Property;
    using Melmedex.Utilities.Sdk;
    using Melmedex.Utilities.Table;

    

    /// <summary>
    /// Represents a TableModel that can show properties of multiple data references.
    /// </summary>
    /// <preliminary/>
    [Published]
    public sealed class DataReferenceTableModel : TableModel, IDisposable, Melmedex.UI.Views.ICommitableViewModel, Melmedex.UI.Views.Property.IDataReferenceTableModel, IModelEventForwarder
    {
        #region IDataReferencePropertyTranslator
        /// <summary>
        /// The interface that is used by a Data Container to signal the DataReferenceTableModel that it has some properties for a data reference.
        /// </summary>
        public interface IDataReferencePropertyTranslator
        {
            /// <summary>
            /// Determines if an entity container can provide property for a specific name and value.
            /// </summary>
            /// <param name="context">The query context.</param>
            /// <param name="entity">The specific data reference.</param>
            /// <param name="memberName">Property member name.</param>
            /// <param name="memberValue">Property member value or null if only the name is considered.</param>
            /// <returns>True if the property is registered.</returns>
            bool IsPropertyAvailable(IQueryContext context, DataReference entity, string memberName, object memberValue);

            /// <summary>
            /// Returns a property record for the entity.
            /// Property will NOT be retrieved if there is a pending sandbox value for the specific property.
            /// Instead it will be properly handled in the viewer.
            /// </summary>
            /// <param name="context">The query context.</param>
            /// <param name="entity">The query entity.</param>
            /// <param name="fullMemberName">A '|' separated property name.</param>
            /// <param name="memberValue">Property member value.</param>
            /// <param name="position">The position in parent propertiy tree where the members are added, 
            /// 0 indicates entity level properties.</param>
            /// <returns>The record that can be used in a <see cref="DataReferenceTableModel"/></returns>
            PropertyRecord GetPropertyRecord(Melmedex.Core.Commands.IQueryContext context, DataReference entity, string fullMemberName, object memberValue, int position);

            /// <summary>
            /// Called when a property member has changed.
            /// It's the data container's responsibility to determine if this entity should be dealt with.
            /// </summary>
            /// <param name="context">The query context.</param>
            /// <param name="entity">The target entity.</param>
            /// <param name="memberName">The member in full name where each part is separated by '|'.</param>
            /// <param name="memberValue">The member new value.</param>
            /// <returns>True if the value can be applied.</returns>
            bool OnPropertyMemberSetValue(Melmedex.Core.Commands.IProtectedContext context, DataReference entity, string memberName, string memberValue);
        }

        /// <summary>
        /// The extension that indicated the data container is sandbox aware.
        /// So the viewer will honor the sandbox values set outside of the viewer the next time the model is activated.
        /// No initial property value files are supported in this scenario.
        /// </summary>
        [Published]
        public interface IDataReferencePropertyTranslatorStateSandboxExtension
        {
            /// <summary>
            /// Returns a property record for the entity.
            /// Property will be retrieved even with a pending sandbox value.
            /// Data container is responsible to make needed adjustment.
            /// </summary>
            /// <param name="context">The query context.</param>
            /// <param name="entity">The query entity.</param>
            /// <param name="fullMemberName">A '|' separated property name.</param>
            /// <param name="memberValue">Property member value.</param>
            /// <param name="position">The position in parent propertiy tree where the members are added, 
            /// 0 indicates entity level properties.</param>
            /// <param name="sandbox">The state sandbox of the viewer instance.</param>
            /// <returns>The record that can be used in a <see cref="DataReferenceTableModel"/></returns>
            PropertyRecord GetPropertyRecord(Melmedex.Core.Commands.IQueryContext context, DataReference entity, string fullMemberName, object memberValue, StateSandbox sandbox, int position);
        }
        #endregion

        private PropertyEditor _editor;
        private List<Column> _columns;
        private const int NAME_COLUMN = 0;
        private const int VALUE_COLUMN = 1;
        private const int UNIT_COLUMN = 2;
        private const int PARAMETER_COLUMN = 3;

        /// <summary>
        /// This dictionary is static and so shared by every model and workspace. False means the
        /// entity is waiting for its first focus pass, and true means it was removed or cleared.
        /// </summary>
        private static Dictionary<DataReference, bool> _visitedEntities = new Dictionary<DataReference, bool>();
        /// <summary>
        /// The translator registry is static. Instance and static register methods write the same
        /// dictionary, and a later registration for a container replaces the earlier one.
        /// </summary>
        private static Dictionary<DataContainerReference, IDataReferencePropertyTranslator> _propertiesHandler = new Dictionary<DataContainerReference, IDataReferencePropertyTranslator>();
        private static readonly string[] _labels = new string[] { Message.Format("Property"), Message.Format("Value"), Message.Format("Unit"), Message.Format("P")};
        private static Set<string> _nonCollapsibleProperties = new Set<string>();

        /// <summary>
        /// List of entity attribute pairs combined with a colon, that are expanded by default
        /// </summary>
        private static Set<string> _defaultExpandedStates = new Set<string>();

        /// <summary>
        /// Gets the default instance of DataReferenceTableModel.
        /// </summary>
        [Published]
        public static DataReferenceTableModel Instance
        {
            get
            {
                return GetInstance(Workspace.ActiveWorkspace);
            }
            internal set
            {
                SetInstanceForWorkspace(Workspace.ActiveWorkspace, value);
            }
        }

        /// <summary>
        /// Extracts the instance of DataReference table model for the selected workspace.
        /// </summary>
        /// <param name="workspace">Input workspace</param>
        [Published]
        public static DataReferenceTableModel GetInstance(Workspace workspace)
        {
            DataReferenceTableModel model = null;
            // Without a workspace the model is looked up and stored on the current workspace under
            // the same key, and is created the first time.
            if (workspace == null)
            {
                model = Workspace.GetCurrentCustomData<DataReferenceTableModel>("UI.DataReferenceTableModel");
                if (model == null)
                {
                    model = new DataReferenceTableModel();
                    model.Name = "DataReferenceTableModel.Default";
                    Workspace.AttachCustomDataToCurrentWorkspace("UI.DataReferenceTableModel", model);
                }
            }
            else
            {
                model = workspace.GetCustomData<DataReferenceTableModel>("UI.DataReferenceTableModel");
                if (model == null)
                {
                    model = new DataReferenceTableModel();
                    model.Name = "DataReferenceTableModel.Default";
                    workspace.AttachCustomData("UI.DataReferenceTableModel", model);
                }
            }

            return model;
        }

        /// <summary>
        /// Sets the instance of DataReference table model for the specified workspace
        /// </summary>
        /// <param name="workspace">Input workspace</param>
        /// <param name="value">DataReferenceTableModel instance</param>
        /// <returns>Returns DataReferenceTableModel instance for the given workspace</returns>
        internal static DataReferenceTableModel SetInstanceForWorkspace(Workspace workspace, DataReferenceTableModel value)
        {
            if (workspace != null)
            {
                DataReferenceTableModel model = workspace.GetCustomData<DataReferenceTableModel>("UI.DataReferenceTableModel");
                // A second, different instance for a workspace is refused. Setting null, or
                // setting the instance already stored, is allowed.
                if (model != null && value != null && model != value)
                {
                    throw new Exception("DataReferenceTableModel instance can only be set once for each workspace.");
                }
                model = value;
                if(model!=null)
                {
                    model.Name = "DataReferenceTableModel.Default";
                }
                workspace.AttachCustomData("UI.DataReferenceTableModel", model);
                return model;
            }
            return null;
        }

        private OrderedDictionary<DataReference, int> _entities = new OrderedDictionary<DataReference, int>();
        private List<PropertyRecord> _properties = new List<PropertyRecord>();
        private ExclusiveEventObserver<DataReferenceEventObserverBase> _exclusiveObserver;
        private int _lastEditedRow = -1;
        private DataReferenceTableModel _parent;
        private PropertyRecord _parentRecord;
        private Dictionary<string, int> _groupOrder = new Dictionary<string, int>();
        private Property.TransformationContext _transformationContext = new Property.TransformationContext();
        private TableCellInfo _lastCreatedNameCell;
        private PropertyEditorFocusState _focusState = new PropertyEditorFocusState();
        private View _targetView = null;

        internal DataReferenceTableModel()
        {
            Label = View.NoData;
            _exclusiveObserver = new ExclusiveEventObserver<DataReferenceEventObserverBase>();

            _exclusiveObserver.Add(new EntitiesDeletedObserver(this));
            _exclusiveObserver.Add(new EntityModifiedObserver(this));
            _exclusiveObserver.Add(new ContainerDeletedObserver(this));
            _exclusiveObserver.Add(new ContainerModifiedObserver(this));
            _exclusiveObserver.Add(new AllEntitiesDeletedObserver(this));
            _exclusiveObserver.Add(new ProjectReplacedObserver(this));
            _exclusiveObserver.Add(new ProjectSavedObserver(this));
            _exclusiveObserver.Add(new FileRepairedObserver(this));
            _exclusiveObserver.Add(new UnitChangedObserver(this));
            _exclusiveObserver.Add(new EditabilityChangedObserver(this));
            _exclusiveObserver.Add(new ScopeChangeObserver(this));
            _exclusiveObserver.Add(new DesignPointChangedObserver(this));

            _columns = CreateColumns();
            // The editor keeps the shared translator dictionary itself, so translators registered
            // later are visible to it as well.
            _editor = new PropertyEditor(_propertiesHandler);
        }

        /// <summary>
        /// Gets the entities that have been added to this <see cref="DataReferenceTableModel"/>.
        /// </summary>
        public IEnumerable<DataReference> Entities
        {
            get { return _entities.Keys; }
        }

        /// <summary>
        /// Gets or sets a value to determine the properties that should be shown in the viewer.
        /// To independently edit the parent and children properties, use two <see cref="DataReferenceTableModel"/> instances.
        /// </summary>
        public PropertyFilterMode Filter
        {
            get { return _editor.Filter; }
            set 
            {
                if (_editor.Filter != value)
                {
                    _editor.Filter = value;
                    NotifyObservers(ViewModelEvent.UPDATE);
                }
            }
        }

        internal bool HasEntityToFocus
        {
            get
            {
                return _focusState.HasInvalidPropertyToFocus;
            }
        }

        internal void ResetInvalidEntityFocusAfterRefresh()
        {
            _focusState.Reset();
        }

        protected override internal void AdjustSavedUIState(View view, bool forModelHook)
        {
            base.AdjustSavedUIState(view, forModelHook);

            TableViewUIState uiState = UIState as TableViewUIState;
            if (uiState == null)
            {
                return;
            }
            // A width entry is added to an empty ColumnWidth list, so code that reads the first
            // width always finds one.
            if (uiState.ColumnWidth.Count == 0)
            {
                uiState.ColumnWidth.Add(0);
            }
            foreach (var record in _properties)
            {
                // not existing but not default expanded -> false
                // not existing but default expanded -> true
                // existing false but should be false -> false
                // existing false but should be true -> false
                // existing true but should be false -> true
                // existing true but should be true -> true
                if (!uiState.CollapsedRows.ContainsKey(record.Group + PropertyRecord.GroupSeparator + record.PropertyLabel))
                {
                    uiState.CollapsedRows.Add((record.Group + PropertyRecord.GroupSeparator + record.PropertyLabel), !IsPropertyExpandedByDefault(record));
                }
            }
            foreach (var key in _groupOrder.Keys)
            {
                // Group keys containing the section mark get collapsed by default, unless a state
                // is already stored.
                if (key.Contains("§") && !uiState.CollapsedRows.ContainsKey(key))
                {
                    uiState.CollapsedRows[key] = true;
                }
            }
            if (_focusState.HasInvalidPropertyToFocus)
            {
                _focusState.FocusCell(uiState);
            }
            // The row that was just edited is excluded from auto-edit, then forgotten, so the
            // exclusion applies to one refresh only.
            uiState.ExcludeAutoEdit(_lastEditedRow, VALUE_COLUMN);
            _lastEditedRow = -1;
        }

        /// <summary>
        /// Gets the current model label.
        /// </summary>
        public override string Label
        {
            get
            {
                // An empty model always shows the no-data label, whatever label was set.
                if (_properties.Count == 0)
                    return View.NoData;
                return base.Label;
            }
            set
            {
                base.Label = value;
            }
        }

        protected override int DefaultGroupByColumn
        {
            get
            {
                return NAME_COLUMN;
            }
        }

        /// <summary>
        /// Overrides <see cref="TableModel.OnActivated"/>.
        /// </summary>
        public override void OnActivated(View view, bool explicitelyActivated)
        {
            base.OnActivated(view, explicitelyActivated);

            // The subscription is checked first, so activating again does not subscribe the
            // observer twice.
            if (!UIManager.Instance.EventManager.IsObserverSubscribed(_exclusiveObserver))
            {
                UIManager.Instance.EventManager.Subscribe(_exclusiveObserver, _exclusiveObserver);
            }
        }

        /// <summary>
        /// Overrides <see cref="TableModel.OnDeactivated"/>.
        /// </summary>
        public override void OnDeactivated(View view, bool explicitelyDeactivated)
        {
            base.OnDeactivated(view, explicitelyDeactivated);

            if (UIManager.Instance.EventManager.IsObserverSubscribed(_exclusiveObserver))
            {
                UIManager.Instance.EventManager.Unsubscribe(_exclusiveObserver);
            }
        }

        private TableCellInfo CreateColumnHeaderCell(string displayText)
        {
            StringSpec slotSpec = new StringSpec();
            slotSpec.Label = "Column Label";
            slotSpec.Access = SpecAccess.ReadOnly;
            return new TableCellInfo(slotSpec, displayText);
        }

        private TableCellInfo CreateNameCell(PropertyRecord propertyRecord)
        {
            // property name
            StringSpec slotSpec = new StringSpec();
            slotSpec.Label = "Name";
            slotSpec.Group = propertyRecord.Group;
            slotSpec.Access = SpecAccess.ReadOnly;
            
            string propertyName = propertyRecord.PropertyLabel;
            TableCellInfo retVal = new TableCellInfo(slotSpec, propertyName);
            retVal.BackColor = TableView.ReadWriteCellColor;

            retVal.ToolTipText = propertyRecord.InformationalTooltip;
            if (!IsPropertyCollapsible(propertyRecord))
            {
                retVal.IsCollapsible = false;
            }
            AttachAssociatedEditActions(retVal, propertyRecord, NAME_COLUMN);
            ProcessPropertyExpression(retVal, propertyRecord, NAME_COLUMN);

            // parameter may be deleted without deleting target property in framework
            // handle this situation for test manager workspace only at the moment
            if (UIManager.Instance.GetActiveWorkspace() is TestManagerWorkspace)
            {
                // in this case, set read only cell and gray cell color
                if (!Editor.Sandbox.IsEntityPropertyValid(UIManager.SafeQueryContext, propertyRecord.Entity, propertyRecord.FullPropertyName))
                {
                    retVal.BackColor = TableView.OutOfDateColor;
                    retVal.ForeColor = TableView.NewDataCellFontColor;
                }
            }

            retVal.TabStop = false;
            return retVal;
        }

        private TableCellInfo CreateValueCell(PropertyRecord propertyRecord)
        {
            try
            {
                TableCellInfo retVal = null;
                string displayText = propertyRecord.DisplayText;
                DataSpec displaySpec = propertyRecord.DisplaySpec;

                if (propertyRecord.PropertySpec is IListSpecProperties)
                {
                    // Summaries for lists, dictionaries and nested options are controlled by the
                    // option. Never hides them, Always shows them, and Auto shows them only for
                    // collapsible properties, which start collapsed.
                    if (OptionsHelper.ApplyValueSummaryForParentProperty == OptionsHelper.ApplyValueSummaryForParentPropertyEnum.None // "Never" was selected in options otion
                        || (!IsPropertyCollapsible(propertyRecord) 
                        && OptionsHelper.ApplyValueSummaryForParentProperty != OptionsHelper.ApplyValueSummaryForParentPropertyEnum.Always)) // properties are expanded initially and "Auto" was selected in options option
                    {
                        return CreateEmptyReadOnlyCell(null);
                    }
                    else if (propertyRecord.PropertyValue == null)
                    {
                        // the displayText may be "{}" while the PropertyValue is null,
                        // so no value summary is set
                        return CreateEmptyReadOnlyCell(null);
                    }
                    else
                    {
                        // we make an exception for rgb and hsv colors and color lists, they should have a value summary
                        IListSpecProperties specPropertyValue = propertyRecord.PropertySpec as IListSpecProperties;
                        // Lists only get a summary when they hold colors or the value is a
                        // collection, such as 2D tabular data; other lists show an empty cell.
                        if (!(specPropertyValue.ElementSpec is RgbColorSpec || specPropertyValue.ElementSpec is HSVColorSpec
                            || propertyRecord.PropertyValue is ICollection)) // if the list is tabular data, which is a 2d list, should not list the element type
                        {
                            return CreateEmptyReadOnlyCell(null);
                        }
                    }
                }
                else if (propertyRecord.PropertySpec is IDictionaryElementWrapper)
                {
                    if (OptionsHelper.ApplyValueSummaryForParentProperty == OptionsHelper.ApplyValueSummaryForParentPropertyEnum.None
                        || (!IsPropertyCollapsible(propertyRecord) 
                        && OptionsHelper.ApplyValueSummaryForParentProperty != OptionsHelper.ApplyValueSummaryForParentPropertyEnum.Always))
                    {
                        return CreateEmptyReadOnlyCell(null);
                    }
                    else
                    {
                        // dictionary does not use exposed type, needs a special handling:
                        if (!(propertyRecord.PropertyValue is ICollection))
                        {
                            return CreateEmptyReadOnlyCell(null);
                        }
                    }
                }
                else if(SpecUtils.IsNestedOptionsSpec(propertyRecord.PropertySpec))
                {
                    if (OptionsHelper.ApplyValueSummaryForParentProperty == OptionsHelper.ApplyValueSummaryForParentPropertyEnum.None
                        || (!IsPropertyCollapsible(propertyRecord) 
                        && OptionsHelper.ApplyValueSummaryForParentProperty != OptionsHelper.ApplyValueSummaryForParentPropertyEnum.Always))
                    {
                        return CreateEmptyReadOnlyCell(null);
                    }
                }
                else if(SpecUtils.IsNestedStructSpecMember(propertyRecord))
                {
                    return CreateEmptyReadOnlyCell(null);
                }
                else if (propertyRecord.DisplaySpec is ParameterExpressionSpec && propertyRecord.PropertySpec is BooleanSpec)
                {
                    // this is a special case where:
                    // - property spec is boolean
                    // - the property value is expression only
                    // So we should create a boolean cell to respect its ParameterExpressionSpec presentation (toogleSwitch).
                    retVal = new TableCellInfo(propertyRecord.PropertySpec, displayText);
                }

                if (retVal == null)
                {
                    retVal = new TableCellInfo(displaySpec, displayText);

                    if (displaySpec is QuantitySpec)
                    {
                        retVal.DisplayUnit = propertyRecord.DisplayUnit;
                    }
                }

                AttachAssociatedEditActions(retVal, propertyRecord, VALUE_COLUMN);
                ProcessPropertyExpression(retVal, propertyRecord, VALUE_COLUMN);

                if (OptionsHelper.IsOnWebUIWorkpage)
                {
                    if ((propertyRecord.PropertySpec is IOptionSpecProperties && !SpecUtils.IsNestedOptionsSpec(propertyRecord.PropertySpec))
                        || (propertyRecord.PropertySpec is BooleanSpec && propertyRecord.PropertySpec.Presentation == SpecPresentation.Dropdown.ToString()))
                    {
                        retVal.RenderStyle = TableCellInfo.CellRenderStyle.Dropdown_HighlightDefault;
                        if (propertyRecord.PropertySpec.HasDefault && propertyRecord.PropertySpec.Default != null)
                        {
                            string defaultValue = null;
                            if (propertyRecord.PropertySpec.Default is string[])
                            {
                                defaultValue = string.Join(", ", (string[])propertyRecord.PropertySpec.Default);
                            }
                            else
                            {
                                defaultValue = propertyRecord.PropertySpec.Default.ToString();
                            }
                            if (defaultValue == displayText)
                            {
                                retVal.FontItalic = true;
                            }
                        }
                    }
                }
                else
                {
                    // parameter may be deleted without deleting target property in framework
                    // handle this situation for test manager workspace only at the moment
                    if (UIManager.Instance.GetActiveWorkspace() is TestManagerWorkspace)
                    {
                        // in this case, set read only cell and gray cell color
                        if (!Editor.Sandbox.IsEntityPropertyValid(UIManager.SafeQueryContext, propertyRecord.Entity, propertyRecord.FullPropertyName))
                        {
                            retVal.BackColor = TableView.OutOfDateColor;
                            retVal.ForeColor = TableView.NewDataCellFontColor;
                        }
                    }
                }

                // This is for the model initially loaded into the viewer.
                // No track changes at this time.
                // Apply under defined color
                if (propertyRecord.InvalidThroughSandbox && !(UIManager.Instance.GetActiveWorkspace() is TestManagerWorkspace))
                {
                    retVal.BackColor = TableView.UnderdefinedColor;
                }

                // Viewer pulls spec by default.
                if (propertyRecord.EditabilitySpecified && !displaySpec.IsReadOnly)
                {
                    retVal.CanEditDuringBusy = true;
                }
                return retVal;
            }
            catch (Exception ex)
            {
                // The exception is wrapped together with the entity and record, so a failing
                // property can be identified in the trace.
                throw new InvalidOperationException("Exception occurred during property value display : " + propertyRecord.Entity +"/"+ propertyRecord.ToString(), ex);
            }
        }

        private void AttachAssociatedEditActions(TableCellInfo cell, PropertyRecord propertyRecord, int column)
        {
            PropertyEditActionRegistry.PropertyEditActionCollection actions;
            switch (column)
            {
                case NAME_COLUMN:
                    actions = propertyRecord.AuxEditActionOnName;
                    // A single edit action is turned into a cell action; with zero actions, or
                    // more than one, the name cell gets no action.
                    if (actions.Count == 1)
                    {
                        var info = actions.ToArray()[0];
                        // A read-only property gets no name action, unless the operation is
                        // allowed to work on read-only entities.
                        if (propertyRecord.PropertySpec.IsReadOnly && !info.GuiOp.WorkWithReadOnlyEntity) { break; }
                        cell.EditInfo = new EditInfo(info.GuiOp, new PropertyEditActionArgs(TargetView, propertyRecord.Entity, propertyRecord.FullPropertyName, propertyRecord.EditValue));
                        ((PropertyEditActionArgs)cell.EditInfo.EditArgs).Spec = propertyRecord.PropertySpec;
                    }
                    break;
                case VALUE_COLUMN:
                    actions = propertyRecord.AuxEditAction;
                    if (actions.Count == 1)
                    {
                        var info = actions.ToArray()[0];
                        EditInfo editInfo = new EditInfo(info.GuiOp, new PropertyEditActionArgs(TargetView, propertyRecord.Entity, propertyRecord.FullPropertyName, propertyRecord.EditValue));
                        ((PropertyEditActionArgs)editInfo.EditArgs).Spec = propertyRecord.PropertySpec;
                        editInfo.EditArgs["ParentRecord"] = propertyRecord;
                        editInfo.EditArgs["ParentModel"] = this;
                        editInfo.EditArgs["CommitMode"] = CommitMode;
                        editInfo.Activation = info.Activation;
                        cell.EditInfo = editInfo;
                        cell.EditInfo.Enabled = !propertyRecord.PropertySpec.IsReadOnly || info.GuiOp.WorkWithReadOnlyEntity;

                        // Hyperlink activation shows no edit button; otherwise the operation's
                        // image is used, or the standard edit image.
                        cell.ShowEditButton = !((editInfo.Activation & PropertyEditActionRegistry.ActivationMode.HyperLink) == PropertyEditActionRegistry.ActivationMode.HyperLink);
                        cell.ButtonToolTip = info.GuiOp.DisplayText;
                        if (cell.ShowEditButton)
                        {
                            if (info.GuiOp.Image != null)
                            {
                                cell.ButtonImage = info.GuiOp.Image;
                            }
                            else
                            {
                                cell.ButtonImage = UIManager.Instance.ImageLibrary["propertyEdit"];
                            }
                        }
                    }
                    else
                    {
                        // With no single edit action, option specs that declare their own actions
                        // fall back to the option action.
                        var optionsSpec = propertyRecord.PropertySpec as IOptionSpecProperties;
                        if (optionsSpec != null && optionsSpec.Actions != null && optionsSpec.Actions.Length > 0)
                        {
                            PropertyEditActionArgs args = new PropertyEditActionArgs(TargetView, propertyRecord.Entity, propertyRecord.FullPropertyName, propertyRecord.EditValue);
                            args.Spec = propertyRecord.PropertySpec;
                            args["ParentRecord"] = propertyRecord;
                            args["ParentModel"] = this;
                            args["CommitMode"] = CommitMode;
                            cell.EditInfo = new EditInfo(OptionSpecAction.ActionMetaData, args);
                        }
                    }
                    break;
            }
        }

        private void ProcessPropertyExpression(TableCellInfo cell, PropertyRecord propertyRecord, int column)
        {
            if (propertyRecord.PropertyExpression == null)
            {
                cell.ToolTipText = propertyRecord.InformationalTooltip;
                return;
            }

            ExpressionCore binding = propertyRecord.PropertyExpression.ExposedExpression;
            switch (column)
            {
                case NAME_COLUMN:
                    if (binding.Error != null)
                    {
                        cell.ExpressionValidity = binding.IsSyntaxError ? TableCellInfo.CellExpression.InvalidSyntax : TableCellInfo.CellExpression.InvalidValue;
                    }
                    break;
                case VALUE_COLUMN:
                    if (binding.Error != null)
                    {
                        cell.ExpressionValidity = binding.IsSyntaxError ? TableCellInfo.CellExpression.InvalidSyntax : TableCellInfo.CellExpression.InvalidValue;
                    }

                    // The display tooltip is preferred, and the informational one is used when it
                    // is empty.
                    cell.ToolTipText = string.IsNullOrEmpty(propertyRecord.DisplayTooltip) ? propertyRecord.InformationalTooltip : propertyRecord.DisplayTooltip;
                    break;
            }
        }

        private TableCellInfo CreateUnitCell(PropertyRecord propertyRecord)
        {
            string displayUnit = propertyRecord.DisplayUnit;
            if (!string.IsNullOrEmpty(displayUnit))
            {
                // Units are locked for read-only properties, for parameterized properties, and for
                // expressions whose result has no unit even though the type does.
                bool readOnly = propertyRecord.PropertySpec.IsReadOnly ||
                    (propertyRecord.IsParameterizable && propertyRecord.IsParameterized);

                if (propertyRecord.PropertyExpression != null && propertyRecord.PropertyExpression.ExposedExpression.HasExpressionOrAssignment &&
                   propertyRecord.PropertySpec.ExposedTypeHasUnit && string.IsNullOrEmpty(propertyRecord.PropertyExpression.ExposedExpression.ResultUnit))
                {
                    readOnly = true;
                }

                return CreateUnitCell(propertyRecord.PropertySpec.GetQuantityName(), displayUnit, readOnly);
            }
            // Properties with no display unit get an empty read-only unit cell.
            return TableModel.EmptyReadOnlyCell;
        }

        private TableCellInfo CreateParameterCell(PropertyRecord propertyRecord)
        {
            // A parameter checkbox appears only when the property can be parameterized and
            // parameterization is enabled; the value is the text "True" or "False".
            if (propertyRecord.IsParameterizable && propertyRecord.EnableParameterization)
            {
                BooleanSpec parameterSpec = new BooleanSpec();
                parameterSpec.Access = SpecAccess.ReadWrite;
                parameterSpec.Label = "Parameterized";
                string paramString = propertyRecord.IsParameterized.ToString();
                return new TableCellInfo(parameterSpec, paramString);
            }
            else
                return TableModel.CreateEmptyReadOnlyCell(null);
        }

        /// <summary>
        /// Gets the cell content for a specific row and column. The cell can contain several types of content.
        /// See <see cref="TableCellInfo"/> for more information.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>The cell content at the specified index.</returns>
        public override TableCellInfo GetCellData(Row row, Column column)
        {
            // special rules for header row
            if (row.Index == 0)
            {
                return CreateColumnHeaderCell(_labels[column.Index]);
            }

            // Row indexes are shifted by one because row 0 is the header row built above; row 1
            // reads _properties[0].
            PropertyRecord record = _properties[row.Index - 1];
            switch (column.Index)
            {
                case NAME_COLUMN:
                    _lastCreatedNameCell = CreateNameCell(record);
                    return _lastCreatedNameCell;
                case VALUE_COLUMN:
                    TableCellInfo retVal = CreateValueCell(record);
                    if (record.Entity != null)
                    {
                        // The focus pass runs once per entity: the entity is then marked false, so
                        // later cell builds skip it until a removal sets it to true again.
                        if (!_visitedEntities.ContainsKey(record.Entity) || !_visitedEntities[record.Entity])
                        {
                            _focusState.DetermineNextFocus(_lastEditedRow, row, record, retVal, UIState as TableViewUIState);
                            _visitedEntities[record.Entity] = false;
                        }
                    }
                    // Name cells are built just before value cells of the same row, so the most
                    // recent name cell is linked to the value cell being returned.
                    if (_lastCreatedNameCell != null)
                    {
                        _lastCreatedNameCell.TargetCell = retVal;
                    }
                    if (OptionsHelper.NewLookAndFeel)
                    {
                        if (record.PropertySpec != null && record.PropertySpec.IsReadOnly)
                        {
                            retVal.BackColor = Melmedex.UI.Toolkit.Theme.DataCellReadOnlyBackColor;
                        }
                    }
                    return retVal;
                case UNIT_COLUMN:
                    return CreateUnitCell(record);
                case PARAMETER_COLUMN:
                    return CreateParameterCell(record);
            }
            // don't support more than 4 columns
            return TableModel.CreateEmptyReadOnlyCell(null);
        }

        /// <summary>
        /// Gets the columns used by this TableModel.
        /// See <see cref="TableView"/> for correct order of columns.
        /// </summary>
        /// <returns>The columns used by this TableModel.</returns>
        public override List<Column> GetColumns()
        {
            return _columns;
        }

        /// <summary>
        /// Gets the rows used by this model.
        /// We keep an extra row to show column information for sort matters.
        /// </summary>
        /// <returns>The rows used by this TableModel.</returns>
        public override List<Row> GetRows()
        {
            // Records are rebuilt from scratch on every call, so the cached list and focus state
            // are cleared first.
            ClearViewState();

            // clean the invalid entities first, otherwise when trying to create a PropertyRecord with it
            // an exception will happen and prevent the table from update
            List<DataReference> invalidEntities = null;
            // Invalid entities are collected first and removed afterwards, because removing them
            // while enumerating Entities would change the collection during the loop.
            foreach (var entity in Entities)
            {
                if (entity != null && !DataModelUtils.IsValid(entity))
                {
                    if (invalidEntities == null)
                    {
                        invalidEntities = new List<DataReference>();
                    }
                    invalidEntities.Add(entity);
                }
            }
            if (invalidEntities != null)
            {
                foreach (var entity in invalidEntities)
                {
                    // RemoveProperties lowers the count by only one, so an entity added more than
                    // once stays in the model after this call.
                    RemoveProperties(entity);
                }
            }

            _editor.GetAllProperties(Entities, ref _properties);

            // Group order is worked out from the fresh records before the transform and the merge,
            // which both sort by it.
            _groupOrder = PropertyRecord.RegulateGroupNames(Entities, _properties, _editor);

            // Common properties are merged only when no transform took place, and only for several
            // entities on the web UI workpage.
            if (!_transformationContext.Transform(_editor.Sandbox, ref _properties, null))
            {
                // if transform happened, it will group the common properties already
                // the else branch is for this case:
                // since everytime GetRows is called, it will call GetAllProperties above to re-get all properties,
                // in which if applicable, there are already common properties
                // IsPropertyMatched will return true for all common properties, since all records are enabled in sandbox
                // so transform continues and merges all common properties together, thus transform returns true
                // so we need this else to handle this case, to merge the common properties together
                if (_entities.Count > 1 && OptionsHelper.IsOnWebUIWorkpage)
                {
                    MergeCommonProperties();
                }
            }

            // One extra row is reserved for the header row, so three property records give four
            // rows, indexed 0 to 3 with labels "1" to "4".
            List<Row> rows = new List<Row>(1 + _properties.Count);
            // The loop is bounded by Capacity rather than Count because the list is still empty;
            // Capacity holds the 1 + record count set just above.
            for (int i = 0; i < rows.Capacity; i++)
            {
                rows.Add(new Row((i + 1).ToString(), i));
            }

            // First row is custom-made column information row - just hides behind the real column header.
            // Mainly used for sort operation on column header
            rows[0].Style = Row.RowStyle.Custom;

            return rows;
        }

        private void MergeCommonProperties()
        {
            // first collect common entities, because full name and full spec are not enough
            // consider the 2 chambers problem, 2 chambers would produce exactly the same properties (ports input and output),
            // but they do not input to the exactly same things.
            List<List<DataReference>> commonEntitiesList = new List<List<DataReference>>();
            // Nothing is merged unless at least two entities share a type; the records are left as
            // they were.
            if (!FindEntitiesWithSameType(_entities.Keys, out commonEntitiesList))
            {
                return;
            }

            // Each entity is mapped to the positions of its records, so a common property can be
            // searched among one entity's rows only.
            Dictionary<DataReference, List<int>> entityRecordsIndex = new Dictionary<DataReference, List<int>>();
            for (int i = 0; i < _properties.Count; i++)
            {
                PropertyRecord record = _properties[i];
                if (entityRecordsIndex.ContainsKey(record.Entity))
                {
                    entityRecordsIndex[record.Entity].Add(i);
                }
                else
                {
                    List<int> indice = new List<int>();
                    indice.Add(i);
                    entityRecordsIndex.Add(record.Entity, indice);
                }
            }

            // Entities whose type no other entity shares, and properties that are not common, are
            // left out of the result, so after a merge only the shared rows are shown.
            List<PropertyRecord> processedProperties = new List<PropertyRecord>();

            foreach (List<DataReference> commonEntities in commonEntitiesList)
            {
                processedProperties.AddRange(FindCommonProperties(commonEntities, _properties, entityRecordsIndex));
            }

            _properties = processedProperties;
            // The merged list is re-sorted by group order, because it was built one entity group
            // at a time.
            _properties.Sort(new PropertyRecord.RecordsSorter(_groupOrder));
        }


        /// <summary>
        /// Entities are grouped by equal Type in the order given. Only groups with two or more
        /// members are returned, and the result is true if at least one such group exists. Example:
        /// types A, B, A, C give one group made of the first and third entity.
        /// </summary>
        internal static bool FindEntitiesWithSameType(IEnumerable<DataReference> entities, out List<List<DataReference>> commonEntities)
        {
            // first collect common entities, because full name and full spec are not enough
            // consider the 2 chambers problem, 2 chambers would produce exactly the same properties (ports input and output),
            // but they do not input to the exactly same things.
            List<DataReference> tempList = new List<DataReference>(entities);
            commonEntities = new List<List<DataReference>>();
            List<DataReference> connectedList = new List<DataReference>();
            for (int i = 0; i < tempList.Count; i++)
            {
                // An entity already put into an earlier group is skipped, so each entity belongs
                // to at most one group.
                if (!connectedList.Contains(tempList[i]))
                {
                    List<DataReference> sameEntityList = new List<DataReference>();
                    sameEntityList.Add(tempList[i]);

                    for (int j = (i + 1); j < tempList.Count; j++)
                    {
                        // The comparison always uses the entity that began the group.
                        if (tempList[i].Type == tempList[j].Type)
                        {
                            sameEntityList.Add(tempList[j]);
                            connectedList.Add(tempList[j]);
                        }
                    }

                    if (sameEntityList.Count > 1)
                    {
                        commonEntities.Add(sameEntityList);
                    }
                }
            }
            return commonEntities.Count > 0;
        }


        /// <summary>
        /// A property of the first entity is kept only if every other entity in the group has one
        /// with the same full name and an equivalent spec. The matches are wrapped into one
        /// composite record, in the first entity's order.
        /// </summary>
        internal static List<PropertyRecord> FindCommonProperties(List<DataReference> entities, List<PropertyRecord> properties, Dictionary<DataReference, List<int>> entityRecordsIndex)
        {
            List<PropertyRecord> commonProperties = new List<PropertyRecord>();
            DataReference firstEntity = entities[0];
            if (!entityRecordsIndex.ContainsKey(firstEntity))
            {
                return commonProperties;
            }

            foreach (int index in entityRecordsIndex[firstEntity])
            {
                List<PropertyRecord> matchingProperties = new List<PropertyRecord>();
                PropertyRecord existRecord = properties[index];
                matchingProperties.Add(existRecord);
                bool isCommonProperty = true;

                for (int i = 1; i < entities.Count; i++)
                {
                    // a common property must be shown for every common entity
                    bool matched = false;
                    // An entity with no records at all breaks out of the loop with
                    // isCommonProperty still true, so the property is kept without a match from
                    // that entity.
                    if (!entityRecordsIndex.ContainsKey(entities[i]))
                    {
                        break;
                    }
                    foreach (int otherIndex in entityRecordsIndex[entities[i]])
                    {
                        PropertyRecord current = properties[otherIndex];
                        // Only the first match per entity is taken; a property of the first entity
                        // with a null spec never matches.
                        if (existRecord.FullPropertyName == current.FullPropertyName &&
                            existRecord.PropertySpec != null && existRecord.PropertySpec.IsEquivalentTo(current.PropertySpec))
                        {
                            matched = true;
                            matchingProperties.Add(current);
                            break;
                        }
                    }
                    if (!matched)
                    {
                        isCommonProperty = false;
                        break;
                    }
                }

                if (isCommonProperty)
                {
                    CompositePropertyRecord compositeRecord = new CompositePropertyRecord(matchingProperties);
                    commonProperties.Add(compositeRecord);
                }
            }

            return commonProperties;
        }

        /// <summary>
        /// Sets the value on a specific row and column.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>Returns true if successful or false otherwise.</returns>
        public override bool SetCellValue(Row row, Column column, string value)
        {
            if (DoSetCellValue(row, column, value))
            {
                NotifyObservers(TableModelEvent.UPDATE);
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool DoSetCellValue(Row row, Column column, string value)
        {
            // The edited row is kept so that AdjustSavedUIState can exclude it from auto-edit and
            // the focus logic can skip it; it is reset to -1 after use.
            _lastEditedRow = row.Index;

            if (column.Index == PARAMETER_COLUMN)
            {
                bool retVal = true;
                // Results are combined with &= so that every record is still attempted, and the
                // row reports failure if any single record fails.
                foreach (var record in GetProperties(row.Index))
                {
                    retVal &= record.SetPropertyParameterization(value, _editor);
                }
                return retVal;
            }
            else if (column.Index == NAME_COLUMN)
            {
                // name may be editable
                bool retVal = true;
                foreach (var record in GetProperties(row.Index))
                {
                    retVal &= record.SetPropertyValue(value, _editor);
                }
                return retVal;
            }
            else if (column.Index == VALUE_COLUMN)
            {
                bool retVal = true;
                foreach (var record in GetProperties(row.Index))
                {
                    retVal &= record.SetPropertyValue(value, _editor);
                }
                return retVal;
            }
            else if (column.Index == UNIT_COLUMN)
            {
                bool retVal = true;
                foreach (var record in GetProperties(row.Index))
                {
                    retVal &= record.SetPropertyUnit(value, _editor);
                }
                return retVal;
            }
            
            return false;
        }

        private List<Column> CreateColumns()
        {
            var columns = new List<Column>(4);

            for (int i = 0; i < columns.Capacity; i++)
            {
                string columnLabel = TableView.GetColumnLabel(i);
                columns.Add(new Column(columnLabel, i));
            }

            // The name column is the grouping column, in line with DefaultGroupByColumn.
            if (columns.Count > 0) columns[NAME_COLUMN].Style = Column.ColumnStyle.Group;

            return columns;
        }

        internal PropertyRecord GetRecord(int index)
        {
            // Row 0 is the header row, so it has no record and data rows are offset by one: row 3
            // maps to _properties[2].
            return index == 0 ? null : _properties[index - 1];
        }

        /// <summary>
        /// Clears the contents of this model. I.e. removes all entities.
        /// </summary>
        public void ClearModel()
        {
            ClearModel(false);
        }
        public void ClearModel(bool projectReplaced)
        {
            if (projectReplaced)
            {
                // When the project is replaced, all visit state is dropped; otherwise entities
                // waiting for focus are marked as removed, so a later add focuses them again.
                _visitedEntities.Clear();
            }
            else
            {
                foreach (var entity in Entities)
                {
                    if (_visitedEntities.ContainsKey(entity) && _visitedEntities[entity] == false)
                    {
                        _visitedEntities[entity] = true;
                    }
                }
            }

            _entities.Clear();
            _editor.Clear();
            _transformationContext.Clear();

            NotifyObservers(TableModelEvent.UPDATE);
        }

        private void ClearViewState()
        {
            _properties.Clear();

            _focusState.Reset();
        }

        internal void ClearCachedProperties()
        {
            if (_editor.ClearCachedProperties(Entities))
            {
                NotifyObservers(TableModelEvent.UPDATE);
            }
        }

        internal void RemovePropertiesForContainer(ProtectedContainerAccessor container)
        {
            if (container == null)
            {
                return;
            }

            Set<DataReference> toRemove = new Set<DataReference>();
            Set<DataReference> entities = new Set<DataReference>(Entities);
            if (entities.Count > 0)
            {
                Set<DataReference> references = new Set<DataReference>(container.GetAllDataReferences());
                toRemove = entities.Intersection(references);
            }

            if (toRemove.Count != 0)
            {
                foreach (var entity in toRemove)
                {
                    RemoveProperties(entity);
                }
            }
        }

        public DataReference AddPotentialEntity(CreateEntityArgs args, Type commitGuiOpType)
        {
            DataReference dataRef = _editor.AddEntity(args, commitGuiOpType);
            _transformationContext.ExtendEntityLabelling(dataRef, args.Label);
            // A potential entity starts with a count of one; adding the same reference a second
            // time this way would throw on the duplicate key.
            _entities.Add(dataRef, 1);
            NotifyObservers(TableModelEvent.UPDATE);
            return dataRef;
        }

        [Published(Level = SupportLevel.Deprecated)]
        internal DataReference AddPotentialEntity(CreateEntityArgs args, GuiOperation<CreateEntityArgs> commitAction)
        {
            Melmedex.Core.DataModel.DataReference dataRef = _editor.AddEntity(args, commitAction);
            _transformationContext.ExtendEntityLabelling(dataRef, args.Label);
            _entities.Add(dataRef, 1);
            NotifyObservers(TableModelEvent.UPDATE);
            return dataRef;
        }

        /// <summary>
        /// Adds the properties of a data reference to this model with immediate commit mode.
        /// </summary>
        /// <param name="entity">The specified entity.</param>
        [Published]
        public void AddProperties(DataReference entity)
        {
            AddProperties(entity, PropertyEditCommitMode.Immediate);
        }

        /// <summary>
        /// Adds the properties of a data reference to this model.
        /// </summary>
        /// <remarks>
        /// Modifying an entity's orientation can result in invalid "DataReference" due to handling of lists.
        /// This API will determine that case by checking the validity of the specified data reference.
        /// </remarks>
        /// <param name="entity">The specified entity.</param>
        /// <param name="mode">The initial commitMode.</param>
        [Published]
        public void AddProperties(DataReference entity, PropertyEditCommitMode mode)
        {
            AddProperties(entity, mode, null);
        }

        [Published]
        public void AddProperties(DataReference entity, PropertyEditCommitMode mode, string entityLabelForTransformation)
        {
            // Null and invalid references are ignored silently, so a reference made invalid by a
            // change of orientation does not end up in the model.
            if (entity == null || !DataModelUtils.IsValid(entity))
            {
                return;
            }

            if (HasProperties(entity))
            {
                if (Parent == null) // parent has no entity and shoud not count
                {
                    // Adding an entity that is already present only raises its reference count, so
                    // it takes the same number of RemoveProperties calls before it is really
                    // removed. A child model, one with a parent, does not count.
                    _entities[entity] = _entities[entity] + 1;
                }
                return;
            }

            _transformationContext.ExtendEntityLabelling(entity, entityLabelForTransformation);
            _entities.Add(entity, 1);
            _editor.AddEntity(entity, mode);
            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// Adds a collection of entities to this model.
        /// </summary>
        /// <param name="entities">The collection of entities.</param>
        [Published]
        public void AddProperties(IEnumerable<DataReference> entities)
        {
            if (entities == null)
            {
                return;
            }

            foreach (DataReference entity in entities)
            {
                AddProperties(entity);
            }
        }

        /// <summary>
        /// Adds a collection of entities to the property editor.
        /// </summary>
        /// <param name="entities">The collection of entities.</param>
        /// <param name="mode">The initial commitMode.</param>
        [Published]
        public void AddProperties(IEnumerable<DataReference> entities, PropertyEditCommitMode mode)
        {
            AddProperties(entities, mode, null);
        }

        /// <summary>
        /// Adds a collection of entities to the table and set label for transformation.
        /// </summary>
        /// <param name="entities">The specified entites.</param>
        /// <param name="mode">The edit commit mode.</param>
        /// <param name="labellingForTransformation">The specified entites' label.</param>
        public void AddProperties(IEnumerable<DataReference> entities, PropertyEditCommitMode mode, Dictionary<DataReference, string> labellingForTransformation)
        {
            if (entities == null)
            {
                return;
            }

            foreach (DataReference entity in entities)
            {
                // When labels are given, every entity must have one, since the dictionary indexer
                // throws for a missing key.
                AddProperties(entity, mode, labellingForTransformation==null?null:labellingForTransformation[entity]);
            }
        }

        /// <summary>
        /// Checks if a specific entity is added the model.
        /// </summary>
        /// <param name="entity">The specified entity.</param>
        /// <returns>Returns true if the entity is added or false otherwise.</returns>
        [Published]
        public bool HasProperties(DataReference entity)
        {
            return _entities.ContainsKey(entity);
        }

        /// <summary>
        /// Checks if any of the specified collection of entities is added to the model.
        /// </summary>
        /// <param name="entities">The collection of entities.</param>
        /// <returns>Returns true if any of the entities is added or false otherwise.</returns>
        public bool HasProperties(IEnumerable<DataReference> entities)
        {
            foreach (DataReference entity in entities)
            {
                if (HasProperties(entity))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Set InitialChanges for the entity.
        /// </summary>
        /// <param name="entity">Input data reference.</param>
        /// <param name="values">A dictionary of full member properties and their values</param>
        public void SetInitialChanges(DataReference entity, IDictionary<string, object> values)
        {
            if (values != null)
            {
                _editor.SetInitialChanges(entity, values);
            }
        }

        /// <summary>
        /// Removes the properties of an entity from the model.
        /// </summary>
        /// <param name="entity">The entity to remove.</param>
        /// <returns>Returns true if successful or false otherwise.</returns>
        [Published]
        public bool RemoveProperties(DataReference entity)
        {
            if (entity == null || !HasProperties(entity))
            {
                return false;
            }

            // The count is lowered first; while it is still positive the entity stays and its
            // pending changes are not prompted for.
            _entities[entity] = _entities[entity] - 1;
            if (_entities[entity] > 0)
            {
                return true;
            }

            // The user is asked about pending changes before the entity is removed from _entities,
            // because PromptToSave returns early when no entity is left.
            PromptToSave(entity);

            _transformationContext.RemoveEntityFromEntityLabelling(entity);
            _entities.Remove(entity);
            if (_visitedEntities.ContainsKey(entity))
            {
                _visitedEntities[entity] = true;
            }
            _editor.RemoveEntity(entity);
            // close sub explorer associated with the entity
            UIExplorerManager.Instance.CloseSubExplorer(TargetView, entity);
            // if the model is not a child and contains no entity
            // should clear the B&F
            if (_entities.Count == 0 && _parent == null)
            {
                _editor.Clear();
            }
            NotifyObservers(TableModelEvent.UPDATE);
            return true;
        }

        /// <summary>
        /// If properties had been changed, but not saved, asks the user if he wants to save or discard his changes.
        /// </summary>
        /// <param name="entity">The entity, which should be saved.</param>
        internal void PromptToSave(DataReference entity)
        {
            // Prompting only happens for sandboxed edits with pending changes in an interactive
            // session; the immediate mode has nothing waiting to save.
            if (_editor.ChangeCount == 0 || _entities.Count == 0 || !UIManager.IsRunningInteractively || CommitMode != PropertyEditCommitMode.Sandboxed)
            {
                return;
            }

            if (entity == null)
            {
                // With no entity given, the first entity in insertion order is named in the
                // dialog.
                entity = ListOperations.First(_entities.Keys);
            }

            MessageDialog confirm = new MessageDialog(Melmedex.Core.Messaging.MessageType.Question, null, Message.Format("The entity {0} has been modified. Do you want to save the changes?", entity.Name), MessageDialogButtons.YesNo);
            DialogResult result = confirm.ShowDialog();
            if (result == DialogResult.Yes)
            {
                // Yes commits every pending change in the editor, not only those of this entity;
                // No cancels only this entity.
                _editor.CommitChanges();
            }
            else
            {
                _editor.CancelChanges( new[] { entity });
            }
        }

        /// <summary>
        /// Removes a collection of entities from this model.
        /// </summary>
        /// <param name="entities">The collection of entities to remove.</param>
        /// <returns>Returns true or false depending on the successful removal of the specified entities.</returns>
        [Published]
        public bool RemoveProperties(IEnumerable<DataReference> entities)
        {
            if (entities == null)
            {
                return false;
            }
            bool removed = false;
            foreach (DataReference entity in entities)
            {
                removed |= RemoveProperties(entity);
            }

            return removed;
        }

        internal PropertyEditCommitMode CommitMode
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


        private string EditEntityWithNewExplorerAction(PropertyRecord record, string value)
        {
            DataReference dataRef = record.PropertyValue as DataReference;
            if (dataRef != null)
            {
                // The explorer opens on the UI thread; the display text is read under the
                // container's read lock. The edited value is returned as it was given.
                UIManager.Instance.InvokeUIOperation("temp", delegate ()
                {
                    string entityDisplayText = null;
                    using (UIManager.SafeQueryContext.ContainerReadLock(dataRef.Container))
                    {
                        entityDisplayText = UIManager.SafeQueryContext.Project.GetProperty(dataRef, "DisplayText") as string;
                    }
                    ExploreOperation.ShowExplorer(Workspace.ActiveWorkspace.ActiveView,
                        entityDisplayText, new DataReference[] { dataRef }, PropertyEditCommitMode.Sandboxed);
                }
                    , false);
            }
            return value;
        }

        /// <summary>
        /// Registers a handler that will be called for handling all properties of its associated container at one time.
        /// </summary>
        /// <param name="container"> The container associated with the handler. This can be a DataContainer 
        /// or a PropertyContainer, but not a ParameterStudyContainer or a SchematicContainer.</param>
        /// <param name="handler">An instance of DataContainerReference.IDataReferencePropertyTranslator.</param>
        [Published]
        [Obsolete("Use the static register method instead")]
        public void RegisterDataReferencePropertyTranslator(DataContainerReference container, IDataReferencePropertyTranslator handler)
        {
            _propertiesHandler[container] = handler;
        }

        /// <summary>
        /// Registers a handler that will be called for handling all properties of its associated container at one time.
        /// </summary>
        /// <param name="container"> The container associated with the handler. This can be a DataContainer 
        /// or a PropertyContainer, but not a ParameterStudyContainer or a SchematicContainer.</param>
        /// <param name="handler">An instance of DataContainerReference.IDataReferencePropertyTranslator.</param>
        [Published]
        public static void RegisterPropertyTranslator(DataContainerReference container, IDataReferencePropertyTranslator handler)
        {
            _propertiesHandler[container] = handler;
        }
        
        /// <summary>
        /// Unregisters a associated handler of a container.
        /// </summary>
        /// <param name="container">The container associated with the registered handler.</param>
        [Published]
        [Obsolete]
        public void UnregisterDataReferencePropertyTranslator(DataContainerReference container)
        {
            _propertiesHandler.Remove(container);
        }

        /// <summary>
        /// Unregisters a associated handler of a container.
        /// </summary>
        /// <param name="container">The container associated with the registered handler.</param>
        [Published]
        public static void UnregisterPropertyTranslator(DataContainerReference container)
        {
            _propertiesHandler.Remove(container);
        }

        /// <summary>
        /// Overrides <see cref="IDisposable.Dispose"/>.
        /// </summary>
        public override void Dispose()
        {
            if (UIManager.Instance.EventManager.IsObserverSubscribed(_exclusiveObserver))
            {
                UIManager.Instance.EventManager.Unsubscribe(_exclusiveObserver);
            }

            base.Dispose();
        }

        #region Implements ICommitableViewModel
        /// <summary>
        /// Gets a value that determines if property editing is accepted at the moment.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return CommitMode == PropertyEditCommitMode.Sandboxed;
            }
        }

        /// <summary>
        /// Reload existing entities.
        /// </summary>
        [Published]
        public void Reload()
        {
            _editor.ClearCachedProperties(Entities);
            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// Gets the number of changes that have been made.
        /// </summary>
        [Published]
        public int ChangeCount
        {
            get
            {
                return _editor.ChangeCount;
            }
        }

        /// <summary>
        /// Commits the changes that have been made.
        /// </summary>
        [Published]
        public void CommitChanges()
        {
            // Observers are paused during the commit so that the model events it raises do not
            // rebuild or clear this model while it is part way through the commit.
            using (new UIEventObserverDisabler(_exclusiveObserver, _exclusiveObserver))
                {
                _editor.CommitChanges();
                // The commit may replace entities; each old one is removed and its replacement
                // added so the model follows the new references.
                foreach (KeyValuePair<DataReference, DataReference> entry in _editor.ReplacedEntities)
                {
                    RemoveProperties(entry.Key);
                    AddProperties(entry.Value);
                }
                NotifyObservers(TableModelEvent.UPDATE);
            }
        }

        /// <summary>
        /// Cancels the changes that have been done.
        /// </summary>
        [Published]
        public void CancelChanges()
        {
            // Cancelling may discard entities that existed only in the sandbox; these are removed
            // from the model before the editor is rebuilt.
            IEnumerable<DataReference> removedEntities = _editor.CancelChanges(Entities);
            foreach (DataReference entity in removedEntities)
            {
                RemoveProperties(entity);
            }

            // The editor is cleared and every remaining entity is added back in sandboxed mode, so
            // cancelling always leaves the model in sandboxed mode.
            _editor.Clear();

            foreach (DataReference entity in Entities)
            {
                _editor.AddEntity(entity, PropertyEditCommitMode.Sandboxed);
            }
            NotifyObservers(TableModelEvent.UPDATE);
        }
        #endregion

        private IEnumerable<PropertyRecord> GetProperties(int rowIndex)
        {
            // A merged row holds a CompositePropertyRecord, so an edit on that row is applied to
            // every underlying record of the entities that share it.
            PropertyRecord record = _properties[rowIndex - 1];
            if (record is CompositePropertyRecord)
            {
                foreach (PropertyRecord item in (record as CompositePropertyRecord).Items)
                {
                    yield return item;
                }
            }
            else
            {
                yield return record;
            }
        }

        internal static Dictionary<DataContainerReference, IDataReferencePropertyTranslator> PropertyTranslators
        {
            get
            {
                return DataReferenceTableModel._propertiesHandler;
            }
        }

        #region IDataReferenceTableModel Members

        public IPropertyEditor Editor
        {
            get { return _editor; }
        }

        #endregion

        /// <summary>
        /// Sets whether or not the property is collapsible, and whether it should be expanded by default or not.
        /// Note that the all expanded by default settings get cleared when the model clears.
        /// </summary>
        /// <param name="entityType">The entity type.</param>
        /// <param name="fullPropertyName">The full property name.</param>
        /// <param name="collapsible">Whether the property can be collapsed or not.</param>
        /// <param name="expandedByDefault">Whether the property should be expanded by default.</param>
        public static void SetExpandablePropertyUIState(string entityType, string fullPropertyName, bool collapsible, bool expandedByDefault)
        {
            if (!collapsible)
            {
                // A non-collapsible property ignores expandedByDefault. The entries are keyed as
                // "entityType:fullPropertyName" and are never removed here.
                _nonCollapsibleProperties.Add(entityType + ":" + fullPropertyName);
            }
            else
            {
                if (expandedByDefault)
                {
                    _defaultExpandedStates.Add(entityType + ":" + fullPropertyName);
                }
            }
        }

        private bool IsPropertyCollapsible(PropertyRecord propertyRecord)
        {
            return !_nonCollapsibleProperties.Contains(propertyRecord.EntityType + ":" + propertyRecord.FullPropertyName);
        }

        /// <summary>
        /// Determines if a <see cref="PropertyRecord"/> is expanded by default or not
        /// </summary>
        /// <param name="record">The record.</param>
        private bool IsPropertyExpandedByDefault(PropertyRecord record)
        {
            // A value set on the record wins over the registered default.
            if (record.IsPropertyExpandedByDefault != null)
                return (bool)record.IsPropertyExpandedByDefault;
            return _defaultExpandedStates.Contains(record.EntityType + ":" + record.FullPropertyName);
        }

        internal void SetParent(DataReferenceTableModel parentModel, PropertyRecord parentRecord)
        {
            _parent = parentModel;
            _parentRecord = parentRecord;
            // The child takes the parent's editor, so both models see the same sandbox, change
            // count and commit mode.
            _editor = _parent._editor;
        }

        internal DataReferenceTableModel Parent
        {
            get
            {
                return _parent;
            }
        }

        internal PropertyRecord ParentRecord
        {
            get
            {
                return _parentRecord;
            }
        }

        internal View TargetView
        {
            get
            {
                return _targetView;
            }
            set
            {
                _targetView = value;
            }
        }

        internal bool EntityIsLabelled(DataReference entity)
        {
            return _transformationContext.EntityIsLabelled(entity);
        }

        internal string GetEntityLabel(DataReference entity)
        {
            return _transformationContext.GetEntityLabel(entity);
        }

        internal IDictionary<DataReference, string> GetEntityLabelling()
        {
            return _transformationContext.GetEntityLabelling();
        }

        /// <summary>
        /// Detects if there were changes done on properties of a particular entity in a past editing session.
        /// The original operation (<see cref="GroupCreateEntityArgs.CommitAction"/> or <see cref="PropertyEditActionAttribute.Action" />
        /// to handle propagating to downstream entities.
        /// This API should be used only when there is a strong client-requirement that the <see cref="DataReferenceTableModel"/>can 
        /// re-use the open sandbox up on its re-activation after the entity has been committed.
        /// </summary>
        /// <param name="entity">The entity that the check should be performed for.</param>
        /// <returns>Returns whether changes were done in past sessions or not.</returns>
        public bool ReuseSandboxState(DataReference entity)
        {
            return DataReferenceTableModel.ReuseSandboxState(_editor, entity);
        }


        internal static bool ReuseSandboxState(IPropertyEditor editor, DataReference entity)
        {
            // The state is reused only when the sandbox holds state for the entity and also agrees
            // to reuse it after a commit.
            return editor.Sandbox.HasEntityState(entity) && editor.Sandbox.ReuseStateAfterCommit(UIManager.SafeQueryContext, entity);
        }
    }
}
