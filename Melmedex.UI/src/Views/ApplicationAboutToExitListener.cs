using System;
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    #region "Monitor when application is about to exit"

    /// <summary>
    /// Used internally to monitor when the application is about to exit.
    /// </summary>
    internal sealed class ApplicationAboutToExitListener : IEventObserver, IEventFilter
    {
		internal ApplicationAboutToExitListener()
		{
			// The listener is its own filter, so Receive only gets events that IsMatch accepts.
			UIManager.Instance.EventManager.Subscribe(this, this);
		}
        /// <summary>
        /// To satisfy the IEventFilter interface
        /// </summary>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        public bool IsMatch(IEvent eventInfo)
        {
            if (eventInfo.Topic == "Project" && eventInfo.Name == "ApplicationAboutToExit")
                return true;
            else
                return false;
        }
        /// <summary>
        /// To satisfy the IEventObserver interface
        /// </summary>
        /// <param name="eventInfo"></param>
        public void Receive(IEvent eventInfo)
        {
            // Passes the project-level exit event on to UI listeners as a plain EventArgs notice.
            UIManager.Instance.UIEventSource.OnApplicationAboutToExit(new System.EventArgs());
        }
    }
    #endregion
}
