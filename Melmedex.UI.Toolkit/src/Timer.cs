/*
 * Wraps a platform timer created by UIFactory and re-raises its ticks as the Tick event. The
 * backend is given a Callback that holds this Timer and forwards each tick to OnTick. OnTick
 * raises Tick with the wrapper, not the backend, as sender. Start, Stop, Interval and Enabled pass
 * straight through to the backend.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class Timer
    {
        private ITimer _timer;
        
        public event EventDelegate Tick;

        public Timer()
        {
            _timer = UIFactory.newTimer();
            _timer.SetCallbackObject(new Callback(this));
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public int Interval
        {
            set
            {
                _timer.Interval = value;
            }
            get
            {
                return _timer.Interval;
            }
        }

        public bool Enabled
        {
            set
            {
                _timer.Enabled = value;
            }
            get
            {
                return _timer.Enabled;
            }
        }
        /// <summary>
        /// Backend timer for other toolkit classes; changes made on it show through this wrapper's
        /// properties, which read from it.
        /// </summary>
        internal ITimer InternalTimer
        {
           get
           {
               return _timer;
           }
        }
        protected virtual void OnTick(EventArgs args)
        {
            if (Tick != null)
                Tick(this, args);
        }
        private class Callback: ITimerCallback
        {
            Timer _callback;

            internal Callback(Timer callback)
            {
                _callback = callback;
            }

            public void OnTick(EventArgs args)
            {
                _callback.OnTick(args);
            }
        }
    }
}
