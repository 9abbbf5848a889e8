using System;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Implementation of the IGLControl interface for the SWF UIToolkit
    /// </summary>
	class GLControl : Melmedex.UI.Toolkit.SWF.Control , Melmedex.UI.Toolkit.Interfaces.IGLControl
	{
        SWFGLControl _win;
        Melmedex.UI.Toolkit.Interfaces.IGLControlCallback _callbacks;
        
        public GLControl(GLFormat format)
        {
            _win = new SWFGLControl(format);
            InitializeControl();
        }

        /// <summary>
        /// Without a format argument, the control uses GLFormat.DefaultFormat().
        /// </summary>
        public GLControl() : this(GLFormat.DefaultFormat())
        {}

        /// <summary>
        /// Set Callback Object of the OpenGL viewport
        /// </summary>
        /// <param name="obj">A valid IGLControlCallback object</param>
        public void SetCallbackObject(Melmedex.UI.Toolkit.Interfaces.IGLControlCallback obj)
        {
            _callbacks = obj;
            _win.SetCallback(obj);
        }

        public GLFormat Format
        {
            get { return _win.Format; }
        }

        public void UpdateGL()
        {
            _win.PaintGL();
        }

        /// <summary>
        /// Returns the native control's lock object; the caller disposes it to release the lock.
        /// </summary>
        public System.IDisposable GetContextLock()
        {
            return _win.GetContextLock();
        }

        /// <summary>
        /// Dispose of the Control object
        /// </summary>
        public override void Dispose()
        {
            _win.Dispose();
        }

        #region Helper Functions

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _win; }
        }

        protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbacks; }
        }
       
        #endregion
    }
}
