/*
 * Two listeners relay view events from the core event manager to the UI event source. Each one
 * subscribes itself with a matching filter as soon as it is constructed, so creating an instance
 * is enough to start forwarding. When an event arrives, the listener wraps the event's View in
 * ViewEventArgs and calls the corresponding UIEventSource method.
 */
namespace Melmedex.UI.Views
{
    using Melmedex.Core.Events;
    using Melmedex.UI.Workspaces;
    using Melmedex.Utilities.Sdk;

    /// <summary>
    ///	Forwards view refreshed events to the UI event source
    /// </summary>
    sealed class ViewRefreshedListener : Melmedex.Core.Events.IEventObserver
    {
        internal ViewRefreshedListener()
        {
            UIManager.Instance.EventManager.Subscribe(this, new ViewRefreshedEventFilter());
        }
        #region IEventObserver Members

        public void Receive(Melmedex.Core.Events.IEvent eventInfo)
        {
            var viewRefreshedEvent = eventInfo as ViewRefreshedEvent;

            // This type check drops any event that passes the filter but is not a
            // ViewRefreshedEvent.
            if (null != viewRefreshedEvent)
            {
                UIManager.Instance.UIEventSource.OnViewRefreshed(new ViewEventArgs(viewRefreshedEvent.View));
            }
        }

        #endregion
    }

    /// <summary>
    ///	Forwards view coordinate map changed events to the UI event source
    /// </summary>
    sealed class ViewCoordinateMapChangedListener : Melmedex.Core.Events.IEventObserver
    {
        internal ViewCoordinateMapChangedListener()
        {
            UIManager.Instance.EventManager.Subscribe(this, new ViewCoordinateMapChangedEventFilter());
        }
        #region IEventObserver Members
        public void Receive(Melmedex.Core.Events.IEvent eventInfo)
        {
            ViewCoordinateMapChangedEvent viewChangedEvent = eventInfo as ViewCoordinateMapChangedEvent;

            // Same guard as the refreshed listener: other event types are ignored.
            if (null != viewChangedEvent)
            {
                UIManager.Instance.UIEventSource.OnViewCoordinateMapChanged
                    (new ViewEventArgs(viewChangedEvent.View));
            }
        }
        #endregion
    }
}
