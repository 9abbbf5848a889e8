using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Melmedex.Core.Commands;

namespace Melmedex.Core.Events
{
    /// <summary>
    /// Keeps the subscribed observers and delivers events to those whose filter matches, higher
    /// priority first and, within a priority, in the order they subscribed. PublishAndWait delivers
    /// on the caller's thread and returns after every observer ran; Publish of an asynchronous
    /// manager hands the event to the manager's own delivery thread.
    /// </summary>
    public class EventManager : IEventObserver, IEventPublisher
    {
        private readonly List<EventObserverProxy> _observers = new List<EventObserverProxy>();
        private readonly Queue<KeyValuePair<List<EventObserverProxy>, IEvent>> _queue = new Queue<KeyValuePair<List<EventObserverProxy>, IEvent>>();
        private readonly bool _synchronous;
        private Thread _worker;
        private bool _stopped;

        /// <summary>The kernel's event manager, through which every error handler publishes.</summary>
        public static EventManager FrameworkInstance { get; set; }

        /// <param name="name">name of the manager (shown in the log)</param>
        /// <param name="context">the command context the events are published in</param>
        /// <param name="synchronous">true to deliver every event on the publishing thread</param>
        public EventManager(string name, IProtectedContext context, bool synchronous)
        {
            Name = name;
            Context = context;
            _synchronous = synchronous;
        }

        public string Name { get; private set; }

        protected IProtectedContext Context { get; private set; }

        /// <summary>True once the manager is stopped: events are no longer delivered.</summary>
        public bool Suspended
        {
            get { return _stopped; }
        }

        public void Subscribe(IEventObserver observer)
        {
            Subscribe(new EventObserverProxy(observer, new PassAllEventsFilter(), EventObserverPriority.Normal));
        }

        public void Subscribe(IEventObserver observer, IEventFilter filter)
        {
            Subscribe(new EventObserverProxy(observer, filter, EventObserverPriority.Normal));
        }

        public void Subscribe(IEventObserver observer, IEventFilter filter, EventObserverPriority priority)
        {
            Subscribe(new EventObserverProxy(observer, filter, priority));
        }

        public void Subscribe(EventObserverProxy proxy)
        {
            if (proxy == null || proxy.Observer == null)
                throw new ArgumentNullException("proxy");
            lock (_observers)
                _observers.Add(proxy);
        }

        /// <summary>Removes every subscription of the observer.</summary>
        public void Unsubscribe(IEventObserver observer)
        {
            lock (_observers)
                _observers.RemoveAll(p => ReferenceEquals(p.Observer, observer));
        }

        public void Unsubscribe(EventObserverProxy proxy)
        {
            lock (_observers)
                _observers.Remove(proxy);
        }

        public bool IsObserverSubscribed(IEventObserver observer)
        {
            lock (_observers)
                return _observers.Any(p => ReferenceEquals(p.Observer, observer));
        }

        public bool IsObserverSubscribed(EventObserverProxy proxy)
        {
            lock (_observers)
                return _observers.Contains(proxy);
        }

        /// <summary>The observers whose filter takes the event, in the order they receive it.</summary>
        protected List<EventObserverProxy> FilterObservers(IEvent eventInfo)
        {
            List<EventObserverProxy> all;
            lock (_observers)
                all = new List<EventObserverProxy>(_observers);
            var matching = new List<EventObserverProxy>();
            foreach (EventObserverProxy proxy in all)
            {
                bool match;
                try
                {
                    match = proxy.IsMatch(eventInfo);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Event filter failed: " + e.Message);
                    match = false;
                }
                if (match)
                    matching.Add(proxy);
            }
            // OrderByDescending is stable: subscription order holds within a priority.
            return matching.OrderByDescending(p => (int)p.Priority).ToList();
        }

        public void Publish(IEvent eventInfo)
        {
            FireEvent(FilterObservers(eventInfo), eventInfo, false);
        }

        public void Publish(IEvent eventInfo, bool wait)
        {
            FireEvent(FilterObservers(eventInfo), eventInfo, wait);
        }

        public void PublishAndWait(IEvent eventInformation)
        {
            FireEvent(FilterObservers(eventInformation), eventInformation, true);
        }

        /// <summary>A manager subscribed to another passes on what it receives to its own observers.</summary>
        public virtual void Receive(IEvent eventInfo)
        {
            PublishAndWait(eventInfo);
        }

        protected virtual void FireEvent(List<EventObserverProxy> observers, IEvent eventInfo, bool wait)
        {
            if (_stopped)
                return;
            LogEvent(eventInfo);
            if (wait || _synchronous)
            {
                Deliver(observers, eventInfo);
                return;
            }
            lock (_queue)
            {
                _queue.Enqueue(new KeyValuePair<List<EventObserverProxy>, IEvent>(observers, eventInfo));
                if (_worker == null)
                {
                    _worker = new Thread(DeliverQueued) { IsBackground = true, Name = "EventManager " + Name };
                    _worker.Start();
                }
                Monitor.Pulse(_queue);
            }
        }

        protected void LogEvent(IEvent eventInfo)
        {
            if (eventInfo != null)
                Debug.WriteLine(string.Format("[{0}] event {1}/{2} from {3}", Name, eventInfo.Topic, eventInfo.Name, eventInfo.Source));
        }

        public virtual void Stop()
        {
            lock (_queue)
            {
                _stopped = true;
                _queue.Clear();
                Monitor.PulseAll(_queue);
            }
        }

        private void Deliver(List<EventObserverProxy> observers, IEvent eventInfo)
        {
            var errors = new List<Exception>();
            foreach (EventObserverProxy proxy in observers)
            {
                // An observer unsubscribed by an earlier one no longer receives the event.
                if (!IsObserverSubscribed(proxy))
                    continue;
                try
                {
                    proxy.Receive(eventInfo);
                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            }
            if (errors.Count > 0)
                throw new EventPublishFailedException(errors);
        }

        private void DeliverQueued()
        {
            while (true)
            {
                KeyValuePair<List<EventObserverProxy>, IEvent> item;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_stopped)
                        Monitor.Wait(_queue);
                    if (_stopped)
                        return;
                    item = _queue.Dequeue();
                }
                try
                {
                    Deliver(item.Key, item.Value);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Event delivery failed: " + e.Message);
                }
            }
        }
    }
}
