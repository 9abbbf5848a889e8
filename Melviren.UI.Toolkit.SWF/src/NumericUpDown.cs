/*
 * Wraps a Windows Forms NumericUpDown as an integer spin box. Each numeric property passes
 * straight through to the native control, widening int to decimal on write and casting decimal
 * back to int on read. The native ValueChanged event is hooked in the constructor and passed to
 * the callback object set through SetCallbackObject, carrying the new value as an int. The same
 * callback field is also handed to the base class as the control callback, and value changes are
 * dropped while it is null.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Spin box for integer values; value changes go to the callback object.
    /// </summary>
    public class NumericUpDown : Control, INumericUpDown
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public NumericUpDown()
        {
            _numericUpDown = new System.Windows.Forms.NumericUpDown();
            _numericUpDown.ValueChanged += new EventHandler(OnValueChanged);
            this.InitializeControl();
        }

        #endregion // Constructor

        #region Public Properties

        public HorizontalAlignment Alignment
        {
            get { return AlignmentFunctions.ConvertSWFHorizontalAlignmentToMelvirenHorizontalAlignment(_numericUpDown.TextAlign); }
            set { _numericUpDown.TextAlign = AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToSWFHorizontalAlignment(value); }
        }

        public int Minimum
        {
            get { return (int)_numericUpDown.Minimum; }
            set { _numericUpDown.Minimum = value; }
        }

        public int Maximum
        {
            get { return (int)_numericUpDown.Maximum; }
            set { _numericUpDown.Maximum = value; }
        }

        /// <summary>
        /// The amount one click of the arrows adds or takes away.
        /// </summary>
        public int Step
        {
            get { return (int)_numericUpDown.Increment; }
            set { _numericUpDown.Increment = value; }
        }

        public int Value
        {
            // The explicit cast truncates toward zero, so a native 3.9 reads as 3, and it throws
            // OverflowException if the decimal lies outside the int range.
            get { return (int)_numericUpDown.Value; }
            // The native control throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum. A real change raises ValueChanged, which reaches the callback.
            set { _numericUpDown.Value = value; }
        }

        #endregion

        #region Public Methods

        public override void Dispose()
        {
            // Only the native control is disposed; the callback reference stays set.
            _numericUpDown.Dispose();
        }

        public void SetCallbackObject(INumericUpDownCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion // Public Methods

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _numericUpDown; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        /// <summary>
        /// Reports the value after the change, whether made by the user or in code.
        /// </summary>
        protected virtual void OnValueChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                // Uses the same truncating cast as the Value getter.
                _callbackObj.OnValueChanged(new NumericUpDownValueChangedEventArgs((int)_numericUpDown.Value));
            }
        }

        #region Fields

        private System.Windows.Forms.NumericUpDown _numericUpDown;
        private INumericUpDownCallback _callbackObj;

        #endregion //Fields
    }
}
