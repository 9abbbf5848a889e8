/*
 * Declares the Windows shell property store COM interface, so managed code can read, write and
 * persist PropertyKey values on an object obtained elsewhere.
 */
using System;

namespace Melmedex.UI.Toolkit.Windows7API
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport]
    [Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IPropertyStore
    {
        /// <summary>
        /// With PreserveSig, each method returns its HRESULT as an int, so callers must check that
        /// value instead of catching exceptions.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        int GetCount(out uint propertyCount);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        int GetAt([In] int propertyIndex, out PropertyKey key);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        int GetValue([In] ref PropertyKey propertykey, out PropVariant propvariant);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        int SetValue([In] ref PropertyKey propertykey, [In] PropVariant propvariant);

        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        int Commit();

    }
}
