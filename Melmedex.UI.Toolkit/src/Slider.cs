using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;
using Sdk = Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A widget that enables the user to slide a pointer along an axis, thus specifying a value.
    /// 
    /// </summary>
    [Sdk.Published]
    public class Slider : Control
    {
        /// <summary>
        /// Relays peer moves to OnMoved so that subclasses and Moved subscribers receive them.
        /// </summary>
        private class Callback : ControlCallback, ISliderCallback
        {
            private Slider _callback;

            internal Callback(Slider callback)
                : base(callback)
            {
                _callback = callback;
            }

            public void OnSliderMoved(SliderMovedEventArgs args)
            {
                _callback.OnMoved(args);
            }
        }

        private ISlider _slider;


        /// <summary>
        /// Constructor.
        /// </summary>
        [Sdk.Published]
        public Slider()
        {

            // The peer and its callback are set up before InitializeControl, which accesses
            // InternalControl.
            _slider = UIFactory.newSlider();

            _slider.SetCallbackObject(new Callback(this));

            InitializeControl();
        }

        /// <summary>
        /// SliderMoved event occurs when slider is being moved
        /// </summary>
        [Sdk.Published]
        public event SliderMovedEventDelegate Moved;

        /// <summary>
        /// Orientation of the slider.
        /// </summary>
        [Sdk.Published]
        public Orientation Orientation
        {
            get
            {
                return _slider.Orientation;
            }
            set
            {
                _slider.Orientation = value;
            }
        }

        /// <summary>
        /// Smallest value of the slider.
        /// </summary>
        [Sdk.Published]
        public int Minimum
        {
            get
            {
                return _slider.Minimum;
            }
            set
            {
                _slider.Minimum = value;
            }
        }

        /// <summary>
        /// Largest value of the slider.
        /// </summary>
        [Sdk.Published]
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
        /// Interval between ticks in the slider.
        /// </summary>
        [Sdk.Published]
        public int TickInterval
        {
            get
            {
                return _slider.TickInterval;
            }
            set
            {
                _slider.TickInterval = value;
            }
        }

        /// <summary>
        /// Ticks' style.
        /// </summary>
        [Sdk.Published]
        public TickStyle TickStyle
        {
            get
            {
                return _slider.TickStyle;
            }
            set
            {
                _slider.TickStyle = value;
            }
        }

        /// <summary>
        /// Current position of the slider.
        /// </summary>
        [Sdk.Published]
        public int Position
        {
            get
            {
                return _slider.Position;
            }
            // Value limits are left to the peer; this class checks no range.
            set
            {
                _slider.Position = value;
            }
        }

        /// <summary>
        /// Frees resources of the object.
        /// </summary>
        [Sdk.Published]
        public override void Dispose()
        {
            // Only the peer is released; base.Dispose is not called here.
            _slider.Dispose();
        }

        /// <summary>
        /// The interface peer of the object.
        /// </summary>
        internal override IControl InternalControl
        {
            get
            {
                return _slider;
            }
        }

        /// <summary>
        /// This method is invoked when the slider widget is manipulated.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        [Sdk.Published]
        protected virtual void OnMoved(SliderMovedEventArgs args)
        {
            if (Moved != null)
            {
                Moved(this, args);
            }
        }
    }
}
