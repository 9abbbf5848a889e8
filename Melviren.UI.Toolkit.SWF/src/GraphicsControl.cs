using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
	/// <summary>
	/// Represents a graphics control.
	/// </summary>
	public class GraphicsControl : UserControl, IGraphicsControl, ITag
	{
        /// <summary>
        /// Constructor.
        /// </summary>
        public GraphicsControl()
            : base()
		{
            // Marks the surface opaque and turns off both double-buffering styles, so the renderer
            // draws straight to the window without an offscreen copy.
            InternalUserControl.setOpenGLControl(true);
            // The collection wraps the native Controls list, so children added here become real
            // Windows Forms children of this control.
            _controlCollection = new GraphicsControlControlCollection(this);
        }

        #region Graphics control support
        /// <summary>
        /// Does nothing in the SWF implementation.
        /// </summary>
        /// <param name="del">Event callback.</param>
        public void SetRegisterControlEventHandler(
            GraphicsControlEvents.RegisterControl del)
        {
            // Not applicable to SWF implementation
        }

        /// <summary>
        /// Does nothing in the SWF implementation.
        /// </summary>
        /// <param name="del">Event callback.</param>
        public void SetUnregisterControlEventHandler(
            GraphicsControlEvents.UnregisterControl del)
        {
            // Not applicable to SWF implementation
        }

        /// <summary>
        /// Does nothing in the SWF implementation.
        /// </summary>
        /// <param name="del">Event callback.</param>
        public void SetRefreshControlImageEventHandler(
            GraphicsControlEvents.RefreshControlImage del)
        {
            // Not applicable to SWF implementation
        }

        /// <summary>
        /// Does nothing in the SWF implementation.
        /// </summary>
        /// <param name="del">Event callback.</param>
        public void SetRefreshZOrderEventHandler(
            GraphicsControlEvents.RefreshZOrder del)
        {
            // Not applicable to SWF implementation
        }

        /// <summary>
        /// Delegates the call to InternalUserControl.
        /// </summary>
        public void setNoGraphicsOnPaint(bool noGraphicsOnPaint)
        {
            // Passing true turns DoubleBuffer off; the OptimizedDoubleBuffer style set in the
            // constructor is left as it is.
            InternalUserControl.setNoGraphicsOnPaint(noGraphicsOnPaint);
        }

        #endregion

        #region GraphicsControlControlCollection
        /// <summary>
        /// Represents a collection of controls on a graphics control.
        /// </summary>
        public class GraphicsControlControlCollection : ControlCollection, IGraphicsControlControlCollection
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public GraphicsControlControlCollection(GraphicsControl parent)
                : base(parent.InternalSWFControl.Controls)
            {

            }

            /// <summary>
            /// Adds a control to the collection.
            /// </summary>
            public void Add(IControl control, bool screenEventsRegardlessOfTransparency)
            {
                // The transparency flag is ignored here; the control is added exactly as with the
                // one-argument Add.
                Add(control);
            }
        }
        #endregion
    }
}
