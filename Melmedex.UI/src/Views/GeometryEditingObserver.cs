/*
 * Tracks whether geometry editing is in progress for one tab context view. The constructor
 * subscribes the object as its own filter, so only events that IsMatch accepts reach Receive,
 * which sets or clears the view's flag.
 */
using Melmedex.Core.Events;

namespace Melmedex.UI.Views
{
    internal class GeometryEditingObserver : IEventObserver, IEventFilter
    {
        TabContextView _tabView;

        internal GeometryEditingObserver(TabContextView tabView)
        {
            _tabView = tabView;
            UIManager.Instance.EventManager.Subscribe(this, this);
        }

        #region IEventObserver members

        public void Receive(IEvent eventInfo)
        {
            if (eventInfo.Name == "StartedEditing")
            {
                _tabView.InGeometryEditing = true;
            }
            else if (eventInfo.Name == "FinishedEditing" ||
                     eventInfo.Name == "ProjectReplaced")
            {
                // A replaced project also clears the flag, so editing state does not carry over to
                // the new project.
                _tabView.InGeometryEditing = false;
            }
        }

        #endregion

        #region IEventFilter members

        public bool IsMatch(IEvent eventInfo)
        {
            // && binds tighter than ||, so the Source check applies only to Geometry events; a
            // Project-topic ProjectReplaced event matches from any source.
            return eventInfo.Topic == "Geometry" &&
                        eventInfo.Source == "ModelingGraphicsView" &&
                        (eventInfo.Name == "StartedEditing" ||
                        eventInfo.Name == "FinishedEditing") ||
                eventInfo.Topic == "Project" &&
                        eventInfo.Name == "ProjectReplaced";
        }

        #endregion
    }
}
