/*
 * Pairs a subscribed observer with the filter and priority that the event manager uses to choose
 * and order its deliveries, and passes matching and receipt on to them.
 */
namespace Melmedex.Core.Events
{
    /// <summary>An observer as subscribed: with its filter and priority.</summary>
    public class EventObserverProxy : IEventObserver
    {
        public EventObserverProxy(IEventObserver observer, IEventFilter filter, EventObserverPriority priority)
        {
            Observer = observer;
            // A null filter becomes a pass-all filter, so IsMatch always has a filter to call.
            Filter = filter ?? new PassAllEventsFilter();
            Priority = priority;
        }

        public IEventObserver Observer { get; private set; }
        public IEventFilter Filter { get; private set; }
        public EventObserverPriority Priority { get; private set; }

        public bool IsMatch(IEvent eventInfo)
        {
            return Filter.IsMatch(eventInfo);
        }

        public void Receive(IEvent eventInfo)
        {
            Observer.Receive(eventInfo);
        }
    }
}
