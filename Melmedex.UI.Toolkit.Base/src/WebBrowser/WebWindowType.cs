using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Defines a list of WebWindowTypes
    /// </summary>
    public enum WebWindowType
    {
        /// <summary>
        /// Window with a window decoration and with working history and back/forward buttons.
        /// </summary>
        WebBrowserWindow = 0,

        /// <summary>
        /// Modal dialog.
        /// </summary>
        WebModalDialog = 1
    }
}
