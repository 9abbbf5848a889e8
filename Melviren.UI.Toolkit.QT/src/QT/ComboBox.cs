using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using System;
using ComboBoxExtern = Melmedex.UI.Toolkit.QTC.ComboBox;

namespace Melmedex.UI.Toolkit.QT
{
    public class ComboBox : Control, IComboBox, ITag
    {
        public event EventHandler CurrentSelectionChanged;
        public event EventHandler EditTextFinalized;
        public ComboBox()
        {
            // The native constructor also fills _pMelvirenCtrl and is given _deletedDel for
            // deletion notice.
            _pComboBox = ComboBoxExtern.new_melviren_qt_ComboBox(out _pMelvirenCtrl, _deletedDel);
            _isEditableTextDirty = false;
            // The delegates are held in fields so the garbage collector does not reclaim them
            // while native code still holds the callback pointers.
            _selectionChangedEventDel = OnCurrentSelectionChanged;
            ComboBoxExtern.melviren_qt_ComboBox_setCurrentSelectionChangedEventCallback(_pComboBox, _selectionChangedEventDel);
            _editTextChangedEventDel = OnEditTextChanged;
            ComboBoxExtern.melviren_qt_ComboBox_setEditTextChangedEventCallback(_pComboBox, _editTextChangedEventDel);
            _editTextFinalizedEventDel = OnEditTextFinalized;
            ComboBoxExtern.melviren_qt_ComboBox_setEditTextFinalizedEventCallback(_pComboBox, _editTextFinalizedEventDel);
            // Runs after all native callbacks are registered, so the control is wired before base
            // initialization.
            InitializeControl();
        }

        /// <summary>
        /// Get or set the index of the current item.
        /// </summary>
        public int SelectedIndex {
            get {
                if (_pComboBox != IntPtr.Zero)
                {
                    return ComboBoxExtern.melviren_qt_ComboBox_getSelectedIndex(_pComboBox);
                }

                // After disposal the handle is zero, so the index captured during explicit
                // disposal is returned instead.
                return _selectedIndexMirror;
            }

            set {
                CheckDisposed();
                ComboBoxExtern.melviren_qt_ComboBox_setSelectedIndex(_pComboBox, value);
            }
        }

        /// <summary>
        /// Get the text of the currently selected item.
        /// </summary>
        /// <returns>The text for the current item, or an empty string if no item is selected.</returns>
        public string SelectedText
        {
            get
            {
                if (_pComboBox != IntPtr.Zero)
                {
                    // The native string is copied to managed memory and then released, so the
                    // returned string does not depend on native storage.
                    IntPtr pSelectedText = ComboBoxExtern.melviren_qt_ComboBox_getSelectedText(_pComboBox);
                    String selectedText = CustomMarshalers.String.MarshalNativeToManaged(pSelectedText) as String;
                    CustomMarshalers.String.CleanUpNativeData(pSelectedText);
                    return selectedText;
                }

                // Holds the text captured during explicit disposal, or null if the control was
                // finalized without an explicit Dispose call.
                return _selectedTextMirror;
            }
        }

        /// <summary>
        /// Gets and sets whether the combo box's line edit is editable.
        /// The line edit is where the current item in the combox is displayed.  It is by default not editable.
        /// </summary>
        /// <remarks>NOTE: This function internally changes the style of the combobox.</remarks>
        public bool TextEditable
        {
            get
            {
                CheckDisposed();
                bool isEditable;
                ComboBoxExtern.melviren_qt_ComboBox_getTextEditable(_pComboBox, out isEditable);
                return isEditable;
            }

            set
            {
                CheckDisposed();
                ComboBoxExtern.melviren_qt_ComboBox_setTextEditable(_pComboBox, value);
                // Toggling editability starts a fresh edit cycle, so any pending edit no longer
                // raises a finalized event.
                _isEditableTextDirty = false;
            }
        }

        /// <summary>
        /// The currently displayed text in the combobox's lineEdit.
        /// This property is only valid if TextEditable is True and if there is an insert policy for the combobox.
        /// </summary>
        public string Text
        {
            get
            {
                CheckDisposed();
                IntPtr pText = ComboBoxExtern.melviren_qt_ComboBox_getText(_pComboBox);
                String text = CustomMarshalers.String.MarshalNativeToManaged(pText) as String;
                CustomMarshalers.String.CleanUpNativeData(pText);
                return text;
            }

            set
            {
                CheckDisposed();
                ComboBoxExtern.melviren_qt_ComboBox_setText(_pComboBox, value);
            }
        }
        
        /// <summary>
        /// Gets the number of items in the combobox.
        /// </summary>
        public int Count {
            // Unlike the other members this does not check disposal and passes the handle as it
            // stands.
            get {
                return ComboBoxExtern.melviren_qt_ComboBox_getCount(_pComboBox);
            }
        }

        /// <summary>
        /// Set the callback object to be used by the control to notify of events.  The callback
        /// object should either implement IComboBoxCallback or derive from ComboBoxCallback
        /// </summary>
        /// <param name="obj">the callback object to notify in response to events</param>
        public void SetCallbackObject(IComboBoxCallback obj) {
            CheckDisposed();
            _callbackObj = obj;
        }

        /// <summary>
        /// Adds an item to the combobox with the given text.
        /// If the combobox's policy is set to AutoAddItems and editable text is enabled, items will
        /// be added when the user inserts text into the line edit.
        /// </summary>
        /// <param name="item">The text to display for the item.</param>
        public void AddItem(string item) {
            CheckDisposed();
            // Suppression must be reset afterwards, because every selection-change callback is
            // dropped while it is set.
            SuppressSelectedIndexChangedEvent = true;
            ComboBoxExtern.melviren_qt_ComboBox_addItem(_pComboBox, item);
            SuppressSelectedIndexChangedEvent = false;
        }

