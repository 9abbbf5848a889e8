#pragma warning disable 1591

using System;
using System.Collections.Generic;

using Melmedex.Core.Events;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Commands;
using Melmedex.Utilities.Collections;
using Melmedex.UI.Standard;
using Melmedex.UI.Views;


namespace Melmedex.UI
{
    /// <summary>
    /// This is a class that will make the event sub only send events to one of it's members. This allows for temporary event subscriptions
    /// without interrupting whatever the user was doing at the time. This event manager will automatically subscribe to the event systems
    /// upon being instantiated and can be "turned off" and back on with the Suspend() and Start() methods.
    /// 
    /// Implementing classes use this class as a decorator for the observer and the filter, so that the event manager thinkgs that ExclusiveEventObserver is the observer, 
    /// but the actual calls are being redirected to one of it's members. 
    /// </summary>
    
    internal class ExclusiveEventObserver<T> : IEventFilter, IEventObserver where T : IEventObserver, IEventFilter
    {
        /// <summary>
        /// The list order is the priority order, because the first observer whose filter matches
        /// receives the event.
        /// </summary>
        private List<T> _observers = new List<T>();
        /// <summary>
        /// All access to the list and to _suspended happens under this lock.
        /// </summary>
        private object _syncRoot = new object();
        private bool _suspended = false;
        public ExclusiveEventObserver()
            : this(true)
        {
        }

        /// <summary>
        /// Passing start as false leaves the instance unsubscribed until Start is called.
        /// Subscription is also skipped silently if the UI manager or its event manager does not
        /// exist yet.
        /// </summary>
        public ExclusiveEventObserver(bool start)
        {
            if (start)
            {
                if (UIManager.Instance != null)
                {
                    if (UIManager.Instance.EventManager != null)
                    {
                        UIManager.Instance.EventManager.Subscribe(this, this);
                    }
                }

            }
        }
        /// <summary>
        /// Duplicates are ignored, so an observer keeps its first position.
        /// </summary>
        public void Add(T observer)
        {
            lock (_syncRoot)
            {
                if (!_observers.Contains(observer))
                {
                    _observers.Add(observer);
                }
            }
        }

        public void Add(IEnumerable<T> observers)
        {
            lock (_syncRoot)
            {
                foreach (T observer in observers)
                {
                    if (!_observers.Contains(observer))
                    {
                        _observers.Add(observer);
                    }
                }
            }
        }

        public void Remove(T observer)
        {
            lock (_syncRoot)
            {
                _observers.Remove(observer);
            }
        }

        public void Clear()
        {
            lock (_syncRoot)
            {
                _observers.Clear();
            }
        }

        public int Count
        {
            get
            {
                lock (_syncRoot)
                {
                    return _observers.Count;
                }
            }
        }

        /// <summary>
        /// While suspended the wrapper reports no match, so the event manager never delivers to it
        /// and the subscription itself stays in place.
        /// </summary>
        public bool IsMatch(IEvent eventInfo)
        {
            lock (_syncRoot)
            {
                if (_suspended)
                    return false;

                foreach (T matcher in _observers)
                {
                    if (matcher.IsMatch(eventInfo))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Delivery does not check _suspended. It relies on the event manager calling IsMatch
        /// first.
        /// </summary>
        public void Receive(IEvent eventInfo)
        {
            T observer = default(T);
            lock (_syncRoot)
            {
                foreach (T matcher in _observers)
                {
                    if (matcher.IsMatch(eventInfo))
                    {
                        observer = matcher;
                        break;
                    }
                }
            }
            // The observer is called outside the lock, so its handler can Add or Remove observers
            // without deadlocking. This is why the match is found first and delivered afterwards.
            if (observer != null)
            {
                observer.Receive(eventInfo);
            }
        }

        public void Suspend()
        {
            lock (_syncRoot)
            {
                _suspended = true;
            }
        }

        /// <summary>
        /// Start resumes delivery and also subscribes if that was skipped at construction. Unlike
        /// the constructor, it needs UIManager.Instance and its EventManager to exist.
        /// </summary>
        public void Start()
        {
            lock (_syncRoot)
            {
                _suspended = false;
            }
            if (!UIManager.Instance.EventManager.IsObserverSubscribed(this))
            {
                UIManager.Instance.EventManager.Subscribe(this, this);

            }
        }

        public bool IsSubscribed
        {
            get
            {
                return UIManager.Instance.EventManager.IsObserverSubscribed(this);
            }
        }
    }
}
