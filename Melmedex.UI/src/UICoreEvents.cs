using Melmedex.Core;
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
using Melmedex.UI.Widgets;


namespace Melmedex.UI
{
    /// <summary>
    /// This event is triggered before the active layout changes
    /// </summary>
    public class ActiveLayoutAboutToChangeEvent : StandardEvent
    {
        string _oldLayout = string.Empty;
        string _oldSubLayout = string.Empty;
        string _newLayout = string.Empty;
        string _newSubLayout = string.Empty;

        /// <summary>
        /// This event is triggered before the active workspace's active layout changes
        /// </summary>
        /// <param name="oldLayout">Old layout name</param>
        /// <param name="oldAppName">Old sub layout name (depends on the associated application)</param>
        /// <param name="newLayout">New layout name</param>
        /// <param name="appName">New sub layout name (depends on the associated application)</param>
        public ActiveLayoutAboutToChangeEvent(string oldLayout, string oldAppName,
                                              string newLayout, string appName)
            : base("LayoutAboutToChange", "VIEW", UIManager.Instance.GetActiveWorkspace().Name)
        {
            // Names are stored as given; null arguments replace the empty-string field defaults.
            _oldLayout = oldLayout;
            _oldSubLayout = oldAppName;
            _newLayout = newLayout;
            _newSubLayout = appName;
        }

        /// <summary>
        /// The old layout name
        /// </summary>
        public string OldLayout
        {
            get { return _oldLayout; }
        }

        /// <summary>
        /// The old sub layout name (associated with the current application)
        /// </summary>
        public string OldSubLayout
        {
            get { return _oldSubLayout; }
        }

        /// <summary>
        /// The new layout name
        /// </summary>
        public string NewLayout
        {
            get { return _newLayout; }
        }

        /// <summary>
        /// The new sub layout name (associated with the activated application)
        /// </summary>
        public string NewSubLayout
        {
            get { return _newSubLayout; }
        }

        /// <summary>
        /// The Workspace object that contains the changing layout window
        /// </summary>
        public Workspace ActiveWorkspace
        {
            // Read at access time, not captured at construction, so a listener that runs after a
            // workspace switch sees the newer workspace.
            get { return UIManager.Instance.GetActiveWorkspace(); }
        }
    }


    /// <summary>
    /// This event is triggered after the active layout has changed
    /// </summary>
    public class ActiveLayoutChangedEvent : StandardEvent
    {
        string _oldLayout = string.Empty;
        string _oldSubLayout = string.Empty;
        string _newLayout = string.Empty;
        string _newSubLayout = string.Empty;

        /// <summary>
        /// The event source is the active workspace name, so construction throws if no workspace is
        /// active.
        /// </summary>
        internal ActiveLayoutChangedEvent(string oldLayout, string oldAppName,
                                          string newLayout, string appName)
            : base("LayoutChanged", "VIEW", UIManager.Instance.GetActiveWorkspace().Name)            
        {
            _oldLayout = oldLayout;
            _oldSubLayout = oldAppName;
            _newLayout = newLayout;
            _newSubLayout = appName;
        }


        /// <summary>
        /// The old layout name
        /// </summary>
        public string OldLayout
        {
            get { return _oldLayout; }
        }

        /// <summary>
        /// The old sub layout name (associated with the current application)
        /// </summary>
        public string OldSubLayout
        {
            get { return _oldSubLayout; }
        }

        /// <summary>
        /// The new layout name
        /// </summary>
        public string NewLayout
        {
            get { return _newLayout; }
        }

        /// <summary>
        /// The new sub layout name (associated with the activated application)
        /// </summary>
        public string NewSubLayout
        {
            get { return _newSubLayout; }
        }

        /// <summary>
        /// The Workspace object that contains the changed layout window
        /// </summary>
        public Workspace ActiveWorkspace
        {
            get { return UIManager.Instance.GetActiveWorkspace(); }
        }

    }


    /// <summary>
    /// This Event is fired after the active view has changed in the interface
    /// </summary>
    public class ActiveViewChangedEvent : StandardEvent
    {
        public ActiveViewChangedEvent(View oldView, View newView)
            : base("Active View Changed", "VIEW", "ActiveViewChangedEvent")
        {
            // Null views are stored as well; OldView and NewView then read back as null.
            AddData("oldview", oldView);
            AddData("newview", newView);
        }

        /// <summary>
        /// The view that used to be active, or null if no view was previously active or there is no notion of an
        /// active view in the current UI environment.
        /// </summary>
        public View OldView
        {
            get { return GetData("oldview") as View; }
        }


        /// <summary>
        /// The view that is now active, or null if no view is currently active.
        /// </summary>
        public View NewView
        {
            get { return GetData("newview") as View; }
        }


        /// <summary>
        /// The active workspace (i.e. the workspace that contains the old and/or new view, or null
        /// if all system workspaces and/or views have been destroyed.
        /// </summary>
        public Workspace Workspace
        {
            get 
            {
                // The old view takes precedence; the new view's workspace is used only when there
                // was no old view.
                if (OldView != null)
                    return OldView.Workspace;

                if (NewView != null)
                    return NewView.Workspace;

                return null;
            }
        }
    }


