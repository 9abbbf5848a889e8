using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Progress bar with an integer range.
    /// </summary>
    public class ProgressBar : Control, IProgressBar
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressBar()
        {
            _progressBar = new System.Windows.Forms.ProgressBar();
            this.InitializeControl();
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the current position of the progress bar.
        /// </summary>
        public int Value
        {
            get { return _progressBar.Value; }
            set { _progressBar.Value = value; }
        }

        /// <summary>
        /// Gets or sets the lower bound of the range.
        /// </summary>
        public int Minimum
        {
            get { return _progressBar.Minimum; }
            set { _progressBar.Minimum = value; }
        }

        /// <summary>
        /// Gets or sets the upper bound of the range.
        /// </summary>
        public int Maximum
        {
            get { return _progressBar.Maximum; }
            set { _progressBar.Maximum = value; }
        }

        #endregion

        #region Public Methods

        public override void Dispose()
        {
            _progressBar.Dispose();
        }

        public void SetCallbackObject(IProgressBarCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion // Public Methods

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _progressBar; }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }

        #region Fields

        private System.Windows.Forms.ProgressBar _progressBar;
        private IProgressBarCallback _callbackObj;

        #endregion //Fields
    }
}
