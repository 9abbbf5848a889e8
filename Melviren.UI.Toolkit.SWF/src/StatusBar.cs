/*
 * Wraps a Windows Forms StatusStrip as a toolkit status bar, passing the strip to the base Control
 * as its native control and to the item collection through this wrapper.
 */
using Melmedex.UI.Toolkit.Interfaces;
using System;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    public class StatusBar : Control, IStatusBar
    {
        private StatusStrip _statusBar; // Internal control
        private StatusBarItemCollection _items;
        internal StatusBar()
        {
            _statusBar = new StatusStrip();
            _statusBar.GripStyle = ToolStripGripStyle.Hidden;
            // StatusBarItem.Parent reads this Tag to turn an item's current ToolStrip back into
            // this StatusBar.
            _statusBar.Tag = this;

            _items = new StatusBarItemCollection(this);

            InitializeControl();

        }

        /// <summary>
        /// Gets the collection of items shown in the status bar.
        /// </summary>
        public IStatusBarItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// This maps to SizingGrip, the resize grip in the corner, not to the GripStyle hidden in
        /// the constructor.
        /// </summary>
        public bool ShowGrip
        {
            get { return _statusBar.SizingGrip; }
            set { _statusBar.SizingGrip = value; }
        }

        #region IDisposable

        public override void Dispose()
        {
            _statusBar.Dispose();
        }

        #endregion

        /// <summary>
        /// Stays null until SetCallbackObject is called; ControlCallbackObj hands it to the base
        /// Control.
        /// </summary>
        private IStatusBarCallback _callbackObj;
        public void SetCallbackObject(IStatusBarCallback obj)
        {
            _callbackObj = obj;
        }

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _statusBar; }
        }

        internal System.Windows.Forms.StatusStrip InternalStatusStrip
        {
            get { return _statusBar; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
    }
}
