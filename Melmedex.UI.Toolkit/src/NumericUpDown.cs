using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit {
	
	//--------------------------------------------------
	
	public class NumericUpDown : Control {
		/// <summary>
		/// Raised through the Callback class when the platform control reports a change.
		/// </summary>
		public event NumericUpDownValueChangedEventDelegate ValueChanged;

		private INumericUpDown _numericUpDown;
		
		/// <summary>
		/// The callback must be set before InitializeControl so that events raised during setup
		/// reach this wrapper.
		/// </summary>
		public NumericUpDown() {
			_numericUpDown = UIFactory.newNumericUpDown();
			_numericUpDown.SetCallbackObject(new Callback(this));
			InitializeControl();
		}

		/// <summary>
		/// Forwards value changes from the platform control to this wrapper's OnValueChanged.
		/// </summary>
		private class Callback : ControlCallback, INumericUpDownCallback {

			private NumericUpDown _callback;
			
			internal Callback(NumericUpDown callback) : base(callback) {
				_callback = callback;
			}

			public void OnValueChanged(NumericUpDownValueChangedEventArgs args) {
				_callback.OnValueChanged(args);
			}
		}

		public HorizontalAlignment Alignment {
			get {
				return _numericUpDown.Alignment;
			}
			set {
				_numericUpDown.Alignment = value;
			}
		}

		public int Minimum {
			get {
				return _numericUpDown.Minimum;
			}
			set {
				_numericUpDown.Minimum = value;
			}
		}

		public int Maximum {
			get {
				return _numericUpDown.Maximum;
			}
			set {
				_numericUpDown.Maximum = value;
			}
		}

		public int Step {
			get {
				return _numericUpDown.Step;
			}
			set {
				_numericUpDown.Step = value;
			}
		}

		public int Value {
			get {
				return _numericUpDown.Value;
			}
			set {
				_numericUpDown.Value = value;
			}
		}

		public override void Dispose() {
			_numericUpDown.Dispose();
		}

		//----------

		internal override IControl InternalControl {
			get { return _numericUpDown; }
		}

		protected virtual void OnValueChanged(NumericUpDownValueChangedEventArgs args) {
			if (ValueChanged != null) {
				ValueChanged(this, args);
			}
		}

		protected override void SetControlStylesForCurrentTheme() {
			base.SetControlStylesForCurrentTheme();
		}
	}

}
