/*
 * Declares the COM list interface returned by node queries and child lookups: Length gives the
 * item count and GetItem fetches one node by integer index.
 */
namespace Melviren.XML.Components
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("1c9c78ae-52e3-4ed8-a998-243db2d0fbb3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXMLNodeList
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode GetItem([In] int index);
        int Length { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
