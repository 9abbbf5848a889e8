using System;

namespace Melmedex.Core.Events
{
    /// <summary>What a progress event tells; flags, so that a filter can take several.</summary>
    [Flags]
    public enum ProgressEventType
    {
        TASK_INIT = 1,
        TASK_PROGRESS = 2,
        TASK_COMPLETE = 4,
        TASK_ABORT = 8,
        TASK_INTERRUPT = 16,
        PROGRESS_ABORT = TASK_ABORT,
        PROGRESS_INTERRUPT = TASK_INTERRUPT,
        ActionTaskStarted = TASK_INIT,
        ActionTaskCompleted = TASK_COMPLETE,
        TaskStatusChanged = TASK_PROGRESS
    }
}
