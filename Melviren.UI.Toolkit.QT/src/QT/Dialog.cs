using System;
using Melmedex.UI.Toolkit.QTC;
using Interop = Melmedex.UI.Toolkit.QTC;
using DrawingSize = Melmedex.UI.Toolkit.Drawing.Size;
using DrawingRectangle = Melmedex.UI.Toolkit.Drawing.Rectangle;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// A dialog can be modal or modeless.  It is easy to transition any modal dialog in your application
    /// to a modeless dialog by constructing the custom dialog supported by it and just calling the Show instead of
    /// DisplayDialog method.  The dialogs will automatically handle regaining control after the modeless dialog closes.
    /// 
    /// The Base Dialog simply wraps a control. Be sure to supply an OK/Cancel button for the wrapped controls.  
    /// When the OK button is clicked you will need to call the DialogResult setter method with appropriate parameters.
    /// If the dialog is modal, setting the DialogResult closes the dialog.
    /// If DialogResult is not set (= DialogResult.None, which is the default value), the dialog will stay open.
    /// For example, you want to validate user's input on a dialog in the wrapped control's OnOK method, you can do what you need in the wrapped
    /// control's OnOK method and call DialogResult setter method to set the appropriate DialogResult.
    /// </summary>
    public class Dialog : Control, Interfaces.IDialog
    {
        /// <summary>
        /// Zero after disposal, or after the native dialog reports deletion through the base class.
        /// </summary>
        private System.IntPtr _pDialog = System.IntPtr.Zero;
        /// <summary>
        /// Title snapshot taken in Dispose, so the Text getter still answers after the native
        /// dialog is gone.
        /// </summary>
        private string _textMirror;

        /// <summary>
        /// True only while ShowDialog is running. Only then does setting DialogResult close the
        /// dialog.
        /// </summary>
        private bool _modal = false;
        private DialogResult _dialogResult;

        private Control _childCtrl = null;
        private Button _acceptButton = null;
        private Button _cancelButton = null;
        private System.Collections.Generic.List<ToolBar> _toolBars = null;
        private Interfaces.IDialogCallback _callbackObj = null;
        /// <summary>
        /// These delegates are held in fields so they are not garbage collected while native code
        /// still holds them as callbacks.
        /// </summary>
        private Interop.Dialog.melviren_qt_Dialog_shownEvent _onShownDel = null;
        private Interop.Dialog.melviren_qt_Dialog_closingEvent _onClosingDel = null;
        private Interop.Dialog.melviren_qt_Dialog_closedEvent _onClosedDel = null;
        private Interop.Dialog.melviren_qt_Dialog_activated _onActivatedDel = null;
        private Interop.Dialog.melviren_qt_Dialog_deactivated _onDeactivatedDel = null;
        private Melmedex.UI.Toolkit.QT.Drawing.Icon _icon = null;

        /// <summary>
        /// Set once the close callback has approved closing. Close then returns at once, so
        /// OnBeforeClose is not run twice.
        /// </summary>
        private bool _closeApproved = false;
        /// <summary>
        /// Set by OnClosed. Later Close calls and duplicate closed notifications are ignored until
        /// CheckAndReset clears it.
        /// </summary>
        private bool _closedEventFired = false;

        /// <summary>
        /// Static list shared by all dialogs. It keeps shown modeless dialogs referenced until
        /// OnClosed removes them.
        /// </summary>
        private static System.Collections.Generic.List<Dialog> _openedModelessDialogs = null;

        /// <summary>
        /// Construct a dialog.
        /// </summary>
        public Dialog()
        {
            // The native constructor fills _pMelvirenCtrl and receives the base class's deletion
            // delegate, so a native-side delete marks this wrapper disposed.
            _pDialog = Interop.Dialog.new_melviren_qt_Dialog(out _pMelvirenCtrl, _deletedDel);
            _dialogResult = DialogResult.NoResult;

            // Each delegate is stored in its field before being registered, so it stays alive as
            // long as the dialog does.
            _onShownDel = OnShown;
            Interop.Dialog.melviren_qt_Dialog_setShownEventCallback(_pDialog, _onShownDel);

            _onClosingDel = OnBeforeClose;
            Interop.Dialog.melviren_qt_Dialog_setClosingEventCallback(_pDialog, _onClosingDel);

            _onClosedDel = OnClosed;
            Interop.Dialog.melviren_qt_Dialog_setClosedEventCallback(_pDialog, _onClosedDel);

            _onActivatedDel = OnActivated;
            Interop.Dialog.melviren_qt_Dialog_setActivatedCallback(_pDialog, _onActivatedDel);

            _onDeactivatedDel = OnDeactivated;
            Interop.Dialog.melviren_qt_Dialog_setDeactivatedCallback(_pDialog, _onDeactivatedDel);

            _toolBars = new System.Collections.Generic.List<ToolBar>();

            // Runs only after the native dialog exists and all callbacks are registered.
            InitializeControl();

        }

        #region IDialog Members

        /// <summary>
        /// Sets/Gets the title of the dialog.  Returns the last known title when the underlying pointer is not valid (e.g. dialog has
        /// been disposed).
        /// </summary>
        public string Text
        {
            get
            {
                // The getter does not throw after disposal. Instead it falls back to the snapshot
                // taken in Dispose.
                if (_pDialog != System.IntPtr.Zero)
                {
                    System.IntPtr pText = Interop.Dialog.melviren_qt_Dialog_getText(_pDialog);
                    string text = QT.CustomMarshalers.String.MarshalNativeToManaged(pText) as string;
                    // The native string is freed after the managed copy is made.
                    QT.CustomMarshalers.String.CleanUpNativeData(pText);
                    return text;
                }
                return _textMirror;
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setText(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Gets the width of the dialog.
        /// </summary>
        public override int Width
        {
            get 
            {
                CheckDisposed();
                return Interop.Dialog.melviren_qt_Dialog_getWidth(_pDialog);
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setWidth(_pDialog, value); 
            }
        }

        /// <summary>
        /// Sets/Gets the height of the dialog.
        /// </summary>
        public override int Height
        {
            get 
            {
                CheckDisposed();
                return Interop.Dialog.melviren_qt_Dialog_getHeight(_pDialog);
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setHeight(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Gets the size of the dialog.
        /// </summary>
        public override Melmedex.UI.Toolkit.Drawing.Size Size
        {
            get 
            {
                CheckDisposed();
                DrawingSize returnVal;
                Interop.Dialog.melviren_qt_Dialog_getSize(_pDialog, out returnVal);
                return returnVal;
            }

            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setSize(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Gets the bounds of the dialog.  Valid only in Win32 Desktop mode.  In Desktop mode bounds includes the windowing
        /// system frame.
        /// </summary>
        public override DrawingRectangle Bounds
        {
            get
            {
                CheckDisposed();
                DrawingRectangle returnVal;
                Interop.Dialog.melviren_qt_Dialog_getBounds(_pDialog, out returnVal);
                return returnVal;
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setBounds(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Gets the client area size of the dialog.  Valid only in Win32 Desktop mode.
        /// </summary>
        public DrawingSize ClientSize
        {
            get
            {
                CheckDisposed();
                DrawingSize returnVal;
                Interop.Dialog.melviren_qt_Dialog_getClientSize(_pDialog, out returnVal);
                return returnVal;
            }

            set
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setClientSize(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Gets the opacity of the dialog.  1.0 = defines a completely opaque form.  0 is completely transparent.  Beware that some
        /// windows systems may not support opacity.  Valid only in Win32 Desktop mode.
        /// </summary>
        public double Opacity
        {
            get
            {
                CheckDisposed();
                double returnVal;
                Interop.Dialog.melviren_qt_Dialog_getOpacity(_pDialog, out returnVal);
                return returnVal;
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setOpacity(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets the icon for the dialog.
        /// </summary>
        public Interfaces.Drawing.IIcon Icon
        {
            set
            {
                // A null icon also fails this cast and throws. _icon is kept so the getter returns
                // the same object that was set.
                var qtIcon = value as Melmedex.UI.Toolkit.QT.Drawing.Icon;
                if (qtIcon == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Icon type.");
                }

                Interop.Dialog.melviren_qt_Dialog_setIcon(_pDialog, qtIcon.InternalObject);
                _icon = qtIcon;
            }

            get
            {
                return _icon;
            }
        }

        /// <summary>
        /// Sets/Gets the DialogStyle of this dialog.  Valid only in Desktop mode applications on Win32.
        /// </summary>
        public DialogStyle Style
        {
            get
            {
                CheckDisposed();
                // The native style comes back as an int and is cast straight to DialogStyle. The
                // setter casts the other way.
                return (DialogStyle) Interop.Dialog.melviren_qt_Dialog_getStyle(_pDialog);
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setStyle(_pDialog, (int) value);
            }
        }

        /// <summary>
        /// If set to true, makes this dialog topmost on Win32.
        /// Valid only in Win32 Desktop mode.
        /// </summary>
        public bool TopMost
        {
            get
            {
                CheckDisposed();
                bool returnVal;
                Interop.Dialog.melviren_qt_Dialog_getTopMost(_pDialog, out returnVal);
                return returnVal;
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setTopMost(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Gets the WindowState of the dialog.
        /// Valid only in Win32 Desktop mode.
        /// </summary>
        public WindowState WindowState
        {
            get
            {
                CheckDisposed();
                return Interop.Dialog.melviren_qt_Dialog_getWindowState(_pDialog);
            }
            set 
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setWindowState(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Tests for the presence of a minimize box in this dialog.
        /// Valid only in Win32 Desktop mode.
        /// </summary>
        public bool MinimizeBox
        {
            get
            {
                CheckDisposed();
                bool returnVal;
                Interop.Dialog.melviren_qt_Dialog_getMinimizeBoxEnabled(_pDialog, out returnVal);
                return returnVal;
            }
            set
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setMinimizeBoxEnabled(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Tests for the presence of a maximize box in this dialog.
        /// Valid only in Win32 Desktop mode.
        /// </summary>
        public bool MaximizeBox
        {
            get
            {
                CheckDisposed();
                bool returnVal;
                Interop.Dialog.melviren_qt_Dialog_getMaximizeBoxEnabled(_pDialog, out returnVal);
                return returnVal;
            }
            set
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setMaximizeBoxEnabled(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets/Tests for the presence of a help button in this dialog.
        /// Valid only in Win32 Desktop mode.
        /// </summary>
        public bool HelpButton
        {
            get
            {
                CheckDisposed();
                bool returnVal;
                Interop.Dialog.melviren_qt_Dialog_getHelpButtonEnabled(_pDialog, out returnVal);
                return returnVal;
            }
            set
            {
                CheckDisposed();
                Interop.Dialog.melviren_qt_Dialog_setHelpButtonEnabled(_pDialog, value);
            }
        }

        /// <summary>
        /// Sets the parent of this dialog.
        /// </summary>
        public override Interfaces.IControl Parent
        {
            // Reading the parent is left to the base control. Only setting goes through the native
            // dialog.
            get => base.Parent;
            set
            {
                CheckDisposed();
                // A null parent also fails this cast and throws ArgumentException.
                var qtCtrl = value as Melmedex.UI.Toolkit.QT.Control;
                if (qtCtrl == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect IControl type.");
                }

                Interop.Dialog.melviren_qt_Dialog_setParent(_pDialog, qtCtrl.InternalQtControl);
            }
        }

        /// <summary>
        /// Sets/Removes the "DefaultButton" in this IDialog.  This button will be triggered
        /// if the ENTER key is pressed while the dialog has focus.
        /// </summary>
        public Interfaces.IButton AcceptButton
        {
            get 
            {
                CheckDisposed();
                return _acceptButton;
            }
            set 
            {
                CheckDisposed();
                
                // The previous default button loses its flag first, so at most one button is
                // marked default.
                if (_acceptButton != null)
                {
                    _acceptButton.IsDefaultButton = false;
                }

                // Unset the default button.
                if (value == null)
                {
                    // Setting null leaves no default button.
                    _acceptButton = null;
                    return;
                }

                var qtButton = value as Button;
                if (qtButton == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Button type.");
                }
                _acceptButton = qtButton;
                _acceptButton.IsDefaultButton = true;
            }
        }

        /// <summary>
        /// Sets/Removes a "CancelButton" in this IDialog.  This button will be triggered
        /// if the ESC key is pressed while the dialog has focus.
        /// </summary>
        public Interfaces.IButton CancelButton
        {
            get
            {
                CheckDisposed();
                return _cancelButton;
            }
            set
            {
                CheckDisposed();
                
                // The previous cancel button loses its flag first, so at most one button is marked
                // as cancel.
                if (_cancelButton != null)
                {
                    _cancelButton.IsCancelButton = false;
                }

                // Unset the cancel button.
                if (value == null)
                {
                    _cancelButton = null;
                    return;
                }

                var qtButton = value as Button;
                if (qtButton == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Button type.");
                }
                _cancelButton = qtButton;
                _cancelButton.IsCancelButton = true;
            }
        }

        /// <summary>
        /// Sets/Gets the internal dialog result.  
        /// Setting this property while the dialog is shown modally will close the dialog.
        /// </summary>
        public DialogResult DialogResult
        {
            get 
            { 
                return _dialogResult; 
            }
            set
            {
                CheckDisposed();
                // The value is stored before Close is called, so Close sees a result other than
                // NoResult and does not replace it with Cancel.
                _dialogResult = value;
                // A modeless dialog only records the value and stays open.
                if (_modal == true)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Sets the control for this dialog.  This control will cover the entire dialog excluding the button bar area.  
        /// If the dialog already has a control any method invocation to set/get will return the last set value.  This allows
        /// dialogs to be created from a user control and loaded into a Dialog.  If a control has already been set the old value 
        /// will be removed from the dialog and the value will set to the new dialogs.  The old control must still be disposed.
        /// </summary>
        /// <param name="ctrl"></param>
        public void SetControl(Interfaces.IControl ctrl)
        {
            CheckDisposed();
            var qtCtrl = ctrl as Melmedex.UI.Toolkit.QT.Control;
            if (qtCtrl == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
            }

            // The old control is removed from Controls but not disposed. The caller still owns it.
            if (_childCtrl != null)
            {
                this.Controls.Remove(_childCtrl);
            }

            // Only Dispose(true) disposes the last control set here.
            _childCtrl = qtCtrl;
            this.Controls.Add(_childCtrl);
        }

        /// <summary>
        /// Shows this dialog.  The dialog will be of the style that was set last or a standard Close and Maximize.  On Win32 there
        /// is no guarantee that the dialog will not be positioned behind the parent.
        /// </summary>
        public override void Show()
        {
            // Close flags are reset so a dialog that was closed before can be shown and closed
            // again.
            CheckAndReset();
            // Added before showing and removed in OnClosed, which keeps the dialog referenced
            // while it is open.
            OpenedModelessDialogs.Add(this);
            Interop.Dialog.melviren_qt_Dialog_show(_pDialog);
        }

        /// <summary>
        /// Shows this dialog with the specified parent.
        /// </summary>
        public void Show(Interfaces.IWindow parent)
        {
            CheckAndReset();
            var qtParent = parent as Melmedex.UI.Toolkit.QT.Window;
            if (qtParent == null)
            {
                // We dont have a parent, just call Show;
                Show();
                return;
            }
            OpenedModelessDialogs.Add(this);
            Interop.Dialog.melviren_qt_Dialog_showWithParent(_pDialog, qtParent.InternalQtControl);
        }

        /// <summary>
        /// Shows this dialog with the specified parent.
        /// </summary>
        public void Show(Interfaces.IDialog parent)
        {
            CheckAndReset();
            var qtParent = parent as Melmedex.UI.Toolkit.QT.Dialog;
            if (qtParent == null)
            {
                // We dont have a parent, just call Show;
                Show();
                return;
            }
            OpenedModelessDialogs.Add(this);
            Interop.Dialog.melviren_qt_Dialog_showWithParent(_pDialog, qtParent.InternalQtControl);
        }

        /// <summary>
        /// Shows this dialog with the specified parent.  All member functions will behave the same as the modeless show.  The return
        /// value will be the last set DialogResult.  If the parent is on another thread, be sure to run this method on the thread
        /// that the dialog was created, and not the parent.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public DialogResult ShowDialog(Interfaces.IWindow parent)
        {
            CheckAndReset();
            // Set before the native modal loop starts, so DialogResult assignments made inside
            // callbacks close the dialog.
            _modal = true;
            var qtParent = parent as Melmedex.UI.Toolkit.QT.Window;
            var result = QtDialogCode.Rejected;
            if (qtParent == null)
            {
                result = Interop.Dialog.melviren_qt_Dialog_showDialog(_pDialog);
            }
            else
            {
                result = Interop.Dialog.melviren_qt_Dialog_showDialogWithParent(_pDialog, qtParent.InternalQtControl);
            }

            // User escaped, without setting proper return value, set it to cancel
            if (result == QtDialogCode.Rejected)
            {
                _dialogResult = DialogResult.Cancel;
            }

            // Cleared after the loop returns, so later DialogResult assignments no longer close
            // the dialog.
            _modal = false;
            return _dialogResult;
        }

        /// <summary>
        /// Shows this dialog with the specified parent.  All member functions will behave the same as the modeless show.  The return
        /// value will be the last set DialogResult.  If the parent is on another thread, be sure to run this method on the thread
        /// that the dialog was created, and not the parent.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public DialogResult ShowDialog(Interfaces.IDialog parent)
        {
            CheckAndReset();
            // Same sequence as the IWindow overload, except that the parent must be a toolkit
            // Dialog.
            _modal = true;
            var qtParent = parent as Melmedex.UI.Toolkit.QT.Dialog;
            var result = QtDialogCode.Rejected;
            if (qtParent == null)
            {
                result = Interop.Dialog.melviren_qt_Dialog_showDialog(_pDialog);
            }
            else
            {
                result = Interop.Dialog.melviren_qt_Dialog_showDialogWithParent(_pDialog, qtParent.InternalQtControl);
            }

            // User escaped, without setting proper return value, set it to cancel
            if (result == QtDialogCode.Rejected)
            {
                _dialogResult = DialogResult.Cancel;
            }

            _modal = false;
            return _dialogResult;
        }

        /// <summary>
        /// Programatically close the dialog.
        /// </summary>
        public void Close()
        {
            CheckDisposed();

            // If dialog has already closed or we know we should close, just return with no action.
            // This check is necessary to prevent others calling Close() while our dialog is in the
            // middle of closing (e.g. called in the dialog's OnClosing() callback function).
            if (_closedEventFired || _closeApproved)
            {
                return;
            }

            // A modal close with no result becomes Cancel. A modeless dialog keeps NoResult.
            if (_modal == true && DialogResult == DialogResult.NoResult)
            {
                _dialogResult = DialogResult.Cancel;
            }

            bool cancel = false;
            // isSpontaneous is false, so the callback is consulted without forcing the result to
            // Cancel. If the callback cancels, the dialog stays open.
            this.OnBeforeClose(false, ref cancel);
            if (cancel == true)
            {
                return;
            }

            Interop.Dialog.melviren_qt_Dialog_closeDialog(_pDialog);
            
        }

        /// <summary>
        /// Sets a callback object for the dialog.
        /// </summary>
        /// <param name="obj"></param>
        public void SetCallbackObject(Interfaces.IDialogCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        /// <summary>
        /// Creates a toolbar for this dialog.
        /// </summary>
        /// <returns></returns>
        public Interfaces.IToolBar AddToolbar()
        {
            // Every toolbar is kept in _toolBars. Dispose clears the list but does not dispose the
            // toolbars.
            ToolBar tb = new ToolBar();
            Interop.Dialog.melviren_qt_Dialog_addToolBar(_pDialog, tb.InternalQtControl);
            _toolBars.Add(tb);
            return tb;
        }


        #endregion

        #region Protected and Private Implementation

        internal override System.IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pDialog;
            }
        }

        /// <summary>
        /// Gets the pointer to the internal Qt Window object
        /// </summary>
        protected override System.IntPtr InternalQtDisposableObject => _pDialog;

        protected override Interfaces.IControlCallback ControlCallbackObj => _callbackObj;

        protected override void MarkDisposed() => _pDialog = System.IntPtr.Zero;

        /// <summary>
        /// Releases the unmanaged memory that this object references.  Typically not
        /// called directly by developers.
        /// </summary>
        /// <param name="explicitCall"></param>
        protected override void Dispose(bool explicitCall)
        {
            // Repeated Dispose calls do nothing.
            if (IsDisposed == true) return;

            if (explicitCall == true)
            {
                // Managed members are touched only on an explicit call. The finalizer path skips
                // them.
                if (_childCtrl != null)
                {
                    _childCtrl.Dispose();
                    _childCtrl = null;
                }

                // The title is read before the native delete below, so the Text getter can still
                // return it afterwards.
                System.IntPtr pText = Interop.Dialog.melviren_qt_Dialog_getText(_pDialog);
                _textMirror = QT.CustomMarshalers.String.MarshalNativeToManaged(pText) as string;
                QT.CustomMarshalers.String.CleanUpNativeData(pText);

                _toolBars.Clear();
                _acceptButton = null;
                _toolBars = null;
                _callbackObj = null;
                _onShownDel = null;
                _onClosingDel = null;
                _onClosedDel = null;
            }

            // The native dialog is deleted on both the explicit and finalizer paths. The base call
            // then marks this wrapper disposed.
            Interop.Dialog.delete_melviren_qt_Dialog(_pDialog);
                       
            base.Dispose(explicitCall);            
        }

        /// <summary>
        /// Protected callback used to notify dialog has shown.
        /// </summary>
        protected virtual void OnShown()
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnShown(new EventArgs());
            }
        }

        /// <summary>
        /// Protected callback used to notify window is about to close.
        /// </summary>
        protected virtual void OnBeforeClose(bool isSpontaneous, ref bool cancel)
        {
            // The default is to allow closing. Only the callback can interrupt it.
            cancel = false;

            // If dialog is closed in a spontaneous manner (X in caption or Esc), set the dialog result to Cancel.
            if (isSpontaneous == true)
            {
                // A close by the caption X or Esc always ends with Cancel, whatever result was set
                // earlier.
                _dialogResult = DialogResult.Cancel;
            }

            if (_callbackObj != null)
            {
                Melmedex.UI.Toolkit.WindowCloseEventArgs e = new Melmedex.UI.Toolkit.WindowCloseEventArgs();
                _callbackObj.OnBeforeClose(e);
                // InterruptClose keeps the dialog open. _closeApproved stays false, so a later
                // Close can try again.
                if (e.InterruptClose == true)
                {
                    cancel = true;
                    return;
                }

                cancel = false;

                // We know we are closing at this point, so record that fact.
                // We are recording this so that others don't attempt to call Close() from their OnBeforeClose() callback
                // and cause multiple OnBeforeClose() and OnClosed() to be called
                // (and thus eventually crash).
                _closeApproved = true;
            }
        }

        /// <summary>
        /// Protected callback used to notify window has closed.
        /// </summary>
        protected virtual void OnClosed(int result)
        {
            // The native side and Close can both lead here, so only the first call does any work.
            if (_closedEventFired)
            {
                return;
            }

            if (result == (int) QtDialogCode.Rejected)
            {
                _dialogResult = DialogResult.Cancel;
            }

            if (_callbackObj != null)
            {
                _callbackObj.OnClosed(new EventArgs());
            }

            // Removal from the static list lets a closed modeless dialog be collected.
            OpenedModelessDialogs.Remove(this);
            _closedEventFired = true;
        }

        /// <summary>
        /// Protected callback used to notify dialog has gained focus.
        /// </summary>
        protected virtual void OnActivated()
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnActivated(new EventArgs());
            }
        }

        /// <summary>
        /// Protected callback used to notify dialog has lost focus.
        /// </summary>
        protected virtual void OnDeactivated()
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnDeactivated(new EventArgs());
            }
        }

        /// <summary>
        /// Returns list of modeless dialogs that are opened using Show method.
        /// </summary>
        private System.Collections.Generic.List<Dialog> OpenedModelessDialogs
        {
            get
            {
                // The shared list is created on first use.
                if (_openedModelessDialogs == null)
                {
                    _openedModelessDialogs = new System.Collections.Generic.List<Dialog>();
                }

                return _openedModelessDialogs;
            }
        }

        /// <summary>
        /// Methods to check and reset the close flags used to prevent out of order calls while close callbacks are running.
        /// </summary>
        private void CheckAndReset()
        {
            CheckDisposed();

            // Reset close flags (just in case we closed a dialog and are trying to reuse it).
            _closeApproved = false;
            // Both flags are cleared together. Clearing only one would leave Close either blocked
            // or repeatable.
            _closedEventFired = false;
        }

        #endregion
    }
}
