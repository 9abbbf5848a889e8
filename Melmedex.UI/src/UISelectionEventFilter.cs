/*
 * Filters events on the SELECTION topic. The base filter accepts only a combined UISelectionEvent,
 * optionally limited to one view. The typed and multi-type filters narrow that to events whose
 * changes cover the given types, and also accept events whose selectionType string names one of
 * those types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Events;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    public class UISelectionEventFilter : StandardTopicFilter
    {
        protected View _view;

        public UISelectionEventFilter() : base("SELECTION") { }

        public UISelectionEventFilter(View view)
            : this()
        {
            _view = view;
        }

        public override bool IsMatch(IEvent eventInfo)
        {
            // A null _view matches events from any view; a UISelectionEvent<T> fails this test
            // because it is a separate class, not a UISelectionEvent.
            return base.IsMatch(eventInfo) &&
                (eventInfo is UISelectionEvent) &&
                (_view == null || _view == (eventInfo as UISelectionEvent).View);
        }

    }

    public class UISelectionEventFilter<T> : UISelectionEventFilter
    {
        public UISelectionEventFilter()
            : this(null)
        {
        }

        public UISelectionEventFilter(View view)
            : base(view)
        {
        }

        public override bool IsMatch(IEvent eventInfo)
        {
            if (base.IsMatch(eventInfo))
            {
                if (eventInfo is UISelectionEvent)
                {
                    return (eventInfo as UISelectionEvent).HasSelectionChange<T>();
                }
            }
            else
            {
                // Reached only when the base test fails, so a per-type UISelectionEvent<T> is
                // accepted by its selectionType string alone, with no topic or view check.
                if ((eventInfo.GetData("selectionType") as string) == typeof(T).ToString())
                    return true;
            }
            return false;
        }
    }

    public class UISelectionEventFilterMultiple : UISelectionEventFilter
    {
        System.Type[] _types;
        public UISelectionEventFilterMultiple(IEnumerable<System.Type> types)
            : this(null, types)
        {

        }
        public UISelectionEventFilterMultiple(View view, IEnumerable<System.Type> types) : base(view)
        {
            // Copies the types, so later changes to the caller's sequence do not affect matching.
            _types = new List<Type>(types).ToArray();
        }

        public override bool IsMatch(IEvent eventInfo)
        {
            if (base.IsMatch(eventInfo))
            {
                UISelectionEvent evt = eventInfo as UISelectionEvent;
                if (evt != null)
                {
                    foreach (var type in _types)
                    {
                        if (evt.HasSelectionChange(type))
                        {
                            return true;
                        }
                    }
                }

                // Falls back to comparing the event's selectionType string with the full name of
                // each type.
                string selectionType = eventInfo.GetData("selectionType") as string;
                foreach (var t in _types)
                {
                    if (selectionType == t.ToString())
                        return true;
                }
            }
            return false;
        }
    }
}
