/*
 * Adapts an internal Windows Forms user control to the toolkit's IUserControl. The constructor
 * creates it, subscribes to its preferred-size and mnemonic events, and then initializes the
 * shared Control base. Property and method calls are forwarded to the inner control, and the two
 * events are relayed to the callback object set by SetCallbackObject, which also serves as the
 * base class's control callback.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class UserControl : Melmedex.UI.Toolkit.SWF.Control, Melmedex.UI.Toolkit.Interfaces.IUserControl
    {
        public UserControl()
        {
            _userControl = new InternalUserControl();
            // Both handlers are attached before InitializeControl, and until SetCallbackObject is
            // called each event is dropped by the null check in its handler.
            _userControl.PreferredSizeRequested += new PreferredSizeRequestEvent(OnPreferredSizeRequested);
            _userControl.MnemonicTriggered += new Melmedex.UI.Toolkit.EventDelegate(OnMnemonicTriggered);
            InitializeControl();
        }

        #region IUserControl Members

        public bool IsTabAnInputKey
        {
            get
            {
                return _userControl.IsTabAnInputKey;
            }
            set
            {
                _userControl.IsTabAnInputKey = value;
            }
        }

        public void SetCallbackObject(Melmedex.UI.Toolkit.Interfaces.IUserControlCallback obj)
        {
            _callbackObj = obj;
        }

        public void SetLayout(ILayoutEngine layoutEngine)
        {
            // Null is allowed and clears the layout on the inner control.
            if (layoutEngine == null)
            {
                _userControl.SetLayout(null);
                return;
            }

            // Only the SWF LayoutEngine can be used, because its InternalObject is what the inner
            // control receives; any other ILayoutEngine throws ArgumentException.
            Melmedex.UI.Toolkit.SWF.LayoutEngine le = layoutEngine as Melmedex.UI.Toolkit.SWF.LayoutEngine;
            if (le == null)
                throw new ArgumentException("Type mismatch. Incorrect LayoutEngine type.");

            _userControl.SetLayout(le.InternalObject);
        }


        public void SetMnemonic(char charCode)
        {
            _userControl.SetMnemonic(charCode);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes only the inner control; the callback reference is kept.
        /// </summary>
        public override void Dispose()
        {
            _userControl.Dispose();
        }

        #endregion

        #region Internal

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _userControl; }
        }

        internal InternalUserControl InternalUserControl
        {
            get { return _userControl; }
        }

        #endregion


        #region Fields

        private InternalUserControl _userControl;
        private Melmedex.UI.Toolkit.Interfaces.IUserControlCallback _callbackObj;

        #endregion

        #region Protected

        protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        protected virtual void OnPreferredSizeRequested(object sender, PreferredSizeRequestEventArgs args)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnPreferredSizeRequested(args);
            }
        }

        protected virtual void OnMnemonicTriggered(object sender, EventArgs args)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMnemonicTriggered(args);
            }
        }
        #endregion
    }
}
