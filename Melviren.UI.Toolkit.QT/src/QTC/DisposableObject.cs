/*
 * Declares the cdecl callback type, taking an object pointer, passed as deletedDel when native
 * objects are created.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{

public class DisposableObject
{
   [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
   public delegate void melviren_qt_DisposableObject_deleted(IntPtr pObj);
}

}
