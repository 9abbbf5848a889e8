using System;
using System.Collections.Generic;
using System.Threading;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    /// <summary>
    /// Runs one mover per tab and tracks them in CurrentMoveOps; a new move for a tab stops the
    /// previous one.
    /// </summary>
    internal class TabAnimator
    {
        #region [TabMover class]
        /// <summary>
        /// Helper class that moves a tab header to a new offset in the TabControl.
        /// It moves the tab on a separate thread. 
        /// </summary>
        private class TabMover
        {
            #region [Member variables]

            private TabAnimator _animator;
            private Tab2 _tab;
            private int _newOffset;
            private bool _stop;

            #endregion

            #region [Constructor]

            public TabMover(TabAnimator animator, Tab2 tab, int newOffset)
            {
                _animator = animator;
                _tab = tab;
                _newOffset = newOffset;
            }
            #endregion

            #region [Public methods]

            /// <summary>
            /// Starts the Tab move procedure immediately.
            /// </summary>
            public void Start()
            {
                ThreadStart workerMethod = new ThreadStart(Worker);
                // The delegate's BeginInvoke runs Worker on a thread-pool thread; exceptions from
                // it are swallowed in EndInvoke.
                workerMethod.BeginInvoke(result =>
                {
                    try
                    {
                        workerMethod.EndInvoke(result);
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        lock (_animator.CurrentMoveOps)
                        {
                            TabMover currentMover;
                            // Only removes its own entry; a newer mover for the same tab may
                            // already have replaced it.
                            if (_animator.CurrentMoveOps.TryGetValue(_tab, out currentMover) && currentMover == this)
                            {
                                _animator.CurrentMoveOps.Remove(_tab);
                            }
                        }
                    }
                }, null);
            }

            /// <summary>
            /// Stops the move procedure that is currently in progress. Pending
            /// tab movements are cancelled.
            /// </summary>
            public void Stop()
            {
                // A cooperative flag checked between steps; a step already in progress still
                // completes.
                _stop = true;
            }

            /// <summary>
            /// Our worker thread, that moves the tab accordingly to the Offset provided. 
            /// </summary>
            private void Worker()
            {
                int currentHeaderOffset = _tab.HeaderOffset;
                // Steps are 4 pixels in the direction of the target, so the loop can overshoot by
                // up to 3 pixels.
                this.Animate(currentHeaderOffset, _newOffset > currentHeaderOffset ? 4 : -4);

                if (_stop)
                {
                    return;
                }

                // make sure the tab is at the correct position if the animation was not stopped
                SetOffset(_tab, _newOffset);

            }

            /// <summary>
            /// Do the actual animation of the movement. There are 4 animation speeds, depending on the distance between
            /// the current position of the tab and the ending position of the tab being animated.
            /// So this loop moves the tab header quickly at first, and slows down as it gets closer to its end bounds,
            /// creating a nice tightening animation.
            /// </summary>
            /// <param name="currentHeaderOffset"></param>
            /// <param name="shiftDistance"></param>
            private void Animate(int currentHeaderOffset, int shiftDistance)
            {
                int offset = currentHeaderOffset;
                // The loop ends once the target is reached or passed; if the offset already equals
                // the target, it does not run.
                while (shiftDistance < 0 ? offset > _newOffset : offset < _newOffset)
                {
                    int distance = Math.Abs(offset - _newOffset);

                    SetOffset(_tab, offset);

                    if (_stop)
                    {
                        return;
                    }

                    // Determine sleep time
                    int sleepTime;
                    // Larger remaining distances sleep less per 4-pixel step, so the header moves
                    // fast at first and slows near the end.
                    if (distance > 225)
                    {
                        sleepTime = 1;
                    }
                    else if (distance > 175)
                    {
                        sleepTime = 2;
                    }
                    else if (distance > 100)
                    {
                        sleepTime = 3;
                    }
                    else
                    {
                        sleepTime = 4;
                    }

                    Thread.Sleep(sleepTime);

                    if (_stop)
                    {
                        return;
                    }

                    offset += shiftDistance;
                }
            }

            /// <summary /> 
            private delegate void SetOffsetDelegate(Tab2 tab, int newOffset);
            /// <summary>
            /// Sets the new offset value for the input parameter tab.
            /// Invalidates the tab that its header bounds should be repainted.
            /// </summary>
            /// <param name="tab"></param>
            /// <param name="newOffset"></param>
            public static void SetOffset(Tab2 tab, int newOffset)
            {
                Control control = tab.ParentTabControl;

                // Return if control is null
                if (control == null)
                {
                    return;
                }

                // Delegate thru the Invoke method if called from another thread
                if (control.InvokeRequired)
                {
                    // Marshals to the UI thread; Invoke blocks the worker until the offset is
                    // applied there.
                    SetOffsetDelegate setter = new SetOffsetDelegate(SetOffset);
                    control.Invoke(setter, new object[] { tab, newOffset });
                }
                else
                {
                    try
                    {
                        tab.SetHeaderOffset(newOffset);
                        control.Invalidate();
                    }
                    catch
                    {
                    }
                }
            }

            #endregion
        }
        #endregion

        #region [Member variables]
        private TabControl2 _parentTabControl;
        private Dictionary<Tab2, TabMover> CurrentMoveOps = new System.Collections.Generic.Dictionary<Tab2, TabMover>();
        #endregion

        #region [Constructor]

        public TabAnimator(TabControl2 parentTabControl)
        {
            _parentTabControl = parentTabControl;
        }

        #endregion

        #region [Public methods]

        public void SetTabHeaderOffset(Tab2 tab, int newOffset, bool animateMove)
        {
            // Monitor is used instead of lock so the lock can be released before the synchronous
            // SetOffset below, which may Invoke onto the UI thread.
            Monitor.Enter(CurrentMoveOps);
            TabMover moveTab;
            if (CurrentMoveOps.TryGetValue(tab, out moveTab))
            {
                // Stopping and removing any earlier mover keeps at most one mover per tab in the
                // dictionary.
                moveTab.Stop();
                CurrentMoveOps.Remove(tab);
            }

            if (animateMove)
            {
                TabMover newTabMover = new TabMover(this, tab, newOffset);
                // The mover is added after Start while the lock is still held, so its completion
                // callback cannot remove it before it is added.
                newTabMover.Start();

                CurrentMoveOps.Add(tab, newTabMover);
                Monitor.Exit(CurrentMoveOps);
            }
            else
            {
                Monitor.Exit(CurrentMoveOps);
                TabMover.SetOffset(tab, newOffset);
            }
        }

        /// <summary>
        /// Stops all Move Tab threads that are currently in progress.
        /// </summary>
        public void StopAllCurrentTabMovesAndClearList()
        {
            lock (CurrentMoveOps)
            {
                foreach (KeyValuePair<Tab2, TabMover> pair in CurrentMoveOps)
                {
                    pair.Value.Stop();
                }

                CurrentMoveOps.Clear();
            }
        }

        #endregion
    }
}
