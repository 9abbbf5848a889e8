namespace Melmedex.Core.Events
{
    /// <summary>Lets through the framework events of one topic (such as "Addin").</summary>
    public class StandardFrameworkEventFilter : StandardTopicFilter
    {
        public StandardFrameworkEventFilter(string topic)
            : base(topic)
        {
        }
    }
}
