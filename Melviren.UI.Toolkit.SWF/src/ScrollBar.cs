using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Scrollbar control.
    /// </summary>
    public class ScrollBar : Control, IScrollBar
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="horizontal">Whether scrollbar is horizontal or vertical</param>
        public ScrollBar(bool horizontal)
        {
            if( horizontal == true )
            {
                // The concrete type is fixed here and cannot be changed later. Orientation is
                // decided only at construction.
                _scrollBar = new System.Windows.Forms.HScrollBar();
            }
            else
            {
                _scrollBar = new System.Windows.Forms.VScrollBar();
            }

            // Turned off so the scroll bar is skipped when the user tabs between controls.
            _scrollBar.TabStop = false;
            
            // Handlers are attached before InitializeControl so that events raised during
            // initialisation are not missed.
            _scrollBar.ValueChanged += new EventHandler(OnValueChanged);

            _scrollBar.Scroll += new ScrollEventHandler(OnScroll);

            this.InitializeControl();
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the value of the ScrollBar.
        /// </summary>
        public int Value
        {
            get
            {
                return _scrollBar.Value;
            }
            set
            {
                // Skipping an unchanged value avoids needless ValueChanged callbacks.
                if( value != Value)
                {
                    // The thumb can't go beyond Maximum-LargeChange+1.
                    int upperLimit = Maximum - LargeChange + 1;

                    // Clamping here stops the native setter from throwing on out-of-range input.
                    // For example, with Minimum 0, Maximum 100 and LargeChange 10, setting 150
                    // gives 91 and setting -5 gives 0.
                    if( value > upperLimit )
                    {
                        _scrollBar.Value = upperLimit ;
                    }
                    else if( value < Minimum )
                    {
                        _scrollBar.Value = Minimum;
                    }
                    else
                    {
                        _scrollBar.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower bound of the range that this scroll bar is working with.
        /// </summary>
        public int Minimum
        {
            get { return _scrollBar.Minimum; }
            // There is no clamping here, so Minimum, Maximum and LargeChange should be set before
            // Value to keep the limits in Value meaningful.
            set { _scrollBar.Minimum = value; }
        }

        /// <summary>
        /// Gets or sets the upper bound of the range that this scroll bar is working with.
        /// </summary>
        public int Maximum
        {
            get { return _scrollBar.Maximum; }
            set { _scrollBar.Maximum = value; }
        }

        /// <summary>
        /// Gets or sets the value to be added or subtracted to the Value property when the scroll box is
        /// moved a small distance.
        /// </summary>
        public int SmallChange
        {
            get { return _scrollBar.SmallChange; }
            set { _scrollBar.SmallChange = value; }
        }

        /// <summary>
        /// Gets or sets the value to be added or subtracted to the Value property when the scroll box is
        /// moved a large distance.
        /// </summary>
        public int LargeChange
        {
            get { return _scrollBar.LargeChange; }
            set { _scrollBar.LargeChange = value; }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Sets the callback object.
        /// </summary>
        /// <param name="obj">The callback object.</param>
        public void SetCallbackObject(IScrollBarCallback obj)
        {
            _callbackObj = obj;
        }

        /// <summary>
        /// Disposes of resources used by underlying control.
        /// </summary>
        public override void Dispose()
        {
            _scrollBar.Dispose();
        }

        #endregion // Public Methods

        #region Internal Properties

        /// <summary>
        /// Gets the underlying control.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get
            {
                return _scrollBar;
            }
        }

        #endregion // Internal Properties

        #region Fields

        private System.Windows.Forms.ScrollBar _scrollBar;
        private IScrollBarCallback _callbackObj;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Gets the callback object.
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
        /// Event handler for ValueChanged event.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnValueChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnValueChanged(new ScrollBarValueChangedEventArgs(_scrollBar.Value));
            }
        }

        /// <summary>
        /// Event handler for Scroll event.
        /// </summary>
        /// <param name="sender">Object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnScroll(object sender, ScrollEventArgs e)
        {
            // Ignore end-scroll messages.
            if (e.Type == System.Windows.Forms.ScrollEventType.EndScroll)
            {
                return;
            }

            if (_callbackObj != null)
            {
                // The scroll type is converted to the toolkit's enumeration so callbacks never see
                // Windows Forms types.
                ScrollBarScrollEventArgs inputArgs = new ScrollBarScrollEventArgs(e.OldValue, e.NewValue, MiscFunctions.ConvertSWFScrollEventType(e.Type));

                // The callback may change NewValue in the arguments to redirect or limit the
                // scroll.
                _callbackObj.OnScroll(inputArgs);

                // Writing NewValue back makes the native scroll bar move to the position the
                // callback chose rather than the user's original position.
                e.NewValue = inputArgs.NewValue;
            }
        }

        #endregion // Events Handlers
    }
}
