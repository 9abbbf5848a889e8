using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>Toolkit combo box base class</summary>
    public class ComboBox
    {
        #region extern function calls

        /// <summary>Create a nativeCombobox toolkit object that wraps Qt (c# will call delete on this later)</summary>
        /// <param name="melvirenCtrl">The managed control instance. We need this so that if we get callback events from anything on the native side, we know which c# object to trigger</param>
        /// <param name="deletedDel">The deleted delegate. This is the address of a c# function on the managed side to be called.</param>
        /// <returns>The unmanaged pointer</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ComboBox(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>(c# will call this internally) destructor</summary>
        /// <param name="p">The unmanaged pointer</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ComboBox(IntPtr p);

        /// <summary>Adds an item.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="text">The text.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_addItem(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>Inserts an item a the specified index.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="index">The index.</param>
        /// <param name="text">The text.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_insertItem(IntPtr p, int index, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>Deletes the item at the specified index.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="index">The index.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_deleteItemAt(IntPtr p, int index);

        /// <summary>Gets the text of the current selected item.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>The unmanaged string holding the text for the current selected index</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ComboBox_getText(IntPtr p);

        /// <summary>Sets the text.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="text">The text.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)]string text);

        /// <summary>Clears this instance.</summary>
        /// <param name="p">The unmanaged pointer</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_clear(IntPtr p);

        /// <summary>Returns the index of the selected item.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>integer as of now</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ComboBox_getSelectedIndex(IntPtr p);

        /// <summary>Sets the index of the selected item.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="index">The index.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_setSelectedIndex(IntPtr p, int index);

        /// <summary>Returns the current selected item text.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>The unmanaged string holding the current selected text</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ComboBox_getSelectedText(IntPtr p);

        /// <summary>Gets a value indicating whether [text editable].</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="textEditable">if set to <c>true</c> [text editable].</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_getTextEditable(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool textEditable);

        /// <summary>Sets a value indicating whether [text editable].</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="textEditable">if set to <c>true</c> [text editable].</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_setTextEditable(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool textEditable);

        /// <summary>Gets the count.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>number of items in the ComboBox.</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ComboBox_getCount(IntPtr p);

        /// <summary>Registers the current selection changed event call back method. This method will be called by native code internally.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="del">The callback function.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_setCurrentSelectionChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ComboBox_currentSelectionChangedEvent del);

        /// <summary>Registers the editable text changed event call back method. This method will be called by native code internally. This method is only called if the TextEditable property is set to true. This method is called everytime a new key press causes the text to change.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="del">The callback function.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_setEditTextChangedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ComboBox_editTextChangedEvent del);

        /// <summary>Registers the editable text finalized event. This event will only be setup if TextEditable is set to true.  It is called when the return key is pressed and the text is changed.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="del">The callback function.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ComboBox_setEditTextFinalizedEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ComboBox_editTextFinalizedEvent del);

        /// <summary>Called by native code to tell the managed ui that the current selection has changed</summary>
        /// <param name="index">The index.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ComboBox_currentSelectionChangedEvent(int index);

        /// <summary>Called by native code to tell the managed ui that the text has changed</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ComboBox_editTextChangedEvent();

        /// <summary>Called by native code to tell the managed ui that the text has been finalized i.e. by pressing return</summary>
        /// <param name="text">The text.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ComboBox_editTextFinalizedEvent(IntPtr text);
        #endregion

    }
}
