using System;

using swf = System.Windows.Forms;

using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Timer class.
    /// Wraps Windows.Forms Timer.
    /// Used for firing a event after specified elapsed time.
    /// </summary>
    public class Timer : Interfaces.ITimer
    {
        #region Private Members
        /// <summary>
        /// Stored instance of swf.Timer.
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        /// <summary>
        /// Instance of callback object.
        /// </summary>
        private Melmedex.UI.Toolkit.Interfaces.ITimerCallback _callback;

        /// <summary>
        /// Stored tag under ITag
        /// </summary>
        private object _tag;
        #endregion Private Members;

        #region Constructor
        /// <summary>
        /// Constructor for SWF.Timer.
        /// </summary>
        public Timer()
        {
            _timer = new swf.Timer();
            // The tick handler is attached once, so starting and stopping the timer again does not
            // add more handlers.
            _timer.Tick += OnTick;
        }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void Start()
        {
            _timer.Start();
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Time elapsed in milli seconds.
        /// </summary>
        public int Interval
        {
            get { return _timer.Interval; }
            // Windows Forms rejects intervals below one millisecond.
            set { _timer.Interval = value; }
        }
		

		/// <summary>
        /// Whether this timer is active or not
        /// </summary>
		public bool Enabled
		{
			get { return _timer.Enabled; }
			set { _timer.Enabled = value;}
		}

        /// <summary>
        /// Stored tag under ITag
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
            // After disposal, a late tick that still fires finds no callback and does nothing.
            _callback = null;
        }

        /// <summary>
        /// Sets the callback object to callback on events.
        /// </summary>
        /// <param name="obj">Callback object.</param>
        public void SetCallbackObject(Melmedex.UI.Toolkit.Interfaces.ITimerCallback obj)
        {
            this._callback = obj;
        }
        #endregion Constructor

        #region Property
        /// <summary>
        /// The instance of the Windows Form Timer
        /// </summary>
        internal virtual System.Windows.Forms.Timer InternalObject
        {
            get
            {
                return _timer;
            }
        }
        #endregion

        #region ProtectedMembers
        /// <summary>
        /// Called when the elapse interval completes.
        /// </summary>
        /// <param name="sender">Timer.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnTick(object sender, System.EventArgs e)
        {
            if (_callback != null)
            {
                // Each tick sends a new empty argument object; no timing details are passed to the
                // callback.
                EventArgs args = new EventArgs();
                _callback.OnTick(args);
            }
        }
        #endregion
    }
} // namespace Melmedex.UI.Toolkit.SWF
