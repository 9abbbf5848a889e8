using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents a group box control.
    /// </summary>
    public class GroupBox : Control, IGroupBox
    {
        private IntPtr _pGroupBox = IntPtr.Zero;
        private IGroupBoxCallback _callbackObj = null;
        private Control _childCtrl = null;

        /// <summary>
        /// Constructor for QT group box
        /// </summary>
        public GroupBox()
        {
            // The native group box is created first. The out parameter fills _pMelvirenCtrl before
            // InitializeControl runs.
            _pGroupBox = QTC.GroupBox.new_melviren_qt_GroupBox(out _pMelvirenCtrl, _deletedDel);

            InitializeControl();
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        public string Text
        {
            get
            {
                CheckDisposed();
                IntPtr pStr = QTC.GroupBox.melviren_qt_GroupBox_getText(_pGroupBox);
                string str = CustomMarshalers.String.MarshalNativeToManaged(pStr) as string;
                // The native string is freed only after it has been copied.
                CustomMarshalers.String.CleanUpNativeData(pStr);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.GroupBox.melviren_qt_GroupBox_setText(_pGroupBox, value);
            }
        }

        /// <summary>
        /// Places a control inside the group box
        /// </summary>
        /// <param name="ctrl">The control to be enclosed in the group box</param>
        public void SetControl(IControl ctrl)
        {
            CheckDisposed();
            var control = ctrl as Control;
            // A null control and a control of another toolkit type both end up here, since the
            // "as" cast gives null for either.
            if (control == null)
                throw new ArgumentException("Type mismatch. Incorrect Control type.");

            // The box holds a single child, so the previous one is removed first. It is not
            // disposed and stays the caller's to manage. Passing the same control again removes it
            // and adds it back.
            if (_childCtrl != null)
                Controls.Remove(_childCtrl);

            _childCtrl = control;
            Controls.Add(_childCtrl);
        }

        /// <summary>
        /// Sets the reference to the callback object in the managed layer
        /// </summary>
        /// <param name="obj">The reference to the callback object</param>
        public void SetCallbackObject(IGroupBoxCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        /// <summary>
        /// Read-only pointer to the instance of the group box
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                // Unlike the other controls' pointers, this does not check for disposal, so it
                // returns IntPtr.Zero after MarkDisposed.
                return _pGroupBox;
            }
        }

        /// <summary>
        /// Defines the callback object
        /// </summary>        
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        /// <summary>
        /// Read-only pointer to the group box instance 
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pGroupBox;
            }
        }

        /// <summary>
        /// Mark the control for disposal
        /// </summary>
        protected override void MarkDisposed()
        {
            _pGroupBox = IntPtr.Zero;
        }

        /// <summary>
        /// Perform pre-disposal operations
        /// </summary>
        /// <param name="explicitCall">Indicator to suggest whether the disposal is due to an explicit call to Dispose by a user or not</param>
        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
            {
                return;
            }

            // Only an explicit Dispose also disposes the enclosed child. The finalizer path leaves
            // the child alone.
            if (explicitCall)
            {
                _callbackObj = null;
                if (_childCtrl != null)
                    _childCtrl.Dispose();
                _childCtrl = null;
            }

            // The native group box is deleted before the base class finishes disposal.
            QTC.GroupBox.delete_melviren_qt_GroupBox(_pGroupBox);

            base.Dispose(explicitCall);
        }
    }
}
