using System;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{

/// <summary>
/// P/Invoke entry points into Melviren.QT.dll for cursors. Every IntPtr returned by a new_ function
/// is a native object that must be released with delete_melviren_qt_Cursor.
/// </summary>
public class Cursor
{

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_Cursor(CursorShape cursorShape);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_CursorFromImage(IntPtr image);

   /// <summary>
   /// The I1 marshalling makes the bool one byte, matching a native C++ bool rather than the
   /// default four-byte Win32 BOOL.
   /// </summary>
   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr new_melviren_qt_CursorFromQCursor(IntPtr qCursor, [MarshalAs(UnmanagedType.I1)] bool deleteQCursor);

   [DllImport("Melviren.QT.dll")]
   public static extern void delete_melviren_qt_Cursor(IntPtr p);

   [DllImport("Melviren.QT.dll")]
   public static extern IntPtr melviren_qt_Cursor_getCurrentAsQCursor();

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Cursor_setCurrent(IntPtr pCursor);

   [DllImport("Melviren.QT.dll")]
   public static extern Point melviren_qt_Cursor_getPosition();

   [DllImport("Melviren.QT.dll")]
   public static extern void melviren_qt_Cursor_setPosition(Point point);

}

}
