using Melmedex.UI.Standard;

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// This interface can be used to route notification of some of various shell event notifications to an extender, such as
    /// the Startup and Exit events.
    /// </summary>
    /// <remarks>
    /// Startup and Exit notification will always be routed.
    /// </remarks>
    public interface IOSShellExt
    {
        /// <summary>
        /// Method called to let the interface initialize itself
        /// </summary>
        /// <param name="uiManager">The UI Manager for which the current ImpeD application executable is hosting</param>
        void Initialize(UIManager uiManager);

        /// <summary>
        /// args depends on the notification kind. Startup and Exit are always routed here.
        /// </summary>
        void NotifyShell(ShellNotification notification, object args);
    }
}
