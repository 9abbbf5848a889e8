/*
 * Lets an existing toolkit Control sit in a status bar by reporting that control's Qt handle as
 * the item's native object, instead of creating a native object of its own. It reports no
 * disposable native object; an explicit Dispose disposes the hosted control, while the finalizer
 * path leaves the control alone.
 */
using System;

using Melmedex.UI.Toolkit.Interfaces;
using QTC = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    public class StatusBarControlHost : StatusBarItem, IStatusBarControlHost
    {
        #region Constructor and private member variables

        /// <summary>
        /// Only the QT Control class is accepted; null and other IControl implementations both
        /// throw, because the cast yields null for each.
        /// </summary>
        public StatusBarControlHost(IControl c)
        {
            Control c2 = c as Control;
            if (c2 == null)
            {
                throw new ArgumentException("Unknown or invalid control type.");
            }

            _control = c2;
        }

        Control _control;
        object _tag;

        #endregion

        #region ITag - public properties

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        #endregion

        #region StatusBarItem - implementation of abstract methods/properties

        internal override nint InternalObject
        {
            get
            {
                return _control.InternalQtControl;
            }
        }

        protected override nint InternalQtDisposableObject
        {
            get
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Only an explicit Dispose reaches the hosted control; the finalizer path, with
        /// explicitCall false, does nothing.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
            if (explicitCall)
            {
                _control.Dispose();
            }
        }

        protected override void MarkDisposed()
        {
            // do nothing more
            // don't release the InternalQtControlObject object. 
            // We're leaving its life up to the outside caller (most likely, the one who instantiated this whole StatusBarControlHost).
        }

        #endregion

        #region IStatusBarControlHost - public properties

        public IControl Control
        {
            get { return _control; }
        }

        #endregion
    }
}
