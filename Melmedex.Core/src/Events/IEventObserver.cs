namespace Melmedex.Core.Events
{
    /// <summary>Receives the events it subscribed to.</summary>
    public interface IEventObserver
    {
        void Receive(IEvent eventInfo);
    }
}
