/*
 * Declares the native entry points for a menu: creating and deleting its handle, title, state,
 * colour and bounds accessors, child items, submenus and separators, and three event callbacks.
 * Children are attached by passing the IntPtr from their own constructors, such as
 * new_melviren_qt_MenuItem, into the add, insert and remove calls. Callback delegates use the
 * cdecl convention. They must stay referenced by managed code while native code can still invoke
 * them, because passing a delegate as a function pointer does not keep it alive.
 */
using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    public class Menu
    {
        /// <summary>
        /// Creates only the menu handle, with no melvirenCtrl out parameter.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Menu(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Menu(IntPtr p);

        /// <summary>
        /// Returns a raw pointer, not a string; the caller converts it, and the marshaller frees
        /// nothing.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Menu_get_Title(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_put_Title(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

        /// <summary>
        /// Booleans here cross as one byte through UnmanagedType.I1, not the default four-byte
        /// BOOL, so the native side must read and write a single byte.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_getEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern bool melviren_qt_Menu_getVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Menu_get_Selected(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setFont(IntPtr p, IntPtr font);

        /// <summary>
        /// Colour channels travel as four separate ints in alpha, red, green, blue order for both
        /// the getter and setBackColor. Since they are positional, swapping two of them changes the
        /// colour without any error.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setBackColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setForeColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// The native side writes straight into a Rectangle from the Drawing namespace, so that
        /// struct's field layout must match what the library writes.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_getBounds(IntPtr p, out Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_addMenuItem(IntPtr p, IntPtr pItem);

        /// <summary>
        /// Like addMenuItem, but with an extra index for the item's position in the menu; what an
        /// out-of-range index does is decided natively.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_insertMenuItem(IntPtr p, IntPtr pItem, int index);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_removeMenuItem(IntPtr p, IntPtr pItem);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_addMenu(IntPtr p, IntPtr pMenu);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_insertMenu(IntPtr p, IntPtr pMenu, int index);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_removeMenu(IntPtr p, IntPtr pMenu);


        /// <summary>
        /// Separators need a handle from new_melviren_qt_MenuSeparator.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_addMenuSeparator(IntPtr p, IntPtr pMenuSep);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_insertMenuSeparator(IntPtr p, IntPtr pMenuSep, int index);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_removeMenuSeparator(IntPtr p, IntPtr pMenuSep);


        /// <summary>
        /// Menu opening event 
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Menu_opening();

        /// <summary>
        /// Menu opened event 
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Menu_opened();

        /// <summary>
        /// Menu closed event 
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Menu_closed();


        /// <summary>
        /// The three callbacks take no arguments, so a handler learns which menu fired only from
        /// the delegate it was registered with. Keep each delegate in a field for as long as the
        /// menu lives.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setOpeningCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_Menu_opening del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setOpenedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_Menu_opened del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_setClosedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_Menu_closed del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Menu_set_Image(IntPtr p, IntPtr image);
    }
}
