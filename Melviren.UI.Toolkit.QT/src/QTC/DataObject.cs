/*
 * Declares the native calls for a clipboard or drag-drop data object, addressed by the IntPtr
 * handle from new_melviren_qt_DataObject. Readers first ask what the object holds through the
 * getContains calls, then fetch that content as a raw native pointer. Writers hand content in
 * through the set calls, with text and format names sent as UTF-16 strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{

/// <summary>
/// Native data object for clipboard and drag-drop. Instances from new_melviren_qt_DataObject are
/// released with delete_melviren_qt_DataObject.
/// </summary>
public class DataObject
{

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_DataObject();

   [DllImport("Melviren.QT.dll")]
   public static extern void delete_melviren_qt_DataObject(IntPtr p);

   /// <summary>
   /// The flag is marshaled as one byte (I1), not the default four-byte BOOL, so the native side
   /// must write a one-byte bool. The same holds for the other getContains calls.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_getContainsImage(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool hasImage);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_getContainsFileDropList(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool hasFileDropList);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_getContainsText(
       IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool hasText);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_DataObject_getFormats(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_DataObject_getImageAsQImage(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_DataObject_getFileDropList(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_DataObject_getText(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_DataObject_getData(IntPtr p,
       [MarshalAs(UnmanagedType.LPWStr)] string format);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_setImage(IntPtr p, IntPtr pImage);

   /// <summary>
   /// The file list is converted by the custom marshaler named in MarshalType, which is looked up
   /// by that name when the call is made, so renaming or moving that type breaks this call at
   /// runtime.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_setFileDropList(
       IntPtr p, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Melmedex.UI.Toolkit.QT.CustomMarshalers.StringArray")] object files);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_setText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_DataObject_setData(
       IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string format, IntPtr data);

}

}
