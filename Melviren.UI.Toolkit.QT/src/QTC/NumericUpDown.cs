/*
 * Declares the native integer spin box: a constructor that returns a handle and fills
 * melvirenCtrl, and integer accessors for minimum, maximum, step and value. It also has an
 * alignment setting and a cdecl callback for value changes. Getters return through out parameters
 * rather than return values.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    public class NumericUpDown
    {
        /// <summary>
        /// Also writes a second native pointer to melvirenCtrl.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_NumericUpDown(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_NumericUpDown(IntPtr p);

        /// <summary>
        /// Alignment is an opaque int flag set passed straight through; its values are defined by
        /// the native library.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_setAlignment(IntPtr p, int alignment);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_NumericUpDown_getAlignment(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_getMinimum(IntPtr p, out int minimum);

        /// <summary>
        /// Bounds, step and value are plain 32-bit ints, so fractional values cannot be expressed
        /// through these calls.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_setMinimum(IntPtr p, int minimum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_getMaximum(IntPtr p, out int maximum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_setMaximum(IntPtr p, int maximum);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_getStep(IntPtr p, out int step);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_setStep(IntPtr p, int step);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_getValue(IntPtr p, out int value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_setValue(IntPtr p, int value);

        /// <summary>
        /// Value changed event
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_NumericUpDown_valueChangedEvent(int value);

        /// <summary>
        /// The delegate receives the new value as an int. It must remain referenced from managed
        /// code while registered, since native code keeps only the raw function pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_NumericUpDown_setValueChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_NumericUpDown_valueChangedEvent del);
    }
}
