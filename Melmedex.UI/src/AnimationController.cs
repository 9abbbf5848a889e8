/*
 * Builds a hidden toolbar with play/pause and stop buttons, a frame-count drop-down, a duration
 * drop-down and a frame slider, then steps the slider from a timer to play an animation. Callers
 * fill the drop-downs through PredefinedFrameCounts and PredefinedPlaybackDurations. The selected
 * labels are parsed back into _frameCount and _playbackDuration, and StartAnimating turns these
 * into the timer interval. Each tick moves the slider one frame on the UI thread, wrapping or
 * bouncing at the ends according to Repeat and Ramp, and slider moves are reported through
 * CurrentFrameChanged. A single lock object guards state shared by the UI thread, the timer thread
 * and public callers, and the start, pause and stop events are raised with that lock released.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Threading;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.Core.Locale;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI
{
    /// <summary>
    /// Simple animation controller interface that provides buttons and widgets to control the playback of 
    /// animations in the user interface.
    /// </summary>
    public class AnimationController
    {
        #region Public Events

        /// <summary>
        /// Raised after the state becomes Starting but before the GUI switches and the timer
        /// starts; handlers run without the lock held.
        /// </summary>
        public event EventHandler AnimationStarting;
        public event EventHandler AnimationStarted;
        public event EventHandler AnimationPaused;
        public event EventHandler AnimationStopped;
        /// <summary>
        /// Raised from the slider handler, with the slider's 1-based position as the frame number.
        /// </summary>
        public event CurrentFrameChangedEventHandler CurrentFrameChanged;

        #endregion

        #region Private Enumerations

        /// <summary>
        /// Starting is held only inside StartAnimating, around the AnimationStarting callback;
        /// PauseAnimating ignores it and StopAnimating accepts it.
        /// </summary>
        private enum State
        {
            Starting,
            Running,
            Paused,
            Stopped
        }

        #endregion

        #region Private Fields

        private ToolBar _animationToolBar;
        private ToolBarButton _playPauseButton;
        private ToolBarButton _stopButton;
        private ToolBarComboBox _frameCountDropDown;
        private ToolBarComboBox _playbackDurationDropDown;
        private Slider _slider;
        private ToolBarControlHost _sliderControlHost;
        /// <summary>
        /// Lists shown in the drop-downs; the numbers playback uses come from parsing the selected
        /// label back, not from these arrays.
        /// </summary>
        private int[] _predefinedFrameCounts;
        private float[] _predefinedPlaybackDurations;
        private System.Timers.Timer _animationTimer;
        private State _animationState;
        /// <summary>
        /// 0 until a frame count is chosen and -1 after an empty selection; StartAnimating refuses
        /// to run on either.
        /// </summary>
        private int _frameCount;
        private float _playbackDuration;
        private int _currentFrame;
        private object _monitorObject;
        /// <summary>
        /// Unit words appended to drop-down labels and later stripped from them when parsing, so
        /// both steps must see the same strings.
        /// </summary>
        private string _localisedString_FRAME;
        private string _localisedString_FRAMES;
        private string _localisedString_SECOND;
        private string _localisedString_SECONDS;

        #region Properties

        /// <summary>
        /// Both default to true, so a fresh controller bounces back and forth between the first and
        /// last frame.
        /// </summary>
        private bool _repeat = true;
        private bool _ramp = true;
        /// <summary>
        /// Step direction applied on each tick and changed only in UpdateSlider; StopAnimating does
        /// not reset it, so a run stopped while moving backward restarts at frame 1 with -1, and
        /// the below-minimum branch turns it forward.
        /// </summary>
        private int _frameInc = 1;

        #endregion

        #endregion

        #region Constructors

        public AnimationController()
        {
            // Construction depends on GetActiveWorkspace returning a workspace, because the
            // toolbar is created in its frame window.
            _animationToolBar = UIManager.Instance.GetActiveWorkspace().FrameWindow.Window.CreateToolBar();
            _playPauseButton = new ToolBarButton();
            _playPauseButton.ToolBarButtonClick += new ToolBarButtonClickEventDelegate(_playPauseButton_ToolBarButtonClick);
            _playPauseButton.Image = UIManager.Instance.ImageLibrary["animation_play"];
            _stopButton = new ToolBarButton();
            _stopButton.ToolBarButtonClick += new ToolBarButtonClickEventDelegate(_stopButton_ToolBarButtonClick);
            _stopButton.Image = UIManager.Instance.ImageLibrary["animation_stop"];
            _frameCountDropDown = new ToolBarComboBox();
            _frameCountDropDown.SelectionChanged += new ComboBoxSelectionChangedEventDelegate(_frameCountDropDown_CurrentSelectionChanged);
            _playbackDurationDropDown = new ToolBarComboBox();
            _playbackDurationDropDown.SelectionChanged += new ComboBoxSelectionChangedEventDelegate(_playbackDurationDropDown_CurrentSelectionChanged);
            ToolBarSeparator separator1 = new ToolBarSeparator();
            _slider = new Slider();
            _slider.Moved += new SliderMovedEventDelegate(_slider_SliderMoved);
            _slider.TickStyle = TickStyle.NoTicks;
            // The slider is wrapped in a host item so it can sit in the toolbar's item list next
            // to the buttons.
            _sliderControlHost = new ToolBarControlHost(_slider);
            _slider.Height = 20;
            _slider.Width = 200;
            // Items appear in the order added: play/pause, stop, the two drop-downs, a separator,
            // then the slider.
            _animationToolBar.Items.Add(_playPauseButton);
            _animationToolBar.Items.Add(_stopButton);
            _animationToolBar.Items.Add(_frameCountDropDown);
            _animationToolBar.Items.Add(_playbackDurationDropDown);
            _animationToolBar.Items.Add(separator1);
            _animationToolBar.Items.Add(_sliderControlHost);
            // The toolbar starts hidden; ShowController makes it visible.
            _animationToolBar.Visible = false;
            _animationTimer = new System.Timers.Timer();
            // Elapsed fires on a thread-pool thread, so UI work in the handler is marshalled
            // through the toolbar.
            _animationTimer.AutoReset = true;
            // Elapsed is the only thing that advances playback; Interval is set in StartAnimating
            // before each Start.
            _animationTimer.Elapsed += new System.Timers.ElapsedEventHandler(_animationTimer_Elapsed);
            _animationState = State.Stopped;
            // Guards all state fields; events are raised with this lock released so handlers can
            // call back in.
            _monitorObject = new object();
            _localisedString_FRAME = Message.Format("Frame");
            _localisedString_FRAMES = Message.Format("Frames");
            _localisedString_SECOND = Message.Format("Second");
            _localisedString_SECONDS = Message.Format("Seconds");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Setting this rebuilds the frame-count choices and selects the first one; changing the
        /// returned array afterwards does not refresh the drop-down.
        /// </summary>
        public int[] PredefinedFrameCounts
        {
            get
            {
                lock (_monitorObject)
                {
                    // An unset list reads as empty, but the stored array itself is returned, not a
                    // copy.
                    if (_predefinedFrameCounts == null)
                        return new int[0];

                    return _predefinedFrameCounts;
                }
            }
            set
            {
                lock (_monitorObject)
                {
                    _predefinedFrameCounts = value;
                }
                // Runs outside the lock, as it may block on the UI thread through Invoke.
                PopulateFrameCountDropDown();
            }
        }

        /// <summary>
        /// Works like PredefinedFrameCounts: each value becomes a label of the number plus the
        /// localised unit word, singular only for exactly 1.
        /// </summary>
        public float[] PredefinedPlaybackDurations
        {
            get
            {
                lock (_monitorObject)
                {
                    if (_predefinedPlaybackDurations == null)
                        return new float[0];

                    return _predefinedPlaybackDurations;
                }
            }
            set
            {
                lock (_monitorObject)
                {
                    _predefinedPlaybackDurations = value;
                }
                PopulatePlaybackDurationDropDown();
            }
        }

        /// <summary>
        /// Value parsed from the selected frame-count label; 0 before any selection and -1 after an
        /// empty one.
        /// </summary>
        public int FrameCount
        {
            get
            {
                lock (_monitorObject)
                {
                    return _frameCount;
                }
            }
        }

        public float PlaybackDuration
        {
            get
            {
                lock (_monitorObject)
                {
                    return _playbackDuration;
                }
            }
        }


        /// <summary>
        /// Show the animation gui controller
        /// </summary>
        public void ShowController()
        {
            // Invoke blocks until the UI thread has run this method again, where InvokeRequired is
            // false and the else branch applies.
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    ShowController();
                };
                _animationToolBar.Invoke(method, null);
            }
            else
                _animationToolBar.Visible = true;
        }


        /// <summary>
        /// Hide the animation gui controller
        /// </summary>
        public void HideController()
        {
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    HideController();
                };
                _animationToolBar.Invoke(method, null);
            }
            else
                _animationToolBar.Visible = false;
        }


        /// <summary>
        /// Start the animation
        /// </summary>
        public void StartAnimating()
        {
            lock (_monitorObject)
            {
                // Only a paused or stopped animation can start, so a repeated call while running
                // is a no-op.
                if (_animationState != State.Paused && _animationState != State.Stopped)
                    return;
                if (_frameCount <= 0 || _playbackDuration <= 0)
                    return;

                _animationState = State.Starting;
                if (AnimationStarting != null)
                {
                    // The lock is released around the handler; another thread can change state
                    // during the callback.
                    Monitor.Exit(_monitorObject);
                    AnimationStarting(this, new EventArgs());
                    Monitor.Enter(_monitorObject);
                }
                UpdateGuiForPlayingState();
                // Milliseconds per frame: 2 s over 40 frames gives 2 * 1000 / 40 = 50 ms. Before
                // both drop-downs have a selection the values are 0 or -1, and the check above returns.
                _animationTimer.Interval = _playbackDuration * 1000 / _frameCount;
                // Resuming from Paused keeps the slider where it was, because UpdateSlider steps
                // from the current position, not from a stored frame.
                _animationTimer.Start();
                // The lock is held from Start to here, so an early Elapsed handler waits at its
                // own lock and then finds Running.
                _animationState = State.Running;
                if (AnimationStarted != null)
                {
                    Monitor.Exit(_monitorObject);
                    AnimationStarted(this, new EventArgs());
                    Monitor.Enter(_monitorObject);
                }
            }
        }


        /// <summary>
        /// Pause the animation
        /// </summary>
        public void PauseAnimating()
        {
            lock (_monitorObject)
            {
                // Only Running can pause; a controller still in Starting ignores the request.
                if (_animationState != State.Running)
                    return;

                // Stopping the timer first means an Elapsed handler already in progress finds
                // Paused at its lock and does not restart the timer.
                _animationTimer.Stop();
                _animationState = State.Paused;
                UpdateGuiForPausedState();
                if (AnimationPaused != null)
                {
                    Monitor.Exit(_monitorObject);
                    AnimationPaused(this, new EventArgs());
                    Monitor.Enter(_monitorObject);
                }
            }
        }


        /// <summary>
        /// Stop the animation
        /// </summary>
        public void StopAnimating()
        {
            lock (_monitorObject)
            {
                // Stop is accepted from Running, Paused and Starting.
                if (_animationState == State.Stopped)
                    return;

                _animationTimer.Stop();
                _animationState = State.Stopped;
                // The stopped GUI rewinds the slider to the first frame and re-enables the
                // drop-downs, which the paused GUI leaves disabled.
                UpdateGuiForStoppedState();
                if (AnimationStopped != null)
                {
                    Monitor.Exit(_monitorObject);
                    AnimationStopped(this, new EventArgs());
                    Monitor.Enter(_monitorObject);
                }
            }
        }


        /// <summary>
        /// UpdateSlider reads this on each tick and the slider handler reads it on each move, so a
        /// change takes effect on the next step without a restart.
        /// </summary>
        public bool Repeat
        {
            get
            {
                lock (_monitorObject)
                {
                    return _repeat;
                }
            }
            set
            {
                lock (_monitorObject)
                {
                    _repeat = value;
                }
            }
        }


        /// <summary>
        /// Ramp matters only together with Repeat; with Repeat off, the slider stays on the last
        /// frame whatever Ramp is.
        /// </summary>
        public bool Ramp
        {
            get
            {
                lock (_monitorObject)
                {
                    return _ramp;
                }
            }
            set
            {
                lock (_monitorObject)
                {
                    _ramp = value;
                }
            }
        }


        #endregion

        #region Private Methods


        private void PopulateFrameCountDropDown()
        {
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    PopulateFrameCountDropDown();
                };
                // Invoke, not BeginInvoke, so the property setter returns only after the list is
                // rebuilt.
                _animationToolBar.Invoke(method, null);
            }
            else
            {
                // The list is cleared first, so assigning null leaves it empty.
                while (_frameCountDropDown.Count > 0)
                    _frameCountDropDown.DeleteItemAt(0);

                if (_predefinedFrameCounts == null)
                    return;

                foreach (int count in _predefinedFrameCounts)
                    _frameCountDropDown.AddItem(string.Format("{0} {1}", count, count == 1 ? _localisedString_FRAME : _localisedString_FRAMES));
                if (_frameCountDropDown.Count > 0)
                    _frameCountDropDown.SelectedIndex = 0;
            }
        }


        private void PopulatePlaybackDurationDropDown()
        {
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    PopulatePlaybackDurationDropDown();
                };
                _animationToolBar.Invoke(method, null);
            }
            else
            {
                while (_playbackDurationDropDown.Count > 0)
                    _playbackDurationDropDown.DeleteItemAt(0);

                if (_predefinedPlaybackDurations == null)
                    return;

                foreach (float duration in _predefinedPlaybackDurations)
                    _playbackDurationDropDown.AddItem(string.Format("{0} {1}", duration, duration == 1 ? _localisedString_SECOND : _localisedString_SECONDS));
                if (_playbackDurationDropDown.Count > 0)
                    _playbackDurationDropDown.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Resets the range to 1..FrameCount and moves to the first frame; it runs after each
        /// frame-count change, so changing the count also rewinds.
        /// </summary>
        private void FormatSlider()
        {
            // The slider is 1-based and its Maximum equals FrameCount, so position N is frame N.
            _slider.Minimum = 1;
            _slider.Maximum = this.FrameCount;
            // TickInterval also serves as the step size in UpdateSlider, so 1 here makes each tick
            // advance exactly one frame.
            _slider.TickInterval = 1;
            _slider.Position = _slider.Minimum;
        }


        private void UpdateGuiForPlayingState()
        {
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    UpdateGuiForPlayingState();
                };
                // BeginInvoke does not wait, so the GUI can update after the state field has
                // already changed.
                _animationToolBar.BeginInvoke(method, null);
            }
            else
            {
                _slider.Enabled = false;
                _frameCountDropDown.Enabled = false;
                _playbackDurationDropDown.Enabled = false;
                // The play/pause button shows the action a click will take, so the pause image
                // appears while playing.
                _playPauseButton.Image = UIManager.Instance.ImageLibrary["animation_pause"];
            }
        }


        private void UpdateGuiForPausedState()
        {
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    UpdateGuiForPausedState();
                };
                _animationToolBar.BeginInvoke(method, null);
            }
            else
            {
                // Only the slider is re-enabled while paused, so the user can scrub frames but
                // cannot change frame count or duration until Stop.
                _slider.Enabled = true;
                _playPauseButton.Image = UIManager.Instance.ImageLibrary["animation_play"];
            }
        }


        private void UpdateGuiForStoppedState()
        {
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
                {
                    UpdateGuiForStoppedState();
                };
                _animationToolBar.BeginInvoke(method, null);
            }
            else
            {
                _slider.Enabled = true;
                _slider.Position = _slider.Minimum;
                _frameCountDropDown.Enabled = true;
                _playbackDurationDropDown.Enabled = true;
                _playPauseButton.Image = UIManager.Instance.ImageLibrary["animation_play"];
            }
        }


        private void UpdateSlider()
        {
            int sliderValue;

            // Invoke blocks the timer thread until the step is applied, so the Elapsed handler
            // decides on a restart only after the slider has moved.
            if (_animationToolBar.InvokeRequired)
            {
                ThreadStart method = delegate
               {
                   UpdateSlider();
               };
                _animationToolBar.Invoke(method, null);
            }
            else
            {
                // _frameInc is +1 going forward and -1 going backward while ramping.
                sliderValue = _slider.Position + (_frameInc * _slider.TickInterval);
                if (sliderValue > _slider.Maximum)
                {
                    // Ramp with repeat reverses at the end. With 5 frames, position 5 goes to 6,
                    // which is too high, so it goes back to 4 and runs backward.
                    if (_ramp && _repeat)
                    {
                        _frameInc = -_frameInc;
                        // One step below Maximum keeps the last frame from showing twice in a row.
                        // Without Ramp, the branch below wraps straight to Minimum, so 5 goes to
                        // 1. Without Repeat, the slider stays on the last frame.
                        sliderValue = _slider.Maximum - _slider.TickInterval;
                    }
                    else if (_repeat)
                        sliderValue = _slider.Minimum;
                    else
                        return;
                }
                else if (sliderValue < _slider.Minimum)
                {
                    // This mirrors the upper bound: going backward from 1 gives 0, so ramping
                    // reverses to +1 and moves to 2.
                    if (_ramp && _repeat)
                    {
                        _frameInc = -_frameInc;
                        sliderValue = _slider.Minimum + _slider.TickInterval;
                    }
                    else if (_repeat)
                    {
                        // If Ramp is switched off while running backward, the step is forced
                        // forward again so playback heads toward the end.
                        _frameInc = 1;
                        sliderValue = _slider.Minimum;
                    }
                    else
                        return;
                }

                _slider.Position = sliderValue;
            }
        }


        private void _playPauseButton_ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs args)
        {
            // Reads the state without the lock; Start and Pause recheck it under the lock, so a
            // stale read only turns the click into a no-op.
            if (_animationState == State.Running)
                PauseAnimating();
            else
                StartAnimating();
        }


        private void _stopButton_ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs args)
        {
            StopAnimating();
        }


        private void _frameCountDropDown_CurrentSelectionChanged(object sender, ComboBoxSelectionChangedEventArgs args)
        {
            lock (_monitorObject)
            {
                // A label of 40 plus the plural word becomes "40 " after the replacements and
                // parses to 40; int.Parse throws if anything but the number and spaces remains.
                string selectedText = _frameCountDropDown.SelectedText;
                if (String.IsNullOrEmpty(selectedText))
                {
                    // With -1, StartAnimating refuses to run, and the slider range stays as it was
                    // because the method returns before FormatSlider.
                    _frameCount = -1;
                    return;
                }
                // Removes the plural word before the singular one, so "Frame" is not stripped out
                // of "Frames" and left as an "s". int.Parse allows the spaces that remain.
                _frameCount = int.Parse(selectedText.Replace(_localisedString_FRAMES, "").Replace(_localisedString_FRAME, ""));
            }

            // Called outside the lock; the slider is re-ranged from the new count and rewound to
            // frame 1.
            FormatSlider();
        }


        private void _playbackDurationDropDown_CurrentSelectionChanged(object sender, ComboBoxSelectionChangedEventArgs args)
        {
            lock (_monitorObject)
            {
                string selectedText = _playbackDurationDropDown.SelectedText;
                // Unlike the frame-count handler, this does not touch the slider; the duration
                // matters only when StartAnimating computes the interval.
                if (!String.IsNullOrEmpty(selectedText))
                    _playbackDuration = Single.Parse(selectedText.Replace(_localisedString_SECONDS, "").Replace(_localisedString_SECOND, ""));
                else
                    _playbackDuration = -1;
            }
        }


        private void _animationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped around the blocking UI update so elapsed events do not pile up.
            _animationTimer.Stop();
            UpdateSlider();
            lock (_monitorObject)
            {
                // A Pause or Stop during the blocking update leaves the timer off, since only a
                // Running state restarts it.
                if (_animationState == State.Running)
                    _animationTimer.Start();
            }
        }


        private void _slider_SliderMoved(object sender, SliderMovedEventArgs args)
        {
            lock (_monitorObject)
            {
                // The slider position is the frame number, from 1 to FrameCount.
                _currentFrame = _slider.Position;
                if (CurrentFrameChanged != null)
                {
                    Monitor.Exit(_monitorObject);
                    // Handlers run without the lock, so they may call StartAnimating,
                    // PauseAnimating or StopAnimating.
                    CurrentFrameChanged(this, new CurrentFrameChangedEventArgs(_currentFrame));
                    Monitor.Enter(_monitorObject);
                }

                // Reaching the last frame ends playback only when Repeat is off. StopAnimating
                // re-enters this lock, which Monitor allows.
                if (_currentFrame == _frameCount && !_repeat)
                    StopAnimating();
            }
        }

        #endregion
    }
}
