using System;

using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.InPlaceEditing
{
    /// <summary>
    /// Provides a flexible architecture for in place editing of tree nodes, pivot table cells, etc.
    ///
    /// Current behavior of non-editable items:
    ///
    /// Beginning an edit while the subject item ( see <see cref="EditEngine.Host"/>
    /// ) has its
    /// <see cref="EditEngine.ReadOnly"/>
    /// property set to <b>true</b> (or its
    /// <see cref="EditEngine.Editable"/>
    /// property set to <b>false</b>) is
    /// permitted, however, as defined in this base class, this has no affect (i.e.
    /// an edit will not begin).  This allows specific item types, or their
    /// implementation of
    /// <see cref="EditEngine.EditOnReadOnlyHost"/>
    /// , to drive editability of non-editable items.  For example, upon the attempt
    /// to begin an edit operation on such an item, could be set editable for the
    /// duration of the edit operation, altering the item value via in-place editor
    /// but retaining read-only behavior otherwise.
    /// </summary>
    public abstract class EditEngine
    {
        /// <summary>
        /// Defines the various reasons that an edit operation may begin.
        /// </summary>
        public enum BeginEditReason
        {
            /// <summary>In place editing began for unknown reasons.</summary>
            Unknown = 0,

            /// <summary>In place editing began because of a mouse click.</summary>
            Mouse = 1,

            /// <summary>In place editing began because of a key press.</summary>
            Keyboard = 0x2,
        };

        /// <summary>
        /// Defines the various reasons an edit operation may end.
        /// </summary>
        public enum EndEditReason
        {
            /// <summary>In place editing ended for unkwnowns reasons.</summary> 
            Unknown = 0,
            /// <summary>The Escape key pressed.</summary>
            EscapeKeyPressed,
            /// <summary>The shift+Enter key pressed.</summary>
            ShiftEnterKeyPressed,
            /// <summary>The Enter key pressed.</summary>
            EnterKeyPressed,
            /// <summary>The shift+Tab key pressed</summary>
            ShiftTabKeyPressed,
            /// <summary>The Tab key pressed</summary>
            TabKeyPressed,
        };

        /// <summary>
        /// Defines the available editor types.
        /// </summary>
        public enum EditorType
        {
            /// <summary>A single line text editor.</summary>
            Text
        };

        //private members
        private IEditorHost _host;
        private bool _editable;
        private bool _editing;

        private IEditor _editor;
        /// <summary>
        /// Created on the first call to StartReClickEditTimer and reused after that.
        /// </summary>
        private Timer _reClickEditTimer;

        /// <summary>
        /// Set when an edit forces a read-only engine to be editable; EndEdit uses it to make the
        /// engine read-only again.
        /// </summary>
        private bool _readonlyBeforeEdit;

        /// <summary>
        /// Create new edit engine.
        /// </summary>
        /// <param name="host"><see cref="IEditorHost"/> that contains the EditEngine.</param>
        /// <param name="type"><see cref="EditEngine.EditorType"/> to use for editing.</param>
        public EditEngine(IEditorHost host, EditorType type)
        {
            _editable = true;
            _host = host;

            // The type argument is not used; a text editor is always created.
            _editor = new TextEditor(this);
        }

        /// <summary>
        /// Is edit operation in progress.
        /// </summary>
        public bool Editing
        {
            get
            {
                return _editing;
            }
        }

        /// <summary>
        /// Indicates if item is editable.  When <b>true</b>, prevents an edit operation from beginning.
        /// Conversely, when <b>false</b>, permits edit operation to begin.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return !Editable;
            }
            set
            {
                Editable = !value;
            }
        }

        /// <summary>
        /// Whether engine is editable.  When <b>true</b>, permits editing to begin.
        /// Conversely, when <b>false</b>, prevents edit operation from beginning.
        /// </summary>
        public bool Editable
        {
            get
            {
                return _editable;
            }
            set
            {
                if (value != Editable)
                {
                    _editable = value;

                    // Making the engine read-only during an edit cancels that edit and discards
                    // its value.
                    if (!_editable && Editing)
                    {
                        EndEdit(true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IEditorHost"/> that being edited.
        /// </summary>
        public IEditorHost Host
        {
            get
            {
                return _host;
            }
        }

        /// <summary>
        /// Determines if the specified key is a valid editing key character for the current EditEngine.
        /// </summary>
        /// <param name="key">A Keys that represents the key to test.</param>
        /// <returns>true if key is a valid editing key character; otherwise, false.</returns>
        public bool IsEditKey(Melmedex.UI.Toolkit.Keys key)
        {
            return _editor.IsEditKey(key);
        }

        /// <summary>
        /// Determines if the specified character is a valid editing character for the current EditEngine.
        /// </summary>
        /// <param name="character">A Char value that represents the character to test.</param>
        /// <returns>true if key is a valid editing key character; otherwise, false.</returns>
        public bool IsEditCharacter(char character)
        {
            return _editor.IsEditCharacter(character);
        }

        /// <summary>
        /// Start the reclick edit timer.  The EditEngine listens to this timer for <c>Tick</c>
        /// events which indicate that in place editing should begin.
        /// </summary>
        public void StartReClickEditTimer()
        {
            //settup and start (if necessary) the re-click edit timer.
            if (_reClickEditTimer == null)
            {
                _reClickEditTimer = new Timer();
                // The delay equals the system double-click time, so a second click within it is
                // taken as a double-click rather than a request to edit.
                _reClickEditTimer.Interval = Application.DoubleClickInterval; // delay for edit
                _reClickEditTimer.Tick += new EventDelegate(this.reClickEditTimer_Tick);
            }
            _reClickEditTimer.Start();
        }

        /// <summary>
        /// Stop the reclick edit timer.
        /// </summary>
        public void StopReClickEditTimer()
        {
            if (_reClickEditTimer != null)
            {
                _reClickEditTimer.Stop();
            }
        }

        /// <summary>
        /// Start an edit operation.
        /// </summary>
        public void BeginEdit()
        {
            // force user to pass in the current value as the edit will always modifiy the initial value.
            BeginEdit(_host.CurrentValue as string, true, BeginEditReason.Unknown);
        }

        /// <summary>
        /// Start an edit operation on an item whose <see cref="ReadOnly"/> property value is <b>true</b>.
        /// </summary>
        /// <param name="ignoreReadOnly">When <b>true</b>, begin edit operation regardless of current value of
        /// <see cref="ReadOnly"/> property.  When <b>false</b>, prevent edit operation from
        ///  beginning when <see cref="ReadOnly"/> property
        /// is <b>true</b>.</param>
        public void BeginEdit(bool ignoreReadOnly)
        {
            if (ignoreReadOnly && ReadOnly)
            {
                _readonlyBeforeEdit = true;
                // Set before the edit begins, because BeginEdit returns early unless the engine is
                // editable.
                Editable = true;
            }

            // force user to pass in the current value as the edit will always modifiy the initial value.
            BeginEdit(_host.CurrentValue as string, true, BeginEditReason.Unknown);

            if (_readonlyBeforeEdit && !Editing)
            {
                Editable = false;
                _readonlyBeforeEdit = false;
            }
        }

        /// <summary>
        /// Start an edit operation only if the <see cref="EditEngine">EditEngine's</see>
        /// <see cref="EditEngine.Editable">Editable</see>
        /// property is <b>true</b>.
        /// </summary>
        /// <param name="initValue">Initial editor value.</param>
        /// <param name="select">Whether to select the initial value initial editor value.</param>
        /// <param name="reason"><see cref="BeginEditReason"/> edit operation started.</param>
        public void BeginEdit(string initValue, bool select, BeginEditReason reason)
        {
            // A nested begin while already editing does nothing.
            if (Editing) return;

            if (!Editable)
            {
                // Read-only engines never begin here; the hook lets derived classes choose to make
                // the item editable.
                EditOnReadOnlyHost();
                return;
            }

            if (!_host.HostControl.Focused)
            {
                _host.HostControl.Focus();
            }

            bool cancel;
            object init = initValue;
            OnBeginEdit(reason, ref init, out cancel);
            // A hook that sets the value to something other than a string makes initValue null.
            initValue = init as string;
            if (cancel) return;

            // Editing is set before the editor is built, so any call back into BeginEdit during
            // setup returns at once.
            _editing = true;

            if (_editor.Control == null)
                _editor.CreateControl();

            // Colours with any transparency are made fully opaque from their RGB parts, since the
            // editor is drawn over the host.
            _editor.Control.ForeColor = _host.ForeColor.Alpha == 255 ? _host.ForeColor : new Melmedex.Utilities.Color(_host.ForeColor.Red, _host.ForeColor.Green, _host.ForeColor.Blue);
            _editor.Control.BackColor = _host.BackColor.Alpha == 255 ? _host.BackColor : new Melmedex.Utilities.Color(_host.BackColor.Red, _host.BackColor.Green, _host.BackColor.Blue);
            _editor.Control.Font = _host.Font;
            _editor.InitializeControl(initValue);

            _host.HostControl.Controls.Add(_editor.Control);

            // The editor is sent to the back of the host's child order.
            _editor.Control.SendToBack();

            _editor.Control.Show();
            _editor.Control.Focus();

            if (Application.IsUsingQt)
            {
                ActivateWindowIfNecessary(_editor.Control);
            }

            if (select) _editor.SelectContent();
        }

        /// <summary>
        /// Stop the currently active edit operation.
        /// </summary>
        public void EndEdit()
        {
            EndEdit(false);
        }

        /// <summary>
        /// Stop the currently active edit operation.
        /// </summary>
        /// <param name="userCancelled">If true, this call indicates that the edit was cancelled,
        /// otherwise if false a successful edit has completed.</param>
        public void EndEdit(bool userCancelled)
        {
            EndEdit(userCancelled, EndEditReason.Unknown);
        }

        /// <summary>
        /// Stop the currently active edit operation.
        /// </summary>
        /// <param name="userCancelled">If true, this call indicates that the edit was cancelled,
        /// otherwise if false a successful edit has completed.</param>
        /// <param name="reason"><see cref="EndEditReason"/>Edit operation was completed.</param>
        public void EndEdit(bool userCancelled, EndEditReason reason)
        {
            Control hostControl = _host.HostControl;
            if (hostControl == null) return;
            // Without the check, a second EndEdit would raise OnAfterEdit again and write the
            // value twice.
            if (!_editing) return;
            // Cleared first so that any EndEdit reached again through the Editable setter or focus
            // changes below returns at once.
            _editing = false;

            if (_readonlyBeforeEdit)
            {
                Editable = false;
                _readonlyBeforeEdit = false;
            }

            Control focusControl;
            Control c = Application.FocusedControl;
            // If focus is still in the editor, which is about to be destroyed, it goes back to the
            // host; otherwise the control the user moved to keeps it.
            if (c == null || c == _editor.Control)
            {
                focusControl = hostControl;
            }
            else
            {
                focusControl = c;
            }

            object value = _editor.Value;
            bool cancel;
            OnAfterEdit(userCancelled, reason, ref value, out cancel);
            if (!userCancelled && !cancel)
            {
                // The host is written only when neither the caller nor the hook cancelled.
                _host.CurrentValue = value;
            }

            if (_editor.Control != null)
            {
                // Hide the control before making it a child of null during destroy
                // to avoid a flash.
                _editor.Control.Visible = false;
                _editor.Control.Parent = null;
                _editor.DestroyControl();
            }

            // Need to make sure top most parent is active window before setting focus.
            // Otherwise if multi-instance and focus was changed to another instance
            // by end user while in edit mode, the app will be moved to the foreground.
            ActivateWindowIfNecessary(focusControl);
            focusControl.Focus();

            OnEndEditProcessed(reason);
        }

        /// <summary>
        /// Gets the <see cref="IEditor"/> used for in place editing.
        /// </summary>
        public IEditor Editor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Enable in place editing operation on a read-only item (<see cref="ReadOnly"/> is <b>true</b>.
        /// </summary>
        protected virtual void EditOnReadOnlyHost()
        {

        }

        /// <summary>
        /// Hook extended by derived classes to perform operations after an edit has ended at the engine level.
        /// </summary>
        /// <param name="reason"><see cref="EndEditReason"/> why endedit was ended.</param>
        protected virtual void OnEndEditProcessed(EndEditReason reason)
        {
        }

        // Need to make sure top most parent is active window before setting focus.
        // Otherwise if multi-instance and focus was changed to another instance
        // by end user while in edit mode, the app will be moved to the foreground.
        private static void ActivateWindowIfNecessary(Control ctrl)
        {
            if (ctrl == null)
                return;

            Control topMostParentControl = ctrl.FindTopMostParentControl();
            if (topMostParentControl == null)
                return;

            if (topMostParentControl != Application.ActiveWindow)
            {
                Application.ActivateWindow(topMostParentControl);
            }
        }

        // event handlers
        private void reClickEditTimer_Tick(object sender, System.EventArgs args)
        {
            // One tick only: the timer stops first and editing starts only if the host still has
            // focus.
            _reClickEditTimer.Stop();
            if (_host.Focused)
                BeginEdit(_host.CurrentValue as string, true, BeginEditReason.Mouse);
        }

        /// <summary>
        /// Derived classes should implement this hook to perform operations before begin edit has begun.
        /// </summary>
        /// <param name="reason"><see cref="BeginEditReason"/> edit operation began.</param>
        /// <param name="value">Editor's initial value.</param>
        /// <param name="cancel">Indicates if derived hook wishes to cancel begin edit.</param>
        protected abstract void OnBeginEdit(EditEngine.BeginEditReason reason, ref object value, out bool cancel);

        /// <summary>
        /// Derived classes should implement this hook to perform operations before an edit has ended.
        /// </summary>
        /// <param name="userCancelled">If true, this call indicates that the edit was cancelled,
        /// otherwise if false a successful edit has completed or ended because of a focus loss.</param>
        /// <param name="reason"><see cref="EndEditReason"/> Edit operation was ended.</param>
        /// <param name="value">Value after editor's after continues, properties of value can be modified as appropriate.</param>
        /// <param name="cancel">Set <b>cancel</b> to <b>true</b>, in the derived hook, to discard changes made to the edit system's
        /// <b>value</b> and retain the initial value attained at the start of the edit operation by
        ///  discarding value altered by the editor.  Note that explicit cancellation via the escape key passes this as
        /// true and cannot be altered.  Conversely, when <bold>cancel</bold> is set to false successful edits (non-cancel) or losts of focus,
        /// allow the value to be updated.</param>
        protected abstract void OnAfterEdit(bool userCancelled, EndEditReason reason, ref object value, out bool cancel);

    }
}
