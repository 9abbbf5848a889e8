/*
 * Declares the native side of an image type. Five factories build an image from a size, a file
 * path, an encoded byte buffer, an icon pointer or an existing QImage pointer, and each also
 * passes native code the deleted callback along with its input. Every later call takes the pointer
 * a factory returned, to read the size or a pixel, set a transparent colour or alpha, or save to a
 * file or a byte array.
 */
using Melmedex.UI.Toolkit.Drawing;
using static Melmedex.UI.Toolkit.QTC.DisposableObject;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Melmedex.UI.Toolkit.QTC
{
   /// <summary>
   /// Wrapper around QT's QImage
   /// </summary>
   public class Image
   {
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_ImageFromSize(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, Size size);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_ImageFromPath(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, [MarshalAs(UnmanagedType.LPWStr)] string filePath);

      /// <summary>
      /// The byte array is marshaled as a pointer to its first element, and length tells native
      /// code how many bytes to read, so it should equal byteArray.Length.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_ImageFromStream(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, byte[] byteArray, int length);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_ImageFromIcon(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, IntPtr pIcon);

      /// <summary>
      /// destroyQImage has no MarshalAs attribute, so it crosses as the default four-byte Win32
      /// BOOL rather than the one-byte form the list view flags use.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr new_melviren_qt_ImageFromQImage(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, IntPtr pQImage, bool destroyQImage);

      /// <summary>
      /// Only pointers returned by the new_melviren_qt_Image factories belong here, and each should
      /// be deleted once.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void delete_melviren_qt_Image(IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_Image_getSize(IntPtr p, out int width, out int height);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_Image_setTransparentColor(IntPtr p, int a, int r, int g, int b);

      /// <summary>
      /// Colour channels come back as four separate ints in a, r, g, b order, matching the argument
      /// order of setTransparentColor.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_Image_getPixelColor(IntPtr p, int x, int y, out int a, out int r, out int g, out int b);

      /// <summary>
      /// The file name crosses as a wide LPWStr, while the format name is an LPStr and is converted
      /// to single-byte characters despite CharSet.Unicode.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_Image_save(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string filename, [MarshalAs(UnmanagedType.LPStr)] string format);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern IntPtr melviren_qt_Image_saveToByteArray(IntPtr p, [MarshalAs(UnmanagedType.LPStr)] string format);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_Image_setAlpha(IntPtr p, Size size);
   }
}
