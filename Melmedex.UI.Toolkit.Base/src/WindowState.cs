using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Specifies constants defining how a window is displayed.
    /// </summary>
    [Published]
    public enum WindowState
    {
        /// <summary>
        /// The normal state of a window.
        /// </summary>
        [Published]
        Normal = 0,
        /// <summary>
        /// The window is restored or minimized to the system taskbar.
        /// </summary>
        [Published]
        Minimized = 1,
        /// <summary>
        /// The window is maximized to fill the whole screen.
        /// </summary>
        [Published]
        Maximized = 2,
    }
}
