using WFTS = System.Windows.Forms;

using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// The ToolBar class.
    /// </summary>
    public class ToolBar : Control, Interfaces.IToolBar
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ToolBar()
        {
            // The tool strip must exist before InitializeControl runs, because the base class
            // reaches it through InternalSWFControl.
            _toolStrip = new InternalToolBar();
            // Set the tag so that the underlying Melmedex.Toolbar can be accessed from its corresponding SWF version.
            // Note that the SWF version will not have access the ToolBarCallbackObject.
            _toolStrip.Tag = this;
            // System rendering with the system control color makes the toolbar match the standard
            // Windows look.
            _toolStrip.RenderMode = WFTS.ToolStripRenderMode.System;
            _toolStrip.BackColor = System.Drawing.SystemColors.Control;
            // The toolbar is not docked, so the parent layout sets its place and size.
            _toolStrip.Dock = WFTS.DockStyle.None;
            // The item collection is handed this toolbar and is created after the tool strip,
            // which it reaches through InternalToolStrip.
            _items = new ToolBarItemCollection(this);
            this.InitializeControl();
        }
        #endregion Constructor

        #region Public Members
        /// <summary>
        /// The items in this toolbar.
        /// </summary>
        public Interfaces.IToolBarItemCollection Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            // Disposing the tool strip also disposes the items it holds.
            _toolStrip.Dispose();
        }

        /// <summary>
        /// Sets the callback object to callback on events.
        /// </summary>
        /// <param name="obj">Callback object.</param>
        public void SetCallbackObject(Interfaces.IToolbarCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion Constructor

        #region Protected Members and Properties
        /// <summary>
        /// The underlying toolbar.
        /// </summary>
        internal override WFTS.Control InternalSWFControl
        {
            get { return _toolStrip; }
        }

        /// <summary>
        /// The internal toolstrip.
        /// </summary>
        internal WFTS.ToolStrip InternalToolStrip
        {
            get { return _toolStrip; }
        }

        /// <summary>
        /// Callback object for the ToolBar control.
        /// </summary>
        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// The underlying toolbar.
        /// </summary>
        private WFTS.ToolStrip _toolStrip;

        /// <summary>
        /// The items in this toolbar.
        /// </summary>
        private ToolBarItemCollection _items;

        /// <summary>
        /// The callback object for the ToolBar control.
        /// </summary>
        private Interfaces.IToolbarCallback _callbackObj;
        #endregion
    }
}
