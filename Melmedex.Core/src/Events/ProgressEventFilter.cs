using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.Events
{
    /// <summary>Lets through the progress events of any of the given types.</summary>
    public class ProgressEventFilter : IEventFilter
    {
        private readonly ProgressEventType _types;

        public ProgressEventFilter(ProgressEventType types)
        {
            _types = types;
        }

        public bool IsMatch(IEvent eventInfo)
        {
            var progress = eventInfo as IProgressEvent;
            return progress != null && (progress.ProgressEventType & _types) != 0;
        }
    }
}
