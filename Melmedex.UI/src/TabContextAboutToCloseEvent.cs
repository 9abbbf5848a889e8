/*
 * Announces through the event system, with topic VIEW, that a tab context is about to close. It
 * carries that tab and exposes its view, or null when no tab was given.
 */
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI
{    
    public class TabContextAboutToCloseEvent : StandardEvent
    {
        private TabContext _tab;

        public TabContextAboutToCloseEvent(TabContext context)
            : base("TabContextClolsed", "VIEW", "TabContext")
        {
            _tab = context;
        }

        public TabContext Tab { get { return _tab; } }

        public TabContextView View
        {
            get
            {
                if (Tab != null)
                    return Tab.View;
                return null;
            }
        }
    }
}
