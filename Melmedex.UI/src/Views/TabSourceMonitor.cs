using Melmedex.Core.Events;

namespace Melmedex.UI.Views
{
    class TabSourceMonitor : IEventObserver, IEventFilter
    {
        /// <summary>
        /// Every TabContext view is swept on each matching event, since the event does not say
        /// which tabs hold the changed data.
        /// </summary>
        public void Receive(IEvent eventInformation)
        {
            // Iterate over all TabContext Views.
            foreach (View view in ViewHelper.GetAllViews("TabContext"))
            {
                // Get the current view.
                TabContextView tcv = (TabContextView)view;

                // Close all invalid tabs.
                tcv.CloseAllInvalidTabs();
            }
        }

        /// <summary>
        /// Method used to determine whether the current 
        /// event is supported by this event filter
        /// </summary>
        /// <param name="eventInformation">Event info</param>
        /// <returns>True if the event is supported</returns>
        public bool IsMatch(IEvent eventInformation)
        {
            // Check if it is standard event, with Data topic and relevant names.
            return (eventInformation is StandardEvent &&
                        eventInformation.Topic == "Data" &&
                        (eventInformation.Name == "EntitiesDeleted" ||
                        eventInformation.Name == "ContainerDeleted" ||
                        eventInformation.Name == "ContainerModified"));
        }
    }
}
