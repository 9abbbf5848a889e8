/*
 * Describes a monitored task as an event reports it: the monitor it came from by MonitorId, its
 * status and stopping state, its work counts as doubles, its task texts, and whether it can
 * update.
 */
using Melmedex.Core.Events;

namespace Melmedex.Core.ProgressMonitoring
{
    /// <summary>What a progress event reports about a monitored task.</summary>
    public interface IProgressEvent
    {
        ProgressEventType ProgressEventType { get; }
        string MonitorId { get; }
        ProgressStatus ProgressStatus { get; }
        ProgressStopping ProgressStopping { get; }
        double TotalWorkUnits { get; }
        double CompletedWorkUnits { get; }
        string TaskName { get; }
        string TaskStatus { get; }
        string TaskDetails { get; }
        bool CanUpdate { get; }
    }
}
