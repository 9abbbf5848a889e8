using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>A color dialog window</summary>
    public class ColorDialog
    {
        #region extern function calls

        /// <summary>Create a native ColorDialog Qt widget (c# will call delete on this later)</summary>
        /// <returns>The unmanaged pointer</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ColorDialog();

        /// <summary>(c# will call this internally) destructor </summary>
        /// <param name="p">The unmanaged pointer</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ColorDialog(IntPtr p);

        /// <summary>Shows the dialog.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="result">If accepted - value = true.</param>
        /// <param name="a">out param a.</param>
        /// <param name="r">out param r.</param>
        /// <param name="g">out param g.</param>
        /// <param name="b">out param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ColorDialog_showDialog(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool result, out int a, out int r, out int g, out int b);

        /// <summary>Shows the dialog with parent.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="parent">The parent.</param>
        /// <param name="result">If accepted - value = true</param>
        /// <param name="a">out param a.</param>
        /// <param name="r">out param r.</param>
        /// <param name="g">out param g.</param>
        /// <param name="b">out param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ColorDialog_showDialogWithParent(IntPtr p, IntPtr parent, [MarshalAs(UnmanagedType.I1)] out bool result, out int a, out int r, out int g, out int b);

        /// <summary>Sets the selected colour.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="a">Param a.</param>
        /// <param name="r">Param r.</param>
        /// <param name="g">Param g.</param>
        /// <param name="b">Param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ColorDialog_setSelectedColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>Gets the custom color.</summary>
        /// <param name="colorIndex">Custom colour index.</param>
        /// <param name="a">out param a.</param>
        /// <param name="r">out param r.</param>
        /// <param name="g">out param g.</param>
        /// <param name="b">out param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ColorDialog_getCustomColor(int colorIndex, out int a, out int r, out int g, out int b);

        /// <summary>Sets the custom color.</summary>
        /// <param name="colorIndex">Custom colour index.</param>
        /// <param name="a">Param a.</param>
        /// <param name="r">Param r.</param>
        /// <param name="g">Param g.</param>
        /// <param name="b">Param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ColorDialog_setCustomColor(int colorIndex, int a, int r, int g, int b);

        #endregion

    }
}
