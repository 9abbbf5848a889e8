using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Defines a list of ContextMenuEventReason
    /// </summary>
    public enum ContextMenuEventReason
    {
        /// <summary>
        /// Mouse
        /// </summary>
        Mouse = 0,
        /// <summary>
        /// Keyboard
        /// </summary>
        Keyboard = 1,

        /// <summary>
        /// Other
        /// </summary>
        Other = 2

    }
}