        /// <summary>
        /// Inserts an item to the combobox at the given index.
        /// If the combobox's policy is set to AutoAddItems and editable text is enabled, items will
        /// be added when the user inserts text into the line edit.
        /// </summary>
        /// <param name="index">The index at which to insert the item.</param>
        /// <param name="item">The text to display for the item.</param>
        public void InsertItem(int index, string item) {
            CheckDisposed();
            SuppressSelectedIndexChangedEvent = true;
            ComboBoxExtern.melviren_qt_ComboBox_insertItem(_pComboBox, index, item);
            SuppressSelectedIndexChangedEvent = false;
        }

        /// <summary>
        /// Removes the combobox item at the given index from the list.
        /// Does nothing if index is out of range.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public void DeleteItemAt(int index) {
            CheckDisposed();
            SuppressSelectedIndexChangedEvent = true;
            ComboBoxExtern.melviren_qt_ComboBox_deleteItemAt(_pComboBox, index);
            SuppressSelectedIndexChangedEvent = false;
        }

        /// <summary>
        /// Clears the combobox list.
        /// </summary>
        public void Clear() {
            CheckDisposed();
            SuppressSelectedIndexChangedEvent = true;
            ComboBoxExtern.melviren_qt_ComboBox_clear(_pComboBox);
            SuppressSelectedIndexChangedEvent = false;
        }

        #region Internal methods and properties
        internal override IntPtr InternalQtControl {
            get {
                CheckDisposed();
                return _pComboBox;
            }
        }
        protected override IntPtr InternalQtDisposableObject {
            get { return _pComboBox; }
        }
        protected override IControlCallback ControlCallbackObj {
            get {
                CheckDisposed();
                return _callbackObj;
            }
        }
        #endregion //internal methods and properties

        #region Dispose Method
        protected override void MarkDisposed() {
            _pComboBox = IntPtr.Zero;
        }
        protected override void Dispose(Boolean explicitCall) {
            if (IsDisposed == false) {
                if (explicitCall) {
                    // Selection state is copied before the native object is deleted so that
                    // SelectedIndex and SelectedText still answer after disposal.
                    _selectedIndexMirror = ComboBoxExtern.melviren_qt_ComboBox_getSelectedIndex(_pComboBox);
                    IntPtr pSelectedText = ComboBoxExtern.melviren_qt_ComboBox_getSelectedText(_pComboBox);
                    _selectedTextMirror = CustomMarshalers.String.MarshalNativeToManaged(pSelectedText) as String;
                    CustomMarshalers.String.CleanUpNativeData(pSelectedText);
                
                    // Dropping the callback object and delegate releases references only on
                    // explicit disposal; finalization skips this step.
                    _callbackObj = null;
                    _selectionChangedEventDel = null;
                }
                // The native object is deleted before the base class runs its own disposal.
                ComboBoxExtern.delete_melviren_qt_ComboBox(_pComboBox);
                base.Dispose(explicitCall);
            }
        }
        #endregion //dispose method


        /// <summary>
        /// Native callback for selection changes; listeners get plain EventArgs, while the callback
        /// object also gets the new index.
        /// </summary>
        virtual protected void OnCurrentSelectionChanged(int index) {
            if (_suppressSelectedIndexChangedEvent) {
                return;
            }

            if (CurrentSelectionChanged != null) {
                this.CurrentSelectionChanged(this, new EventArgs());
            }
            if (_callbackObj != null) {
                _callbackObj.OnCurrentSelectionChanged(new ComboBoxSelectionChangedEventArgs(index));
            }

            // A committed selection replaces any typed text, so a later finalize does not report
            // it.
            _isEditableTextDirty = false;
        }

        virtual protected void OnEditTextChanged() {
            // Marks that the user typed since the last commit; OnEditTextFinalized reports only
            // when this is set.
            _isEditableTextDirty = true;

            if (_callbackObj != null) {
                _callbackObj.OnEditTextChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Repeated finalize signals without new typing are ignored, because the dirty flag is
        /// cleared before notifying.
        /// </summary>
        virtual protected void OnEditTextFinalized(IntPtr text) {
            if (_isEditableTextDirty) {
                _isEditableTextDirty = false;
                if (_callbackObj != null)
                {
                    // The native text is marshalled and freed only when a callback object exists;
                    // otherwise it is left untouched.
                    String editText = CustomMarshalers.String.MarshalNativeToManaged(text) as String;
                    CustomMarshalers.String.CleanUpNativeData(text);
                    _callbackObj.OnEditTextFinalized(new TextBoxTextFinalizedEventArgs(editText));
                }
                if (EditTextFinalized != null) {
                    this.EditTextFinalized(this, new EventArgs());
                }
            }
        }

        #region Private members
        private Boolean SuppressSelectedIndexChangedEvent
        {
            get { return _suppressSelectedIndexChangedEvent; }
            set { _suppressSelectedIndexChangedEvent = value; }
        }
        #endregion //private members

        #region Member fields
        IntPtr _pComboBox;

        int _selectedIndexMirror;
        string _selectedTextMirror;

        Boolean _isEditableTextDirty;
        Boolean _suppressSelectedIndexChangedEvent;

        IComboBoxCallback _callbackObj;
        ComboBoxExtern.melviren_qt_ComboBox_currentSelectionChangedEvent _selectionChangedEventDel;
        ComboBoxExtern.melviren_qt_ComboBox_editTextChangedEvent _editTextChangedEventDel;
        ComboBoxExtern.melviren_qt_ComboBox_editTextFinalizedEvent _editTextFinalizedEventDel;
        #endregion //member fields
    }
}
