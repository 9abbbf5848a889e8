using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>Represents a Drop-down menu</summary>
    public class ContextMenu
    {
        #region extern function calls

        /// <summary>Shows the context menu at the specified location</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_popUp(IntPtr p, int x, int y);
        #endregion
    }
}
