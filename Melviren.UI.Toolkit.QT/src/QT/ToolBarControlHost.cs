/*
 * Lets an existing toolkit Control sit on a toolbar. The toolbar adds it through HostedControl,
 * and an explicit dispose of this item also disposes the hosted control, so the item takes
 * ownership of it. Only reading ToolTipText is supported; the other item properties throw
 * NotSupportedException.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolBarControlHost : ToolBarItem, IToolBarControlHost
    {
        public ToolBarControlHost(IControl iCtrl)
        {
            // Any IControl that is not this toolkit's Control, including null, throws
            // ArgumentException.
            var ctrl = iCtrl as Control;
            if (ctrl == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Control type.");
            }
            _control = ctrl;
        }

        #region IToolBarControlHost Members
        public string ToolTipText
        {
            get
            {
                return _control.ToolTipText;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override Toolkit.Drawing.Rectangle Bounds
        {
            get { throw new NotSupportedException(); }
        }

        public bool Enabled
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Visible
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void SetCallbackObject(IToolBarControlHostCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion

        #region ToolBarButton Members

        internal Control HostedControl
        {
            get
            {
                return _control;
            }
        }

        internal override IntPtr InternalObject
        {
            get
            {
                // Returns the hosted control's pointer, read again on each call.
                return _control.InternalQtControl;
            }
        }

        #endregion

        #region Disposable Object Members

        /// <summary>
        /// Internally exposed Qt Object for the DisposableObject class.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get { return IntPtr.Zero; }
        }
        #endregion

        #region Underlying Qt Object Management

        protected override void MarkDisposed()
        {
        }

        protected override void Dispose(bool explicitCall)
        {
            // Clearing the field after disposing makes a repeated explicit call skip the disposal;
            // the finalizer path never touches the hosted control.
            if (explicitCall && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }

        #endregion

        private Control _control;
        private IToolBarControlHostCallback _callbackObj;
    }
}
