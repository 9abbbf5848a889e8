/*
 * Tracks one task's progress in work units and passes it up a chain of monitors. BeginTask sets
 * the total and starts the task. Worked and Done act only while the task is in progress: they
 * clamp the completed units to the total, pass this monitor's proportional share on to the parent,
 * then raise ProgressChanged. Cancel and Interrupt end an in-progress task unless cancellation is
 * blocked. Sub monitors copy the parent's cancel settings and command context when created and are
 * queued in Steps, and Dispose ends the task and drops every handler.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Commands;

namespace Melmedex.Core.ProgressMonitoring
{
    /// <summary>
    /// A progress monitor: a task begins with a number of work units, reports work done and ends;
    /// every change is reported through ProgressChanged. A sub monitor takes a share of its parent's
    /// work units and adds its progress to the parent's in proportion.
    /// </summary>
    public class ProgressMonitor : IProgressMonitor, IDisposable
    {
        public delegate void ProgressChangedHandler(IProgressMonitor monitor, IDictionary<string, object> data);

        private readonly ProgressMonitor _parent;
        /// <summary>
        /// The part of the parent's total this monitor stands for; _reportedToParent is how much of
        /// it was passed on already, so each report sends only the difference.
        /// </summary>
        private readonly double _parentWorkUnits;
        private double _reportedToParent;
        private readonly Queue<IProgressMonitor> _steps = new Queue<IProgressMonitor>();

        public event ProgressChangedHandler ProgressChanged;

        public ProgressMonitor()
        {
            ProgressStatus = ProgressStatus.NOT_STARTED;
            CanAbort = true;
        }

        /// <summary>
        /// The settings are copied once, so later changes to the parent's CanAbort, CanInterrupt or
        /// BlockCancellation do not reach this sub monitor.
        /// </summary>
        protected ProgressMonitor(ProgressMonitor parent, double parentWorkUnits)
            : this()
        {
            _parent = parent;
            _parentWorkUnits = parentWorkUnits;
            CanAbort = parent.CanAbort;
            CanInterrupt = parent.CanInterrupt;
            BlockCancellation = parent.BlockCancellation;
            CommandContext = parent.CommandContext;
        }

        public IProgressMonitor Parent
        {
            get { return _parent; }
        }

        public IProtectedContext CommandContext { get; set; }
        public bool BlockCancellation { get; set; }
        public ProgressStatus ProgressStatus { get; private set; }
        public double TotalWorkUnits { get; private set; }
        public double CompletedWorkUnits { get; private set; }
        public string TaskName { get; private set; }
        public string TaskStatus { get; private set; }
        public string TaskDetails { get; private set; }
        public bool CanAbort { get; set; }
        public bool CanInterrupt { get; set; }
        public bool CanHandleInterrupt { get; set; }
        public bool IsLongRunningCancel { get; set; }
        public bool IsLongRunningInterrupt { get; set; }

        /// <summary>The sub monitors created so far, in order.</summary>
        public Queue<IProgressMonitor> Steps
        {
            get { return _steps; }
        }

        public bool IsCancelled
        {
            get { return ProgressStatus == ProgressStatus.ABORTED; }
        }

        /// <summary>
        /// This moves the task to IN_PROGRESS from any status, so a finished or aborted monitor can
        /// be begun again from zero.
        /// </summary>
        public void BeginTask(string taskName, double totalWorkUnits)
        {
            TaskName = taskName;
            TotalWorkUnits = totalWorkUnits;
            CompletedWorkUnits = 0;
            ProgressStatus = ProgressStatus.IN_PROGRESS;
            OnProgressChanged();
        }

        public void SetTaskStatus(string status, string details)
        {
            TaskStatus = status;
            TaskDetails = details;
            OnProgressChanged();
        }

        public void Worked(double workUnits)
        {
            if (ProgressStatus != ProgressStatus.IN_PROGRESS)
                return;
            // With a total of 10 and 8 done, Worked(5) leaves 10 rather than 13.
            CompletedWorkUnits = Math.Min(TotalWorkUnits, CompletedWorkUnits + workUnits);
            ReportToParent();
            OnProgressChanged();
        }

        public void Done()
        {
            // A monitor never begun or already ended ignores Done, so calling Dispose after Done
            // reports nothing more.
            if (ProgressStatus != ProgressStatus.IN_PROGRESS)
                return;
            CompletedWorkUnits = TotalWorkUnits;
            ReportToParent();
            ProgressStatus = ProgressStatus.COMPLETED;
            OnProgressChanged();
        }

        public void Cancel()
        {
            // Only an in-progress task can be aborted, and CanAbort false or BlockCancellation
            // true leaves it running.
            if (BlockCancellation || !CanAbort || ProgressStatus != ProgressStatus.IN_PROGRESS)
                return;
            ProgressStatus = ProgressStatus.ABORTED;
            OnProgressChanged();
        }

        public void Interrupt()
        {
            // Unlike Cancel, this does not check CanAbort or CanInterrupt; only BlockCancellation
            // stops it.
            if (BlockCancellation || ProgressStatus != ProgressStatus.IN_PROGRESS)
                return;
            ProgressStatus = ProgressStatus.INTERRUPTED;
            OnProgressChanged();
        }

        /// <summary>A monitor for a part of this task, worth the given share of its work units.</summary>
        public ProgressMonitor CreateSubProgressMonitor(double parentWorkUnits)
        {
            // The sub monitor is queued before it is returned, so Steps keeps creation order. It
            // still needs BeginTask before its Worked calls count.
            ProgressMonitor sub = CreateSubProgressMonitorObject(parentWorkUnits);
            _steps.Enqueue(sub);
            return sub;
        }

        /// <summary>
        /// Override this to create a derived monitor; CreateSubProgressMonitor queues whatever it
        /// returns.
        /// </summary>
        protected virtual ProgressMonitor CreateSubProgressMonitorObject(double parentWorkUnits)
        {
            return new ProgressMonitor(this, parentWorkUnits);
        }

        public virtual void Dispose()
        {
            // Done comes first so the final progress still reaches the parent and the handlers
            // before they are cleared.
            Done();
            ProgressChanged = null;
        }

        private void ReportToParent()
        {
            // A zero total is skipped because it would be a division by zero.
            if (_parent == null || TotalWorkUnits <= 0)
                return;
            // With a share of 20 parent units, a total of 50 and 25 completed, the share is 10; if
            // 6 was already reported, the parent gets Worked(4).
            double share = _parentWorkUnits * CompletedWorkUnits / TotalWorkUnits;
            _parent.Worked(share - _reportedToParent);
            _reportedToParent = share;
        }

        private void OnProgressChanged()
        {
            // The handler is copied to a local so a handler removed between the check and the call
            // is not invoked as null. Each call gets a new, empty dictionary.
            var handler = ProgressChanged;
            if (handler != null)
                handler(this, new Dictionary<string, object>());
        }
    }
}
