namespace Melmedex.Core.Events
{
    /// <summary>An event the framework itself publishes (messages, exceptions, progress).</summary>
    public class FrameworkEvent : StandardEvent
    {
        public FrameworkEvent(string name, string topic, string source)
            : base(name, topic, source)
        {
        }
    }
}
