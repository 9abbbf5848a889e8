/*
 * Keeps the list of ProgressStateObserver objects built from progress events, drives the shell
 * progress display, and raises Changed for UI listeners. Receive handles only TASK_INIT, which
 * creates an observer linked to the parent found by "ParentMonitor" id, and TASK_COMPLETE, which
 * removes the observer and its descendants. A progress with no Parent is a root. Automatic
 * cancellation settings from SetupAutomaticCancellation are held until a root progress is added
 * while it is the only root. They are then copied onto it and cleared, so they apply once.
 * Observers also call back into AddProgress, CalcOverallProgress and FireNotification when their
 * own progress events arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.UI
{
    /// <summary>
    /// Events generated from the progress monitor after it began. Publish to
    /// application event manager. Listeners/observers can monitor the progress
    /// activity of the application and/or cancel, interrupt long running tasks
    /// </summary>
    public class ProgressManager : IEventObserver
    {
#region [ Singleton ]
        /// <summary>
        /// Settable static instance. It stays null until assigned, and ProgressStateObserver
        /// dereferences it on every matching event.
        /// </summary>
        internal static ProgressManager Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        internal ProgressManager
        (
        )
        {
        }
#endregion [ Singleton ]

        /// <summary>
        /// Implementation of IObserver method that will converts progress events into 
        /// outside facing progress events
        /// </summary>
        /// <param name="eventInfo"></param>
        public 
        void 
        Receive
        (
            Core.Events.IEvent eventInfo
        )
        {
            IProgressEvent progressEvent = eventInfo as IProgressEvent;
            if (progressEvent != null)
            {
                // Other event types are ignored here. TASK_PROGRESS updates are handled by each
                // ProgressStateObserver.
                if (progressEvent.ProgressEventType == ProgressEventType.TASK_INIT)
                {
                    // An id that matches no tracked progress leaves parent null, so the new
                    // progress is treated as a root.
                    string parentMonitor = eventInfo.GetData("ParentMonitor") as string;
                    ProgressStateObserver parent = null;
                    if (!string.IsNullOrEmpty(parentMonitor))
                    {
                        parent = this[parentMonitor];
                    }
                    AddProgress(progressEvent, parent);


                }
                else if (progressEvent.ProgressEventType == ProgressEventType.TASK_COMPLETE)
                {
                    // Completing a parent also completes all its tracked descendants.
                    RemoveProgress(progressEvent.MonitorId);
                }
            }
        }

        public 
        List<ProgressStateObserver> 
        Progresses
        {
            get { return _progresses; }
        }

#region ProgressState members
        /// <summary>
        /// Builds a new list on each read, so callers may change it freely.
        /// </summary>
        public List<Melmedex.UI.ProgressStateObserver> RootProgresses
        {
            get
            {
                return _progresses.Where(p => p.Parent == null).ToList();
            }
        }

        /// <summary>
        /// True while at least one root progress is tracked.
        /// </summary>
        public bool HasActiveProgress
        {
            get
            {
                return _progresses.Where(p => p.Parent == null).Any();
            }
        }

        /// <summary>
        /// Returns null when no progress has that id. With duplicate ids, the first added wins.
        /// </summary>
        public ProgressStateObserver this[string id]
        {
            get
            {
                return _progresses.FirstOrDefault(p => p.MonitorId == id);
            }
        }

        public delegate void ProgressStateHandler(ProgressStateObserver sender, ProgressEventType eventType);
        public event ProgressStateHandler Changed;
#endregion

        /// <summary>
        /// Creating the observer subscribes it to progress events, so from here on it updates
        /// itself. It is linked to its parent before steps, the shell display and notification are
        /// handled.
        /// </summary>
        protected void 
        AddProgress
        (
            IProgressEvent progressEvent,
            ProgressStateObserver parent
        )
        {            
            ProgressStateObserver po = new ProgressStateObserver(
                progressEvent.MonitorId,
                progressEvent.TaskName,
                progressEvent.TaskStatus,
                progressEvent.TaskDetails,
                progressEvent.TotalWorkUnits,
                progressEvent.CompletedWorkUnits,
                progressEvent.ProgressStopping,
                progressEvent.CanUpdate);
            _progresses.Add(po);

            if (parent != null)
            {
                // The child's task becomes a step of the parent (AddStep ignores repeated names)
                // and the parent's current step.
                parent.AddStep(progressEvent.TaskName, progressEvent.TotalWorkUnits);
                parent.CurrentStep = po.TaskName;
                po.Parent = parent;
            }

            // If the event is not an IEvent, an empty queue reaches SetSteps and the step list
            // becomes empty. If "Steps" is missing or not a queue, steps is null and the observer
            // keeps its default empty list.
            Queue<IProgressMonitor> steps = new Queue<IProgressMonitor>();
            if (progressEvent is IEvent)
            {
                steps = (progressEvent as IEvent).GetData("Steps") as Queue<IProgressMonitor>;
            }
            if (steps != null)
            {
                po.SetSteps(steps);
            }


            // If this is the first progress, start the progress display
            if (RootProgresses.Count == 1)
            {
                // Runs when exactly one root exists right after the add.
                ShellUtil.StartProgress();

                // And setup automatic cancellation on this progress.
                if (parent == null)
                {
                    // Pending automatic cancellation is attached only to a root progress.
                    setupAutomaticCancellation(po);
                }
            }

            // The shell shows the percentage of the progress just added, not a combined total.
            CalcOverallProgress(po);
            FireNotification(po, ProgressEventType.TASK_INIT);
        }
        /// <summary>
        /// Used by an observer that receives an event for an id not in the list. It adds at most
        /// once by id and fires no notification.
        /// </summary>
        internal void AddProgress(ProgressStateObserver progressObserver)
        {
            if (this[progressObserver.MonitorId] == null)
                _progresses.Add(progressObserver);

            if (RootProgresses.Count == 1)
            {
                // As in the other overload, a lone root picks up pending automatic cancellation.
                setupAutomaticCancellation(progressObserver);
            }
        }

        /// <summary>
        /// Children are removed depth-first before the node itself. An unknown id removes nothing,
        /// but the pending-cancellation check below still runs.
        /// </summary>
        protected void 
        RemoveProgress
        (
            string monitorId
        )
        {
            ProgressStateObserver progressObserver = this[monitorId];
            if (progressObserver != null)
            {
                List<ProgressStateObserver> children = _progresses.FindAll(p => p.Parent == progressObserver);
                foreach (ProgressStateObserver child in children)
                {
                    RemoveProgress(child.MonitorId);
                }

                if (progressObserver.Parent != null)
                {
                    // With the step cleared, the parent's CurrentStep falls back to its
                    // TaskStatus.
                    progressObserver.Parent.CurrentStep = null;
                }

                // Unsubscribes the observer, so it gets no more events and any later cancel
                // request reports the task as complete.
                progressObserver.Stop();
                _progresses.Remove(progressObserver);

                // With the list empty this ends the shell progress. Otherwise the shell shows the
                // removed progress's last percentage.
                CalcOverallProgress(progressObserver);
                FireNotification(progressObserver, ProgressEventType.TASK_COMPLETE);
            }

            if (!HasActiveProgress)
            {
                // A cancellation that was set up but never copied to a progress is dropped once no
                // root remains.
                clearAutomaticCancellation();
            }
        }

        internal 
        void 
        FireNotification
        (
            ProgressStateObserver observer,
            ProgressEventType eventType
        )
        {
            if (Changed != null)
            {
                Changed(observer, eventType);
            }
        }

        internal 
        void 
        CalcOverallProgress
        (
            ProgressStateObserver progress
        )
        {
            // An empty list means no progress is left, so the display is ended instead of set.
            if (_progresses.Count == 0)
            {
                ShellUtil.EndProgress();

                return;
            }

            // Percentage of this progress truncated to int. For example, 25 of 200 units gives
            // (int)12.5 = 12.
            ShellUtil.SetProgress((int)((progress.CompletedWorkUnits * 100.0) / (double)progress.TotalWorkUnits));
        }

        /// <summary>
        /// Setup automatic cancellaiton or interruption of the progress upon the task detail pattern when the progress ends.
        /// This method is intended to setup only once in test case to simulate an urgent abortion for a progress.
        /// Immediately after setup any progress with the pattern will be aborted/interrupted eventually.
        /// </summary>
        /// <param name="uponTaskDetailPattern">Any progress with the task detail will be automatically cancelled upon end</param>
        /// <param name="cancelType">Event type used for cancelling the progress</param>
        /// <param name="delayInSeconds">Wait delay before cancelling the progress</param>
        public void
        SetupAutomaticCancellation(
            string uponTaskDetailPattern,
            Core.Events.ProgressEventType cancelType,
            int delayInSeconds)
        {
            // Values below 2 throw. A delay of exactly 2 is accepted.
            if (delayInSeconds < 2)
            {
                throw new ArgumentException("delayInSeconds must be greater than 2 seconds");
            }

            // Only stored here. The next lone root progress added receives these values.
            _autoCancelUponTaskDetailPattern = uponTaskDetailPattern;
            _autoCancelType = cancelType;
            _autoCancelDelayInSeconds = delayInSeconds;
        }

        /// <summary>
        /// Copy automatic cancellation information to the last progress to run.
        /// </summary>
        /// <param name="rootProgress"></param>
        private 
        void 
        setupAutomaticCancellation
        (
            ProgressStateObserver rootProgress
        )
        {
            // A null pattern means nothing is pending. Clearing right after copying keeps the
            // setup to a single progress.
            if (_autoCancelUponTaskDetailPattern != null)
            {
                rootProgress.SetupAutomaticCancellation(_autoCancelUponTaskDetailPattern, _autoCancelType, _autoCancelDelayInSeconds);
                clearAutomaticCancellation();
            }
        }

        private 
        void 
        clearAutomaticCancellation()
        {
            _autoCancelUponTaskDetailPattern = null;
        }

        /// <summary>
        /// Every tracked progress, roots and children alike, in order of addition.
        /// </summary>
        private List<ProgressStateObserver> _progresses = new List<ProgressStateObserver>();
        /// <summary>
        /// A non-null value marks a pending automatic cancellation.
        /// </summary>
        private string _autoCancelUponTaskDetailPattern;
        private ProgressEventType _autoCancelType;
        private int _autoCancelDelayInSeconds;

        private static ProgressManager _instance;

    }
}
