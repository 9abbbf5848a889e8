using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>Represents static methods for clipboard operations</summary>
    public class Clipboard
    {
       
        #region extern function calls
        /// <summary>Retrieves data from the clipboard.</summary>
        /// <returns>The data stored on the clipboard.</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_Clipboard_GetDataObject();

        /// <summary>Stores data i.e a DataObject on the clipboard.</summary>
        /// <param name="value">The data.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Clipboard_SetDataObject(IntPtr value);
        #endregion
    }
}
