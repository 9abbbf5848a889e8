namespace Melmedex.Core.Events
{
    /// <summary>Publishes events to the observers subscribed to it.</summary>
    public interface IEventPublisher
    {
        void Publish(IEvent eventInfo);
        void PublishAndWait(IEvent eventInformation);
    }
}
