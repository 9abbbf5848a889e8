using System;
using System.Timers;

using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.Core.ProgressMonitoring;

using Melmedex.UI;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI
{
  /// <summary>
  /// Event observer designed to respond to user-induced progress stop events.
  /// </summary>
  internal class ProgressStopObserver : IEventObserver
  {
    /// <summary>
    /// Initialize the stop observer with the specified progress monitor.
    /// </summary>
    public ProgressStopObserver(ProgressMonitor progressMonitor)
    {
      _progressMonitor = progressMonitor;

      // Generate id
      _lastID = (_lastID % _maxID) + 1;
      // Ids cycle from 1 to short.MaxValue; the first one is 1 because _lastID starts at the
      // maximum. After 32767 monitors an id is reused.
      _monitorId = string.Format("GuiOpProgressMonitor {0}", _lastID);

      // Observe cancel progress eventss through the unified event manager
      UIManager.Instance.EventManager.Subscribe(this, new ProgressEventFilter(ProgressEventType.TASK_ABORT | ProgressEventType.TASK_INTERRUPT));
    }
    private ProgressStopObserver()
    {
    }

    /// <summary>
    /// Gets the progress monitor associated with this observer object.
    /// </summary>
    public Melmedex.Core.ProgressMonitoring.IProgressMonitor ProgressMonitor
    {
      get
      {
        return _progressMonitor;
      }

    }
    /// <summary>
    /// Gets the monitor ID
    /// </summary>
    public string MonitorId
    {
      get
      {
        return _monitorId;
      }
    }

    /// <summary>
    /// Observer implementation of Receive.
    /// </summary>
    /// <param name="eventInfo">The cancel progress event.</param>
    public 
    void
    Receive
    (
      Core.Events.IEvent eventInfo
    )
    {
      IProgressEvent progressEvent = eventInfo as IProgressEvent;
      if (progressEvent != null && _progressMonitor != null && progressEvent.MonitorId == _monitorId)
      {
        // Flags are tested as bits, and abort takes precedence when both are set.
        if ((progressEvent.ProgressEventType & ProgressEventType.TASK_ABORT) == ProgressEventType.TASK_ABORT)
        {
          _progressMonitor.Cancel();
        }
        else if ((progressEvent.ProgressEventType & ProgressEventType.TASK_INTERRUPT) == ProgressEventType.TASK_INTERRUPT)
        {
          _progressMonitor.Interrupt();;
        }
      }
    }

    /// <summary>
    /// Progress monitor observed for stop requests
    /// </summary>
    private Melmedex.Core.ProgressMonitoring.IProgressMonitor _progressMonitor;

    /// <summary>
    /// Monitor ID of this observer
    /// </summary>
    private string _monitorId;

    /// <summary>
    /// Static Assumption: Number of progress going on at once isn't too much to overflow an int
    /// </summary>
    private static int _lastID     = short.MaxValue;

    /// <summary>
    /// Static Assumption: Number of progress going on at once isn't greater than short.MaxValue
    /// </summary>
    private static int _maxID      = short.MaxValue;  
  }
}
