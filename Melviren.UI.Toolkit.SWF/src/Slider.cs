using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Slider Control used for intensity controls.
    /// </summary>
    public class Slider : Control, ISlider
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Slider()
        {
            // A TrackBar fires ValueChanged for both user and programmatic changes, so
            // OnSliderMoved also runs when Position is set in code.
            _slider = new System.Windows.Forms.TrackBar();
            _slider.ValueChanged += new EventHandler(OnSliderMoved);
            // With AutoSize off, the host's size is kept instead of the TrackBar forcing its own
            // fixed thickness.
            _slider.AutoSize = false;
            this.InitializeControl();
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the orientation of slider.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                if (_slider.Orientation == System.Windows.Forms.Orientation.Horizontal)
                {
                    return Orientation.Horizontal;
                }
                else
                {
                    return Orientation.Vertical;
                }
            }
            set
            {
                // Any value other than Horizontal, including an out-of-range value, is treated as
                // Vertical.
                if (value == Orientation.Horizontal)
                {
                    _slider.Orientation = System.Windows.Forms.Orientation.Horizontal;
                }
                else
                {
                    _slider.Orientation = System.Windows.Forms.Orientation.Vertical;
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum value associated with the slider's first position.
        /// </summary>
        public int Minimum
        {
            get
            {
                return _slider.Minimum;
            }
            set
            {
                // The native control adjusts Value to stay within range when Minimum or Maximum
                // changes, which can raise OnSliderMoved.
                _slider.Minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value associated with the slider's last position.
        /// </summary>
        public int Maximum
        {
            get
            {
                return _slider.Maximum;
            }
            set
            {
                _slider.Maximum = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how many tick marks are implied by the minimum and maximum values.
        /// </summary>
        public int TickInterval
        {
            get
            {
                // The toolkit's TickInterval is mapped onto the native TickFrequency, which is the
                // spacing between tick marks in value units.
                return _slider.TickFrequency;
            }
            set
            {
                _slider.TickFrequency = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tick marks go up or down.
        /// </summary>
        public TickStyle TickStyle
        {
            get
            {
                // The toolkit TickStyle has the Windows Forms values, so it is cast across, unlike
                // Orientation.
                return (TickStyle)_slider.TickStyle;
            }
            set
            {
                _slider.TickStyle = (System.Windows.Forms.TickStyle)value;
            }
        }

        /// <summary>
        /// Gets or sets the slider's current value.
        /// </summary>
        public int Position
        {
            get
            {
                return _slider.Value;
            }
            set
            {
                // The native setter throws when the value lies outside Minimum to Maximum. No
                // clamping is done here, unlike ScrollBar.Value.
                _slider.Value = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes of more resources used by underlying control.
        /// </summary>
        public override void Dispose()
        {
            _slider.Dispose();
        }

        /// <summary>
        /// SWF Specific Method. For internal(SWF) use only.
        /// </summary>
        /// <param name="obj">The callback object.</param>
        public void SetCallbackObject(ISliderCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion // Public Methods

        #region Internal Properties

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _slider; }
        }

        #endregion // Internal Properties

        #region Fields

        private System.Windows.Forms.TrackBar _slider;
        private ISliderCallback _callbackObj;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// The control's callback object.
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        #endregion // Properties

        #region Events Handlers

        /// <summary>
        /// Event handler for SliderMoved event.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnSliderMoved(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                // Reports the value after the move. There is no previous value, so callbacks
                // cannot tell which direction the slider moved.
                _callbackObj.OnSliderMoved(new SliderMovedEventArgs(_slider.Value));
            }
        }
        #endregion // Events handlers

    }
}
