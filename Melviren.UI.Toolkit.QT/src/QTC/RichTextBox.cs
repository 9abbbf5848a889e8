/*
 * Declares the bindings between managed code and a native rich text editor widget. They cover a
 * create and delete pair, getter and setter pairs for text, selection, colors, zoom and scroll
 * bars, and functions that register Cdecl callbacks. The class holds no fields, so all lifetime
 * and threading rules rest with the caller. Many getters return their value through out parameters
 * instead of the return value. The text getter and the selection font getter return raw pointers
 * that are not converted here.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Runtime.InteropServices;
using Icon = Melmedex.UI.Toolkit.QTC.Drawing.Icon;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// P/Invoke surface for the native rich text editor. Every function takes the handle returned
    /// by new_melviren_qt_RichTextBox as p, and that handle must not be used after
    /// delete_melviren_qt_RichTextBox.
    /// </summary>
    public class RichTextBox
    {
        /// <summary>
        /// Returns the native widget handle and writes a second pointer to melvirenCtrl. The
        /// deletedDel delegate is handed to native code, so the caller must keep a reference to it
        /// for as long as the widget can call it, or the collector may free it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_RichTextBox(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Text change notifications carry no arguments, so a handler that needs the new text must
        /// call melviren_qt_RichTextBox_getText itself. Cdecl has to match how the native side
        /// calls the pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_RichTextBox_textChangedEvent();

        /// <summary>
        /// oldValue is the position before the scroll. newValue is passed by reference, so the
        /// handler can overwrite it, and the native caller reads the written value back through the
        /// same pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_RichTextBox_scrollEvent(int oldValue, ref int newValue);

        /// <summary>
        /// Receives only the new scroll bar position by value, so unlike the scroll event above,
        /// the handler cannot change it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_RichTextBox_scrollBarValueChangedEvent(int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_RichTextBox(IntPtr p);

        /// <summary>
        /// The color is sent as four separate ints, alpha first. Nothing here clamps them, so
        /// channel values outside 0 to 255 reach the native side unchanged.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setBackColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setForeColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_BeginUpdate(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_EndUpdate(IntPtr p);

        /// <summary>
        /// Returns a raw native pointer rather than a string. This declaration neither decodes nor
        /// frees it, so the caller must convert it and follow whatever ownership rule the native
        /// side sets.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_RichTextBox_getText(IntPtr p);

        /// <summary>
        /// LPWStr marshals the string as a null-terminated UTF-16 buffer that is valid only for the
        /// duration of the call, so the native side must copy the text if it keeps it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Enum values cross the boundary as their underlying integer, so BorderStyle's numbering
        /// must match the native definition exactly.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern BorderStyle melviren_qt_RichTextBox_getBorderStyle(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setBorderStyle(IntPtr p, BorderStyle style);

        /// <summary>
        /// I1 marshals the bool as a single byte, matching a one-byte native bool instead of the
        /// default four-byte Win32 BOOL. Without it, the wrong number of bytes would be read or
        /// written.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getReadOnly(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool readOnly);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setReadOnly(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool readOnly);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getWordWrap(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool wordWrap);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setWordWrap(IntPtr p,[MarshalAs(UnmanagedType.I1)] bool wordWrap);
        /// <summary>
        /// The selection is described by a start index and a separate length. For example,
        /// selecting characters 5 through 9 means a start of 5 and a length of 5.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getSelectionStart(IntPtr p, out int index);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setSelectionStart(IntPtr p, int index);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getSelectionLength(IntPtr p, out int length);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setSelectionLength(IntPtr p, int length);
        /// <summary>
        /// Returns a native font pointer, not a managed font object.
        /// melviren_qt_RichTextBox_setSelectionFont takes a font in the same raw IntPtr form.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_RichTextBox_getSelectionQFont(IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setSelectionFont(IntPtr p, IntPtr font);
        /// <summary>
        /// The four out ints receive the selection color one channel at a time, in the same a, r,
        /// g, b order that melviren_qt_RichTextBox_setSelectionColor takes.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getSelectionColor(IntPtr p, out int a, out int r, out int g, out int b);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setSelectionColor(IntPtr p, int a, int r, int g, int b);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getSelectionAlignment(IntPtr p, out HorizontalAlignment alignment);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setSelectionAlignment(IntPtr p, HorizontalAlignment alignment);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getTextLength(IntPtr p, out int length);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getZoomFactor(IntPtr p, out float value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setZoomFactor(IntPtr p, float value);

        /// <summary>
        /// The policy is returned directly as the enum's underlying integer, so ScrollBarPolicy
        /// values must line up with the native numbering.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern ScrollBarPolicy melviren_qt_RichTextBox_getVScrollBarPolicy(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setVScrollBarPolicy(IntPtr p, ScrollBarPolicy policy);

        [DllImport("Melviren.QT.dll")]
        public static extern ScrollBarPolicy melviren_qt_RichTextBox_getHScrollBarPolicy(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setHScrollBarPolicy(IntPtr p, ScrollBarPolicy policy);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_getIsTabAnInputKey(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool isTabAnInputKey);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setIsTabAnInputKey(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool isTabAnInputKey);

        /// <summary>
        /// The text is marshalled under the same LPWStr rule as melviren_qt_RichTextBox_setText.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_appendText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// No position argument is passed, so the native side decides where the text goes.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_insertText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Registering hands native code a function pointer tied to this delegate instance. The
        /// caller must hold the instance in a field until the widget is deleted or the callback is
        /// replaced, or the pointer can outlive the collected delegate.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setTextChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_RichTextBox_textChangedEvent del);

        /// <summary>
        /// The vertical and horizontal scroll callbacks share one delegate type but are registered
        /// separately, and each passed instance needs its own kept reference.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setVScrollEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_RichTextBox_scrollEvent del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setHScrollEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_RichTextBox_scrollEvent del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setVScrollBarValueChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_RichTextBox_scrollBarValueChangedEvent del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_RichTextBox_setHScrollBarValueChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_RichTextBox_scrollBarValueChangedEvent del);

        /// <summary>
        /// The scroll position arrives through the out parameter.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_getVScrollBarValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_getHScrollBarValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_getVScrollBarMaximumValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_getVScrollBarMinimumValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_getHScrollBarMaximumValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_getHScrollBarMinimumValue(IntPtr p, out int value);

        /// <summary>
        /// The value is passed unchecked, and no clamping to the minimum and maximum getters' range
        /// happens in managed code.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_setVScrollBarValue(IntPtr p, int value);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_RichTextBox_setHScrollBarValue(IntPtr p, int value); 
    }
}
