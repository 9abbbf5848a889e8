using System;

using Melmedex.Utilities.Sdk;
using Melmedex.Core.Events;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    /// <summary>
    /// UI event source
    /// </summary>
    [Published]
    public sealed class UIEventSource
    {
        /// <summary>
        /// Raised when the view refresh is finished.
        /// </summary>
        [Published]
        public event EventHandler<ViewEventArgs> ViewRefreshed;

        /// <summary>
        /// Raised when the view coordinate map has been changed successfully.
        /// </summary>
        [Published]
        public event EventHandler<ViewEventArgs> ViewCoordinateMapChanged;

        /// <summary>
        /// Raised when the system is about to shut down.
        /// </summary>
        [Published]
        public event EventHandler<EventArgs> ApplicationAboutToExit;

        /// <summary>
        /// Constructor
        /// </summary>
        internal UIEventSource()
        { 
        }

        /// <summary>
        /// Raise the ViewRefreshed event
        /// </summary>
        internal void OnViewRefreshed(ViewEventArgs args)
        {
            // Sent with UIManager.Instance as the sender, so handlers cannot tell which source
            // raised the event.
            EventPublishHelper.FireAsyncWait( ViewRefreshed, UIManager.Instance, args );
        }

        /// <summary>
        /// Raise the ViewCoordinateMapChanged event
        /// </summary>
        internal void OnViewCoordinateMapChanged( ViewEventArgs args )
        {
            EventPublishHelper.FireAsyncWait( ViewCoordinateMapChanged, UIManager.Instance, args );
        }

        /// <summary>
        /// Raise the ApplicationAboutToExit event
        /// </summary>
        internal void OnApplicationAboutToExit( EventArgs args )
        {
            // Uses the same helper and sender as the view events.
            EventPublishHelper.FireAsyncWait( ApplicationAboutToExit, UIManager.Instance, args );
        }
    }
}