    /// <summary>
    /// This Filter limits the set of events to just those that are instances of ActiveViewChangedEvent.  It can
    /// optionally be restricted to just notifications concerning a specific view.
    /// </summary>
    public class ActiveViewChangedEventFilter : StandardTopicFilter
    {
        protected View _observedView;



        /// <summary>
        /// Construct filter that matches all ActiveViewChangedEvents.
        /// </summary>
        public ActiveViewChangedEventFilter()
            : base("VIEW")
        {
        }


        /// <summary>
        /// Construct a filter that limits the events you receive to just ActiveViewChanged events for the specified
        /// view.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This constructor limits the events that are matched by this Filter to just
        /// ActiveViewChangedEvent objects for the specified view. The Filter will match
        /// both events where the Melmedex application is becoming the active window, but also events where
        /// the Melmedex application was already active, but is now going to a different window.  In the first
        /// case view.IsActive will be true upon delivery of the event, and in the second case
        /// view.IsActive will be false.
        /// </para>
        /// </remarks>
        public ActiveViewChangedEventFilter(View view)
            : this()
        {
            _observedView = view;
            
        }

        /// <summary>
        /// Does the supplied eventInfo matches this filter.
        /// </summary>
        /// <param name="eventInfo">The event to check.</param>
        /// <returns><c>true</c> if the supplied event matches this filter. <c>false</c> otherwise.</returns>
        public override bool IsMatch(IEvent eventInfo)
        {
            // The name check must match the literal passed by ActiveViewChangedEvent; renaming
            // either side silently stops all matches.
            if (base.IsMatch(eventInfo) && eventInfo.Name == "Active View Changed")
            {
                //we did not specify that we're observing a specific view. 
                if (_observedView == null)
                {
                    return true;
                }

                // A non-ActiveViewChangedEvent with the same name and topic makes ev null here and
                // throws.
                ActiveViewChangedEvent ev = eventInfo as ActiveViewChangedEvent;
                // Reference comparison, so the filter matches when the observed view is either
                // losing or gaining activation.
                return _observedView == ev.NewView || _observedView == ev.OldView;
            }

            return false;
        }

    }


    /// <summary>
    /// This Event is fired after a view within the user interface has been refreshed
    /// </summary>
    public class ViewRefreshedEvent : StandardEvent
    {
        /// <summary>
        /// view must be non-null, because its name builds the event source string.
        /// </summary>
        public ViewRefreshedEvent(View view)
            : base("View Refreshed", "VIEW", "View = " + view.Name)
        {
            AddData("view", view);
        }

        /// <summary>
        /// The View object associated with this Event
        /// </summary>
        public View View
        {
            get { return GetData("view") as View; }
        }
    }


    /// <summary>
    /// This Filter limits the set of events to just those that are instances of ViewRefreshedEvent.
    /// </summary>
    public class ViewRefreshedEventFilter : StandardTopicFilter
    {
        public ViewRefreshedEventFilter()
            : base("VIEW")
        {
        }


        public override bool IsMatch(IEvent eventInfo)
        {
            return base.IsMatch(eventInfo) && eventInfo.Name == "View Refreshed";
        }
    }


    /// <summary>
    /// This Event is fired after the world-to-screen transformation of a view has changed such that this event
    /// handler cannot use the pre-change world-to-screen transformation to correctly map to the current screen
    /// display (e.g. because the preparation for selection mode changed the map).
    /// </summary>
    public class ViewCoordinateMapChangedEvent : StandardEvent
    {
        public ViewCoordinateMapChangedEvent(View view)
            : base("View Coordinate Map Changed", "VIEW", "View = " + view.Name)
        {
            AddData("view", view);
        }

        /// <summary>
        /// The view object associated with this Event
        /// </summary>
        public View View
        {
            get { return GetData("view") as View; }
        }
    }


    /// <summary>
    /// This Filter limits the set of events to just those that are instances of ViewCoordinateMapChangedEvent
    /// e.g. for idle mode dismissal notification.
    /// </summary>
    public class ViewCoordinateMapChangedEventFilter : StandardTopicFilter
    {
        private string _view;


        /// <summary>
        /// Construct a filter that matches all ViewCoordinateMapChangedEvents.
        /// </summary>
        public ViewCoordinateMapChangedEventFilter()
            : base("VIEW")
        {
        }


        /// <summary>
        /// Construct a filter that matches only ViewCoordinateMapChangedEvent event for the specified view.
        /// </summary>
        /// <param name="viewName">Name of View to which events should be matched</param>
        public ViewCoordinateMapChangedEventFilter(string viewName)
            : base("VIEW")
        {
            _view = viewName;
        }


        public override bool IsMatch(IEvent eventInfo)
        {
            // The source is compared to the same "View = " prefix the event builds; a null or
            // empty view name matches every view.
            return base.IsMatch(eventInfo) &&
                eventInfo.Name == "View Coordinate Map Changed" &&
                (string.IsNullOrEmpty(_view) || eventInfo.Source == ("View = " + _view));
        }
    }
}
