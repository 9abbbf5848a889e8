/*
 * Carries a change of active tab through the event system under the name TabContextChanged with
 * topic VIEW, holding both the tab context that was active before and the one active now.
 */
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI
{   
    public class ActiveTabContextChangedEvent : StandardEvent
    {
        private TabContext _priorTab;
        private TabContext _newTab;

        public ActiveTabContextChangedEvent(TabContext priorTab, TabContext currentTab)
            : base("TabContextChanged", "VIEW", "TabContext")
        {
            _priorTab = priorTab;
            _newTab = currentTab;
        }

        public TabContext Prior { get { return _priorTab; } }
        public TabContext Current { get { return _newTab; } }

        public TabContextView View
        {
            get
            {
                // With no current tab, the view comes from the tab that was left.
                if (Current == null)
                    return Prior.View;
                return Current.View;
            }
        }
    }
}
