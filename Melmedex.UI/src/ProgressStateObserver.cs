/*
 * Mirrors the state of one progress monitor, identified by monitor id, from the TASK_PROGRESS and
 * TASK_COMPLETE events it subscribes to in its constructor. Each matching event overwrites the
 * copied task fields. The observer then either re-registers with ProgressManager or refreshes the
 * shell percentage and raises a TASK_PROGRESS notification. A list of named steps with work units
 * answers CurrentStep, LastStep and NextStep, and ProgressManager fills it through SetSteps and
 * AddStep. An optional regex on task details, copied in by ProgressManager, schedules a one-time
 * abort or interrupt on a thread-pool thread after a delay. cancelProgress publishes a TASK_ABORT
 * or TASK_INTERRUPT request for the same id, which ProgressStopObserver turns into Cancel or
 * Interrupt on the monitor. Stop ends the subscription, and later cancel requests are then
 * refused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;

using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.ProgressMonitoring;

using Melmedex.Utilities.Sdk;
using Melmedex.UI;
using Melmedex.UI.Dialogs;
using System;
namespace Melmedex.UI
{
    /// <summary>
    /// Class used to monitor a_progress and react accordingly. Observes progress events through the unified event manager.
    /// </summary>
    public class ProgressStateObserver : IEventObserver, IDisposable
    {
        /// <summary>
        /// Subscribing here means each instance gets events until Stop is called. ProgressManager
        /// creates one per TASK_INIT.
        /// </summary>
        internal ProgressStateObserver
        (
          string monitorId,
          string taskName,
          string taskStatus,
          string taskDetails,
          double totalWorkUnits,
          double completedWorkUnits,
          ProgressStopping progressStopping,
          bool canUpdate
        )
        {
            _monitorId = monitorId;
            _taskName = taskName;
            _taskStatus = taskStatus;
            _taskDetails = taskDetails;
            _totalWorkUnits = totalWorkUnits;
            _completedWorkUnits = completedWorkUnits;
            _progressStopping = progressStopping;
            _canUpdate = canUpdate;

            // Observe progress events through the unified event manager
            UIManager.Instance.EventManager.Subscribe(this, new ProgressEventFilter(ProgressEventType.TASK_PROGRESS | ProgressEventType.TASK_COMPLETE));
        }
        /// <summary>
        /// Leaves every field at its default and subscribes to nothing.
        /// </summary>
        private ProgressStateObserver()
        {
        }

        public string MonitorId
        {
            get { return _monitorId; }
        }
        public string TaskName
        {
            get { return _taskName; }
        }
        public string TaskStatus
        {
            get { return _taskStatus; }
        }
        public string TaskDetails
        {
            get { return _taskDetails; }
        }
        public double CompletedWorkUnits
        {
            get { return _completedWorkUnits; }
        }
        public double TotalWorkUnits
        {
            get { return _totalWorkUnits; }
        }
        public ProgressStopping ProgressStopping
        {
            get { return _progressStopping; }
        }
        public bool CanUpdate
        {
            get { return _canUpdate; }
        }
        public bool CanStop
        {
            // True when abort, interrupt or both are allowed.
            get { return _progressStopping != ProgressStopping.None; }
        }

        /// <summary>
        /// Set by ProgressManager for nested progress. Null marks a root.
        /// </summary>
        internal ProgressStateObserver Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Returns the name of last step before the current step.
        /// Returns string.Empty if there is no last step.
        /// If the current step has not set yet, the name of the last step is returned.
        /// </summary>
        public string LastStep
        {
            get
            {
                if (_steps == null || _steps.Count == 0)
                {
                    return string.Empty;
                }

                // CurrentStep falls back to TaskStatus, so this branch runs only when both are
                // null or empty.
                if (string.IsNullOrEmpty(CurrentStep))
                {
                    return _steps.LastOrDefault().TaskName;
                }
                else
                {
                    // For steps A, B, C: a current step of B returns A. A current step of A gives
                    // index 0 and returns empty. A name not in the list gives -1 and returns
                    // empty.
                    int idx = _steps.FindIndex(s => s.TaskName == CurrentStep);
                    if (idx > 0)
                    {
                        return _steps[idx - 1].TaskName;
                    }
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the name of next step after the current step.
        /// Returns string.Empty if there is no next step.
        /// If the current step has not set yet, the name of the first step is returned.
        /// </summary>
        public string NextStep
        {
            get
            {
                if (_steps == null || _steps.Count == 0)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(CurrentStep))
                {
                    return _steps.FirstOrDefault().TaskName;
                }
                else
                {
                    int idx = _steps.FindIndex(s => s.TaskName == CurrentStep);
                    // For steps A, B, C: a current step of B returns C. A current step of C
                    // returns empty, as does a name not in the list.
                    if (idx >= 0 && idx < _steps.Count - 1)
                    {
                        return _steps[idx + 1].TaskName;
                    }
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the name of current step.
        /// If no step is set, the returned value is the same as TaskStatus.
        /// </summary>
        public string CurrentStep
        {
            get
            {
                // After the parent link clears the step, this returns TaskStatus. LastStep and
                // NextStep then find a step only if TaskStatus equals a step name.
                return _currentStep ?? _taskStatus;
            }
            set
            {
                _currentStep = value;
            }
        }
        /// <summary>
        /// returns the work unit allocation of a specific step in parent.
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public double WorkUnitInParent(string step)
        {
            // Returns the first step with that name, or -1 when there is none.
            var s = _steps.Find(t => t.TaskName == step);
            if (s != null)
            {
                return s.WorkUnits;
            }
            return -1;
        }

        /// <summary>
        /// Replaces the whole list, so steps added earlier through AddStep are lost. Null empties
        /// the current list instead.
        /// </summary>
        internal void SetSteps(IEnumerable<IProgressMonitor> steps)
        {
            if (steps == null)
            {
                _steps.Clear();
                return;
            }

            _steps = new List<ProgressStepInfo>();
            foreach (var step in steps)
            {
                // Each step keeps the sub-monitor's task name and its total work units.
                _steps.Add(new ProgressStepInfo(step.TaskName, step.TotalWorkUnits));
            }
        }
        internal void AddStep(string name, double workUnits)
        {
            // A repeated name is ignored, and its first work-unit value stays.
            if (_steps.Find(s => s.TaskName == name) == null)
            {
                _steps.Add(new ProgressStepInfo(name, workUnits));
            }
        }

        // Observes progress events through the unified event manager
        public void Receive(IEvent eventInfo)
        {
            IProgressEvent progressEvent = eventInfo as IProgressEvent;
            // Every observer receives every progress event, so the id check keeps only this
            // monitor's events.
            if (progressEvent != null && progressEvent.MonitorId == _monitorId)
            {
                _taskName = progressEvent.TaskName;
                _taskStatus = progressEvent.TaskStatus;
                _taskDetails = progressEvent.TaskDetails;
                _progressStopping = progressEvent.ProgressStopping;
                _completedWorkUnits = progressEvent.CompletedWorkUnits;
                _totalWorkUnits = progressEvent.TotalWorkUnits;

                // If the manager does not track this id, the observer re-adds itself silently.
                // Otherwise it refreshes the shell and notifies listeners.
                if (ProgressManager.Instance[_monitorId] == null)
                {
                    ProgressManager.Instance.AddProgress(this);
                }
                else
                {
                    // Calculate progress completion percentage and reflect changes in task bar
                    ProgressManager.Instance.CalcOverallProgress(this);
                    ProgressManager.Instance.FireNotification(this, ProgressEventType.TASK_PROGRESS);
                }

                // Automatic cancellation is checked only while in progress, and at most once,
                // because the check clears the pattern.
                if (progressEvent.ProgressStatus == Core.ProgressMonitoring.ProgressStatus.IN_PROGRESS)
                {
                    int delayInSeconds;
                    Core.Events.ProgressEventType autoCancelType;
                    if (shouldDoAutomaticCancellation(out autoCancelType, out delayInSeconds))
                    {
                        // The delay runs on a pool thread so event delivery is not blocked.
                        // Exceptions are published as events, because an unhandled exception on a
                        // pool thread would end the process.
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            try
                            {
                                Thread.Sleep(delayInSeconds * 1000);
                                // Passing the current ProgressStopping normally makes
                                // cancelProgress skip its permission check. noUserMessage
                                // suppresses every dialog.
                                cancelProgress(autoCancelType, ProgressStopping, noUserMessage: true);
                            }
                            catch (Exception ex)
                            {
                                Melmedex.Core.Events.EventManager.FrameworkInstance.PublishAndWait(Core.Messaging.MessageExtractor.GetEventForException(ex));
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Setup automatic cancellaiton or interruption of the progress when it ends.
        /// The interface is exposed to progress manager.
        /// </summary>
        /// <param name="uponTaskDetailPattern">The cancellation only applies to the progress with task detail.</param>
        /// <param name="cancelType">The type of automatic cancellaiton event</param>
        /// <param name="delayInSeconds">Delay to wait before cancelling the progress</param>
        internal
        void
        SetupAutomaticCancellation(string uponTaskDetailPattern, Core.Events.ProgressEventType cancelType, int delayInSeconds)
        {
            // The pattern is compiled here, so an invalid regex throws at setup time.
            _autoCancelUponTaskDetailPattern = new Regex(uponTaskDetailPattern);
            _autoCancelType = cancelType;
            _delayInSeconds = delayInSeconds;
        }

        /// <summary>
        /// Whether the progress should be cancelled upon condition matches specific task details
        /// </summary>
        /// <returns></returns>
        private
        bool
        shouldDoAutomaticCancellation(out Core.Events.ProgressEventType autoCancelType, out int delayInSeconds)
        {
            // These defaults go back to the caller only when the result is false.
            autoCancelType = Melmedex.Core.Events.ProgressEventType.TASK_ABORT;
            delayInSeconds = 2;
            lock (_autoCancelLock)
            {
                if (_autoCancelUponTaskDetailPattern != null)
                {
                    if (_autoCancelUponTaskDetailPattern.IsMatch(_taskDetails))
                    {
                        // Clearing under the lock stops concurrent events from scheduling a second
                        // cancellation.
                        _autoCancelUponTaskDetailPattern = null;
                        autoCancelType = _autoCancelType;
                        delayInSeconds = _delayInSeconds;
                        return true;
                    }
                }

            }
            return false;
        }

        internal 
        void 
        cancelProgress
        (
            Core.Events.ProgressEventType cancelEventType,
            ProgressStopping progressStopping,
            bool noUserMessage = false
        )
        {
            // After Stop, the task counts as finished and no request is published.
            if (!IsSubscribed)
            {
                if (!noUserMessage)
                {
                    // We are very close to finishing the progress, but not fully actually completing it yet
                    string msg = cancelEventType == Melmedex.Core.Events.ProgressEventType.TASK_ABORT ?
                        Message.Format("Task has already completed, and cannot be aborted.") :
                        Message.Format("Task has already completed, and cannot be interrupted.");

                    new MessageDialog(MessageType.Warning, null, msg, MessageDialogButtons.OK).ShowDialog();
                }
                return;
            }

            // The caller passes the stopping setting it last saw. Only when that differs from the
            // current one is the requested kind checked again. For example, if the caller saw
            // Abort|Interrupt, the setting is now Interrupt only, and TASK_ABORT is requested,
            // done becomes true and nothing is sent.
            ProgressStopping stoppingSetting = ProgressStopping;
            if (progressStopping != stoppingSetting)
            {
                bool done = false;
                if (cancelEventType == Melmedex.Core.Events.ProgressEventType.TASK_ABORT)
                {
                    if ((stoppingSetting & ProgressStopping.Abort) != ProgressStopping.Abort)
                        done = true;
                }
                else
                {
                    if ((stoppingSetting & ProgressStopping.Interrupt) != ProgressStopping.Interrupt)
                        done = true;
                }

                if (done)
                {
                    if (!noUserMessage)
                    {
                        string msg = cancelEventType == Melmedex.Core.Events.ProgressEventType.TASK_ABORT ?
                                    Message.Format("The current task cannot accept abort request.") :
                                    Message.Format("The current task cannot accept interrupt request.");

                        new MessageDialog(MessageType.Warning, null, msg, MessageDialogButtons.OK).ShowDialog();
                    }

                    return;
                }
            }

            // Fire the cancellation request event
            var progressEvent = new ProgressEvent(cancelEventType, MonitorId, "ProgressStateObserver", _taskName, _taskDetails);
            // ProgressStopObserver, subscribed with the same monitor id, receives this and calls
            // Cancel or Interrupt on the monitor.
            UIManager.Instance.EventManager.Publish(progressEvent, true);
        }

        internal void
        Stop()
        {
            // After this the observer receives no more events, and cancelProgress refuses
            // requests.
            UIManager.Instance.EventManager.Unsubscribe(this);
            IsSubscribed = false;
        }
        /// <summary>
        /// Locked because a pool thread can read this during automatic cancellation while Stop
        /// writes it.
        /// </summary>
        private bool IsSubscribed
        {
            get
            {
                lock (_lock)
                {
                    return _isSubscribed;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isSubscribed = value;
                }
            }
        }
        /// <summary>
        /// Does not unsubscribe; only Stop ends the subscription.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// One named step and its share of work units in the parent.
        /// </summary>
        class ProgressStepInfo
        {
            public string TaskName;
            public double WorkUnits;
            public ProgressStepInfo(string name, double unit)
            {
                TaskName = name;
                WorkUnits = unit;
            }
        }
        protected ProgressStateObserver _parent;
        protected string _currentStep;
        /// <summary>
        /// Starts empty. The code shown only ever replaces it with a new list or clears it.
        /// </summary>
        private List<ProgressStepInfo> _steps = new List<ProgressStepInfo>();

        private string _monitorId;
        private string _taskName;
        private string _taskStatus;
        private string _taskDetails;
        private double _completedWorkUnits;
        private double _totalWorkUnits;
        private ProgressStopping _progressStopping;
        private bool _canUpdate;

        /// <summary>
        /// Used for test
        /// </summary>
        private Regex _autoCancelUponTaskDetailPattern;
        /// <summary>
        /// Cancellation kind to publish once the task-details pattern matches.
        /// </summary>
        private Core.Events.ProgressEventType _autoCancelType;
        /// <summary>
        /// Seconds to wait before publishing the automatic cancellation.
        /// </summary>
        private int _delayInSeconds;
        /// <summary>
        /// Guards the read-and-clear of the pattern in shouldDoAutomaticCancellation.
        /// </summary>
        private object _autoCancelLock = new object();
        /// <summary>
        /// True from construction until Stop.
        /// </summary>
        private bool _isSubscribed = true;
        private object _lock = new object();
    }
}
