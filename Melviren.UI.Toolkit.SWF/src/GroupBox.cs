using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Represents a container for grouping controls.
    /// </summary>
    public class GroupBox : Control, IGroupBox
    {
        #region Fields (2) 

        // Private Fields (2) 

        private SWF.GroupBox _groupBox;
        private IGroupBoxCallback _callbackObj;

        #endregion Fields 

        #region Constructors (1) 

        // Public Constructors (1) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public GroupBox()
        {            
            _groupBox = new SWF.GroupBox();
            InitializeControl();
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (3) 

        /// <summary>
        /// Sets the control for the GroupBox.
        /// </summary>
        /// <param name="ctrl">The control.</param>
        public void SetControl(IControl ctrl)
        {
            // The cast throws InvalidCastException for any IControl that is not this layer's
            // Control.
            Control c = (Control)ctrl;
			// Fill docking makes the child take the whole client area of the group box and follow
			// its size.
			c.InternalSWFControl.Dock = SWF.DockStyle.Fill;
			// Each call adds another child, and earlier ones are kept, so repeated calls stack
			// several filled controls.
			_groupBox.Controls.Add(c.InternalSWFControl);
        }

        /// <summary>
        /// Disposes the internal SWF GroupBox.
        /// </summary>
        public override void Dispose()
        {
            // Only the native group box is disposed; the base Control's Dispose is not called
            // here.
            _groupBox.Dispose();
        }

        /// <summary>
        /// Sets the callback object.
        /// </summary>
        /// <param name="obj">The call back object which inherits IGroupBoxCallback.</param>
        public void SetCallbackObject(IGroupBoxCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion Methods 

        #region Properties (3) 

        // Public Properties (1) 

        /// <summary>
        /// The text of the GroupBox.
        /// </summary>
        public string Text 
        {
            get { return _groupBox.Text; }
            set { _groupBox.Text = value; }
        }

        // Internal Properties (1) 

        internal override SWF.Control InternalSWFControl
        {
            get { return _groupBox; }
        }

        // Protected Properties (1) 

        /// <summary>
        /// Gets a callback object of IControl.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            // Returns null until SetCallbackObject has been called.
            get { return _callbackObj; }
        }

        #endregion Properties 
    }
}
