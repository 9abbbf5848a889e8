/*
 * Defines the event published around a context menu being shown or closed, and a filter for
 * subscribing to it. The event carries the menu name, source, view, phase and optional operation
 * arguments. Its event name is derived from the phase, and its topic is always "ContextMenu". The
 * filter first requires that topic and can also require the name for one phase.
 */
using System;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    /// <summary>
    /// Event published when a context menu is shown or closed.
    /// </summary>
    public class UIContextMenuManagerEvent : StandardEvent
    {
        public enum ContextMenuManagerEventType
        {
            BeforeShown,
            AfterClosed,
        }

        /// <summary>
        /// The view-only constructor keeps this default and leaves the source and arguments null.
        /// </summary>
        string _contextMenu = "Standard";
        View _view;
        ContextMenuManagerEventType _type;
        object _source;
        GuiOperationArgs _args;
        bool _forStateQueryOnly;

        public UIContextMenuManagerEvent(string contextMenu, object source, View view, ContextMenuManagerEventType type, GuiOperationArgs args = null)
            : base(ContextManagerEventTypeToEventName(type), "ContextMenu", "UIContextMenuManagerEvent")
        {
            _contextMenu = contextMenu;
            _source = source;
            _view = view;
            _type = type;
            _args = args;
        }

        public UIContextMenuManagerEvent(View view, ContextMenuManagerEventType type)
            : base(ContextManagerEventTypeToEventName(type), "ContextMenu", "UIContextMenuManagerEvent")
        {
            _view = view;
            _type = type;
        }

        public string ContextMenuName
        {
            get { return _contextMenu; }
        }

        public object Source
        {
            get { return _source; }
        }

        /// <summary>
        /// Returns the View where the DataNode was selected
        /// </summary>
        public View View
        {
            get { return _view; }
        }

        public ContextMenuManagerEventType Type
        {
            get { return _type; }
        }

        public GuiOperationArgs Args
        {
            get { return _args; }
        }

        /// <summary>
        /// This is false unless internal code sets it after construction.
        /// </summary>
        public bool ForStateQueryOnly
        {
            get { return _forStateQueryOnly; }
            internal set { _forStateQueryOnly = value; }
        }

        /// <summary>
        /// Both constructors call this, so an enum value with no case here makes construction
        /// throw.
        /// </summary>
        internal static string ContextManagerEventTypeToEventName(ContextMenuManagerEventType contextManagerEventType)
        {
            switch (contextManagerEventType)
            {
                case ContextMenuManagerEventType.BeforeShown:
                    return "Context Menu Shown";
                case ContextMenuManagerEventType.AfterClosed:
                    return "Context Menu Closed";
                default:
                    throw new ArgumentException(SystemMessage.Format("Unhandled ContextManagerEventType"));
            }
        }
    }
    public class UIContextMenuManagerEventFilter : StandardTopicFilter
    {
        string _eventName;
        bool _stateQueryEventOnly;

        public UIContextMenuManagerEventFilter()
            : base("ContextMenu")
        {
        }

        /// <summary>
        /// A filter built for AfterClosed matches only events named "Context Menu Closed".
        /// </summary>
        public UIContextMenuManagerEventFilter(UIContextMenuManagerEvent.ContextMenuManagerEventType eventType)
            : this()
        {
            _eventName = UIContextMenuManagerEvent.ContextManagerEventTypeToEventName(eventType);
        }

        public override bool IsMatch(Core.Events.IEvent eventInformation)
        {
            if (base.IsMatch(eventInformation))
            {
                // With no event name set, which is the case for the parameterless constructor,
                // every event on the topic matches.
                if (string.IsNullOrEmpty(_eventName))
                    return true;

                return eventInformation.Name == _eventName;
            }
            return false;
        }
    }
}
