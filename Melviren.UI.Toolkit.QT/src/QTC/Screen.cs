/*
 * Static queries for the connected displays: how many there are, the primary display's number, and
 * each display's full bounds or working area.
 */
using Melmedex.UI.Toolkit.Drawing;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    public class Screen
    {
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Screen_getNumberOfScreens();

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Screen_getPrimaryScreen();

        /// <summary>
        /// bounds is written by the native side through a pointer, so Rectangle's field layout must
        /// match the native struct.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Screen_getScreenBounds(int screenNumber, out Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Screen_getWorkingArea(int screenNumber, out Rectangle bounds);
    }
}
