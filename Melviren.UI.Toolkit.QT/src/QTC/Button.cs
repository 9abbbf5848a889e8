using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>A button class (This class wraps the Qt QAbstractButton widget)</summary>
    public class Button
    {
        #region extern function calls

        /// <summary>Create a nativeButton toolkit object that wraps Qt (c# will call delete on this later)</summary>
        /// <param name="melvirenCtrl">The managed control instance. We need this so that if we get callback events from anything on the native side, we know which c# object to trigger</param>
        /// <param name="deletedDel">The deleted delegate. This is the address of a c# function on the managed side to be called.</param>
        /// <returns>The unmanaged pointer</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Button(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>(c# will call this internally) destructor </summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>The unmanaged pointer</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr delete_melviren_qt_Button(IntPtr p);

        /// <summary>Gets the button text.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>The text</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Button_getText(IntPtr p);

        /// <summary>Sets the button title.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="title">The title.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string title);

        /// <summary>Gets the back colour.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="a">out param a</param>
        /// <param name="r">out param r</param>
        /// <param name="g">out param g</param>
        /// <param name="b">out param b</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>Sets the back colour.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="a">Param a.</param>
        /// <param name="r">Param r.</param>
        /// <param name="g">Param g.</param>
        /// <param name="b">Param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setBackColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>Gets the fore colour.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="a">out param a</param>
        /// <param name="r">out param r</param>
        /// <param name="g">out param g</param>
        /// <param name="b">out param b</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>Sets the fore colour.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="a">Param a.</param>
        /// <param name="r">Param r.</param>
        /// <param name="g">Param g.</param>
        /// <param name="b">Param b.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setForeColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>Gets the is default button.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_getIsDefaultButton(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool value);

        /// <summary>Sets the is default button.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setIsDefaultButton(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>Gets the is cancel button.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_getIsCancelButton(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool value);

        /// <summary>Sets the is cancel button.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setIsCancelButton(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>Performs a mouse click on this button</summary>
        /// <param name="p">The unmanaged pointer</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_performClick(IntPtr p);

        /// <summary>Setup a callback in c#, so that internally we can be called if the button is clicked</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="del">The callback function</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setClickEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Button_clickEvent del);

        /// <summary>Sets the image to display on this button</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="image">An image wrapper to a sequence of bytes (png)</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Button_setImage(IntPtr p, IntPtr image); //byte array

        /// <summary> Called by native code when the button has been clicked</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Button_clickEvent();
        #endregion


    }
}
