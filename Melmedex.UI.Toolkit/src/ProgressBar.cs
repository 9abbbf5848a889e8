using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit {
	
	//--------------------------------------------------
	
	public class ProgressBar : Control {
		private IProgressBar _progressBar;

		/// <summary>
		/// The callback is set before InitializeControl so the platform control can reach this
		/// wrapper during setup.
		/// </summary>
		public ProgressBar() {
			_progressBar = UIFactory.newProgressBar();
			_progressBar.SetCallbackObject(new Callback(this));
			InitializeControl();
		}
		
		/// <summary>
		/// Adds only the base control callbacks; a progress bar raises no events of its own.
		/// </summary>
		private class Callback : ControlCallback, IProgressBarCallback {
			
			private ProgressBar _callback;
			
			internal Callback(ProgressBar callback) : base(callback) {
				_callback = callback;
			}
		}
		
		public int Minimum {
			get {
				return _progressBar.Minimum;
			}
			set {
				_progressBar.Minimum = value;
			}
		}

		public int Maximum {
			get {
				return _progressBar.Maximum;
			}
			set {
				_progressBar.Maximum = value;
			}
		}

		public int Value {
			get {
				return _progressBar.Value;
			}
			set {
				_progressBar.Value = value;
			}
		}

		public override void Dispose() {
			_progressBar.Dispose();
		}
		
		//----------

		internal override IControl InternalControl {
			get { return _progressBar; }
		}
	}
}
