using System;
using Melmedex.Core.Events;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    /// <summary>
    /// Event observer that lets clients listen to Selection changes.
    /// NOTE: By default the listning does not start. Must set the StartListening to true.
    /// </summary>
    public class UISelectionEventObserver : IEventObserver
    {
        /// <summary>
        /// Handle to the view on which the selection happens.
        /// </summary>
        protected View _view;

        /// <summary>
        /// The observer of the selection, for the whole application.
        /// </summary>
        public UISelectionEventObserver()
            : this(false)
        {
        }

        /// <summary>
        /// The observer that will be created to listen to app wide view (if StartListening set to true).
        /// </summary>
        /// <param name="startListening">If set to true, this observer will start listening to changes; otherwise false.</param>
        public UISelectionEventObserver(bool startListening)
            : this((View)null, startListening)
        {
        }

        /// <summary>
        /// The observer that will be created for a view.
        /// </summary>
        /// <param name="view">The view on which the observer will listen.</param>
        /// <param name="startListening">If set to true, this observer will start listening to changes; otherwise false.</param>
        public UISelectionEventObserver(View view, bool startListening)
        {
            _view = view;
            if (startListening)
                Start();
        }

        /// <summary>
        /// Starts listening to the Selection changes.
        /// </summary>
        public void Start()
        {
            // The subscribed check makes Start safe to call more than once without subscribing
            // twice.
            if (!UIManager.Instance.EventManager.IsObserverSubscribed(this))
                UIManager.Instance.EventManager.Subscribe(this, Filter);
        }

        /// <summary>
        /// Stops listening to the Selection changes.
        /// </summary>
        public void Stop()
        {
            if (UIManager.Instance.EventManager.IsObserverSubscribed(this))
                UIManager.Instance.EventManager.Unsubscribe(this);
        }

        /// <summary>
        /// Internal: Enables to set a custom filter.
        /// </summary>
        protected virtual UISelectionEventFilter Filter
        {
            get
            {
                // A new filter is built on every call; subclasses override this to narrow the
                // match, as the typed observer does.
                return new UISelectionEventFilter(_view);
            }
        }

        /// <summary>
        /// A handler delegate that will be called when an event is being published.
        /// </summary>
        public event View.UISelectionEventHandler OnReceive;

        /// <summary>
        /// Called to publish an event, this is the handler.
        /// </summary>
        /// <param name="eventInfo">The event that was published.</param>
        public void Receive(IEvent eventInfo)
        {
            // Events that are not UISelectionEvent are dropped without notice, as is everything
            // when no handler is attached.
            if (OnReceive != null)
            {
                UISelectionEvent evt = eventInfo as UISelectionEvent;
                if (evt != null)
                {
                    OnReceive(evt.View, evt);
                }
            }
        }
    }

    public class UISelectionEventObserver<T> : UISelectionEventObserver
    {
        /// <summary>
        /// The observer for a selection event for type T.
        /// </summary>
        public UISelectionEventObserver()
            : this(false)
        {
        }

        /// <summary>
        /// The observer for a selection event for type T.
        /// </summary>
        /// <param name="startListening">If set to true, this observer will start listening to changes; otherwise false.</param>
        public UISelectionEventObserver(bool startListening)
            : this((View)null, startListening)
        {
        }

        /// <summary>
        /// The observer for a selection event for type T on a perticular view.
        /// </summary>
        /// <param name="view">The view on which the observer will listen.</param>
        /// <param name="startListening">If set to true, this observer will start listening to changes; otherwise false.</param>
        public UISelectionEventObserver(View view, bool startListening)
            : base(view, startListening)
        {
        }

        protected override UISelectionEventFilter Filter
        {
            get
            {
                // Matches only combined events that carry a change for T, or events whose
                // "selectionType" data is T's full name.
                return new UISelectionEventFilter<T>(_view);
            }
        }
    }
}
