using System;

namespace Melmedex.Core.Events
{
    /// <summary>Lets through the events whose topic is one of the given topics.</summary>
    public class StandardTopicFilter : IEventFilter
    {
        private readonly string[] _topics;

        public StandardTopicFilter(params string[] topics)
        {
            _topics = topics ?? new string[0];
        }

        public virtual bool IsMatch(IEvent eventInfo)
        {
            return eventInfo != null && Array.IndexOf(_topics, eventInfo.Topic) >= 0;
        }
    }
}
