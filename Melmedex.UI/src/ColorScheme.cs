/*
 * Groups static style hooks for a toolbar, the main window and a menu bar, each taking the element
 * to style as its only argument.
 */
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    /// <summary>
    /// ColorScheme applies styles to UI elements.
    /// </summary>
    internal class ColorScheme
    {
        public static void SetToolbarStyle(ToolBar toolbar)
        {
        }

        public static void SetMainWindowStyle(Window window)
        {
        }

        public static void SetMenuBarStyle(MenuBar menuBar)
        {
        }
    }
}
