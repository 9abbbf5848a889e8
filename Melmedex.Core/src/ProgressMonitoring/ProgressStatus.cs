namespace Melmedex.Core.ProgressMonitoring
{
    /// <summary>Where a monitored task stands.</summary>
    public enum ProgressStatus
    {
        NOT_STARTED,
        IN_PROGRESS,
        COMPLETED,
        ABORTED,
        INTERRUPTED
    }
}
