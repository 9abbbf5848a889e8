/*
 * Declares the native menu bar. It is created with a handle plus a melvirenCtrl pointer and
 * coloured through alpha, red, green, blue ints. It holds top-level menus whose handles come from
 * new_melviren_qt_Menu.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    public class MenuBar
    {
        /// <summary>
        /// Also writes a second native pointer to melvirenCtrl, like the widget constructors.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_MenuBar(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_MenuBar(IntPtr p); 

        /// <summary>
        /// The getter writes all four channels through out parameters, in the same order the setter
        /// takes them.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_setBackColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_setForeColor(IntPtr p, int a, int r, int g, int b);


        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_addMenu(IntPtr p, IntPtr pMenu);

        /// <summary>
        /// Like addMenu, but with an index for the menu's position on the bar; any range checking
        /// of that index happens natively.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_insertMenu(IntPtr p, IntPtr pMenu, int index);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_MenuBar_removeMenu(IntPtr p, IntPtr pMenu);
    }
}
