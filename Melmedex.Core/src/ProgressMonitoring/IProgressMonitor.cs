/*
 * Exposes a task's progress, with an optional Parent monitor, as status, work counts and texts. It
 * offers Cancel and Interrupt, and the Can and IsLongRunning flags describe how those behave; a
 * monitor is disposable.
 */
using System;

namespace Melmedex.Core.ProgressMonitoring
{
    /// <summary>Follows a task's work and lets it be cancelled or interrupted.</summary>
    public interface IProgressMonitor : IDisposable
    {
        IProgressMonitor Parent { get; }
        ProgressStatus ProgressStatus { get; }
        double TotalWorkUnits { get; }
        double CompletedWorkUnits { get; }
        string TaskName { get; }
        string TaskStatus { get; }
        string TaskDetails { get; }
        bool CanAbort { get; }
        bool CanInterrupt { get; }
        bool CanHandleInterrupt { get; }
        bool IsLongRunningCancel { get; }
        bool IsLongRunningInterrupt { get; }
        void Cancel();
        void Interrupt();
    }
}
