/*
 * Carries a monitored task's progress report, or a request to stop the task, as a framework event.
 * Its name comes from the event type and its topic is always Progress, so both topic filters and
 * ProgressEventFilter can select it. The constructor sets every value once, and all of them are
 * read-only afterwards.
 */
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.Events
{
    /// <summary>A progress report of a monitored task, or a request to stop it.</summary>
    public class ProgressEvent : FrameworkEvent, IProgressEvent
    {
        /// <summary>
        /// The topic of every progress event; a StandardTopicFilter over this string receives all
        /// of them.
        /// </summary>
        public const string ProgressTopic = "Progress";

        /// <summary>
        /// The event's Name is the text of eventType, while ProgressEventType keeps the value
        /// itself for flag tests such as ProgressEventFilter's.
        /// </summary>
        public ProgressEvent(ProgressEventType eventType, string monitorId, ProgressStatus status, ProgressStopping stopping,
            double totalWorkUnits, double completedWorkUnits, string taskName, string source, string taskStatus,
            string taskDetails, bool canUpdate)
            : base(eventType.ToString(), ProgressTopic, source)
        {
            ProgressEventType = eventType;
            MonitorId = monitorId;
            ProgressStatus = status;
            ProgressStopping = stopping;
            TotalWorkUnits = totalWorkUnits;
            CompletedWorkUnits = completedWorkUnits;
            TaskName = taskName;
            TaskStatus = taskStatus;
            TaskDetails = taskDetails;
            CanUpdate = canUpdate;
        }

        /// <summary>A stop request (TASK_ABORT or TASK_INTERRUPT) for the task of the given monitor.</summary>
        public ProgressEvent(ProgressEventType eventType, string monitorId, string source, string taskName, string taskDetails)
            : this(eventType, monitorId, ProgressStatus.IN_PROGRESS, ProgressStopping.None, 0, 0, taskName, source, null, taskDetails, true)
        {
        }

        public ProgressEventType ProgressEventType { get; private set; }
        public string MonitorId { get; private set; }
        public ProgressStatus ProgressStatus { get; private set; }
        public ProgressStopping ProgressStopping { get; private set; }
        public double TotalWorkUnits { get; private set; }
        public double CompletedWorkUnits { get; private set; }
        public string TaskName { get; private set; }
        public string TaskStatus { get; private set; }
        public string TaskDetails { get; private set; }
        public bool CanUpdate { get; private set; }
    }
}
