/*
 * Wraps a native Qt user control behind IUserControl, forwarding property and layout calls to the
 * native handle and relaying native size and mnemonic events to a managed callback object. The
 * constructor creates the native object, runs the base initialization, and then registers the two
 * event callbacks. Disposal drops the callback and deletes the native object before the base class
 * finishes its cleanup.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using static Melmedex.UI.Toolkit.QTC.UserControl;

namespace Melmedex.UI.Toolkit.QT
{
    public class UserControl : Control, IUserControl
    {
        private melviren_qt_UserControl_preferredSizeRequestedEvent _onPreferredSizeRequestedDel;
        private melviren_qt_UserControl_mnemonicTriggeredEvent _onMnemonicTriggeredDel;

        public UserControl()
        {
            _pUserControl = new_melviren_qt_UserControl(out _pMelvirenCtrl, _deletedDel);
            InitializeControl();

            // The delegates are stored in fields so they stay reachable for as long as this object
            // lives. If the garbage collector reclaimed a delegate while native code still held
            // its pointer, the next event would call into freed memory.
            _onPreferredSizeRequestedDel = OnPreferredSizeRequested;
            melviren_qt_UserControl_setPreferredSizeRequestedEventCallback(_pUserControl, _onPreferredSizeRequestedDel);

            _onMnemonicTriggeredDel = OnMnemonicTriggered;
            melviren_qt_UserControl_setMnemonicTriggeredEventCallback(_pUserControl, _onMnemonicTriggeredDel);
        }

        public bool IsTabAnInputKey
        {
            get
            {
                CheckDisposed();
                bool value;
                melviren_qt_UserControl_getIsTabAnInputKey(_pUserControl, out value);
                return value;
            }
            set
            {
                CheckDisposed();
                melviren_qt_UserControl_setIsTabAnInputKey(_pUserControl, value);
            }
        }

        public void SetMnemonic(char charCode)
        {
            melviren_qt_UserControl_setMnemonic(_pUserControl, charCode);
        }

        public void SetLayout(ILayoutEngine layoutEngine)
        {
            CheckDisposed();
            // Null clears the layout by passing a zero handle. Any other engine must be this
            // toolkit's LayoutEngine, since only that type exposes the InternalObject handle
            // passed to native code.
            if (layoutEngine == null)
            {
                melviren_qt_UserControl_setLayout(_pUserControl, IntPtr.Zero);
            }
            else
            {
                // access and check derived type
                LayoutEngine layoutEngineCtrl = layoutEngine as LayoutEngine;

                if (layoutEngineCtrl == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect LayoutEngine type.");
                }

                melviren_qt_UserControl_setLayout(_pUserControl, layoutEngineCtrl.InternalObject);
            }
        }

        public virtual void SetCallbackObject(IUserControlCallback obj)
        {
            CheckDisposed();
            _callbackObj = obj;
        }

        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pUserControl;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pUserControl; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        protected override void MarkDisposed()
        {
            _pUserControl = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            // Returns early when IsDisposed already reports true, which skips the native delete.
            if (IsDisposed)
                return;

            // The callback reference is dropped only on explicit disposal; the native delete and
            // base cleanup run either way.
            if (explicitCall)
            {
                _callbackObj = null;
            }

            delete_melviren_qt_UserControl(_pUserControl);
            base.Dispose(explicitCall);
        }

        /// <summary>
        /// Native code passes its width and height by reference. With no callback set, both values
        /// are left as received; otherwise both are replaced by the callback's PreferredSize, so a
        /// size of 120 by 40 sends back 120 and 40.
        /// </summary>
        protected virtual void OnPreferredSizeRequested(ref int width, ref int height)
        {
            // Invoke callback
            if (_callbackObj != null)
            {
                PreferredSizeRequestEventArgs args = new PreferredSizeRequestEventArgs();
                _callbackObj.OnPreferredSizeRequested(args);

                // Assign 
                width = args.PreferredSize.Width;
                height = args.PreferredSize.Height;
            }
        }

        protected virtual void OnMnemonicTriggered()
        {
            // Invoke callback
            if (_callbackObj != null)
            {
                _callbackObj.OnMnemonicTriggered(new EventArgs());
            }
        }

        private IntPtr _pUserControl;
        private IUserControlCallback _callbackObj;
    }
}
