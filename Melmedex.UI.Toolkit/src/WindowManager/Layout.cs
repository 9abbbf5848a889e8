/*
 * Keeps a docking window list for one named layout and remembers its pane arrangement separately
 * for each sub-layout. Each arrangement is stored as a state string taken from the window list and
 * restored into it on switching. The sub-layout name, optionally combined with a context id, is
 * the key into a dictionary of these states. Registry methods load the saved states at startup,
 * reconcile them with predefined states by version, and write back only the keys without a context
 * id. Static helpers hide, re-parent and refocus controls when one window list replaces another
 * inside a host control.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using ToolkitControl = Melmedex.UI.Toolkit.Interfaces.IControl;
using System;
using System.Collections.Generic;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit.WindowManager
{
    public class Layout
    {
        /// <summary>
        /// Holds one captured window-list state string plus the version data used to reconcile
        /// saved states with predefined ones.
        /// </summary>
        private class LayoutState
        {
            private string _state;
            private string _version;
            private string _originalVersion;

            public LayoutState(string state)
            {
                _state = state;
            }

            /// <summary>
            /// Copies all three fields, so the copy and the source can be changed afterwards
            /// without affecting each other.
            /// </summary>
            public LayoutState(LayoutState another)
            {
                _state = another._state;
                _version = another._version;
                _originalVersion = another._originalVersion;
            }

            public string State
            {
                get { return _state; }
                set { _state = value; }
            }

            /// <summary>
            /// With no explicit version, the version is derived from the state text. A predefined
            /// entry without a stored "Version" value therefore gets a new version whenever its
            /// state string changes.
            /// </summary>
            public string Version
            {
                get
                {
                    if (String.IsNullOrEmpty(_version))
                        return State.GetHashCode().ToString();
                    return _version;
                }
                set { _version = value; }
            }

            /// <summary>
            /// Set on user states to the predefined Version they were last seeded from; compared in
            /// MergedWithPredefinedLayout.
            /// </summary>
            public string OriginalVersion
            {
                get { return _originalVersion; }
                set { _originalVersion = value; }
            }
        }

        private string _name;
        private List<Pane> _dockedPanes = new List<Pane>();
        private List<Pane> _undockedPanes = new List<Pane>();
        private string _subLayout = String.Empty;
        private string _layoutPersistId = String.Empty;
        /// <summary>
        /// Keys are plain sub-layout names and also names decorated with a context id by
        /// LayoutName.BuildSubLayoutName. Only the plain ones are persisted.
        /// </summary>
        private Dictionary<string, LayoutState> _subLayoutStates = new Dictionary<string, LayoutState>();
        /// <summary>
        /// Predefined states not yet applied. Entries are dropped once merged into an existing user
        /// state or once their sub-layout is restored.
        /// </summary>
        private Dictionary<string, LayoutState> _predefinedStates = new Dictionary<string, LayoutState>();
        /// <summary>
        /// Sub-layout names whose resizing is locked; the lock follows the current sub-layout, not
        /// the whole layout.
        /// </summary>
        private List<string> _lockedSubState = new List<string>();
        private WindowList _windowList;
        /// <summary>
        /// True while InitFromRegistry restores a state, so SaveSubLayout and UpdateDefaultState do
        /// not capture the half-restored arrangement.
        /// </summary>
        private bool _isRestoringSubLayout;

        public Layout(string name, IUserControl control)
        {
            _name = name;
            _windowList = new WindowList(this, control.Bounds);
        }

        public string Name
        {
            get { return _name; }

            set { _name = value; }
        }

        internal WindowList WindowList
        {
            get { return _windowList; }

            set { _windowList = value; }
        }

        internal List<Pane> DockedPanes
        {
            get { return _dockedPanes; }
        }

        internal List<Pane> UndockedPanes
        {
            get { return _undockedPanes; }
        }

        /// <summary>
        /// Only the success flag of the search is used; the window and container found are
        /// discarded.
        /// </summary>
        public bool HasPane(Pane pane)
        {
            Window window;
            WindowList container;
            return _windowList.Find(pane, out window, out container);
        }

        /// <summary>
        /// A floating pane is judged by its floating window's visibility. A docked pane must be
        /// found in the window list and sit in a visible window.
        /// </summary>
        public bool IsPaneVisible(Pane pane)
        {
            if (pane.ActiveState is FloatingPaneState)
                return pane.FloatedState.FloatingPane.Visible;

            Window window;
            WindowList container;
            return (_windowList.Find(pane, out window, out container) && window.Visible);
        }

        public string SubLayout
        {
            // An unset or reset sub-layout reports "Default", so this property never returns an
            // empty string.
            get
            {
                if (!String.IsNullOrEmpty(_subLayout))
                    return _subLayout;

                return "Default";
            }
        }

        internal IEnumerable<string> AllSubLayouts
        {
            get { return _subLayoutStates.Keys; }
        }

        public string StateContextId
        {
            get { return _layoutPersistId; }
            set { _layoutPersistId = value; }
        }

        private string GetSubLayoutNameWithContext()
        {
            return LayoutName.BuildSubLayoutName(this.SubLayout, this.StateContextId);
        }

        [Melmedex.Utilities.Sdk.Published(Level = SupportLevel.Supported)]
        public string GetCurrentLayoutState()
        {
            return _windowList.CaptureStateObject();
        }

        private static bool _enableControlUpdate = true;
        /// <summary>
        /// Static, so one flag is shared by every Layout. It reads false during a temporal
        /// sub-layout switch, whatever value was last set.
        /// </summary>
        internal static bool EnableControlUpdate
        {
            get 
            { 
                return _enableControlUpdate && !DuringTemporalSubLayoutSwitch; 
            }
            set { _enableControlUpdate = value; }
        }

        private static bool _duringTemporalSubLayoutSwitch = false;
        internal static bool DuringTemporalSubLayoutSwitch
        {
            get { return _duringTemporalSubLayoutSwitch; }
            set { _duringTemporalSubLayoutSwitch = value; }
        }

        /// <summary>
        /// A null or empty name becomes "Default", and choosing "Default" clears the context id so
        /// its key is undecorated. The decorated state is preferred, then the plain-name state,
        /// then "Default". For example, switching to "Edit" with a context id and no decorated
        /// entry restores the "Edit" state. If neither exists, the "Default" state is restored.
        /// Resizing then follows the lock of the new sub-layout.
        /// </summary>
        internal bool SetSubLayout(string value, bool localPanesOnly)
        {
            if (String.IsNullOrEmpty(value))
                value = "Default";

            if (value == "Default")
                this.StateContextId = String.Empty;

            _subLayout = value;

            string decoratedSubLayoutName = GetSubLayoutNameWithContext();
            bool result = true;
            if (_subLayoutStates.ContainsKey(decoratedSubLayoutName) || _subLayoutStates.ContainsKey(_subLayout))
            {
                if (_subLayoutStates.ContainsKey(decoratedSubLayoutName))
                    result = this.WindowList.RestoreFromState(_subLayoutStates[decoratedSubLayoutName].State, false, localPanesOnly);
                else
                    result = this.WindowList.RestoreFromState(_subLayoutStates[_subLayout].State, false, localPanesOnly);

                // fall back to default if the restore fails
                if (!result)
                {
                    _subLayoutStates.Remove(decoratedSubLayoutName);

                    if (_subLayoutStates.ContainsKey("Default"))
                        this.WindowList.RestoreFromState(_subLayoutStates["Default"].State, false, localPanesOnly);
                }

                // Once a sub-layout has a stored state and has been visited, any pending
                // predefined entry for it is dropped.
                if (_predefinedStates.ContainsKey(_subLayout))
                    _predefinedStates.Remove(_subLayout);
            }
            else if (_subLayoutStates.ContainsKey("Default") && SubLayout != "Default")
            {
                this.WindowList.RestoreFromState(_subLayoutStates["Default"].State, false, localPanesOnly);
            }

            this.WindowList.Restore();
            this.WindowList.ResizingEnabled = !this.Locked;
            return result;
        }

        /// <summary>
        /// Copies only when the current decorated key has a state; otherwise the new key stays
        /// absent and a later SetSubLayout falls back to the plain name.
        /// </summary>
        internal void DuplicateSubLayoutState(string newSubLayout, string newContext)
        {
            string currentDecoratedName = GetSubLayoutNameWithContext();
            if (_subLayoutStates.ContainsKey(currentDecoratedName))
            {
                string newDecoratedName = LayoutName.BuildSubLayoutName(newSubLayout, newContext);
                _subLayoutStates[newDecoratedName] = new LayoutState(_subLayoutStates[currentDecoratedName]);
            }
        }

        /// <summary>
        /// Matches by suffix, so an empty contextId matches and removes every key. Keys are
        /// gathered first because removing entries while enumerating the dictionary throws.
        /// </summary>
        internal void RemoveSubLayoutState(string contextId)
        {
            List<string> keyToRemove = new List<string>();
            foreach (string key in _subLayoutStates.Keys)
            {
                if (key.EndsWith(contextId))
                    keyToRemove.Add(key);
            }
            foreach (string key in keyToRemove)
            {
                _subLayoutStates.Remove(key);
            }
        }

        /// <summary>
        /// Writes the current arrangement under the decorated key and also under the plain name.
        /// When the two keys are equal, the last assignment just rewrites the same entry.
        /// </summary>
        internal void SaveSubLayout()
        {
            if (SubLayout != String.Empty && !_isRestoringSubLayout)
            {
                string decoratedSubLayoutName = GetSubLayoutNameWithContext();
                if (!_subLayoutStates.ContainsKey(decoratedSubLayoutName))
                    _subLayoutStates[decoratedSubLayoutName] = new LayoutState(String.Empty);

                _subLayoutStates[decoratedSubLayoutName].State = this.WindowList.CaptureStateObject();

                // So that when context changes the sublayout state can still
                // use the placement of panes last time this sub layout is visited
                if (!_subLayoutStates.ContainsKey(SubLayout) && SubLayout != decoratedSubLayoutName)
                    _subLayoutStates[SubLayout] = new LayoutState(String.Empty);

                _subLayoutStates[SubLayout].State = _subLayoutStates[decoratedSubLayoutName].State;
            }
        }

        /// <summary>
        /// Only captures while the Default sub-layout is active; other sub-layouts are captured by
        /// SaveSubLayout.
        /// </summary>
        internal void UpdateDefaultState()
        {
            if (this.SubLayout == "Default" && !_isRestoringSubLayout)
            {
                if (!_subLayoutStates.ContainsKey(SubLayout))
                    _subLayoutStates[SubLayout] = new LayoutState(String.Empty);

                _subLayoutStates[SubLayout].State = this.WindowList.CaptureStateObject();
            }
        }

        /// <summary>
        /// Never overwrites an existing key, and silently ignores a state that is neither a
        /// LayoutState nor a string.
        /// </summary>
        public void ImportLayoutState(string subLayout, object state)
        {
            if (!_subLayoutStates.ContainsKey(subLayout))
            {
                if (state is LayoutState)
                    _subLayoutStates[subLayout] = state as LayoutState;
                else if (state is string)
                    _subLayoutStates[subLayout] = new LayoutState(state as string);
            }
        }

        internal void ResetSubLayout()
        {
            _subLayout = String.Empty;
        }

        [Melmedex.Utilities.Sdk.Published(Level = SupportLevel.Supported)]
        public bool Locked
        {
            get
            {
                return _lockedSubState.Contains(SubLayout);
            }
            // The resizing flag changes only when the lock actually toggles for the current
            // sub-layout; repeated sets do nothing.
            set
            {
                if (value)
                {
                    if (!_lockedSubState.Contains(SubLayout))
                    {
                        _lockedSubState.Add(SubLayout);
                        this.WindowList.ResizingEnabled = false;
                    }
                }
                else
                {
                    if (_lockedSubState.Contains(SubLayout))
                    {
                        _lockedSubState.Remove(SubLayout);
                        this.WindowList.ResizingEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Value names under which each saved sub-layout key records the format strings below.
        /// </summary>
        private const string LayoutFormat_WindowList = "LayoutFormat_WindowList";
        private const string LayoutFormat_Window = "LayoutFormat_Window";
        /// <summary>
        /// CheckSavedStateVersion requires an exact string match, so editing either format constant
        /// makes all previously saved sub-layout keys be rejected and deleted on the next load.
        /// </summary>
        public const string WindowListStateFormat = "v20111114$Docking$Visible$X$Y$Width$Height$HiddenSize";
        public const string WindowStateFormat = "v20111114$Name$Visibility$X$Y$Width$Heigth$HiddenSize$VisibleControl$ActivatedControlIndex";

        /// <summary>
        /// Starts from an empty dictionary and the Default sub-layout, loads every compatible saved
        /// sub-layout, and deletes incompatible ones, returning false if any was deleted.
        /// Predefined states are merged in before the Default state is restored. The restore runs
        /// with _isRestoringSubLayout set, so captures triggered during it are skipped.
        /// </summary>
        internal bool InitFromRegistry(RegistryKey winMgrKey)
        {
            _subLayoutStates.Clear();
            this.ResetSubLayout();

            bool result = true;
            RegistryKey layorutKey = winMgrKey.TryOpenSubKey(this.Name);
            if (layorutKey != null)
            {
                // Indices are walked downward so deleting a subkey does not shift the indices
                // still to be visited.
                for (int i = layorutKey.SubKeyCount - 1; i >= 0; i--)
                {
                    string subLayoutKeyName = layorutKey.GetSubKeyNameAtIndex(i);
                    RegistryKey subLayoutKey = layorutKey.TryOpenSubKey(subLayoutKeyName);
                    if (subLayoutKey != null)
                    {
                        if (CheckSavedStateVersion(subLayoutKey))
                        {
                            LayoutState subLayoutState = ReadLayoutStateFromRegistry(subLayoutKey);
                            if (subLayoutState != null)
                                _subLayoutStates[subLayoutKeyName] = subLayoutState;
                            subLayoutKey.Close();
                        }
                        else
                        {
                            result = false;
                            subLayoutKey.Close();
                            layorutKey.DeleteSubKeyRecursive(subLayoutKeyName);
                        }
                    }
                }
                layorutKey.Close();
            }

            if (_predefinedStates != null)
                this.MergedWithPredefinedLayout();

            if (_subLayoutStates.ContainsKey(SubLayout))
            {
                _isRestoringSubLayout = true;
                this.WindowList.RestoreFromState(_subLayoutStates[SubLayout].State, true, false);
                _isRestoringSubLayout = false;
            }

            return result;
        }

        /// <summary>
        /// Replaces the predefined set from the registry and merges it at once. Returns false when
        /// any stored entry had an incompatible format or when the merge overwrote a user state.
        /// </summary>
        internal bool InitPredefinedLayout(RegistryKey winMgrKey)
        {
            bool result = true;
            _predefinedStates = new Dictionary<string, LayoutState>();

            RegistryKey layorutKey = winMgrKey.TryOpenSubKey(this.Name);
            if (layorutKey != null)
            {
                for (int i = layorutKey.SubKeyCount - 1; i >= 0; i--)
                {
                    string subLayoutKeyName = layorutKey.GetSubKeyNameAtIndex(i);
                    RegistryKey subLayoutKey = layorutKey.TryOpenSubKey(subLayoutKeyName);
                    if (subLayoutKey != null)
                    {
                        if (CheckSavedStateVersion(subLayoutKey))
                        {
                            LayoutState subLayoutState = ReadLayoutStateFromRegistry(subLayoutKey);
                            if (subLayoutState != null)
                                _predefinedStates[subLayoutKeyName] = subLayoutState;
                            subLayoutKey.Close();
                        }
                        else
                        {
                            result = false;
                            subLayoutKey.Close();
                            layorutKey.DeleteSubKeyRecursive(subLayoutKeyName);
                        }
                    }
                }
                layorutKey.Close();
            }

            if (!this.MergedWithPredefinedLayout())
                return false;

            return result;
        }

        /// <summary>
        /// Unknown value names are ignored; a key without a "State" value yields an empty state
        /// string.
        /// </summary>
        private LayoutState ReadLayoutStateFromRegistry(RegistryKey subLayoutKey)
        {
            LayoutState subLayoutState = new LayoutState(String.Empty);
            for (int i = 0; i < subLayoutKey.NumberOfValues; i++)
            {
                string valueName = subLayoutKey.GetValueName(i);
                if (valueName != null)
                {
                    switch (valueName)
                    {
                        case "State":
                            subLayoutState.State = subLayoutKey.GetValue(valueName).ToString();
                            break;
                        case "Version":
                            subLayoutState.Version = subLayoutKey.GetValue(valueName).ToString();
                            break;
                        case "OriginalVersion":
                            subLayoutState.OriginalVersion = subLayoutKey.GetValue(valueName).ToString();
                            break;
                        default:
                            break;
                    }
                }
            }

            return subLayoutState;
        }

        internal void MergeLayout(WindowManager another)
        {
        }

        /// <summary>
        /// For a key that the user already has, an OriginalVersion differing from the predefined
        /// Version replaces the user state. For example, OriginalVersion "6" against Version "7"
        /// copies the predefined state, stores "7", and makes the method return false. A user state
        /// never seeded has a null OriginalVersion, so it is always replaced. Keys the user lacks
        /// are added as copies and stay pending in _predefinedStates. Iteration runs over a copied
        /// key list because entries are removed inside the loop.
        /// </summary>
        private bool MergedWithPredefinedLayout()
        {
            bool predefinedMergedOutofSync = false;

            foreach (string key in new List<string>(_predefinedStates.Keys))
            {
                if (_subLayoutStates.ContainsKey(key))
                {
                    if (_subLayoutStates[key].OriginalVersion != _predefinedStates[key].Version)
                    {
                        _subLayoutStates[key].State = _predefinedStates[key].State;
                        _subLayoutStates[key].OriginalVersion = _predefinedStates[key].Version;
                        predefinedMergedOutofSync = true;
                    }
                    _predefinedStates.Remove(key);
                }
                else
                {
                    _subLayoutStates[key] = new LayoutState(_predefinedStates[key].State);
                    _subLayoutStates[key].OriginalVersion = _predefinedStates[key].Version;
                }
            }

            return (!predefinedMergedOutofSync);
        }

        /// <summary>
        /// A missing marker value makes the call throw, which is caught and treated as compatible;
        /// only a present value that differs rejects the key.
        /// </summary>
        private bool CheckSavedStateVersion(RegistryKey layoutKey)
        {
            try
            {
                string value = layoutKey.GetValue(LayoutFormat_WindowList).ToString();
                if (value != WindowListStateFormat)
                    return false;
            }
            catch
            {
                //older state may don't have the key
            }
            try
            {
                string value = layoutKey.GetValue(LayoutFormat_Window).ToString();
                if (value != WindowStateFormat)
                    return false;
            }
            catch
            {
                //older state may don't have the key
            }
            return true;
        }

        private bool HasPredefinedState(string subLayout)
        {
            return _predefinedStates.ContainsKey(subLayout);
        }

        /// <summary>
        /// Brings every window up to date and captures the current sub-layout before writing. The
        /// Version field is never written, only OriginalVersion. The format markers are stored so
        /// the next load accepts the key.
        /// </summary>
        internal void SaveToRegistry(RegistryKey winMgrKey)
        {
            RegistryKey layoutKey = winMgrKey.CreateSubKey(this.Name);

            // just to make sure we're saving correct states
            this.WindowList.UpdateAll();

            if (!_subLayoutStates.ContainsKey(SubLayout))
                _subLayoutStates[SubLayout] = new LayoutState(String.Empty);

            this.SaveSubLayout();

            foreach (string subLayoutName in _subLayoutStates.Keys)
            {
                // Context-specific entries are kept only in memory; SaveSubLayout has already
                // mirrored the current one into its plain-name key.
                if (LayoutName.HasContextId(subLayoutName))
                    continue;

                RegistryKey subLayoutKey = layoutKey.CreateSubKey(subLayoutName);
                if (subLayoutKey != null)
                {
                    subLayoutKey.SetValue("State", _subLayoutStates[subLayoutName].State);
                    if (!String.IsNullOrEmpty(_subLayoutStates[subLayoutName].OriginalVersion))
                        subLayoutKey.SetValue("OriginalVersion", _subLayoutStates[subLayoutName].OriginalVersion);

                    subLayoutKey.SetValue(LayoutFormat_WindowList, WindowListStateFormat);
                    subLayoutKey.SetValue(LayoutFormat_Window, WindowStateFormat);
                    subLayoutKey.Close();
                }
            }

            layoutKey.Close();
        }

        /// <summary>
        /// Every window is updated after the insert so sizes reflect the new split.
        /// </summary>
        public void Add(Pane paneToAdd, Pane paneToSplit, WindowDockLocation docLoc, float splitPercent)
        {
            _windowList.Add(paneToAdd, paneToSplit, docLoc, splitPercent);
            _windowList.UpdateAll();
        }

        public void Hide(Pane pane)
        {
            pane.WindowManager.Hide(this, pane);
        }

        /// <summary>
        /// Controls outside userControl are always hidden. Those inside it stay visible only if
        /// existingLayout also uses them; a null existingLayout keeps none.
        /// </summary>
        internal static void ExcludeControls(ToolkitControl userControl, Layout hidingLayout, Layout existingLayout)
        {
            List<Control> toHide = hidingLayout.WindowList.GetControls();
            List<Control> toKeep = existingLayout == null ? new List<Control>() : existingLayout.WindowList.GetControls();

            foreach (Control c in toHide)
            {
                if (userControl.Controls.Contains(c.InternalControl))
                {
                    if (!toKeep.Contains(c))
                        c.Visible = false;
                }
                else
                {
                    c.Visible = false;
                }
            }

            hidingLayout.WindowList.UpdateControls();
        }

        /// <summary>
        /// Unlike the static overload, controls not hosted in userControl are left untouched, and
        /// this layout supplies the controls to keep.
        /// </summary>
        internal void ExcludeControls(ToolkitControl userControl, Layout hidingLayout)
        {
            List<Control> toHide = hidingLayout.WindowList.GetControls();
            List<Control> toKeep = this.WindowList.GetControls();

            foreach (Control c in toHide)
            {
                if (userControl.Controls.Contains(c.InternalControl) && !toKeep.Contains(c))
                    c.Visible = false;
            }

            hidingLayout.WindowList.UpdateControls();
        }

        /// <summary>
        /// Order matters: old-only controls are hidden and the old list restored before the new
        /// list's controls are added to the host and laid out. Focus returns to the previously
        /// focused control if it is still visible. Otherwise it goes to the first kept control that
        /// is neither a Splitter nor a WindowHeader. With no existing list, focus is not touched.
        /// </summary>
        internal static void Switch(ToolkitControl userControl, WindowList existingList, WindowList newList)
        {
            Control focusedControl = null;

            List<Control> toHide = new List<Control>();
            List<Control> toKeep = newList == null ? new List<Control>() : newList.GetControls();

            if (existingList != null)
            {
                foreach (Control c in existingList.GetControls())
                {
                    if (c != null)
                    {
                        if (c.Focused)
                            focusedControl = c;

                        // Controls shared with the new list stay visible, so they are not hidden
                        // and re-shown during the switch.
                        if (userControl.Controls.Contains(c.InternalControl) && !toKeep.Contains(c))
                            toHide.Add(c);
                    }
                }
            }

            foreach (Control c in toHide)
            {
                if (c != null)
                    c.Visible = false;
            }

            if (existingList != null)
                existingList.Restore();

            foreach (Control c in toKeep)
            {
                // Adds to the host only those controls of the new list that it does not already
                // contain.
                if (c != null && !userControl.Controls.Contains(c.InternalControl))
                {
                    userControl.Controls.Add(c.InternalControl);
                }
            }

            if (newList != null)
                newList.Restore();

            if (existingList != null)
            {
                if (focusedControl != null && focusedControl.Visible)
                {
                    if (!focusedControl.Focused)
                        focusedControl.Focus();
                }
                else
                {
                    foreach (Control c in toKeep)
                    {
                        if (!(c is Splitter) && !(c is WindowHeader))
                        {
                            c.Focus();
                            break;
                        }
                    }
                }
            }
        }
    }
}
