/*
 * Wraps a WinForms SplitContainer so callers can fill its two panels with this library's controls
 * and read or set the splitter as a fraction of the control's size. The constructor builds and
 * configures the native control before InitializeControl, and the splitter drag event is forwarded
 * to the optional callback. SetPanel1 and SetPanel2 share the native FixedPanel setting, so the
 * two calls together decide which side, if any, keeps its size on resize.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Split container control (System.Windows.Forms) class.
    /// </summary>
    public class SplitContainer : Control, Interfaces.ISplitContainer
    {
        //fields
        private System.Windows.Forms.SplitContainer _win;
        /// <summary>
        /// Stays null until SetCallbackObject is called; it is also what ControlCallbackObj
        /// returns, so one object serves both splitter and general control events.
        /// </summary>
        private Interfaces.ISplitContainerCallback _callbackObj;
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public SplitContainer(bool isVertical)
        {
            _win = new System.Windows.Forms.SplitContainer();

            // True gives Vertical, meaning the panels sit side by side; false stacks them, which
            // changes the dimension SplitPercent measures against.
            _win.Orientation = (true == isVertical)  ? 
                System.Windows.Forms.Orientation.Vertical : 
                System.Windows.Forms.Orientation.Horizontal;
            // Fixed3D is the starting border, and the BorderStyle property reports it as such
            // until changed.
            _win.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;

            // Each panel keeps at least 60 pixels when the splitter is dragged.
            _win.Panel1MinSize = 60;
            _win.Panel2MinSize = 60;

            _win.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(OnSplitterMoving);

            // Runs last so that _win, which InternalSWFControl returns, is already built.
            InitializeControl();
        }
        #endregion
        #region interface methods
        /// <summary>
        /// Sets the Panel1 content of the SplitContainer.
        /// </summary>
        public void SetPanel1(Interfaces.IControl ctrl, bool panelFixed)
        {
            // The cast throws InvalidCastException for an IControl that is not this library's
            // Control; the native control is then docked to fill the whole panel.
            System.Windows.Forms.Control swfCtrl = ((Control)ctrl).InternalSWFControl;
            swfCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            // Clearing first means a panel holds only the latest control; the previous one is
            // removed but not disposed here.
            _win.Panel1.Controls.Clear();
            _win.Panel1.Controls.Add(swfCtrl);
            // Only one panel can be fixed, so fixing Panel1 replaces an earlier fixed Panel2.
            if (panelFixed)
                _win.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;                
            else
            {
                // Passing false only unfixes Panel1 if it is currently fixed, so a fixed Panel2
                // set earlier is left alone.
                if(System.Windows.Forms.FixedPanel.Panel1 == _win.FixedPanel)
                    _win.FixedPanel = System.Windows.Forms.FixedPanel.None;                
            }
        }
        /// <summary>
        /// Sets the Panel2 content of the SplitContainer.
        /// </summary>
        public void SetPanel2(Interfaces.IControl ctrl, bool panelFixed)
        {
            System.Windows.Forms.Control swfCtrl = ((Control)ctrl).InternalSWFControl;
            swfCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            _win.Panel2.Controls.Clear();
            _win.Panel2.Controls.Add(swfCtrl);
            if (panelFixed)
                _win.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            else
            {
                if(System.Windows.Forms.FixedPanel.Panel2 == _win.FixedPanel)
                    _win.FixedPanel = System.Windows.Forms.FixedPanel.None;
            }
        }
        /// <summary>
        /// Disposes the control.
        /// </summary>
        public override void Dispose()
        {
            _win.Dispose();
        }
        #endregion
        #region other public methods
        public BorderStyle BorderStyle
        {
            get 
            {
                // Any native value outside the three mapped ones reads back as None.
                switch (_win.BorderStyle)
                {
                    case System.Windows.Forms.BorderStyle.None: return BorderStyle.None;
                    case System.Windows.Forms.BorderStyle.FixedSingle: return BorderStyle.FixedSingle;
                    case System.Windows.Forms.BorderStyle.Fixed3D: return BorderStyle.Fixed3D;
                    default: return BorderStyle.None;
                }
            }
            set 
            {
                switch(value)
                {
                    case BorderStyle.None: 
                        _win.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        break;
                    case BorderStyle.FixedSingle: 
                        _win.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                        break;
                    case BorderStyle.Fixed3D: 
                        _win.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        break;
                    // An unknown toolkit value falls back to no border rather than throwing.
                    default: 
                        _win.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        break;
                }
            }
        }
        public float SplitPercent
        {
            get 
            {
                // Horizontal means stacked panels, so the distance is measured down the height;
                // for example a distance of 100 in a 400-wide vertical split returns 0.25, and a
                // zero size gives NaN or infinity rather than an exception.
                if(System.Windows.Forms.Orientation.Horizontal == _win.Orientation)
                    return (float)_win.SplitterDistance / (float)_win.Height;
                else
                    return (float)_win.SplitterDistance / (float)_win.Width;
            }
            set
            {
                // The product is truncated toward zero, so 0.333 on a width of 400 sets 133
                // pixels; reading it back then gives 0.3325, not the value written.
                if (System.Windows.Forms.Orientation.Horizontal == _win.Orientation)
                    _win.SplitterDistance = (int)(_win.Height * value);
                else
                    _win.SplitterDistance = (int)(_win.Width * value);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether Panel1 is collapsed.
        /// </summary>
        public bool Panel1Collapsed
        {
            get 
            {
                return _win.Panel1Collapsed;
            }
            set 
            {
                // Collapsing hides one panel and gives the whole area to the other; it is passed
                // straight through to the native control.
                _win.Panel1Collapsed = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether Panel2 is collapsed.
        /// </summary>
        public bool Panel2Collapsed
        {
            get 
            {
                return _win.Panel2Collapsed;
            }
            set 
            {
                _win.Panel2Collapsed = value;
            }
        }
        /// <summary>
        /// Sets the callback object for the <see cref="Melmedex.UI.Toolkit.Interfaces.ISplitContainer">ISplitContainer</see>.
        /// </summary>
        public void SetCallbackObject(Interfaces.ISplitContainerCallback obj)
        {
            // Replaces any earlier callback; passing null stops splitter notifications.
            _callbackObj = obj;
        }
        #endregion
        #region protected properties
        /// <summary>
        /// Internal use: Gets the actual form object.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            // Returns the native split container, which callers embed in parent controls.
            get {return _win;}
        }
        /// <summary>
        /// Gets the IControlCallback object.
        /// </summary>
        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj;}
        }
        #endregion
        #region protected methods
        /// <summary>
        /// Raises the <see cref="Melmedex.UI.Toolkit.Interfaces.ISplitContainerCallback.OnSplitterMoving">OnSplitterMoving</see> event.
        /// </summary>
        protected virtual void OnSplitterMoving(object sender, System.Windows.Forms.SplitterCancelEventArgs e)
        {
            // The callback gets fresh, empty event args, so neither the splitter position nor a
            // way to cancel the move reaches it.
            if (null != _callbackObj)
                _callbackObj.OnSplitterMoving(
                    new SplitContainerSplitterMovingEventArgs());
        }
        #endregion
    }
}
