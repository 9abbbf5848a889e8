/*
 * Resizes a control toward a target size in a few equal timer-driven steps, then snaps it to the
 * exact target and calls the finish callback. AnimateToSize works out the per-frame change from
 * the current size, resets the frame count, replaces any running timer and starts a new one. Each
 * tick then moves the size by one step until the frame limit is reached, and Stop halts the timer
 * and invokes the callback given to the constructor.
 */
#region Using Directives

using System;

using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.Drawing;


#endregion

namespace Melmedex.UI.Toolkit.WindowManager
{
    /// <summary>
    /// A utility class used to animate a control's appearance. Currently, is only
    /// used for a minimize/restore animation.
    /// </summary>
    internal class ControlAnimator
    {
        internal delegate void OnFinishedAnimatingDelegate();

        /// <summary>
        /// occurs after the minimize/restore animation is complete
        /// </summary>
        internal event OnFinishedAnimatingDelegate OnFinished;

        private int _deltaX;
        private int _deltaY;

        private int _targetWidth;
        private int _targetHeight;

        // # frames for the animation
        private const int _numFrames = 4;
        // total time to run the animation
        private const int _totalTime = 100;

        private int _currentFrame;


        private Timer _timer;

        private Control _control;

        internal ControlAnimator( Control control, OnFinishedAnimatingDelegate onFinished )
        {
            _control = control;
            OnFinished = onFinished;
        }

        internal Control Control
        {
            get
            {
                return _control;
            }
        }

        internal void AnimateToSize( Size size )
        {
            // Integer division truncates. For example, going from width 100 to 203 over 4 frames
            // gives 25 per frame, and the leftover 3 pixels are added by the final snap in
            // timer_Tick.
            _deltaX = (size.Width - _control.Width) / _numFrames;
            _deltaY = (size.Height - _control.Height) / _numFrames;

            _targetHeight = size.Height;
            _targetWidth = size.Width;

            _currentFrame = 0;

            // The old timer is stopped and detached so that restarting mid-animation does not
            // leave two timers resizing the same control.
            if( _timer != null )
            {
                _timer.Stop();
                _timer.Tick -= new EventDelegate( timer_Tick );
            }

            _timer = new Timer();
            // 25 ms per tick times 4 frames gives the 100 ms total.
            _timer.Interval = 25;  // 4 frames, 100 ms timeToRun
            _timer.Tick += new EventDelegate( timer_Tick );
            _timer.Start();
        }

        private void timer_Tick( object sender, EventArgs args )
        {
            // The counter runs 0 to 4 while applying four deltas, so the fifth tick is the one
            // that sets the exact target size and stops.
            if( _currentFrame == _numFrames )
            {
                _control.Size = new Size( _targetWidth, _targetHeight );
                Stop();
                return;
            }
            else
            {
                _currentFrame++;
            }

            _control.Size = new Size( _control.Size.Width + _deltaX, _control.Size.Height + _deltaY );
        }

        internal void Stop()
        {
            _timer.Stop();
            _currentFrame = 0;

            OnFinished();
        }
    }

}
