using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Melmedex.UI.Toolkit implementation for the LayoutEngine.
    /// Layout strategy for the controls it manages.
    /// </summary>
    public class LayoutEngine : ILayoutEngine
    {
        #region InternalLayoutEngine
        /// <summary>
        /// A layout engine that raises an event when the Layout method is called.
        /// </summary>
        private class InternalLayoutEngine : SWF.Layout.LayoutEngine
        {
            /// <summary>
            /// Raised when the Layout method is called.
            /// </summary>
            public event SWF.LayoutEventHandler LayoutRaised;

            /// <summary>
            /// Overrides the base Layout method with the event handling functionality.
            /// </summary>
            /// <param name="container">The container we are layout out controls within.</param>
            /// <param name="layoutEventArgs">The layout args.</param>
            /// <returns>True if the parent container should perform layout again.</returns>
            public override bool Layout(object container, SWF.LayoutEventArgs layoutEventArgs)
            {
                if (LayoutRaised != null)
                {
                    LayoutRaised(container, layoutEventArgs);
                }
                return base.Layout(container, layoutEventArgs);
            }
        }
        #endregion

        #region Fields (2)
        private InternalLayoutEngine _layoutEngine;
        private ILayoutEngineCallback _callback;

        #endregion Fields 

        #region Constructors (1)
        /// <summary>
        /// Constructor.
        /// </summary>
        public LayoutEngine()
        {
            _layoutEngine = new InternalLayoutEngine();

            // Assign our internal method to be the ones invoked on calls to our layout engine
            _layoutEngine.LayoutRaised += LayoutRaised;
        }
        #endregion Constructors 

        #region Methods (1)
        /// <summary>
        /// The callback object used to handle the perform layout event.
        /// </summary>
        /// <param name="obj">The call back object which inherits ILayoutEngineCallback.</param>
        public void SetCallbackObject(ILayoutEngineCallback obj)
        {
            _callback = obj;
        }
        #endregion Methods 

        #region Properties (1)

        // Internal Properties (1)

        /// <summary>
        /// Gets the internal SWF object.
        /// </summary>
        internal SWF.Layout.LayoutEngine InternalObject
        {
            get { return _layoutEngine; }
        }

        #endregion Properties

        #region Callbacks
        /// <summary>
        /// Handles the LayoutRaised event of the internal layout engine.
        /// It calls the user code when an automatic layout is called ie. with the 
        /// use of a LayoutEngine, such as FlowLayoutEngine.
        /// </summary>
        /// <param name="sender">The container object being used.</param>
        /// <param name="e">The layout event arguments.</param>
        protected virtual void LayoutRaised(object sender, SWF.LayoutEventArgs e)
        {
            if (_callback != null)
            {
                _callback.Layout();
            }
        }
        #endregion
    }
}
