using Melmedex.UI.Workspaces;
using System;

using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.Core.ProgressMonitoring;

using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;


namespace Melmedex.UI
{
  /// <summary>
  /// Gui based implementation of the Melmedex product's progress monitor.
  /// </summary>
  [PublishedAttribute]
  public class ProgressMonitor : Melmedex.Core.ProgressMonitoring.ProgressMonitor
  {
    /// <summary>
    /// Construct a top level progress monitor.
    /// </summary>
    [PublishedAttribute]
    public ProgressMonitor()
      : this(true)
    {
    }

    // flag whether the progress can be updated
    private bool _canUpdate = true;

    /// <summary>
    /// Construct a top level progress monitor.
    /// </summary>
    public ProgressMonitor(bool canUpdate)
      : base()
    {
      Initialize(canUpdate);
    }

    /// <summary>
    /// Construct a child progress monitor.
    /// </summary>
    /// <param name="parent">"Parent" progress monitor.</param>
    /// <param name="parentWorkUnits">The number of parent work units allotted to the child progress monitor.</param>
    protected ProgressMonitor
    (
      ProgressMonitor parent,
      double parentWorkUnits,
      bool canUpdate
    )
      : base(parent, parentWorkUnits)
    {
      Initialize(canUpdate);
    }

    /// <summary>
    /// Initialize the monitor(s).
    /// </summary>
    protected 
    void 
    Initialize
    (
      bool canUpdate
    )
    {
      _canUpdate = canUpdate;

      // The context is captured when the monitor is created, not when events fire.
      CommandContext = UIManager.SafeCommandContext;

      // Creating the stop observer also generates the MonitorId, so MonitorId is valid only after
      // Initialize.
      _progressStopObserver = new ProgressStopObserver(this);

      ProgressChanged += 
        delegate(
          Core.ProgressMonitoring.IProgressMonitor theMonitor,
          System.Collections.Generic.IDictionary<string, object> data
        )
        {
          // Without an event manager nothing is published, and TASK_INIT may then never be sent.
          UIEventManager eventManager = UIManager.Instance.EventManager;
          if (eventManager == null)
          {
            return;
          }

          ProgressEventType eventType = Core.Events.ProgressEventType.TASK_PROGRESS;

          Core.ProgressMonitoring.IProgressMonitor progress = theMonitor;
          Workspace workspace = UIManager.Instance.GetActiveWorkspace();

          switch (progress.ProgressStatus)
          {
            case Core.ProgressMonitoring.ProgressStatus.IN_PROGRESS:
              // The first IN_PROGRESS report becomes TASK_INIT; later ones are TASK_PROGRESS.
              if (!_hasStarted)
              {
                _hasStarted = true;
                eventType = Core.Events.ProgressEventType.TASK_INIT;
              }
              break;

            case Core.ProgressMonitoring.ProgressStatus.COMPLETED:
              eventType = Core.Events.ProgressEventType.TASK_COMPLETE;
              // On completion the stop observer stops listening, as no further stop request
              // applies.
              eventManager.Unsubscribe(_progressStopObserver);
              break;

            case Core.ProgressMonitoring.ProgressStatus.ABORTED:
              // An abort that is a long-running interrupt, or any abort on the web UI workpage,
              // stays as progress so the task is not ended in the UI.
              if (!theMonitor.IsLongRunningInterrupt)
              {
                if (!OptionsHelper.IsOnWebUIWorkpage)
                {
                  eventType = Core.Events.ProgressEventType.TASK_COMPLETE;
                  eventManager.Unsubscribe(_progressStopObserver);
                }
              }
              break;

            case Core.ProgressMonitoring.ProgressStatus.INTERRUPTED:
              // An interrupt during a long-running cancel stays open; otherwise it ends the task
              // in the UI.
              if (!theMonitor.IsLongRunningCancel)
              {
                eventType = Core.Events.ProgressEventType.TASK_COMPLETE;
                eventManager.Unsubscribe(_progressStopObserver);
              }
              break;
          }

          ProgressStopping ps = ProgressStopping.None;

          if (theMonitor.CanAbort)
          {
            ps = ps | ProgressStopping.Abort;
          }

          // Interrupt is also offered when the monitor can only handle it, but only in the
          // IsASimMode configuration.
          if (theMonitor.CanInterrupt || (theMonitor.CanHandleInterrupt && ApplicationConfiguration.DefaultConfiguration.IsASimMode))
          {
            ps = ps | ProgressStopping.Interrupt;
          }

          Core.ProgressMonitoring.IProgressMonitor parentMonitor = progress.Parent;
          string monitorId = null;
          // Monitors of other types publish a null id, which no observer will match.
          if (progress is ProgressMonitor)
          {
            monitorId = (progress as ProgressMonitor).MonitorId;
          }

          // Create and fire event for publication
          var pen = new ProgressEvent(eventType,
                                      monitorId,
                                      progress.ProgressStatus,
                                      ps,
                                      progress.TotalWorkUnits,
                                      progress.CompletedWorkUnits,
                                      progress.TaskName,
                                      typeof (ProgressMonitor).FullName,
                                      progress.TaskStatus,
                                      progress.TaskDetails,
                                      _canUpdate);
          if (parentMonitor != null && parentMonitor is ProgressMonitor)
          {
            // The parent id lets ProgressManager attach the child under the parent's entry.
            pen.AddData("ParentMonitor", (parentMonitor as ProgressMonitor).MonitorId);
          }
          if (eventType == Core.Events.ProgressEventType.TASK_INIT)
          {
            // Steps are sent only with TASK_INIT, where ProgressManager reads them once.
            pen.AddData("Steps", Steps);
          }
          eventManager.Publish(pen, true);
        };
    }

    /// <summary>
    /// Sub-classes must override this method to create the correct type of sub progress monitor.
    /// </summary>
    /// <param name="parentWorkUnits">The number of parent work units allotted to the sub monitor.</param>
    /// <returns></returns>
    protected 
    override 
    Core.ProgressMonitoring.ProgressMonitor
    CreateSubProgressMonitorObject
    (
      double parentWorkUnits
    )
    {
      // Children keep the parent's canUpdate setting and get their own stop observer and id.
      return new ProgressMonitor(this, parentWorkUnits, _canUpdate);
    }
    
    /// <summary>
    /// Gets the monitor ID for this monitor.
    /// WARNING: This is only intended for use by the UI, which wants to reference
    /// the specific monitor that a progress event comes from based on monitor ID.
    /// </summary>
    internal string MonitorId
    {
      get
      {
        return _progressStopObserver.MonitorId;
      }
    }

    /// <summary>
    /// Backdoor for disabling user cancellations during a progress on a case-by-case basis while the progress is running.
    /// </summary>
    internal void BlockUserCancellation()
    {
      BlockCancellation = true;
    }

    /// <summary>
    /// Cleanup method for the monitor.
    /// </summary>
    override
    public
    void
    Dispose()
    {
      base.Dispose();
    }

    /// <summary>
    /// Flag showing that the progress monitor has actually started at least once
    /// </summary>
    private bool _hasStarted = false;

    /// <summary>
    /// Progress stop observer object
    /// </summary>
    private ProgressStopObserver _progressStopObserver;
  }
}
