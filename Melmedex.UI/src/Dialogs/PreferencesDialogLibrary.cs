using System;
using System.Collections.Generic;
using System.Linq;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.Preference;
using Melmedex.Core.Preference.Commands;
using Melmedex.Core.Preference.Queries;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;

using Melmedex.UI.Widgets;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Interfaces;


using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using System.IO;

using UIControl = Melmedex.UI.Toolkit.Control;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// One record per preference reference, shared by every layout that refers to it, because each
    /// one is held in the static _preferenceInfoMap. A record can exist before its layout does,
    /// when another preference's IsFiltering creates it as a dependent; it then has no layout or
    /// category until CreatePreferenceInfo attaches them.
    /// </summary>
    internal class PreferenceInfo
    {
        #region Static Methods
        /// <summary>
        /// While true, InitializeDependency returns at once, so controls built only to measure
        /// sizes get no change handlers and no filtering links.
        /// </summary>
        internal static bool IsInitializingPrefferedSize { get { return _isInitializingPrefferedSize; } set { _isInitializingPrefferedSize = value; } }
        /// <summary>
        /// Clears all state shared across the dialog. Without it, records from an earlier build
        /// would keep their old layouts and categories, and old edited values would still be sent
        /// to the visibility and option queries.
        /// </summary>
        internal static void Reset()
        {
            _preferenceInfoMap.Clear();
            _newValues.Clear();
            IsInitializingPrefferedSize = false;
        }
        /// <summary>
        /// Returns the existing record for the preference, or creates one, then attaches this
        /// layout and category to it. A later layout for the same reference replaces the earlier
        /// one.
        /// </summary>
        internal static PreferenceInfo CreatePreferenceInfo(IProtectedContext context, PreferenceLayout preferenceLayout, DataReference preferenceCategory)
        {
            PreferenceInfo preferenceInfo = GetPreferenceInfo(context, preferenceLayout.PreferenceRef);
            preferenceInfo._preferenceLayout = preferenceLayout;
            preferenceInfo._preferenceCategory = preferenceCategory;

            // update dependency indendation for all preferences filtered by this preference in the same category as the dependent preference
            var filteringPreferences = preferenceInfo._filteringPreferences;
            // A filtering preference may have linked to this record before it had a category; its
            // earlier indentation pass skipped this record because the categories did not match.
            // Rerunning the pass now gives this record the parent's indentation plus one, for
            // example parent 1 gives 2. Parents in other categories are left alone. The parent's
            // filtered list is never null here, because the back-link is added only after that
            // list is built.
            if (filteringPreferences != null)
            {
                foreach (var filteringPreference in filteringPreferences)
                {
                    if (filteringPreference._preferenceCategory == preferenceCategory)
                    {
                        filteringPreference.UpdateDependencyIndentation();
                    }
                }
            }
            return preferenceInfo;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// An explicit Indentation presentation value wins over the derived depth. For example, a
        /// value of "3" gives 3 whatever the filter chain. Otherwise the depth comes from the
        /// chain, e.g. A filters B, which filters C, all in one category: 0, 1, 2. Hidden
        /// preferences start at -1.
        /// </summary>
        internal int DependencyIndentation { get { return _mandatedIndentation >= 0 ? _mandatedIndentation : _dependencyIndentation; } }
        /// <summary>
        /// The setter always records the flag, but it reaches the control only when a layout is
        /// attached. A record created only as a dependent keeps the flag until PreferenceControl is
        /// set.
        /// </summary>
        internal bool Visible { get { return _visible; } set { _visible = value; if (_preferenceLayout != null) _preferenceLayout.SetVisible(_visible); } }
        internal bool Enabled { get { return _enabled; } set { _enabled = value; if (_preferenceLayout != null) _preferenceLayout.SetEnabled(_enabled); } }
        internal DataReference PreferenceCategory { get { return _preferenceCategory; } }

        private bool _enabled = true;
        private bool _visible = true;
        /// <summary>
        /// -1 means no indentation was given in the preference's presentation, so
        /// DependencyIndentation falls back to the derived value.
        /// </summary>
        private int _mandatedIndentation = -1;

        /// <summary>
        /// Runs only from GetPreferenceInfo, after that method has found no record, so the Add at
        /// the end never sees a duplicate key.
        /// </summary>
        private PreferenceInfo(IProtectedContext context, DataReference preferenceRef)
        {
            // Visibility is queried before the container read lock is taken. The lock covers only
            // binding the entity and reading its presentation.
            Visibility visibility = GetPreferenceVisibilityQuery.InvokeAndWait(context, preferenceRef.Name);
            using (context.ContainerReadLock(preferenceRef.Container))
            {
                PreferenceEntity preference = context.Project.TryBind<PreferenceEntity>(preferenceRef);
                // TryBind may yield null, for example for a reference that is not a preference
                // entity. In that case no mandated indentation is set and the -1 default stays.
                if (preference != null)
                {
                    Dictionary<Presented, string> presentation = preference.Presentation;
                    if (presentation != null)
                    {
                        string indentation;
                        if (presentation.TryGetValue(Presented.Indentation, out indentation))
                        {
                            _mandatedIndentation = int.Parse(indentation);
                        }
                    }
                }
            }

            // A hidden preference is made invisible and gets indentation -1, so a filtering parent
            // at depth 0 would lift it to 0 only through SetDependencyIndentation. Enabled stays
            // at its initial true.
            if (visibility == Visibility.Hidden)
            {
                _visible = false;
                _dependencyIndentation = -1;
            }
            else
            {
                // When the configuration forces beta options on, this preference stays visible but
                // locked. The same rule makes ProcessReset leave its widget alone.
                if (preferenceRef.Name == "ShowBetaOptions" && context.ApplicationConfiguration.ForceBetaOn)
                {
                    _enabled = false;
                }
                else
                {
                    // Normal gives enabled. Any other non-hidden visibility leaves the preference
                    // shown but greyed out.
                    _enabled = visibility == Visibility.Normal;
                }
            }

            _preferenceInfoMap.Add(preferenceRef, this);
        }
        /// <summary>
        /// Looks the record up first and only then constructs one, which relies on the constructor
        /// registering itself in the map.
        /// </summary>
        private static PreferenceInfo GetPreferenceInfo(IProtectedContext context, DataReference preferenceRef)
        {
            PreferenceInfo preferenceInfo;
            if (!_preferenceInfoMap.TryGetValue(preferenceRef, out preferenceInfo))
            {
                preferenceInfo = new PreferenceInfo(context, preferenceRef);
            }
            return preferenceInfo;
        }
        /// <summary>
        /// Asks once for the preferences whose visibility depends on this one, then caches a true
        /// result. A preference with no dependents returns false without caching, so the query runs
        /// again on the next call. Requires an attached layout, since it reads its reference.
        /// </summary>
        internal bool IsFiltering(IProtectedContext context, bool updateDependencyIndentation)
        {
            if (!_isFiltering)
            {
                List<DataReference> filteredPreferences = GetVisibilityDependentsQuery.InvokeAndWait(context, _preferenceLayout.PreferenceRef);
                if (filteredPreferences.Count > 0)
                {
                    _isFiltering = true;
                    _filteredPreferences = new List<PreferenceInfo>(filteredPreferences.Count);
                    foreach (var filterdPreferenceRef in filteredPreferences)
                    {
                        // Dependents that have no record yet get one here, with no layout or
                        // category until their own layouts are built.
                        var filteredPreferenceInfo = GetPreferenceInfo(context, filterdPreferenceRef);
                        // The back-link lets a dependent's later CreatePreferenceInfo call ask
                        // this preference to recompute indentation.
                        filteredPreferenceInfo.AddFilteringPreference(this);
                        _filteredPreferences.Add(filteredPreferenceInfo);
                    }
                    // CreateControl passes false, so indentation is then pushed only when
                    // dependents later gain a category or through an explicit true.
                    if (updateDependencyIndentation)
                    {
                        UpdateDependencyIndentation();
                    }
                }
            }
            return _isFiltering;
        }

        /// <summary>
        /// Records a preference that filters this one. One preference may be filtered by several,
        /// and each appears once per IsFiltering call that found it.
        /// </summary>
        private void AddFilteringPreference(PreferenceInfo filteringPreference)
        {
            if (_filteringPreferences == null)
            {
                _filteringPreferences = new List<PreferenceInfo>();
            }
            _filteringPreferences.Add(filteringPreference);
        }

        /// <summary>
        /// Sets this preference's depth and, if it has dependents, passes depth plus one down the
        /// chain. The recursion ends at preferences without dependents.
        /// </summary>
        private void SetDependencyIndentation(int dependencyIndentation)
        {
            _dependencyIndentation = dependencyIndentation;
            // if this is a preference with dependents, update dependency indentation of all dependents in the same category
            if (_filteredPreferences != null)
            {
                UpdateDependencyIndentation();
            }
        }
        /// <summary>
        /// Pushes this record's own depth plus one to each dependent in the same category.
        /// Dependents in other categories keep their own depth. The caller must make sure
        /// _filteredPreferences has been built.
        /// </summary>
        private void UpdateDependencyIndentation()
        {
            foreach (var filteredPreference in _filteredPreferences)
            {
                if (filteredPreference._preferenceCategory == _preferenceCategory)
                {
                    filteredPreference.SetDependencyIndentation(_dependencyIndentation + 1);
                }
            }
        }

        /// <summary>
        /// Stores the new value with all other pending edits, then asks which preferences change
        /// visibility given the full set. A value typed into one preference therefore still counts
        /// when another preference's change is evaluated later.
        /// </summary>
        internal void UpdateFilteredPreferences(IProtectedContext context, object prefValue)
        {
            DataReference preferenceRef = _preferenceLayout.PreferenceRef;
            _newValues[preferenceRef] = prefValue;
            Dictionary<DataReference, Visibility> updatedVisibilityStates = GetUpdatedVisibilityQuery.InvokeAndWait(context, preferenceRef, _newValues);
            foreach (var updatedVisibilityState in updatedVisibilityStates)
            {
                PreferenceInfo preferenceInfo = GetPreferenceInfo(context, updatedVisibilityState.Key);
                // Normal gives visible and enabled, Hidden gives invisible and disabled, and any
                // other state gives visible but disabled.
                preferenceInfo.Enabled = updatedVisibilityState.Value == Visibility.Normal;
                preferenceInfo.Visible = updatedVisibilityState.Value != Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same pending-value bookkeeping as UpdateFilteredPreferences, but the query returns new
        /// option lists instead of visibility.
        /// </summary>
        internal void UpdateDynamicOptions(IProtectedContext context, object prefValue)
        {
            DataReference preferenceRef = _preferenceLayout.PreferenceRef;
            _newValues[preferenceRef] = prefValue;
            Dictionary<DataReference, ChangedOption> changedOptions = GetUpdatedOptionsQuery.InvokeAndWait(context, preferenceRef, _newValues);
            foreach (var changedOption in changedOptions)
            {
                PreferenceInfo preferenceInfo = GetPreferenceInfo(context, changedOption.Key);
                // Preferences with no layout yet, or whose layout is not a preference widget, get
                // no options pushed.
                PreferenceWidget2 pref = preferenceInfo._preferenceLayout as PreferenceWidget2;
                if (pref != null)
                {
                    pref.SetOptions(changedOption.Value);
                }
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Shared by every layout in the dialog and emptied only by Reset.
        /// </summary>
        private static Dictionary<DataReference, PreferenceInfo> _preferenceInfoMap = new Dictionary<DataReference, PreferenceInfo>();
        /// <summary>
        /// Values edited in the dialog but not yet committed, keyed by preference. A later edit of
        /// the same preference overwrites the earlier entry.
        /// </summary>
        private static Dictionary<DataReference, object> _newValues = new Dictionary<DataReference, object>();
        private static bool _isInitializingPrefferedSize = false;

        private PreferenceLayout _preferenceLayout = null;
        private DataReference _preferenceCategory = null;
        /// <summary>
        /// Preferences that filter this one. Used only to rerun their indentation pass when this
        /// record gains a category.
        /// </summary>
        private List<PreferenceInfo> _filteringPreferences = null;
        /// <summary>
        /// Preferences whose visibility this one filters. Null until IsFiltering finds any.
        /// </summary>
        private List<PreferenceInfo> _filteredPreferences = null;
        private bool _isFiltering = false;
        private int _dependencyIndentation = 0;
        #endregion
    }
    /// <summary>
    /// Base for anything placed in the dialog grid: holds the context, the reference, the top-level
    /// category and the control, and routes visibility and enabled changes from PreferenceInfo to
    /// that control.
    /// </summary>
    internal class PreferenceLayout
    {
        #region Public Interface
        internal PreferenceLayout(IProtectedContext context, DataReference preferenceRef, DataReference preferenceCategory, DataReference topLevelPreferenceCategory)
        {
            _context = context;
            _preferenceRef = preferenceRef;
            _topLevelPreferenceCategory = topLevelPreferenceCategory;
            // With a null reference no PreferenceInfo is made, so PreferenceControl's setter and
            // the indentation and visibility getters must not be used on such a layout.
            if (_preferenceRef != null)
            {
                _preferenceInfo = PreferenceInfo.CreatePreferenceInfo(_context, this, preferenceCategory);
            }
        }

        internal UIControl PreferenceControl
        {
            get
            {
                return _preferenceControl;
            }
            set
            {
                // Copies the record's current enabled state onto the new control, so a dependency
                // change that happened before the control existed still takes effect.
                _preferenceControl = value;
                if (_preferenceControl != null)
                {
                    _preferenceControl.Enabled = _preferenceInfo.Enabled;
                }
            }
        }

        internal DataReference PreferenceRef { get { return _preferenceRef; } }
        internal DataReference TopLevelPreferenceCategory { get { return _topLevelPreferenceCategory; } }

        internal int DependencyIndentation { get { return _preferenceInfo.DependencyIndentation; } }
        internal bool Visible { get { return _preferenceInfo.Visible; } }

        /// <summary>
        /// Called back by PreferenceInfo's Enabled and Visible setters. This does nothing until a
        /// control has been assigned.
        /// </summary>
        internal void SetEnabled(bool enabled) { if (_preferenceControl != null) _preferenceControl.Enabled = enabled; }
        internal void SetVisible(bool visible) { if (_preferenceControl != null) _preferenceControl.Visible = visible; }
        #endregion

        #region Protected helpers
        protected IProtectedContext Context { get { return _context; } }
        protected PreferenceInfo PreferenceInfo { get { return _preferenceInfo; } }
        /// <summary>
        /// Set by InitializeDependency so that handlers are attached only once per layout.
        /// </summary>
        protected bool IsDependencyInitialized { get { return _isDependencyInitialized; } set { _isDependencyInitialized = value; } }
        #endregion

        #region Private Members
        private UIControl _preferenceControl = null;
        private IProtectedContext _context = null;
        private DataReference _preferenceRef = null;
        private PreferenceInfo _preferenceInfo = null;
        private DataReference _topLevelPreferenceCategory = null;
        private bool _isDependencyInitialized = false;
        #endregion
    }
    /// <summary>
    /// A single preference row: it builds the editing widget from the preference's value spec,
    /// reacts to dependency changes, and applies OK or Reset.
    /// </summary>
    internal class PreferenceWidget2: PreferenceLayout
    {
        #region Public Interface
        internal PreferenceWidget2(IProtectedContext context, DataReference preferenceRef, DataReference preferenceCategory, DataReference topLevelPreferenceCategory) : base(context, preferenceRef, preferenceCategory, topLevelPreferenceCategory)
        {
            // The top-level category must be non-null, because registration reads its name.
            addPreferenceWidgetToMap();
        }

        /// <summary>
        /// Registers this widget under the top-level category name and the preference name. Button
        /// actions in the same category use this map to read the current values of their argument
        /// preferences.
        /// </summary>
        private void addPreferenceWidgetToMap()
        {
            string categoryName = TopLevelPreferenceCategory.Name;
            string prefName = PreferenceRef.Name;
            PreferencesDialog2.preferenceSystemToWidgetsMap.GetOrCreateValue(categoryName).Add(prefName, this);
        }

        internal object GetValue()
        {
            if (_specWidget != null)
            {
                return _specWidget.GetValue();
            }
            return null;
        }

        /// <summary>
        /// Returns 1 only when OK fails after telling the user. Reset and any other button text
        /// return 0.
        /// </summary>
        internal int ProcessClick(string btnClick)
        {
            if (btnClick == "OK")
            {
                return ProcessOK();
            }
            else if (btnClick == "Reset")
            {
                ProcessReset();
            }

            return 0;
        }
        /// <summary>
        /// absoluteRowSize gets the pixel height this control adds. For example, a labelled text
        /// field adds 16 + 24 = 40, a check box 16, and a button 24.
        /// </summary>
        internal UIControl CreateControl(ref int absoluteRowSize)
        {
            // The value spec decides the control: boolean specs become a check box, action specs
            // become a button, and anything else becomes a table with an optional label row above
            // a widget made by WidgetFactory.
            PreferenceEntity prefObj = Context.Project.Bind<PreferenceEntity>(PreferenceRef);

            _displayText = prefObj.DisplayText;
            DataSpec spec = GetPreferenceValueSpecQuery.InvokeAndWait(Context, PreferenceRef.Name);
            if (spec is BooleanSpec)
            {
                CheckBox checkBox = new CheckBox();
                CheckBoxWidget specWidget = new CheckBoxWidget((spec as BooleanSpec), checkBox, _displayText);

                absoluteRowSize += 16;
                _specWidget = specWidget;
                PreferenceControl = checkBox;
            }
            else if (spec is PreferenceActionSpec)
            {
                _specWidget = CreatePreferenceButton(spec, ref absoluteRowSize);
            }
            else
            {
                TableLayoutPanel tlp = new TableLayoutPanel();
                tlp.SuspendLayout();

                tlp.CellPadding = new Padding(tlp.CellPadding.Left, tlp.CellPadding.Right, 0, 0);
                tlp.Columns.Add(TableLayoutSizeType.Percent, 100);

                int colNumber = 0;
                int rowSize;
                // Without display text no label row is added and the widget takes column 0. This
                // gives the 24-pixel case instead of 40.
                if (!String.IsNullOrEmpty(_displayText))
                {
                    rowSize = 16;
                    tlp.Rows.Add(TableLayoutSizeType.Absolute, rowSize);
                    absoluteRowSize += rowSize;

                    Label label = new Label(_displayText);
                    label.Alignment = Alignment.Left;
                    tlp.Controls.Add(label, colNumber++, 0);
                }

                rowSize = 24;
                tlp.Rows.Add(TableLayoutSizeType.Absolute, rowSize);
                absoluteRowSize += rowSize;

                // Receives the column index after any label, together with row 0 of the same
                // table.
                _specWidget = WidgetFactory.Instance.Create(spec, tlp, colNumber, 0);

                tlp.ResumeLayout();
                PreferenceControl = tlp;
            }            
            // Runs for every kind of spec, so the button widget is also filled from the stored
            // value. The default is kept for ProcessReset.
            object value = prefObj.GetValue();
            _specWidget.SetValue(value);
            _defaultValue = prefObj.GetDefault();
            
            // Passes false, so building one row does not push indentation to its dependents.
            InitializeDependency(false);

            return PreferenceControl;
        }

        /// <summary>
        /// Fixed 100-pixel single cell holding the action button. The row adds 24 pixels.
        /// </summary>
        private WidgetBase CreatePreferenceButton(DataSpec spec, ref int absoluteRowSize)
        {
            TableLayoutPanel tlp = new TableLayoutPanel();
            tlp.SuspendLayout();

            tlp.CellPadding = new Padding(tlp.CellPadding.Left, tlp.CellPadding.Right, 0, 0);
            tlp.Columns.Add(TableLayoutSizeType.Absolute, 100);

            int rowSize = 24;
            tlp.Rows.Add(TableLayoutSizeType.Absolute, rowSize);
            absoluteRowSize += rowSize;

            var button = new UI.Toolkit.Button(spec.Label);
            button.Click += onPreferenceButtonClick;
            ButtonWidget buttonWidget = new ButtonWidget(spec, button);

            tlp.Controls.Add(button, 0, 0, 1, 1);

            tlp.ResumeLayout();
            PreferenceControl = tlp;
            return buttonWidget;
        }

        /// <summary>
        /// Runs the top-level category's registered action, if it has one. It collects the argument
        /// values from the sibling widgets of that category, still unsaved, and shows the returned
        /// text only when the action asks for a dialog.
        /// </summary>
        private void onPreferenceButtonClick(object sender, EventArgs args)
        {
            string categoryName = TopLevelPreferenceCategory.Name;
            IPreferenceAction action;
            if (PreferencesDialog2.prefereceActionsMap.TryGetValue(categoryName, out action))
            {
                string prefName = PreferenceRef.Name;
                var argNames = action.GetPreferenceArgumentNames(prefName);
                Dictionary<string, object> argValueMap = new Dictionary<string, object>();
                foreach (string argName in argNames)
                {
                    // Each argument name must be registered in the same top-level category,
                    // because the nested lookup uses the indexer.
                    PreferenceWidget2 argument = PreferencesDialog2.preferenceSystemToWidgetsMap[categoryName][argName];
                    argValueMap.Add(argName, argument.GetValue());
                }
                var text = action.Execute(prefName, argValueMap);
                if (action.GetPreferenceActionResponse(prefName) == PreferenceActionResponse.ShowDialog)
                {
                    MessageDialog dialog = new MessageDialog(MessageType.Information, null, text, MessageDialogButtons.OK);
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Attaches a visibility handler when other preferences depend on this one, and an options
        /// handler when this preference changes others' option lists. It does nothing during size
        /// measurement, and after the first successful call.
        /// </summary>
        internal void InitializeDependency(bool updateDependencyIndentation)
        {
            if (PreferenceInfo.IsInitializingPrefferedSize || IsDependencyInitialized)
            {
                return;
            }

            if (PreferenceInfo.IsFiltering(Context, updateDependencyIndentation))
            {
                // After this, each change in the widget sends its current value to
                // UpdateFilteredPreferences.
                _specWidget.AddEventDelegate(CheckStateChanged);
            }

            if (WillPreferenceChangeOtherOptionsQuery.InvokeAndWait(Context, PreferenceRef))
            {
                _specWidget.AddEventDelegate(UpdateDynamicOptions);
            }
            IsDependencyInitialized = true;
        }

        /// <summary>
        /// Receives new option lists from PreferenceInfo.UpdateDynamicOptions. It does nothing
        /// before CreateControl has made the widget.
        /// </summary>
        internal void SetOptions(ChangedOption newOptions)
        {
            if (_specWidget != null)
            {
                SetOptions(_specWidget, newOptions);
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Only the widget is changed; nothing is stored until OK. A forced-on beta preference
        /// keeps its value.
        /// </summary>
        private void ProcessReset()
        {
            if (PreferenceRef.Name != "ShowBetaOptions" || !Context.ApplicationConfiguration.ForceBetaOn)
            {
                _specWidget.SetValue(_defaultValue);
            }
        }

        /// <summary>
        /// Commits the widget's value. It returns 1 when the user was shown an error and the widget
        /// was set back, and 0 otherwise, including when the user declines or leaves an empty
        /// directory.
        /// </summary>
        private int ProcessOK()
        {
            object oldValue = GetPreferenceValueQuery.InvokeAndWait(Context, PreferenceRef.Name);
            object value = null;
            string prefDisplayName;
            // Messages use the preference's own text, or the category's text when the preference
            // has none, for example a label-less row.
            if (string.IsNullOrEmpty(_displayText))
            {
                prefDisplayName = Context.Project.Bind<PreferenceCategoryEntity>(PreferenceInfo.PreferenceCategory).DisplayText;
            }
            else
            {
                prefDisplayName = _displayText;
            }
            try
            {
                // A parse or validation error from the widget is reported, the stored value is
                // shown again, and the result is 1.
                value = _specWidget.GetValue(oldValue);
            }
            catch (Exception ex)
            {
                MessageDialog dialog = new MessageDialog(MessageType.Error, null, Message.Format("Could not change {0}.\n{1}", prefDisplayName, ex.Message), MessageDialogButtons.OK);
                dialog.ShowDialog();
                _specWidget.SetValue(oldValue);
                return 1;
            }

            // Null from GetValue(oldValue) means nothing to store. Only a cleared widget over a
            // non-null stored value triggers a reset to the default.
            if (value == null)
            {
                // value == null may occur if there's an invalid value in the widget. If invalid value occurs, 
                // do not reset to default. 
                // After GetValue, if the old value is not null and the widget has no current value, 
                // then GetValue determines that changes are available and we reset to default value.
                if (oldValue != null && _specWidget.GetValue() == null)
                {
                    // The busy cursor is shown while the reset command runs and restored
                    // afterwards.
                    Cursor oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.Busy;
                    ResetPreferenceCommand.InvokeAndWait(Context, PreferenceRef.Name);
                    Cursor.Current = oldCursor;
                }
            }
            else
            {
                // In simulation mode, outside a test bench run, beta visibility goes to
                // OptionsHelper instead of the preference store. A restart warning is shown unless
                // a script is running.
                if (PreferenceRef.Name == "ShowBetaOptions" && ApplicationConfiguration.DefaultConfiguration.IsASimMode && Environment.GetEnvironmentVariable("TESTBENCH_RUN") == null)
                {
                    OptionsHelper.ShowBetaOptionsInternal = value as bool?;
                    if (!(UIManager.Instance.ExecutingScript))
                    {
                        MessageDialog dialog = new MessageDialog(MessageType.Warning, null, Message.Format("The application must be restarted for the beta options change to take effect."), MessageDialogButtons.OK);
                        dialog.ShowDialog();
                    }
                    return 0;
                }
                else
                {
                    // Only directory preferences that need write access are checked. All others go
                    // straight to the store below.
                    DirectoryPathSpec spec = GetPreferenceValueSpecQuery.InvokeAndWait(Context, PreferenceRef.Name) as DirectoryPathSpec;
                    if (spec != null && spec.IsWriteAccessRequired)
                    {
                        string dir = (value as string).Trim();
                        bool failed = false;
                        // Check to see if this is a real directory that the user can write into, otherwise inform and abandon
                        if (String.IsNullOrEmpty(dir))
                        {
                            _specWidget.SetValue(oldValue);
                            return 0;
                        }
                        else if (!Directory.Exists(dir))
                        {
                            string text = Message.Format("Your specified directory for \"{0}\" does not exist.", prefDisplayName);
                            text += System.Environment.NewLine + Message.Format("Do you want to create it now?");
                            DialogResult dr = (new MessageDialog(MessageType.Warning, null, text, MessageDialogButtons.YesNo)).ShowDialog();
                            if (dr == DialogResult.Yes)
                            {
                                string exceptionMessage = "";
                                try
                                {
                                    Directory.CreateDirectory(dir);
                                }
                                catch (System.NotSupportedException)
                                {
                                    failed = true; // Exception is raised if directory contains 
                                    // incorrect format, for example, contains ":".
                                    exceptionMessage = Message.Format("':' is an invalid directory name.");
                                }
                                catch (System.IO.DirectoryNotFoundException)
                                {
                                    failed = true; // Exception is raised if the specified
                                    // path is not valid, for example, if the drive is not mapped.
                                    exceptionMessage = Message.Format("The directory path is invalid");
                                }
                                catch (System.IO.PathTooLongException)
                                {
                                    failed = true; // Exception is raised if the specified
                                    // path exceeds system-defined maximum length.
                                    exceptionMessage = Message.Format("The directory path contains too many characters.");
                                }
                                catch (System.ArgumentNullException)
                                {
                                    failed = true; // Exception is raised if directory is null.
                                    exceptionMessage = Message.Format("The directory path cannot be null.");
                                }
                                catch (System.ArgumentException)
                                {
                                    failed = true; // Exception is raised if directory contains 
                                    // unrecognized characters.
                                    exceptionMessage = Message.Format("The directory path contains invalid characters.");
                                }
                                catch (System.UnauthorizedAccessException)
                                {
                                    failed = true; // Exception is raised if the caller does not have
                                    // required permission to view the directory.
                                    exceptionMessage = Message.Format("The directory could not be created due to system or folder permission settings.");
                                }
                                catch (System.IO.IOException)
                                {
                                    failed = true; // Exception is raised if the directory is readonly, not empty, or invalid.
                                    exceptionMessage = Message.Format("The directory is read-only, not empty, or invalid.");
                                }
                                catch (System.Exception)
                                {
                                    // there are others, but the above should cover most cases.
                                    failed = true;
                                }
                                // An exception outside the listed types leaves the middle line of
                                // the message blank.
                                if (failed)
                                {
                                    text = Message.Format("The creation of {0} failed.", dir);
                                    text += System.Environment.NewLine + exceptionMessage +
                                            System.Environment.NewLine + Message.Format("Please resolve the issue and try again.");
                                    MessageDialog dialog = new MessageDialog(MessageType.Information, null, text, MessageDialogButtons.OK);
                                    dialog.ShowDialog();
                                    _specWidget.SetValue(oldValue);
                                    return 1;
                                }
                            }
                            else
                            {
                                _specWidget.SetValue(oldValue);
                                return 0;
                            }
                        }
                        else
                        {
                            // Tests an existing directory for write access by creating and then
                            // deleting a uniquely named subdirectory inside it. Any failure gives
                            // the not-writable error and a result of 1.
                            string testFileName = "CW" + Guid.NewGuid().ToString("N");
                            testFileName = Path.Combine(dir, testFileName);
                            try
                            {
                                Directory.CreateDirectory(testFileName);
                                Directory.Delete(testFileName);
                                FileSystemLogger.LogDeleted(LogLevel.Debug, true, testFileName);
                            }
                            catch
                            {
                                string text = Message.Format("Your specified directory for \"{0}\" is not writable.", prefDisplayName);
                                text += System.Environment.NewLine + Message.Format("Check that you have permission to write to this location and try again.");
                                MessageDialog dialog = new MessageDialog(MessageType.Error, null, text, MessageDialogButtons.OK);
                                dialog.ShowDialog();
                                _specWidget.SetValue(oldValue);
                                return 1;
                            }
                        }
                    }
                    // Reached for valid directory values and all non-directory values. The command
                    // runs under a busy cursor, which is restored on both paths.
                    Cursor previousCursor = Cursor.Current;
                    Cursor.Current = Cursors.Busy;
                    try
                    {
                        SetPreferenceValueCommand.InvokeAndWait(Context, PreferenceRef.Name, value);
                    }
                    catch (Exception ex)
                    {
                        Cursor.Current = previousCursor;
                        // After a failed store, the stored value is read back. If the widget
                        // treats it as unchanged from its own value, the save is taken as done and
                        // only a warning follows. Otherwise the widget shows the stored value and
                        // the result is 1.
                        object newValue = GetPreferenceValueQuery.InvokeAndWait(Context, PreferenceRef.Name);
                        if (_specWidget.GetValue(newValue) == null)
                        {
                            MessageDialog dialog = new MessageDialog(MessageType.Warning, null, Message.Format("An error occurred after saving your new value for \"{0}\": \n{1}", prefDisplayName, ex.Message), MessageDialogButtons.OK);
                            dialog.ShowDialog();
                            return 0;
                        }
                        else
                        {
                            MessageDialog dialog = new MessageDialog(MessageType.Error, null, Message.Format("Could not change {0}.\n{1}", prefDisplayName, ex.Message), MessageDialogButtons.OK);
                            dialog.ShowDialog();
                            _specWidget.SetValue(newValue);
                            return 1;
                        }
                    }
                    Cursor.Current = previousCursor;
                }
            }
            return 0;
        }

        /// <summary>
        /// Visibility handler. It sends the widget's current value, not yet saved, to update
        /// dependent preferences.
        /// </summary>
        private void CheckStateChanged(object sender, EventArgs args)
        {
            PreferenceInfo.UpdateFilteredPreferences(Context, _specWidget.GetValue());
        }

        /// <summary>
        /// Options handler. A combo box with no selection (index below 0) is ignored. Finalized
        /// text box input is wrapped as a one-element string array, the same form SetOptions uses
        /// for option values.
        /// </summary>
        private void UpdateDynamicOptions(object sender, EventArgs args)
        {
            if (args is ComboBoxSelectionChangedEventArgs && (args as ComboBoxSelectionChangedEventArgs).Index < 0)
            {
                return;
            }
            // Add options to this spec's widget if there are any.
            object prefValue;
            // Handle special case when set options Text Box value is user input.
            if (args is TextBoxTextFinalizedEventArgs)
            {
                prefValue = new string[] { (args as TextBoxTextFinalizedEventArgs).Text };
            }
            else
            {
                prefValue = _specWidget.GetValue();
            }
            PreferenceInfo.UpdateDynamicOptions(Context, prefValue);
        }

        /// <summary>
        /// Replaces the widget's spec with a clone carrying the new options and labels, then
        /// selects the current option. Non-option specs and empty option lists leave the widget as
        /// it is.
        /// </summary>
        private void SetOptions(WidgetBase optionWidget, ChangedOption changedOption)
        {
            var optionSpec = optionWidget.Spec as OptionSpec;
            if (optionSpec == null)
            {
                return;
            }

            if (changedOption.Options.Count == 0)
            {
                return;
            }

            var newOptionsSpec = optionSpec.Clone() as OptionSpec;
            newOptionsSpec.Options = changedOption.Options.ToArray();
            newOptionsSpec.OptionLabels = changedOption.OptionLabels.ToArray();
            // Negative indexes are clamped to the first option. For example, options a and b with
            // current index -1 select a, and default index 1 gives default b.
            var currentOption = newOptionsSpec.Options[System.Math.Max(changedOption.CurrentValueIndex, 0)];
            var defaultOption = newOptionsSpec.Options[System.Math.Max(changedOption.DefaultValueIndex, 0)];
            newOptionsSpec.Default = new string[] { defaultOption };
            optionWidget.Spec = newOptionsSpec;
            optionWidget.SetValue(new string[] { currentOption });
        }


        #endregion

        #region Private Methods and Members
        /// <summary>
        /// Created by CreateControl. Every member except GetValue and SetOptions assumes it is set.
        /// </summary>
        private WidgetBase _specWidget = null;
        private object _defaultValue = null;
        private string _displayText;
        #endregion
    }
    #region FeatureInfo Class
    /// <summary>
    /// Describes a feature
    /// </summary>
    internal class FeatureInfo
    {
        internal string _name;                    // Feature Name
        internal string _displayText;             // Displayed label on the panel            
        internal string _category;                // Belongs to a "Category" panel
        internal bool _isEnabled;                 // Enabled state
        internal bool _defaultValue;              // Default enabled state
        internal string _subCategory;             // subcategory in the Category panel
        internal FeatureInfo(string name, string displayText,
                string category, bool isEnabled, bool defaultValue, string subCategory)
        {                                                                                 
            _name = name;                                                                   
            _displayText = displayText;                                                     
            _category = category;                                                           
            _isEnabled = isEnabled;                                                         
            _defaultValue = defaultValue;                                                   
            _subCategory = subCategory;
        }
    }

    #endregion

    #region FeatureWidget Class
    /// <summary>
    /// Creates and stores the control for the FeatureInfo that is passed in
    /// </summary>
    internal class FeatureWidget
    {
        /// <summary>
        /// The feature passed here is the one ProcessOK and ProcessReset read and write later.
        /// </summary>
        internal FeatureWidget(FeatureInfo featureInfo)
        {
            _featureInfo = featureInfo;
        }
        /// <summary>
        /// Builds a local boolean spec from the given feature's label and default and returns an
        /// unlabelled row of one check box, checked by the feature's current state.
        /// </summary>
        internal UIControl CreateControlForFeature(ref int absoluteRowSize, FeatureInfo feature)
        {
            var spec = new BooleanSpec();
            spec.Usage = SpecUsage.Local;
            spec.Label = Message.MarkAsTranslatable(feature._displayText);
            spec.Default = feature._defaultValue;

            CheckBox checkBox = new CheckBox();
            var specWidget = new CheckBoxWidget(spec, checkBox, spec.Label);

            _specWidget = specWidget;
            specWidget.SetValue(feature._isEnabled);
            return checkBox;
        }

        internal object GetValue()
        {
            if (_specWidget != null)
            {
                return _specWidget.GetValue();
            }
            return null;
        }

        /// <summary>
        /// Returns 1 when the feature is committed or reset, so the category can count them for its
        /// restart warning.
        /// </summary>
        internal int ProcessClick(string btnClick)
        {
            if (btnClick == "OK")
            {
                return ProcessOK();
            }
            else if (btnClick == "Reset")
            {
                ProcessReset();
                return 1; //always prompt to reset the application when Reset is chosen for this category
            }
            return 0;
        }
        private void ProcessReset()
        {
            _specWidget.SetValue(_featureInfo._defaultValue);
        }
        /// <summary>
        /// Returns 1 and writes OptionsHelper.BetaFeatures only when GetValue against the current
        /// enabled state yields a value. A null result is treated as nothing to commit.
        /// </summary>
        private int ProcessOK()
        {
            int ret = 0;
            object oldValue = _featureInfo._isEnabled;
            object value = _specWidget.GetValue(oldValue);
            if (value != null)
            {
                ret++;
                //Set in OptionsHelper - BetaFeature code
                OptionsHelper.BetaFeatures[_featureInfo._name] = (bool)value;
            }
            return ret;
        }
        private WidgetBase _specWidget = null;
        private FeatureInfo _featureInfo;
    }
    #endregion
    /// <summary>
    /// A category page: it holds rows, sub-categories and feature check boxes, and merges the
    /// result of a click across all of them.
    /// </summary>
    internal class PreferenceCategoryLayout : PreferenceLayout
    {
        protected TableLayoutPanel _categoryTableLayout = null;
        protected List<PreferenceSubCategoryPanel2> _subCategoryList = new List<PreferenceSubCategoryPanel2>();
        protected List<PreferenceWidget2> _preferenceWidgetList = new List<PreferenceWidget2>();
        protected List<FeatureWidget> _featurePreferenceWidgetList = new List<FeatureWidget>();
        /// <summary>
        /// The category reference itself serves as this layout's preference reference, with no
        /// parent category, so it also gets a PreferenceInfo keyed by that reference.
        /// </summary>
        internal PreferenceCategoryLayout(IProtectedContext context, DataReference preferenceCategory, DataReference topLevelPreferenceCategory) : base(context, preferenceCategory, null, topLevelPreferenceCategory) { }

        /// <summary>
        /// Rows and sub-categories are combined with bitwise OR, so one failure gives 1. Feature
        /// counts are kept apart and only decide the restart warning.
        /// </summary>
        internal int ProcessClick(string btnClick)
        {
            int ret = 0;
            foreach (var preferenceWidget in _preferenceWidgetList)
            {
                ret |= preferenceWidget.ProcessClick(btnClick);
            }
            foreach (var subCategory in _subCategoryList)
            {
                ret |= subCategory.ProcessClick(btnClick);
            }
            //Set in OptionsHelper - BetaFeature code
            int numFeaturesResetCommitted = 0;
            foreach (var featurePreferenceWidget in _featurePreferenceWidgetList)
            {
                numFeaturesResetCommitted += featurePreferenceWidget.ProcessClick(btnClick);
            }
            // Warns once for any number of changed features, but not during a test bench run or
            // while a script is running.
            if (numFeaturesResetCommitted > 0 && Environment.GetEnvironmentVariable("TESTBENCH_RUN") == null && !UIManager.Instance.ExecutingScript)
            {
                MessageDialog dialog = new MessageDialog(MessageType.Warning, null, Message.Format("The application must be restarted for the beta feature change to take effect."), MessageDialogButtons.OK);
                dialog.ShowDialog();
            }
            return ret;
        }
    }
}
